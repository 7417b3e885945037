using BACommonInterfacesLib;
using BADatasetsManagerLib;

namespace dalraRa.Common
{
    /// <summary>
    /// The installed data sets and the current one (its ID is the global property
    /// "CurrentDataset"). With no data installed there is no current data set.
    /// </summary>
    public static class DatasetUtilities
    {
        private const string CurrentDatasetPropertyName = "CurrentDataset";

        public static IDSManager GetDSManager()
        {
            return new DSManagerFactoryClass().DSManager;
        }

        public static IDSDataset GetDataset(string datasetID)
        {
            return GetDSManager().GetDatasetByID(datasetID);
        }

        /// <summary>
        /// The ID of the current data set: the one chosen last, else the first installed, else
        /// empty.
        /// </summary>
        public static string CurrentDatasetID
        {
            get
            {
                string id = BARegistryUtilities.GetGlobalProperty(CurrentDatasetPropertyName) as string;
                IDSManager manager = GetDSManager();
                if (!string.IsNullOrEmpty(id) && manager.GetDatasetByID(id) != null)
                    return id;
                return manager.DatasetCount > 0 ? manager.get_Dataset(0).ID : string.Empty;
            }
        }

        public static IDSDataset CurrentDataset
        {
            get { return GetDataset(CurrentDatasetID); }
            set { BARegistryUtilities.SetGlobalProperty(CurrentDatasetPropertyName, value == null ? null : value.ID); }
        }

        public static bool IsDatasetAvailable
        {
            get { return CurrentDataset != null; }
        }

        /// <summary>
        /// Analyses use the online data service instead of local data when no data set is
        /// installed and the user is signed in to an organizational account.
        /// </summary>
        public static bool UseOnlineData
        {
            get { return !IsDatasetAvailable && AGOUtilities.SignedInWithOrganizationalLevel2Account; }
        }

        /// <summary>
        /// Opens the data sets' layers.
        /// </summary>
        public static IDataQuery GetBADataQuery()
        {
            return new DataQuery();
        }

        public static bool IsLicensedDataset(IDSLayer dsLayer, IDSDataset dataset, ILicenseChecker licenseChecker)
        {
            return licenseChecker.IsLayerLicensed(dataset.ID, dsLayer.ID);
        }

        public static bool SegmentationTaskExists()
        {
            IDSDataset dataset = CurrentDataset;
            return dataset != null && dataset.Tasks.FindTaskByID("Segmentation") != null;
        }

        /// <summary>
        /// A text of the segmentation system of the current data set (e.g. its provider's
        /// name), read from its Segmentation task; empty when there is none.
        /// </summary>
        public static string ReadSegmentationUIValue(string key)
        {
            IDSDataset dataset = CurrentDataset;
            IDSTask task = dataset == null ? null : dataset.Tasks.FindTaskByID("Segmentation");
            string value = task == null ? null : task.SimpleProperties.GetValueByName(key);
            return value ?? string.Empty;
        }

        private class DataQuery : IDataQuery, IDataQueryOptions
        {
            public bool AskForCD { get; set; }

            public ESRI.ArcGIS.Geodatabase.IFeatureClass get_FeatureClass(string layerID, string datasetID)
            {
                IDSDataset dataset = GetDataset(datasetID);
                if (dataset == null)
                    return null;
                ESRI.ArcGIS.Geodatabase.IFeatureWorkspace workspace = dataset.Workspace as ESRI.ArcGIS.Geodatabase.IFeatureWorkspace;
                IDSLayers layers = dataset.Layers;
                for (int i = 0; workspace != null && i < layers.Count; i++)
                {
                    IDSLayer layer = layers.get_Layer(i);
                    if (layer.ID == layerID)
                        return workspace.OpenFeatureClass(layer.LayerName);
                }
                return null;
            }
        }
    }
}
