// Stand-in for the host GIS application's API (esriSystem): an extension that the application loads and starts.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IExtension
    {
        string Name { get; }
        void Startup(ref object initializationData);
        void Shutdown();
    }

    public interface IExtensionConfig
    {
        string Description { get; }
        string ProductName { get; }
        esriExtensionState State { get; set; }
    }
}
