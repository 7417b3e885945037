// Stand-in for the host GIS application's API (GeoAnalyst): the code names this namespace in a using directive and
// uses none of its types; this holder makes the namespace exist.
namespace ESRI.ArcGIS.GeoAnalyst
{
    internal static class NamespaceInfo
    {
    }
}
