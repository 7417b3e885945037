using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;

namespace dalraRa.Common
{
    /// <summary>
    /// Colors and renderers of the layers the product makes.
    /// </summary>
    public static class RendererUtilities
    {
        public static IRgbColor GetRGBColor(int red, int green, int blue)
        {
            IRgbColor color = new RgbColorClass();
            color.Red = red;
            color.Green = green;
            color.Blue = blue;
            return color;
        }

        /// <summary>
        /// The renderer of a store layer: every store drawn with the symbol given.
        /// </summary>
        public static IFeatureRenderer CreateSymbolsStoreSetup(ISymbol symbol)
        {
            ISimpleRenderer renderer = new SimpleRendererClass();
            renderer.Symbol = symbol;
            return (IFeatureRenderer)renderer;
        }

        /// <summary>
        /// The default renderer of a store layer: red circles with a black outline.
        /// </summary>
        public static IFeatureRenderer CreateSymbolsStoreSetup()
        {
            ISimpleMarkerSymbol marker = new SimpleMarkerSymbolClass();
            marker.Style = esriSimpleMarkerStyle.esriSMSCircle;
            marker.Size = 8;
            marker.Color = GetRGBColor(230, 0, 0);
            marker.Outline = true;
            marker.OutlineColor = GetRGBColor(0, 0, 0);
            marker.OutlineSize = 1;
            return CreateSymbolsStoreSetup((ISymbol)marker);
        }
    }
}
