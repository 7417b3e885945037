using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Framework;

namespace dalraRa.Common
{
    /// <summary>
    /// Keeps the catalog applications running on the machine up to date with what a tool wrote.
    /// </summary>
    public static class GPFunctionUtilitiesDesktop
    {
        /// <summary>Refreshes the catalog object(s) of that full name in every running catalog application.</summary>
        public static void RefreshArcCatalogsForGxObject(string fullName)
        {
            IAppROT rot = new AppROTClass();
            for (int i = 0; i < rot.Count; i++)
            {
                IGxApplication gxApp = rot[i] as IGxApplication;
                if (gxApp == null || gxApp.Catalog == null)
                    continue;
                int count;
                object found = gxApp.Catalog.GetObjectFromFullName(fullName, out count);
                if (count == 1 && found is IGxObject)
                    ((IGxObject)found).Refresh();
                else if (count > 1 && found is IEnumGxObject)
                {
                    IEnumGxObject objects = (IEnumGxObject)found;
                    objects.Reset();
                    for (IGxObject o = objects.Next(); o != null; o = objects.Next())
                        o.Refresh();
                }
            }
        }
    }
}
