/*
 * A fixed-size Windows Forms warning dialog with a message label, an OK button and a check box for
 * suppressing the warning, laid out from the form's localized resources. Callers read
 * SupressWarning once OK has hidden it.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System.Windows.Forms;
using dalraRa.Repository;
using dalraRa.Common;

namespace dalraRa.BAExtension
{
	[ComVisible(true)]
	public class BASignInWarningDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox chkSupressWarning;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        public bool SupressWarning { get { return chkSupressWarning.Checked; } }
		public BASignInWarningDialog()
		{
            // Runs before InitializeComponent, which applies the localized resources through
            // ComponentResourceManager, so any UI culture set here is in force for them.
            Utilities.InitUICulture();
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BASignInWarningDialog));
			this.btnOK = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.chkSupressWarning = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// btnOK
			// 
            resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Name = "btnOK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// label1
			// 
            resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// chkSupressWarning
			// 
            resources.ApplyResources(this.chkSupressWarning, "chkSupressWarning");
			this.chkSupressWarning.Name = "chkSupressWarning";
			// 
			// BASignInWarningDialog
			// 
			this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
			this.Controls.Add(this.chkSupressWarning);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BASignInWarningDialog";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.BASignInWarningDialog_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
			// Hiding rather than disposing keeps the form and its check box alive, so
			// SupressWarning can still be read.
			this.Hide();
		}

		private void BASignInWarningDialog_Load(object sender, System.EventArgs e)
		{
			// The check box starts cleared whenever the form loads.
			chkSupressWarning.Checked = false;
		}
	}
}
