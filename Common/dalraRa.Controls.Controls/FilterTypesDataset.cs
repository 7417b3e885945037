namespace dalraRa.Controls.Controls
{
    /// <summary>Filter values of the dataset choosers (see LayersComboboxCtrl.Filter).</summary>
    public static class FilterTypesDataset
    {
        /// <summary>Every dataset of the chooser's DatasetType.</summary>
        public const int ftDatasetShowAll = 0;
        /// <summary>Point feature layers only.</summary>
        public const int ftPointFeatureDataset = DatasetCBFilter.FCTypePoint;
        /// <summary>Tables only.</summary>
        public const int ftAllTablesFilter = LayersComboboxCtrl.LayerFilter.TableLayers | LayersComboboxCtrl.LayerFilter.BAOpenDataTables;
    }
}
