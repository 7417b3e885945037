/*
 * Shows a wizard page that adds a large picture, inside a group box, to the inherited advanced
 * report name page. After the base Init runs, Init chooses the picture. It uses the owner's wizard
 * bitmap when the owner exposes one taller than 290 pixels, and otherwise a bitmap embedded in the
 * assembly. The designer method builds both controls, and Dispose frees their container before the
 * base cleanup.
 */
using System.Windows.Forms;

namespace dalraRa.BA9Segmentation
{
    /// <summary>
    /// Summary description for AdvancedSegmentationReportNamePage.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class AdvancedSegmentationReportNamePage : Reports.AdvancedReportNamePage
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBoxBig;
        private System.Windows.Forms.GroupBox groupBoxBigPicture;

        public AdvancedSegmentationReportNamePage()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        public override void Init(object application, ESRI.ArcGIS.esriSystem.IPropertySet wizardParams, ESRI.ArcGIS.esriSystem.IPropertySet resultProperties)
        {
            base.Init(application, wizardParams, resultProperties);
            System.Drawing.Image bigImage = null;
            // When Owner does not implement the interface, the as-cast yields null and the
            // embedded image is used.
            BAInterfaces.IBA9ComponentInfo oComponentInfo = this.Owner as BAInterfaces.IBA9ComponentInfo;
            // A zero WizardBitmap means there is no handle, so FromHbitmap is never called.
            if (oComponentInfo != null && oComponentInfo.WizardBitmap != 0)
            {
                System.Drawing.Image wizImage = System.Drawing.Image.FromHbitmap(new System.IntPtr(oComponentInfo.WizardBitmap));
                // A 200-pixel-high bitmap fails this check and the default replaces it.
                if (wizImage.Size.Height > 290)
                {
                    bigImage = wizImage;
                }
            }
            if (bigImage == null)
            {
                // use the default image embedded in this assembly
                bigImage = new System.Drawing.Bitmap(typeof(AdvancedSegmentationReportNamePage).Assembly.GetManifestResourceStream("dalraRa.BA9Segmentation.res.SegmentationReportWiz.bmp"));
            }
            this.pictureBoxBig.Image = bigImage;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on explicit disposal, not on the finalizer
            // path.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedSegmentationReportNamePage));
            this.pictureBoxBig = new System.Windows.Forms.PictureBox();
            this.groupBoxBigPicture = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBig)).BeginInit();
            this.groupBoxBigPicture.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBoxBig
            // 
            resources.ApplyResources(this.pictureBoxBig, "pictureBoxBig");
            this.pictureBoxBig.Name = "pictureBoxBig";
            this.pictureBoxBig.TabStop = false;
            // 
            // groupBoxBigPicture
            // 
            this.groupBoxBigPicture.Controls.Add(this.pictureBoxBig);
            resources.ApplyResources(this.groupBoxBigPicture, "groupBoxBigPicture");
            this.groupBoxBigPicture.Name = "groupBoxBigPicture";
            this.groupBoxBigPicture.TabStop = false;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxBigPicture);
            this.Name = "AdvancedSegmentationReportNamePage";
            this.Controls.SetChildIndex(this.groupBoxBigPicture, 0);
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBig)).EndInit();
            this.groupBoxBigPicture.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
