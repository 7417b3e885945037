// Stand-in for the host GIS API: the data sources namespace, which the callers import but whose types they don't use.
namespace ESRI.ArcGIS.DataSources
{
    internal static class DataSourcesNamespace
    {
    }
}
