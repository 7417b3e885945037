namespace dalraRa.Controls.Controls
{
    /// <summary>Where a layer offered by a layer chooser comes from.</summary>
    public enum LayerItemType
    {
        /// <summary>A layer of the map.</summary>
        MapLayer = 0,
        /// <summary>A dataset on disk.</summary>
        Local = 1,
        /// <summary>A dataset given by its path in a personal geodatabase.</summary>
        layitMdbPath = 2,
        External = 3,
        /// <summary>Standard geography of the online data service.</summary>
        Online = 4,
        Service = 5
    }
}
