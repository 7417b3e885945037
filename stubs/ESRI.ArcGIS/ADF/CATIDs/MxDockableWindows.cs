// Stand-in for the host GIS application's API (ADF.CATIDs): the component category of the application's dockable
// windows. Registering writes the class's key under the category in HKEY_CURRENT_USER (the stand-in's registry).
using Microsoft.Win32;

namespace ESRI.ArcGIS.ADF.CATIDs
{
    public static class MxDockableWindows
    {
        private const string CategoryKey = @"Software\Host\Categories\MxDockableWindows";

        public static void Register(string CLSID)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(CategoryKey + @"\" + CLSID))
            {
            }
        }

        public static void Unregister(string CLSID)
        {
            Registry.CurrentUser.DeleteSubKeyTree(CategoryKey + @"\" + CLSID, false);
        }
    }
}
