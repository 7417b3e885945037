namespace BAInterfaces
{
    /// <summary>
    /// Marks the extension as the keeper of the network barriers layer (see
    /// IBAComponentManager's owner: BAExtension.NetworkBarriers).
    /// </summary>
    public interface IBANetworkBarriers
    {
        /// <summary>The layer of the network barriers shown in the map; null when none is shown.</summary>
        ESRI.ArcGIS.Carto.ICompositeLayer NetworkBarriers { get; }
    }
}
