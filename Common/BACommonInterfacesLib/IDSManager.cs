namespace BACommonInterfacesLib
{
    /// <summary>
    /// The installed data sets.
    /// </summary>
    public interface IDSManager
    {
        int DatasetCount { get; }
        IDSDataset get_Dataset(int index);
        /// <summary>The data set with the ID, or null.</summary>
        IDSDataset GetDatasetByID(string id);
    }
}
