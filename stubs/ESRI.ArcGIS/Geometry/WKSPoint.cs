// Stand-in for the host GIS API: a plain coordinate pair.
namespace ESRI.ArcGIS.Geometry
{
    public struct WKSPoint
    {
        public double X;
        public double Y;
    }
}
