// Stand-in for the host GIS application's API (Output): the code names this namespace in a using directive and
// uses none of its types; this holder makes the namespace exist.
namespace ESRI.ArcGIS.Output
{
    internal static class NamespaceInfo
    {
    }
}
