/*
 * A user control for picture-symbol settings: a checkbox that turns the options on, a read-only
 * image path filled through a file dialog, a size spinner and a preview. Each property setter and
 * each control handler calls UpdateControls. UpdateControls enables or disables the panel, reloads
 * the preview when the file changes, flags a bad image format or a size that is not positive,
 * stores the result in ParamsAreOK and then raises StateChanged for the host.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ESRI.ArcGIS.esriSystem;
using dalraRa.Common;

namespace dalraRa.CustomerStoreSetup
{
    /// <summary>
    /// Control that edits the picture symbol parameters: image file and symbol size.
    /// </summary>
    public class PictureSymbolParamsCtrl : System.Windows.Forms.UserControl
    {
        #region Private Data Members
        private System.Windows.Forms.PictureBox previewPictureBox;
        private System.Windows.Forms.Button browseButton;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox usePictureSymbolChk;
        private System.Windows.Forms.TextBox imageFilePathText;
        private System.Windows.Forms.Panel pictureSymbolPanel;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.NumericUpDown picSymbolSize;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Path of the image last loaded into the preview; compared with the text box so an
        /// unchanged file is not read again.
        /// </summary>
        private string m_prevFileName = "";
        /// <summary>
        /// Validity from the last UpdateControls; false until it first runs.
        /// </summary>
        private bool m_paramsOK = false;
        #endregion

        /// <summary>
        /// Raised at the end of every UpdateControls, whether or not the state actually changed.
        /// </summary>
        public event OnStateChanged StateChanged;				//Description of the parameters state changed
        public delegate void OnStateChanged(object sender, EventArgs e);
        private void FireStateChanged()
        {
            if (StateChanged != null)
            {
                //notify subscribers
                StateChanged(this, new EventArgs());
            }
        }

        public PictureSymbolParamsCtrl()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }


        #region Component Designer Functions

        public bool UsePictureSymbol
        {
            get
            {
                return this.usePictureSymbolChk.Checked;
            }
            set
            {
                this.usePictureSymbolChk.Checked = value;
                UpdateControls();
            }
        }
        public string ImageFilePath
        {
            get
            {
                return this.imageFilePathText.Text;
            }
            set
            {
                this.imageFilePathText.Text = value;
                UpdateControls();
            }
        }

        public int PictureSymbolSize
        {
            get
            {
                // The decimal spinner value is truncated to int.
                int res = (int)(this.picSymbolSize.Value);
                return res;
            }
            set
            {
                // Negative values are clamped to 0, which UpdateControls then flags as not
                // positive while picture symbols are on.
                if (value >= 0)
                    this.picSymbolSize.Value = value;
                else
                    this.picSymbolSize.Value = 0;
                UpdateControls();
            }
        }

        public bool ParamsAreOK
        {
            get
            {
                return m_paramsOK;
            }
        }


        /// <summary>
        /// With the checkbox off, the panel is disabled, errors are cleared, the preview is emptied
        /// and the state counts as valid. With it on, the image is reloaded only when the path
        /// differs from the last loaded one or no preview is shown, and the size must be above
        /// zero.
        /// </summary>
        private void UpdateControls()
        {
            bool stateOK = true;
            // If checkbox 'use picture symbol' is checked enable the picture symbol controls
            if (!this.usePictureSymbolChk.Checked)
            {
                this.pictureSymbolPanel.Enabled = false;
                this.errorProvider1.SetError(this.picSymbolSize, string.Empty);
                this.errorProvider1.SetError(this.browseButton, string.Empty);
                this.previewPictureBox.Image = null;
            }
            else
            {
                pictureSymbolPanel.Enabled = true;

                // look on the picture file name
                if (m_prevFileName != imageFilePathText.Text || previewPictureBox.Image == null)
                {
                    // file name changed or image not loaded yet
                    // reload this image from file
                    bool badFormat = false;

                    Image image = null;
                    try
                    {
                        image = Image.FromFile(imageFilePathText.Text);
                    }
                    catch (OutOfMemoryException)
                    {
                        badFormat = true;
                    }
                    catch
                    { }

                    if (image == null)
                    {
                        this.previewPictureBox.Image = this.previewPictureBox.ErrorImage;
                        if (badFormat)
                        {
                            // bad image file format
                            string msg = RMW.GetStr("IDS_BAD_FILE_FORMAT", this);
                            msg = string.Format(msg, System.IO.Path.GetFileName(imageFilePathText.Text));
                            this.errorProvider1.SetError(this.browseButton, msg);
                        }
                        else
                            this.errorProvider1.SetError(this.browseButton, string.Empty);

                        // m_prevFileName is not updated on failure, so the next call tries the
                        // file again.
                        stateOK = false;
                    }
                    else
                    {
                        // Copying into a new Bitmap and disposing the loaded image releases the
                        // file lock that Image.FromFile holds, so the file can be changed while it
                        // is previewed.
                        Bitmap bmp = new Bitmap(image);
                        image.Dispose();
                        image = bmp;

                        this.errorProvider1.SetError(this.browseButton, "");
                        m_prevFileName = imageFilePathText.Text;

                        // Stretched only when the image is larger than the box in both directions;
                        // e.g. 200x200 in a 64x64 box stretches, while 200x40 is centred.
                        if ((previewPictureBox.Width < image.Width) && (previewPictureBox.Height < image.Height))
                            previewPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
                        else
                            previewPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;

                        this.previewPictureBox.Image = image;
                    }
                }

                int pictureSymSize = (int)this.picSymbolSize.Value;
                if (pictureSymSize <= 0)
                {
                    this.errorProvider1.SetError(this.picSymbolSize, RMW.GetStr("IDS_VALUE_SHOULD_BE_POSITIVE", this));
                    stateOK = false;
                }
                else
                    this.errorProvider1.SetError(this.picSymbolSize, string.Empty);
            }
            m_paramsOK = stateOK;

            // notify the outside
            FireStateChanged();
        }

        /// <summary>
        /// The path changes only when the user confirms the dialog; BMP, the first filter, is
        /// preselected.
        /// </summary>
        private void browseButton_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();

            dlg.Filter = "BMP(*.bmp)|*.bmp|JPEG(*.jpg)|*.jpg|GIF(*.gif)|*.gif|EMF(*.emf)|*.emf|PNG(*.png)|*.png|TIFF(*.tif)|*.tif";
            dlg.FilterIndex = 1;
            dlg.RestoreDirectory = true;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                this.imageFilePathText.Text = dlg.FileName;
                UpdateControls();
            }
        }

        private void usePictureSymbolChk_CheckedChanged(object sender, System.EventArgs e)
        {
            UpdateControls();
        }

        private void picSymbolSize_ValueChanged(object sender, System.EventArgs e)
        {
            UpdateControls();
        }

        /// <summary>
        /// Runs on each key release in the spinner as well as on ValueChanged.
        /// </summary>
        private void picSymbolSize_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            UpdateControls();
        }

        #endregion

        #region Component Designer generated code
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PictureSymbolParamsCtrl));
            this.previewPictureBox = new System.Windows.Forms.PictureBox();
            this.browseButton = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.usePictureSymbolChk = new System.Windows.Forms.CheckBox();
            this.imageFilePathText = new System.Windows.Forms.TextBox();
            this.pictureSymbolPanel = new System.Windows.Forms.Panel();
            this.picSymbolSize = new System.Windows.Forms.NumericUpDown();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.previewPictureBox)).BeginInit();
            this.pictureSymbolPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picSymbolSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // previewPictureBox
            // 
            resources.ApplyResources(this.previewPictureBox, "previewPictureBox");
            this.previewPictureBox.Name = "previewPictureBox";
            this.previewPictureBox.TabStop = false;
            // 
            // browseButton
            // 
            resources.ApplyResources(this.browseButton, "browseButton");
            this.browseButton.Name = "browseButton";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // usePictureSymbolChk
            // 
            resources.ApplyResources(this.usePictureSymbolChk, "usePictureSymbolChk");
            this.usePictureSymbolChk.Name = "usePictureSymbolChk";
            this.usePictureSymbolChk.UseVisualStyleBackColor = true;
            this.usePictureSymbolChk.CheckedChanged += new System.EventHandler(this.usePictureSymbolChk_CheckedChanged);
            // 
            // imageFilePathText
            // 
            resources.ApplyResources(this.imageFilePathText, "imageFilePathText");
            this.imageFilePathText.Name = "imageFilePathText";
            this.imageFilePathText.ReadOnly = true;
            // 
            // pictureSymbolPanel
            // 
            resources.ApplyResources(this.pictureSymbolPanel, "pictureSymbolPanel");
            this.pictureSymbolPanel.Controls.Add(this.picSymbolSize);
            this.pictureSymbolPanel.Controls.Add(this.previewPictureBox);
            this.pictureSymbolPanel.Controls.Add(this.browseButton);
            this.pictureSymbolPanel.Controls.Add(this.label4);
            this.pictureSymbolPanel.Controls.Add(this.imageFilePathText);
            this.pictureSymbolPanel.Name = "pictureSymbolPanel";
            // 
            // picSymbolSize
            // 
            resources.ApplyResources(this.picSymbolSize, "picSymbolSize");
            this.picSymbolSize.Name = "picSymbolSize";
            this.picSymbolSize.Value = new decimal(new int[] {
            32,
            0,
            0,
            0});
            this.picSymbolSize.ValueChanged += new System.EventHandler(this.picSymbolSize_ValueChanged);
            this.picSymbolSize.KeyUp += new KeyEventHandler(this.picSymbolSize_KeyUp);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            this.Controls.Add(this.usePictureSymbolChk);
            this.Controls.Add(this.pictureSymbolPanel);
            this.Name = "PictureSymbolParamsCtrl";
            ((System.ComponentModel.ISupportInitialize)(this.previewPictureBox)).EndInit();
            this.pictureSymbolPanel.ResumeLayout(false);
            this.pictureSymbolPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picSymbolSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
