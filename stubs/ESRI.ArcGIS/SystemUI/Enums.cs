// Stand-in for the host GIS application's API (SystemUI): the enumerations that the callers use.
namespace ESRI.ArcGIS.SystemUI
{
    public enum esriCommandTypes
    {
        esriCmdTypeCommand = 0,
        esriCmdTypeTool = 1,
        esriCmdTypeMenu = 2,
        esriCmdTypeToolbar = 3,
        esriCmdTypeMultiItem = 4,
        esriCmdTypeToolControl = 5
    }
}
