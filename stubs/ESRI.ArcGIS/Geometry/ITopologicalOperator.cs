// Stand-in for the host GIS API: topological operations (done by NetTopologySuite).
namespace ESRI.ArcGIS.Geometry
{
    public interface ITopologicalOperator
    {
        bool IsKnownSimple { get; }
        bool IsSimple { get; }
        IGeometry Boundary { get; }
        IGeometry Buffer(double distance);
        IGeometry Union(IGeometry other);
        IGeometry Difference(IGeometry other);
        IGeometry Intersect(IGeometry other, esriGeometryDimension resultDimension);
        IGeometry SymmetricDifference(IGeometry other);
        IGeometry ConvexHull();
        void Clip(IEnvelope clipperEnvelope);
        void Simplify();
        void ConstructUnion(IEnumGeometry geometries);
    }

    public interface ITopologicalOperator2 : ITopologicalOperator
    {
        bool IsKnownSimple_2 { set; }
    }
}
