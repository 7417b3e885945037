// Stand-in for the host GIS application's API (Framework): the enumerations that the callers use.
namespace ESRI.ArcGIS.Framework
{
    public enum esriDockFlags
    {
        esriDockNoChange = 0,
        esriDockLeft = 1,
        esriDockRight = 2,
        esriDockTop = 4,
        esriDockBottom = 8,
        esriDockTabbed = 16,
        esriDockFloat = 32,
        esriDockHide = 64,
        esriDockShow = 128,
        esriDockUnPinned = 256
    }

    public enum esriCmdBarType
    {
        esriCmdBarTypeToolbar = 0,
        esriCmdBarTypeMenu = 1,
        esriCmdBarTypeShortcutMenu = 2
    }

    public enum esriProgressAnimationTypes
    {
        esriProgressSpiral = 0,
        esriProgressGlobe = 1,
        esriDownloadFile = 2,
        esriProgressPrint = 3
    }

    public enum esriWindowState
    {
        esriWSNormal = 0,
        esriWSMinimize = 1,
        esriWSMaximize = 2,
        esriWSFloating = 3
    }

    /// <summary>Mouse pointers (the numbers that IMouseCursor.SetCursor takes).</summary>
    public enum esriControlsMousePointer
    {
        /// <summary>
        /// Only three pointers are listed in this stub, while the host's enumeration has many more,
        /// such as crosshair and I-beam.
        /// </summary>
        esriPointerDefault = 0,
        esriPointerArrow = 1,
        esriPointerHourglass = 2
    }
}
