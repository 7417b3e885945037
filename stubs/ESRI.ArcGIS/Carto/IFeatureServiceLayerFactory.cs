// Stand-in for the host GIS API: makes layers of a feature service. The stand-in has no feature service client, so
// creating a layer fails as it does with an unreachable server.
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.GISClient;

namespace ESRI.ArcGIS.Carto
{
    public interface IFeatureServiceLayerFactory
    {
        IEnumLayer CreateSubLayer(IAGSServerObjectName3 serverObjectName, string layerName, out IEnumTable tables);
    }

    public class FeatureServerLayerFactoryClass : IFeatureServiceLayerFactory
    {
        public IEnumLayer CreateSubLayer(IAGSServerObjectName3 serverObjectName, string layerName, out IEnumTable tables)
        {
            tables = null;
            throw new System.Runtime.InteropServices.COMException("The feature service can't be reached: " + (serverObjectName == null ? "" : serverObjectName.URL));
        }
    }
}
