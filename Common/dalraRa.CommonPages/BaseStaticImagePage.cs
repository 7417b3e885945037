/*
 * Lays out the wizard picture in a 120-pixel strip at the page's left edge, leaving the rest of
 * the fixed-size page to derived pages.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using dalraRa.Common;

namespace dalraRa.CommonPages
{
    /// <summary>
    /// A wizard page with the wizard's picture along its left side (bitmapPicBox); the page's own
    /// controls take the rest.
    /// </summary>
    [ComVisible(true)]
    public class BaseStaticImagePage : BaseWizardPage
    {
        protected PictureBox bitmapPicBox;
        protected GroupBox groupBox;

        public BaseStaticImagePage()
        {
            this.bitmapPicBox = new PictureBox();
            this.groupBox = new GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
            this.SuspendLayout();

            this.bitmapPicBox.Name = "bitmapPicBox";
            this.bitmapPicBox.Location = new Point(0, 0);
            this.bitmapPicBox.Size = new Size(120, 320);
            // Zoom scales the picture to fit the 120×320 box while keeping its aspect ratio.
            this.bitmapPicBox.SizeMode = PictureBoxSizeMode.Zoom;
            this.bitmapPicBox.TabStop = false;

            this.groupBox.Name = "groupBox";
            // The group box is created hidden.
            this.groupBox.Visible = false;

            this.Controls.Add(this.bitmapPicBox);
            this.Controls.Add(this.groupBox);
            // The page is 520×330; derived pages place their controls to the right of the picture
            // strip, starting at x = 126 or 130.
            this.Size = new Size(520, 330);
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
