// Stand-in for the host GIS API: a combo box of the host's toolbars (the callers name it in an alias only).
namespace ESRI.ArcGIS.Carto
{
    public interface IComboBox
    {
    }
}
