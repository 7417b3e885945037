// Stand-in for the host GIS API: the parts of a geometry (rings, paths, points, bag members).
namespace ESRI.ArcGIS.Geometry
{
    public interface IGeometryCollection
    {
        int GeometryCount { get; }
        IGeometry get_Geometry(int index);
        void AddGeometry(IGeometry inGeometry, ref object before, ref object after);
        void AddGeometry(IGeometry inGeometry);
    }
}
