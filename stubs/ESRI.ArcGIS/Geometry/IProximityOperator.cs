// Stand-in for the host GIS API: distances (done by NetTopologySuite).
namespace ESRI.ArcGIS.Geometry
{
    public interface IProximityOperator
    {
        double ReturnDistance(IGeometry other);
    }
}
