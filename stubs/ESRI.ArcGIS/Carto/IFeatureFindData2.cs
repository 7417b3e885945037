// Stand-in for the host GIS API: one result of the host's Find dialog (a feature and its layer).
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Carto
{
    public interface IFeatureFindData2
    {
        IFeature Feature { get; set; }
        ILayer Layer { get; set; }
    }

    public class FeatureFindDataClass : IFeatureFindData2
    {
        public IFeature Feature { get; set; }
        public ILayer Layer { get; set; }
    }
}
