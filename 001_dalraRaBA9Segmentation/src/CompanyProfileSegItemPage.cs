/*
 * Provides a wizard page where the user names a company profile file by typing a path or picking
 * one in an open-file dialog. Each text change checks that the file exists, shows an error beside
 * the text box when it does not, and enables Next only while no error is shown. The path is
 * written to the result property set and exposed as the FileName wizard parameter.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;

using ESRI.ArcGIS.esriSystem;

using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.CommonDesktop;

using dalraRa.BAChart.Controls;

namespace dalraRa.BA9Segmentation
{
	[ClassInterface(ClassInterfaceType.None), Guid("BDA2259E-EEA1-4699-A3C9-5B0065A60824")]
	public class CompanyProfileSegItemPage : BaseStaticImagePage
	{
		public CompanyProfileSegItemPage()
		{
            Utilities.InitUICulture();
            InitializeComponent();
		}

        public override bool OnLoad()
        {
            bool ret = base.OnLoad();

            // Runs the check once for the text already present, such as a value set through
            // FileName, so Next reflects it from the start.
            txtFileName_TextChanged(null, null);
            return ret;
        }

        #region property

        #endregion property

        protected override void WriteResults(ESRI.ArcGIS.esriSystem.IPropertySet propertySet)
		{
			// A null property set writes nothing; otherwise the path is stored under
			// CompanyProfileFile.
			if(propertySet == null)
			{
				return;
			}

            propertySet.SetProperty("CompanyProfileFile", txtFileName.Text);         
		}

		#region WizardParam
		[WizardParamProperty]
        public string FileName
        {
			get
            {
                return txtFileName.Text;
            }
			set
            {
                txtFileName.Text = value;
			}
		}
        #endregion WizardParam
        #region non ui event handlers

		#endregion non ui event handlers

        /// <summary>
        /// File.Exists is false for an empty or malformed path as well as for a missing file, so
        /// all of these set the error and disable Next.
        /// </summary>
        private void txtFileName_TextChanged(object sender, System.EventArgs e)
        {
            if (!File.Exists(txtFileName.Text))
            {
                EP.SetError(txtFileName, RMW.GetStr("IDS_ERR_INVALID_FILE_NAME", this));
            }
            else
            {
                EP.SetError(txtFileName, "");
            }

            UpdateEnable();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void btnOpenDialog_Click(object sender, System.EventArgs e)
        {
            if (openFileDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            // Assigning the text fires TextChanged, which validates the chosen path.
            txtFileName.Text = openFileDialog.FileName;
        }

        void UpdateEnable()
        {
            // Next is enabled only when the error text for the box has been cleared.
            Wizard.EnableNext(EP.GetError(txtFileName) == "");
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompanyProfileSegItemPage));
            this.EP = new System.Windows.Forms.ErrorProvider(this.components);
            this.txtFileName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnOpenDialog = new System.Windows.Forms.Button();
            this.IL = new System.Windows.Forms.ImageList(this.components);
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.EP)).BeginInit();
            this.SuspendLayout();
            // 
            // EP
            // 
            this.EP.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.EP.ContainerControl = this;
            resources.ApplyResources(this.EP, "EP");
            this.EP.SetIconAlignment(this.txtFileName, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtFileName.IconAlignment"))));
            // 
            // txtFileName
            // 
            resources.ApplyResources(this.txtFileName, "txtFileName");
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.TextChanged += new System.EventHandler(this.txtFileName_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btnOpenDialog
            // 
            resources.ApplyResources(this.btnOpenDialog, "btnOpenDialog");
            this.btnOpenDialog.ImageList = this.IL;
            this.btnOpenDialog.Name = "btnOpenDialog";
            this.btnOpenDialog.Click += new System.EventHandler(this.btnOpenDialog_Click);
            // 
            // IL
            // 
            this.IL.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("IL.ImageStream")));
            this.IL.TransparentColor = System.Drawing.Color.Red;
            this.IL.Images.SetKeyName(0, "");
            // 
            // openFileDialog
            // 
            resources.ApplyResources(this.openFileDialog, "openFileDialog");
            // 
            // CompanyProfileSegItemPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnOpenDialog);
            this.Controls.Add(this.txtFileName);
            this.Name = "CompanyProfileSegItemPage";
            this.Controls.SetChildIndex(this.txtFileName, 0);
            this.Controls.SetChildIndex(this.btnOpenDialog, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.EP)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion Component Designer generated code
        #region Atributes
        private ErrorProvider EP;
        private OpenFileDialog openFileDialog;
        private Label label1;
        private Button btnOpenDialog;
        private TextBox txtFileName;
        private ImageList IL;
        private System.ComponentModel.IContainer components;
        #endregion Atributes
    }
}
