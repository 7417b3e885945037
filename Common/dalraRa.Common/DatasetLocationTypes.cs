namespace dalraRa.Common
{
    /// <summary>
    /// Where the base dataset of a setup comes from.
    /// </summary>
    public enum DatasetLocationTypes
    {
        /// <summary>A dataset on disk, chosen with the browse control.</summary>
        BA_DATASET_LOCATION_FILE = 0,

        /// <summary>A layer or table already loaded in the map.</summary>
        BA_DATASET_LOCATION_LOADED = 1,

        /// <summary>A layer served by a map or feature service.</summary>
        DISP_BY_SERVICE = 2,
        BaseLayer = DISP_BY_SERVICE
    }
}
