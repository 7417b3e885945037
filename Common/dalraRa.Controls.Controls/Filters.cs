using System;

namespace dalraRa.Controls.Controls
{
    /// <summary>
    /// Kinds of layers a LayersComboboxCtrl lists (its Filter bits): feature layers of data
    /// sets and standalone tables.
    /// </summary>
    [Flags]
    public enum Filters
    {
        DatasetFeatureLayers = LayersComboboxCtrl.LayerFilter.FeatureLayers,
        StandardTables = LayersComboboxCtrl.LayerFilter.TableLayers
    }
}
