using ESRI.ArcGIS.ArcMapUI;

namespace dalraRa
{
    /// <summary>
    /// The map document of the running host application.
    /// </summary>
    public static class ArcMap
    {
        public static IMxDocument Document
        {
            get { return ArcGIS.Document as IMxDocument; }
        }
    }
}
