// Stand-in for the host GIS API (ESRI.ArcGIS.Carto enums).
namespace ESRI.ArcGIS.Carto
{
    public enum esriViewDrawPhase
    {
        esriViewNone = 0,
        esriViewBackground = 1,
        esriViewGeography = 2,
        esriViewGeoSelection = 4,
        esriViewGraphics = 8,
        esriViewGraphicSelection = 16,
        esriViewForeground = 32,
        esriViewAll = 255
    }

    public enum esriSelectionResultEnum
    {
        esriSelectionResultNew = 0,
        esriSelectionResultAdd = 1,
        esriSelectionResultSubtract = 2,
        esriSelectionResultAnd = 3,
        esriSelectionResultXOR = 4
    }
}
