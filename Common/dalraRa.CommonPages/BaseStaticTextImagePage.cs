using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace dalraRa.CommonPages
{
    /// <summary>
    /// A picture page that also shows the page's Hint in a text area (hintLabel) along its bottom.
    /// </summary>
    [ComVisible(true)]
    public class BaseStaticTextImagePage : BaseStaticImagePage
    {
        protected Label hintLabel;

        public BaseStaticTextImagePage()
        {
            this.hintLabel = new Label();
            this.SuspendLayout();
            this.hintLabel.Name = "hintLabel";
            this.hintLabel.Location = new Point(126, 270);
            this.hintLabel.Size = new Size(390, 56);
            this.hintLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            this.Controls.Add(this.hintLabel);
            this.ResumeLayout(false);
        }

        /// <summary>The picture along the page's left side.</summary>
        public Image Image
        {
            get { return bitmapPicBox.Image; }
            set { bitmapPicBox.Image = value; }
        }

        protected override void OnHintChanged()
        {
            base.OnHintChanged();
            if (hintLabel != null)
                hintLabel.Text = Hint;
        }

        /// <summary>Whether a change of the control updates the page's text; pages leave out controls of their own.</summary>
        protected virtual bool CheckForUpdateText(Control control)
        {
            return true;
        }

        public override bool OnLoad()
        {
            bool result = base.OnLoad();
            if (!string.IsNullOrEmpty(Hint))
                hintLabel.Text = Hint;
            return result;
        }
    }
}
