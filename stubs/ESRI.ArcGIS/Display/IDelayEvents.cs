// Stand-in for the host GIS API: objects whose events can be held back for a while.
namespace ESRI.ArcGIS.Display
{
    public interface IDelayEvents
    {
        bool DelayEvents { set; }
    }
}
