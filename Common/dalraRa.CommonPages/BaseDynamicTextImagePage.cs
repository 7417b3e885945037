using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace dalraRa.CommonPages
{
    /// <summary>
    /// A picture-and-hint page whose picture and hint follow the option chosen: each option
    /// (radio button) is given its picture and hint with SubmitRadioButtonToImage.
    /// </summary>
    [ComVisible(true)]
    public class BaseDynamicTextImagePage : BaseStaticTextImagePage
    {
        /// <summary>
        /// The options of the threshold layer page, the page kind's one user that names them: the
        /// threshold area is a ring (1) or a drive time (2); the page keeps the number.
        /// </summary>
        public enum Methods
        {
            TL_UseCircularArea = 1,
            TL_SimpleNetworks = 2
        }

        /// <summary>
        /// Shows the hint and picture while the radio button is checked (and its text, when not
        /// empty, on the button).
        /// </summary>
        protected void SubmitRadioButtonToImage(RadioButton button, string text, string hint, Image image)
        {
            if (button == null)
                return;
            if (!string.IsNullOrEmpty(text))
                button.Text = text;
            button.CheckedChanged += delegate
            {
                if (button.Checked)
                    ShowChoice(hint, image);
            };
            if (button.Checked)
                ShowChoice(hint, image);
        }

        private void ShowChoice(string hint, Image image)
        {
            if (image != null)
                bitmapPicBox.Image = image;
            Hint = hint ?? "";
        }
    }
}
