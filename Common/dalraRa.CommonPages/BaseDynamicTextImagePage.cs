using System.Runtime.InteropServices;

namespace dalraRa.CommonPages
{
    /// <summary>
    /// A picture-and-hint page whose picture and hint the page changes with the user's choice
    /// (bitmapPicBox.Image and Hint).
    /// </summary>
    [ComVisible(true)]
    public class BaseDynamicTextImagePage : BaseStaticTextImagePage
    {
    }
}
