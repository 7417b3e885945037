using dalraRa.BAInterfaces;

namespace dalraRa.Common
{
    /// <summary>
    /// The extension's global properties and the current data set's properties.
    /// </summary>
    public static class BAPropertiesUtilities
    {
        /// <summary>
        /// The global properties of the running extension, or the registry's when the extension
        /// isn't loaded.
        /// </summary>
        public static IBA9PropertySet GetBAGlobalProperties()
        {
            IBA9Properties properties = Utilities.GetBAExtension() as IBA9Properties;
            if (properties != null && properties.GlobalProperties != null)
                return properties.GlobalProperties;
            return new BAGlobalPropertySet();
        }

        public static IBA9PropertySet GetCurrentDatasetProperties()
        {
            return new BADatasetProperties(string.Empty);
        }
    }
}
