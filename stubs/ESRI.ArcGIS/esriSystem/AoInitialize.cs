// Stand-in for the host GIS application's API (esriSystem): the licence manager. No extension licence is installed
// here, so none is ever checked out.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IAoInitialize
    {
        /// <summary>Whether the licence of the extension (its product code, e.g. "BAExtension") is checked out.</summary>
        bool IsExtensionCheckedOut(string extensionCode);
    }

    public class AoInitializeClass : IAoInitialize
    {
        public bool IsExtensionCheckedOut(string extensionCode)
        {
            return false;
        }
    }
}
