using System;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;

namespace dalraRa.Common
{
    /// <summary>
    /// Progress dialogs of the desktop application.
    /// </summary>
    public static class ProgressorUtilitiesDesktop
    {
        /// <summary>
        /// A cancel tracker with a shown progress dialog (titled with the text, ranging from min
        /// to max) owned by the owner: the application, a window handle or a window.
        /// </summary>
        public static ITrackCancel CreateStepProgressor(object owner, string title, int min, int max)
        {
            int hWnd = 0;
            if (owner is IApplication)
                hWnd = ((IApplication)owner).hWnd;
            else if (owner is IntPtr)
                hWnd = ((IntPtr)owner).ToInt32();
            else if (owner is IWin32Window)
                hWnd = ((IWin32Window)owner).Handle.ToInt32();

            ITrackCancel trackCancel = new ESRI.ArcGIS.Display.CancelTrackerClass();
            IStepProgressor progressor = new ProgressDialogFactoryClass().Create(trackCancel, hWnd);
            IProgressDialog2 dialog = progressor as IProgressDialog2;
            if (dialog != null)
            {
                dialog.Title = title;
                dialog.CancelEnabled = true;
            }
            progressor.MinRange = min;
            progressor.MaxRange = max;
            progressor.StepValue = 1;
            progressor.Position = min;
            progressor.Message = title;
            progressor.Show();
            return trackCancel;
        }
    }
}
