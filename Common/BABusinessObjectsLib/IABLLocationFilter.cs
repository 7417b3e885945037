using ESRI.ArcGIS.Geometry;

namespace BABusinessObjectsLib
{
    /// <summary>Where a business search looks.</summary>
    public enum bablTypeOfLocation
    {
        bablTOLCurrentAnalysisExtent,
        bablTOLCurrentDataFrameExtent,
        bablTOLPolygonalFeatures,
        bablTOLBySpecificLocations,
        bablTOLCompleteStudyArea_NotDefinedInRepository,

        // The names the search options use for the same kinds.
        CurrentAnayslisExtent = bablTOLCurrentAnalysisExtent,
        CurrentMapExtent = bablTOLCurrentDataFrameExtent,
        AreaOfPolygonalFeatures = bablTOLPolygonalFeatures,
        bablLocationByPolygonLayer = bablTOLPolygonalFeatures,
        bablLocationByLocation = bablTOLBySpecificLocations,
    }

    /// <summary>
    /// The area a business search is limited to: the analysis extent, the map extent, the area of
    /// polygonal features, or specific locations.
    /// </summary>
    public interface IABLLocationFilter
    {
        bablTypeOfLocation Type { get; }

        /// <summary>The area of the polygonal features, for bablTOLPolygonalFeatures.</summary>
        IGeometry GeometryOfPolygonalFeatures { get; }

        /// <summary>The places, for bablTOLBySpecificLocations.</summary>
        ABLSpecificLocations SpecificLocations { get; }
    }
}
