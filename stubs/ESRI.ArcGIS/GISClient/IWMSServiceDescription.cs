// Stand-in for the host GIS API (GISClient): descriptions of a WMS service and of one of its layers.
namespace ESRI.ArcGIS.GISClient
{
    public interface IWMSServiceDescription
    {
        string WMSName { get; }
        string WMSTitle { get; }
    }

    public interface IWMSLayerDescription
    {
        string Name { get; }
        string Title { get; }
    }
}
