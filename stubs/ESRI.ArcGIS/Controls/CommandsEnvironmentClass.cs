// Stand-in for the host GIS application's API (Controls): the settings that the application's layer commands
// (swipe, transparency) share: the layer each of them works on.
using ESRI.ArcGIS.Carto;

namespace ESRI.ArcGIS.Controls
{
    public class CommandsEnvironmentClass
    {
        public ILayer SwipeLayer { get; set; }
        public ILayer TransparencyLayer { get; set; }
    }
}
