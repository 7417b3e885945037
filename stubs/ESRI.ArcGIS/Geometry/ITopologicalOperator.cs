// Stand-in for the host GIS API: topological operations (done by NetTopologySuite).
namespace ESRI.ArcGIS.Geometry
{
    public interface ITopologicalOperator
    {
        IGeometry Buffer(double distance);
        IGeometry Union(IGeometry other);
        IGeometry Difference(IGeometry other);
        IGeometry Intersect(IGeometry other, esriGeometryDimension resultDimension);
        IGeometry ConvexHull();
        void Clip(IEnvelope clipperEnvelope);
        void Simplify();
    }
}
