using System;
using Microsoft.Win32;

namespace dalraRa.Common
{
    /// <summary>
    /// Reads and writes the extension's settings in the registry. Global properties are the
    /// user's values (HKCU) over the installation's defaults (HKLM); dataset properties are kept
    /// per dataset under the Datasets key.
    /// </summary>
    public static class BARegistryUtilities
    {
        public const string BA_KEY_PATH = @"SOFTWARE\ESRI\BusinessAnalyst";
        public const string BA_DATASETS_KEY_NAME = "Datasets";
        public const string BA_GLOBAL_PROPERTIES_KEY_NAME = "GlobalProperties";
        public const RegistryRoots BA_REG_ROOT_GLOBAL_PROPERTIES = RegistryRoots.CurrentUser;

        public static string GlobalPropertiesKeyPath
        {
            get { return BA_KEY_PATH + "\\" + BA_GLOBAL_PROPERTIES_KEY_NAME; }
        }

        private static RegistryKey Root(RegistryRoots root)
        {
            return root == RegistryRoots.LocalMachine ? Registry.LocalMachine : Registry.CurrentUser;
        }

        /// <summary>
        /// The value, or null when the key or the value is missing or can't be read.
        /// </summary>
        public static object GetValue(RegistryRoots root, string keyPath, string valueName)
        {
            try
            {
                using (RegistryKey key = Root(root).OpenSubKey(keyPath, false))
                {
                    return key == null ? null : key.GetValue(valueName);
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Writes the value, creating the key if needed. Booleans are stored as their text.
        /// </summary>
        public static void SetValue(RegistryRoots root, string keyPath, string valueName, object value)
        {
            using (RegistryKey key = Root(root).CreateSubKey(keyPath))
            {
                if (value == null)
                    key.DeleteValue(valueName, false);
                else if (value is bool)
                    key.SetValue(valueName, value.ToString());
                else
                    key.SetValue(valueName, value);
            }
        }

        /// <summary>
        /// The user's value of a global property, or the installation's default when the user has
        /// none.
        /// </summary>
        public static object GetGlobalProperty(string name)
        {
            object value = GetValue(RegistryRoots.CurrentUser, GlobalPropertiesKeyPath, name);
            return value ?? GetDefaultGlobalProperty(name);
        }

        public static void SetGlobalProperty(string name, object value)
        {
            SetValue(RegistryRoots.CurrentUser, GlobalPropertiesKeyPath, name, value);
        }

        /// <summary>
        /// The installation's default of a global property (HKLM), or null.
        /// </summary>
        public static object GetDefaultGlobalProperty(string name)
        {
            return GetValue(RegistryRoots.LocalMachine, GlobalPropertiesKeyPath, name);
        }

        /// <summary>
        /// A property of the current dataset (user's value over the installation's), or null when
        /// no dataset is current.
        /// </summary>
        public static object GetDatasetProperty(string name)
        {
            string datasetID = DatasetUtilities.CurrentDatasetID;
            if (string.IsNullOrEmpty(datasetID))
                return null;
            string keyPath = BA_KEY_PATH + "\\" + BA_DATASETS_KEY_NAME + "\\" + datasetID;
            return GetValue(RegistryRoots.CurrentUser, keyPath, name) ?? GetValue(RegistryRoots.LocalMachine, keyPath, name);
        }
    }
}
