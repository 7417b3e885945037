namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// An item made of one main layer (a layer file path) and possibly more layers.
    /// </summary>
    public interface IBAMultiLayerItem : IBAFolderItem
    {
        /// <summary>Path of the main layer file (.lyr) of the item.</summary>
        string MainLayerPath { get; set; }
        /// <summary>The main layer file as a catalog layer (IGxLayer); null while the file doesn't exist.</summary>
        ESRI.ArcGIS.Catalog.IGxObject MainLayer { get; }
        /// <summary>All layer files of the item as catalog layers (IGxLayer).</summary>
        System.Collections.Generic.IEnumerable<ESRI.ArcGIS.Catalog.IGxObject> Layers { get; }
    }
}
