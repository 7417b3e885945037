// Stand-in for the host GIS API: a curve (path, ring, polyline, polygon outline).
namespace ESRI.ArcGIS.Geometry
{
    public interface ICurve : IGeometry
    {
        double Length { get; }
    }
}
