// Stand-in for the host GIS API: spatial predicates (done by NetTopologySuite).
namespace ESRI.ArcGIS.Geometry
{
    public interface IRelationalOperator
    {
        bool Contains(IGeometry other);
        bool Within(IGeometry other);
        bool Disjoint(IGeometry other);
        bool Touches(IGeometry other);
        bool Overlaps(IGeometry other);
        bool Crosses(IGeometry other);
        bool Equals(IGeometry other);
    }
}
