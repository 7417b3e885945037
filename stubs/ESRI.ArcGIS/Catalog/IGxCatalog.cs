// Stand-in for the host GIS application's API (Catalog): the catalog, which finds its objects by full name.

namespace ESRI.ArcGIS.Catalog
{
    public interface IGxCatalog
    {
        /// <summary>The object(s) of that full name: one IGxObject when count is 1, an IEnumGxObject when more, null when none.</summary>
        object GetObjectFromFullName(string name, out int numFound);
    }
}
