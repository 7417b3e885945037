// Stand-in for the host GIS API: the geometry base interface.
namespace ESRI.ArcGIS.Geometry
{
    public interface IGeometry
    {
        esriGeometryType GeometryType { get; }
        esriGeometryDimension Dimension { get; }
        ISpatialReference SpatialReference { get; set; }
        IEnvelope Envelope { get; }
        bool IsEmpty { get; }
        void SetEmpty();
        void Project(ISpatialReference newReferenceSystem);
        void QueryEnvelope(IEnvelope outEnvelope);
    }
}
