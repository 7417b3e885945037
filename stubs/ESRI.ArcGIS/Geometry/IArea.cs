// Stand-in for the host GIS API: area, centroid and label point of a surface.
namespace ESRI.ArcGIS.Geometry
{
    public interface IArea
    {
        double Area { get; }
        IPoint Centroid { get; }
        IPoint LabelPoint { get; }
    }
}
