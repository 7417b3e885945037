namespace dalraRa.Controls.Controls
{
    /// <summary>Values of a dataset chooser's Filter: which of its datasets it lists.</summary>
    public static class FilterTypesDataset
    {
        /// <summary>Every dataset of the chooser's DatasetType.</summary>
        public const int ftDatasetShowAll = 0;
        /// <summary>Point feature layers only.</summary>
        public const int ftPointFeatureDataset = 1;
        /// <summary>Tables only (standalone tables and feature layers' tables).</summary>
        public const int ftAllTablesFilter = 2;
    }
}
