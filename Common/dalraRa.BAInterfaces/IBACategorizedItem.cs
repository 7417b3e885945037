namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// An item tagged with the kind of analysis that made it (shown and filtered in the project
    /// explorer).
    /// </summary>
    public interface IBACategorizedItem
    {
        string ItemTypeCategory { get; set; }
        string ItemTypeName { get; set; }
    }
}
