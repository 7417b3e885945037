namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// An item made of one main layer (a layer file path) and possibly more layers.
    /// </summary>
    public interface IBAMultiLayerItem : IBAFolderItem
    {
        /// <summary>Path of the main layer file (.lyr) of the item.</summary>
        string MainLayerPath { get; set; }
        /// <summary>The main layer, opened from MainLayerPath.</summary>
        object MainLayer { get; }
        /// <summary>Paths of all layer files of the item.</summary>
        ESRI.ArcGIS.esriSystem.IArray Layers { get; }
    }
}
