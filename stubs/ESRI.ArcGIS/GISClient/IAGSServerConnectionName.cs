// Stand-in for the host GIS application's API (GISClient): the names of a GIS server connection and of a service on it.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.GISClient
{
    public interface IAGSServerConnectionName
    {
        IPropertySet ConnectionProperties { get; set; }
    }

    public interface IAGSServerConnectionName2 : IAGSServerConnectionName
    {
    }

    public class AGSServerConnectionNameClass : IAGSServerConnectionName2
    {
        public IPropertySet ConnectionProperties { get; set; }
    }

    public interface IAGSServerObjectName
    {
        string Name { get; set; }
        string Type { get; set; }
        IAGSServerConnectionName AGSServerConnectionName { get; set; }
    }

    public interface IAGSServerObjectName3 : IAGSServerObjectName
    {
        string URL { get; set; }
    }

    public class AGSServerObjectNameClass : IAGSServerObjectName3
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public string URL { get; set; }
        public IAGSServerConnectionName AGSServerConnectionName { get; set; }
    }
}
