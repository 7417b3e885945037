using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.LocationUI;

namespace dalraRa.Common
{
    /// <summary>
    /// The application's locator list (its locator extension).
    /// </summary>
    public static class LocatorUtilitiesDesktop
    {
        public const string LocatorExtensionName = "Address Locator Extension";

        /// <summary>The application's locator extension, or null when it has none.</summary>
        public static ILocatorExtension GetLocatorExtension(IApplication application)
        {
            return application == null ? null : application.FindExtensionByName(LocatorExtensionName) as ILocatorExtension;
        }
    }
}
