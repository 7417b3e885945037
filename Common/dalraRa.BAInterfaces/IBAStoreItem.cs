namespace dalraRa.BAInterfaces
{
    /// <summary>A store layer item of a project.</summary>
    public interface IBAStoreItem
    {
        /// <summary>True when the product made the data, false when it is the user's own.</summary>
        bool IsInternalData { get; set; }
    }
}
