namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// An item or project whose metadata is written to disk by Save.
    /// </summary>
    public interface IBAPersistentItem
    {
        IBAMetadata Metadata { get; }
        void Save();
    }
}
