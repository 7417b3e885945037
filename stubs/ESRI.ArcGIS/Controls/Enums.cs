// Stand-in for the host GIS application's API (Controls): the enumerations that the callers use.
namespace ESRI.ArcGIS.Controls
{
    /// <summary>Mouse pointers (the numbers that IMouseCursor.SetCursor takes).</summary>
    public enum esriControlsMousePointer
    {
        esriPointerDefault = 0,
        esriPointerArrow = 1,
        esriPointerHourglass = 2
    }
}
