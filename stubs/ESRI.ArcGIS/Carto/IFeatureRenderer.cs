// Stand-in for the host GIS API: renderers are plain data holders (nothing is drawn).
using ESRI.ArcGIS.Display;

namespace ESRI.ArcGIS.Carto
{
    public interface IFeatureRenderer
    {
    }

    public interface ISimpleRenderer
    {
        ISymbol Symbol { get; set; }
        string Label { get; set; }
        string Description { get; set; }
    }

    public class SimpleRendererClass : ISimpleRenderer, IFeatureRenderer
    {
        public ISymbol Symbol { get; set; }
        public string Label { get; set; }
        public string Description { get; set; }
    }
}
