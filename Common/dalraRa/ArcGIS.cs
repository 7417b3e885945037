using System.Windows.Forms;
using dalraRa.Common;
using ESRI.ArcGIS.Framework;

namespace dalraRa
{
    /// <summary>
    /// The running host application, its document and its main window.
    /// </summary>
    public static class ArcGIS
    {
        /// <summary>Product key of the host's settings in the registry (a subkey of the host maker's key).</summary>
        public const string Product = "Desktop10.8";

        public static IApplication Application
        {
            get { return AppRef.Running; }
        }

        public static IDocument Document
        {
            get
            {
                IApplication application = Application;
                return application == null ? null : application.Document;
            }
        }

        /// <summary>
        /// The main window, as the owner of dialogs; null when there is no application or it has
        /// no window (Mono's message boxes fail on an owner that isn't a window).
        /// </summary>
        public static IWin32Window Window
        {
            get
            {
                IApplication application = Application;
                return application == null || application.hWnd == 0 ? null : new WindowObject(new System.IntPtr(application.hWnd));
            }
        }
    }
}
