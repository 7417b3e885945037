/*
 * Loads the extension's embedded PNG images by name. Each property read builds a new Bitmap from
 * the manifest resource stream, and the caller owns that Bitmap.
 */
using System.Drawing;

namespace dalraRa.BAExtension.Properties
{
    /// <summary>The extension's images read by name (embedded as dalraRa.BAExtension.res.&lt;name&gt;.png).</summary>
    internal static class Resources
    {
        private static Bitmap Image(string name)
        {
            return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("dalraRa.BAExtension.res." + name + ".png"));
        }

        internal static Bitmap BusinessBingSearch16
        {
            get { return Image("BusinessBingSearch16"); }
        }
    }
}
