namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// The extension's property sets.
    /// </summary>
    public interface IBA9Properties
    {
        IBA9PropertySet PersistentProperties { get; }
        IBA9PropertySet RunTimeProperties { get; }
        IBA9PropertySet GlobalProperties { get; }
        /// <summary>
        /// One property set per dataset, looked up by its ID.
        /// </summary>
        IBA9PropertySet get_DatasetProperties(string datasetID);
    }
}
