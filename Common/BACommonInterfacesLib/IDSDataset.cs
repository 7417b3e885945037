namespace BACommonInterfacesLib
{
    /// <summary>
    /// An installed data set (demographic and business data of a country): its layers, the tasks
    /// that describe how the product uses them, and the workspace holding the data.
    /// </summary>
    public interface IDSDataset
    {
        string ID { get; }
        string Caption { get; }
        IDSTasks Tasks { get; }
        IDSLayers Layers { get; }
        ESRI.ArcGIS.Geodatabase.IWorkspace Workspace { get; }
        /// <summary>Folder of the data set's preset files (field lists, templates).</summary>
        string PresetDataDir { get; }
    }
}
