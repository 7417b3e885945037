// Stand-in for the host GIS API: an enumeration of tables.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IEnumTable
    {
        ITable Next();
        void Reset();
    }
}
