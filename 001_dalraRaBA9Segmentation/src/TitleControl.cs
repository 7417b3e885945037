/*
 * A form page that edits a company name and a title. OnLoad reads both values from m_parameters.
 * The TextChanged handlers flag an empty box through the ErrorProvider, and OnDeactivate reports
 * false while either box is empty. OnUnload writes both values to m_results and m_parameters.
 */
using System;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Common;
using dalraRa.Controls.Controls;

namespace dalraRa.BA9Segmentation
{
	[System.Runtime.InteropServices.Guid("42E9E9BC-A0B1-4020-97B1-C887C6A2AD60")]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class TitleControl : dalraRa.Controls.Controls.CustomizationControlBase
	{
		System.ComponentModel.IContainer components;
		System.Windows.Forms.TextBox txtCompName;
		System.Windows.Forms.Label nameLabel;
		System.Windows.Forms.TextBox txtTitle;
		System.Windows.Forms.Label titleLabel;
		/// <summary>
		/// Shows a per-box error icon, which the TextChanged handlers set and clear.
		/// </summary>
		System.Windows.Forms.ErrorProvider EP;

		public TitleControl()
		{
			Utilities.InitUICulture();
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public override bool OnLoad()
		{
			bool returnValue = base.OnLoad ();

			// A missing or non-string property throws here and is ignored. If the first cast
			// fails, both boxes keep their previous text.
			try
			{
				txtCompName.Text = (string) m_parameters.GetProperty("CompanyName");
				txtTitle.Text = (string) m_parameters.GetProperty("Title");
			}
			catch (Exception)
			{
			}

			// The handlers are called directly because assigning unchanged text raises no
			// TextChanged, so the icons might not match the loaded values.
			txtCompName_TextChanged(txtCompName, new EventArgs());
			txtTitle_TextChanged(txtTitle, new EventArgs());
			return returnValue;;
		}
		public override bool OnDeactivate()
		{
			bool returnValue = base.OnDeactivate ();
			// Overrides the base result with false whenever either box is empty, so the page
			// reports it cannot be left.
			if (this.txtCompName.Text == "" || this.txtTitle.Text == "")
			{
				returnValue = false;
			}
			return returnValue;
		}

		/// <summary>
		/// Save the settings
		/// </summary>
		public override void OnUnload()
		{
			base.OnUnload ();
			m_results.SetProperty ("CompanyName", this.txtCompName.Text);
			m_results.SetProperty ("Title", this.txtTitle.Text);

			//for the shortcut functinality
			m_parameters.SetProperty ("CompanyName", this.txtCompName.Text);
			// OnLoad reads back this copy the next time the page loads.
			m_parameters.SetProperty ("Title", this.txtTitle.Text);
		}

		#region Event Handlers
		private void txtCompName_TextChanged(object sender, EventArgs e)
		{
			// Setting an empty error string removes the icon.
			if (this.txtCompName.Text == "")
				this.EP.SetError (this.txtCompName, Common.RMW.GetStr ("IDS_ERR_SPECIFY_COMPANY_NAME",this));
			else
				this.EP.SetError (this.txtCompName, "");
		}

		private void txtTitle_TextChanged(object sender, EventArgs e)
		{
			if (this.txtTitle.Text == "")
				this.EP.SetError (this.txtTitle, Common.RMW.GetStr ("IDS_ERR_SPECIFY_TITLE",this));
			else
				this.EP.SetError (this.txtTitle, "");
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TitleControl));
            this.txtCompName = new System.Windows.Forms.TextBox();
            this.nameLabel = new System.Windows.Forms.Label();
            this.txtTitle = new System.Windows.Forms.TextBox();
            this.titleLabel = new System.Windows.Forms.Label();
            this.EP = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.EP)).BeginInit();
            this.SuspendLayout();
            // 
            // txtCompName
            // 
            this.EP.SetIconAlignment(this.txtCompName, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtCompName.IconAlignment"))));
            resources.ApplyResources(this.txtCompName, "txtCompName");
            this.txtCompName.Name = "txtCompName";
            this.txtCompName.TextChanged += new System.EventHandler(this.txtCompName_TextChanged);
            // 
            // nameLabel
            // 
            resources.ApplyResources(this.nameLabel, "nameLabel");
            this.nameLabel.Name = "nameLabel";
            // 
            // txtTitle
            // 
            this.EP.SetIconAlignment(this.txtTitle, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtTitle.IconAlignment"))));
            resources.ApplyResources(this.txtTitle, "txtTitle");
            this.txtTitle.Name = "txtTitle";
            this.txtTitle.TextChanged += new System.EventHandler(this.txtTitle_TextChanged);
            // 
            // titleLabel
            // 
            resources.ApplyResources(this.titleLabel, "titleLabel");
            this.titleLabel.Name = "titleLabel";
            // 
            // EP
            // 
            this.EP.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.EP.ContainerControl = this;
            resources.ApplyResources(this.EP, "EP");
            // 
            // TitleControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.txtTitle);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.txtCompName);
            this.Name = "TitleControl";
            ((System.ComponentModel.ISupportInitialize)(this.EP)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
