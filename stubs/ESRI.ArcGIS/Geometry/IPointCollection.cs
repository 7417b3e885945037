// Stand-in for the host GIS API: the vertices of a geometry.
namespace ESRI.ArcGIS.Geometry
{
    public interface IPointCollection
    {
        int PointCount { get; }
        IPoint get_Point(int i);
        void AddPoint(IPoint inPoint, ref object before, ref object after);
        void AddPoint(IPoint inPoint);
    }
}
