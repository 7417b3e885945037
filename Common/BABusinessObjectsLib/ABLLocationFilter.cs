/*
 * Holds the area a business search is restricted to: a location type with the geometry of
 * polygonal features, a layer named by the caller with a flag for selected features only, and a
 * list of specific places. Each part is set separately and none checks the others.
 */
using ESRI.ArcGIS.Geometry;

namespace BABusinessObjectsLib
{
    /// <summary>The area a local business search is limited to.</summary>
    public interface ABLLocationFilter : IABLLocationFilter
    {
        void Init(bablTypeOfLocation type, IGeometry geometryOfPolygonalFeatures);

        /// <summary>The layer of the polygonal features (found in the map by name), and whether only its selected features count.</summary>
        void PutPolygonalLayerName(string layerName, bool selectedFeaturesOnly);

        string GetPolygonalLayerName(out bool selectedFeaturesOnly);
    }

    public class ABLLocationFilterClass : ABLLocationFilter
    {
        public bablTypeOfLocation Type { get; private set; }

        public IGeometry GeometryOfPolygonalFeatures { get; private set; }

        /// <summary>
        /// Created once with the object and exposed without a setter; callers add places through
        /// the returned list.
        /// </summary>
        private readonly ABLSpecificLocations m_specificLocations = new ABLSpecificLocations();

        public ABLSpecificLocations SpecificLocations
        {
            get { return m_specificLocations; }
        }

        public void Init(bablTypeOfLocation type, IGeometry geometryOfPolygonalFeatures)
        {
            Type = type;
            GeometryOfPolygonalFeatures = geometryOfPolygonalFeatures;
        }

        private string m_polygonalLayerName;
        private bool m_selectedFeaturesOnly;

        public void PutPolygonalLayerName(string layerName, bool selectedFeaturesOnly)
        {
            m_polygonalLayerName = layerName;
            m_selectedFeaturesOnly = selectedFeaturesOnly;
        }

        public string GetPolygonalLayerName(out bool selectedFeaturesOnly)
        {
            // Before PutPolygonalLayerName is called this yields a null name and false.
            selectedFeaturesOnly = m_selectedFeaturesOnly;
            return m_polygonalLayerName;
        }
    }
}
