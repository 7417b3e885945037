using System.Collections.Generic;
using BACommonInterfacesLib;
using Microsoft.Win32;

namespace BADatasetsManagerLib
{
    /// <summary>
    /// Creates the data set manager. The manager lists the data sets that the data installer
    /// registered under the datasets key of BARegistryUtilities.BA_KEY_PATH in HKLM (one subkey per data set,
    /// with the values Caption and PresetDataDir); with no data installed it lists none.
    /// </summary>
    public class DSManagerFactoryClass : IDSManagerFactory
    {
        private static DatasetManager s_manager;

        public IDSManager DSManager
        {
            get
            {
                if (s_manager == null)
                    s_manager = new DatasetManager();
                return s_manager;
            }
        }

        /// <summary>Lists the data sets anew at the next use (after data sets were registered).</summary>
        public static void Refresh()
        {
            s_manager = null;
        }

        private class DatasetManager : IDSManager
        {
            private readonly List<IDSDataset> m_datasets = new List<IDSDataset>();

            public DatasetManager()
            {
                try
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(dalraRa.Common.BARegistryUtilities.BA_KEY_PATH + "\\" + dalraRa.Common.BARegistryUtilities.BA_DATASETS_KEY_NAME))
                    {
                        if (key == null)
                            return;
                        foreach (string id in key.GetSubKeyNames())
                        {
                            using (RegistryKey dsKey = key.OpenSubKey(id))
                            {
                                m_datasets.Add(new DSDataset(id, dsKey.GetValue("Caption") as string ?? id, dsKey.GetValue("PresetDataDir") as string));
                            }
                        }
                    }
                }
                catch
                {
                    m_datasets.Clear();
                }
            }

            public int DatasetCount { get { return m_datasets.Count; } }

            public IDSDataset get_Dataset(int index)
            {
                return m_datasets[index];
            }

            public IDSDataset GetDatasetByID(string id)
            {
                if (string.IsNullOrEmpty(id))
                    return null;
                return m_datasets.Find(d => string.Equals(d.ID, id, System.StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// A registered data set. Its tasks and layers come with its data, which the registry
        /// entry doesn't describe: lookups find none.
        /// </summary>
        private class DSDataset : IDSDataset, IDSTasks, IDSLayers
        {
            public DSDataset(string id, string caption, string presetDataDir)
            {
                ID = id;
                Caption = caption;
                PresetDataDir = presetDataDir;
            }

            public string ID { get; private set; }
            public string Caption { get; private set; }
            public string PresetDataDir { get; private set; }
            public IDSTasks Tasks { get { return this; } }
            public IDSLayers Layers { get { return this; } }
            public ESRI.ArcGIS.Geodatabase.IWorkspace Workspace { get { return null; } }

            int IDSTasks.Count { get { return 0; } }
            public IDSTask FindTaskByID(string id) { return null; }
            public IDSTask FindTaskByType(string type) { return null; }
            public IDSTask get_Task(int index) { throw new System.ArgumentOutOfRangeException("index"); }

            int IDSLayers.Count { get { return 0; } }
            public IDSLayer get_Layer(int index) { throw new System.ArgumentOutOfRangeException("index"); }
            public System.Collections.Generic.IList<IDSLayer> Layer { get { return new IDSLayer[0]; } }
        }
    }
}
