/*
 * Hosts the shared predictor-variables editor as a transparent, designer-built control, so that it
 * can sit over a page's background image; the base control's Init(false) runs only after the
 * layout and transparent style are in place.
 */
using System;
using System.Windows.Forms;
using dalraRa.Common;
using ESRI.ArcGIS.esriSystem;
using dalraRa.Modeling;
using ESRI.ArcGIS.Geodatabase;
using System.Runtime.InteropServices;

namespace dalraRa.TradeArea
{
	[Guid("A4E60070-3369-47b0-9533-452EB989CE3F")]
	[ClassInterface(ClassInterfaceType.None)]
	public class GPPredictorVariablesWOPotenSiteColumn : GPPredictorVariablesCtrl
	{
		#region Windows Form Designer generated code
		
		private System.ComponentModel.IContainer components = null;
		
		public GPPredictorVariablesWOPotenSiteColumn()
		{
			InitializeComponent();
			// The SupportsTransparentBackColor style must be enabled first; without it, setting a
			// transparent BackColor on the next line would be rejected.
			SetStyle( ControlStyles.SupportsTransparentBackColor, true );
			BackColor = System.Drawing.Color.Transparent;
			// This runs after InitializeComponent, so the base setup works on a control that has
			// already been laid out.
			Init( false );
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// GPPredictorVariablesWOPotenSiteColumn
			// 
			this.Name = "GPPredictorVariablesWOPotenSiteColumn";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
		#endregion
	}
}
