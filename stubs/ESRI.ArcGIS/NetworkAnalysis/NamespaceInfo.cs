// Stand-in for the host GIS application's API (NetworkAnalysis): the code names this namespace in a using directive and
// uses none of its types; this holder makes the namespace exist.
namespace ESRI.ArcGIS.NetworkAnalysis
{
    internal static class NamespaceInfo
    {
    }
}
