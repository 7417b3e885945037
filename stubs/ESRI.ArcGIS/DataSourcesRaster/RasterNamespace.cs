// Stand-in for the host GIS API: the raster data sources namespace, which the callers import but whose types they don't use.
namespace ESRI.ArcGIS.DataSourcesRaster
{
    internal static class RasterNamespace
    {
    }
}
