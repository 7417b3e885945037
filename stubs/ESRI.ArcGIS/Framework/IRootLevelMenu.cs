// Stand-in for the host GIS application's API (Framework): marks a menu definition that the application offers as a menu of its own.
namespace ESRI.ArcGIS.Framework
{
    public interface IRootLevelMenu
    {
    }
}
