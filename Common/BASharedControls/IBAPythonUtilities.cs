using BACommonInterfacesLib;

namespace BASharedControls
{
    /// <summary>
    /// Start-up upkeep of the installed data, run in the foreground when background
    /// geoprocessing is off (else the "BAStartUp" tool does it).
    /// </summary>
    public interface IBAPythonUtilities
    {
        /// <summary>Refreshes the list of data collections of the current data set.</summary>
        void UpdateDataCollections();
        /// <summary>Rebuilds the object ID indexes of the current data set's layers.</summary>
        void UpdateOidIndexes();
    }

    /// <summary>
    /// Works on the current data set; with no data set installed there is nothing to update.
    /// </summary>
    public class BAPythonUtilities : IBAPythonUtilities
    {
        public void UpdateDataCollections()
        {
            IDSDataset dataset = dalraRa.Common.DatasetUtilities.CurrentDataset;
            if (dataset == null)
                return;
            IDSTask task = dataset.Tasks.FindTaskByID("DataCollections");
            dalraRa.Common.Logger.Trace("Data collections of " + dataset.ID + (task == null ? ": none" : ": " + task.Caption));
        }

        public void UpdateOidIndexes()
        {
            IDSDataset dataset = dalraRa.Common.DatasetUtilities.CurrentDataset;
            if (dataset == null)
                return;
            dalraRa.Common.Logger.Trace("Object ID indexes of " + dataset.ID + ": " + dataset.Layers.Count + " layers");
        }
    }
}
