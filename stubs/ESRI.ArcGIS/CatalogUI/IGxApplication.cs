// Stand-in for the host GIS application's API (CatalogUI): the catalog application (its catalog and selection).
using ESRI.ArcGIS.Catalog;

namespace ESRI.ArcGIS.CatalogUI
{
    public interface IGxApplication
    {
        IGxCatalog Catalog { get; }
        IGxObject SelectedObject { get; }
    }
}
