/*
 * Copies each bit of LayersComboboxCtrl.LayerFilter as a constant of the same value, so a filter
 * can be written as LayerFilter.X and combined with other filter bits, as in DatasetCBFilter's
 * FeatureLayers example.
 */
namespace dalraRa.Controls.Controls
{
    /// <summary>Filter bits of the dataset choosers (the same as LayersComboboxCtrl.LayerFilter).</summary>
    public static class LayerFilter
    {
        public const int FeatureLayers = LayersComboboxCtrl.LayerFilter.FeatureLayers;
        public const int TableLayers = LayersComboboxCtrl.LayerFilter.TableLayers;
        public const int BAOpenDataTables = LayersComboboxCtrl.LayerFilter.BAOpenDataTables;
        public const int BA_FeatureOrTable = LayersComboboxCtrl.LayerFilter.BA_FeatureOrTable;
        public const int BA_Repository = LayersComboboxCtrl.LayerFilter.BA_Repository;
        public const int BA_Processing = LayersComboboxCtrl.LayerFilter.BA_Processing;
    }
}
