using ESRI.ArcGIS.Geometry;

namespace BABusinessObjectsLib
{
    /// <summary>The area a local business search is limited to.</summary>
    public interface ABLLocationFilter : IABLLocationFilter
    {
        void Init(bablTypeOfLocation type, IGeometry geometryOfPolygonalFeatures);
    }

    public class ABLLocationFilterClass : ABLLocationFilter
    {
        public bablTypeOfLocation Type { get; private set; }

        public IGeometry GeometryOfPolygonalFeatures { get; private set; }

        public void Init(bablTypeOfLocation type, IGeometry geometryOfPolygonalFeatures)
        {
            Type = type;
            GeometryOfPolygonalFeatures = geometryOfPolygonalFeatures;
        }
    }
}
