// Stand-in for the host GIS API: an enumeration of geometries (GeometryBagClass gives one).
namespace ESRI.ArcGIS.Geometry
{
    public interface IEnumGeometry
    {
        int Count { get; }
        IGeometry Next();
        void Reset();
    }
}
