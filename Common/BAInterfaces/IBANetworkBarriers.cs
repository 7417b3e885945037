namespace BAInterfaces
{
    /// <summary>
    /// Marks the extension as the keeper of the network barriers layer (see
    /// IBAComponentManager's owner: BAExtension.NetworkBarriers).
    /// </summary>
    public interface IBANetworkBarriers
    {
    }
}
