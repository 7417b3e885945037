// Stand-in for the host GIS API: WMS layers. The stand-in has no WMS client, so no layer of these kinds is ever made.
using ESRI.ArcGIS.GISClient;

namespace ESRI.ArcGIS.Carto
{
    public interface IWMSLayer : ILayer
    {
        IWMSLayerDescription WMSLayerDescription { get; }
        IWMSServiceDescription WMSServiceDescription { get; }
    }

    public interface IWMSGroupLayer : ICompositeLayer, ILayer
    {
        IWMSServiceDescription WMSServiceDescription { get; }
    }
}
