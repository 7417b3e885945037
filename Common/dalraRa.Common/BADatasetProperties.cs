using dalraRa.BAInterfaces;

namespace dalraRa.Common
{
    /// <summary>
    /// The properties of a data set in the registry (the user's over the installation's), under
    /// BusinessAnalyst\Datasets\&lt;ID&gt;; an empty ID means the current data set. Without a data set
    /// every property reads as null and nothing is written.
    /// </summary>
    public class BADatasetProperties : IBA9PropertySet
    {
        private readonly string m_datasetID;

        public BADatasetProperties(string datasetID)
        {
            m_datasetID = datasetID;
        }

        private string KeyPath
        {
            get
            {
                string id = string.IsNullOrEmpty(m_datasetID) ? DatasetUtilities.CurrentDatasetID : m_datasetID;
                return string.IsNullOrEmpty(id) ? null : BARegistryUtilities.BA_KEY_PATH + "\\" + BARegistryUtilities.BA_DATASETS_KEY_NAME + "\\" + id;
            }
        }

        public object GetProperty(string name)
        {
            string keyPath = KeyPath;
            if (keyPath == null)
                return null;
            return BARegistryUtilities.GetValue(RegistryRoots.CurrentUser, keyPath, name) ?? BARegistryUtilities.GetValue(RegistryRoots.LocalMachine, keyPath, name);
        }

        public void SetProperty(string name, object value)
        {
            string keyPath = KeyPath;
            if (keyPath != null)
                BARegistryUtilities.SetValue(RegistryRoots.CurrentUser, keyPath, name, value);
        }
    }
}
