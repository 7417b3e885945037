// Stand-in for the host GIS application's API (esriSystem): a light name object that opens what it names.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IName
    {
        string NameString { get; set; }
        object Open();
    }
}
