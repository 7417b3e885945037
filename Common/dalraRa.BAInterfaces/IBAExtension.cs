namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// The extension as its components see it.
    /// </summary>
    public interface IBAExtension : IBA9ApplicationExt
    {
        /// <summary>The project that new items go to.</summary>
        IBAProject ActiveProject { get; }
        /// <summary>The extent analyses are limited to (current view, full extent or a study area).</summary>
        ESRI.ArcGIS.Geometry.IGeometry AnalysisExtent { get; }
    }

    /// <summary>
    /// Adds the reload of the project explorer and the field aliases of a layer.
    /// </summary>
    public interface IBAExtension2 : IBAExtension
    {
        void ReloadProjectExplorer();
        void UpdateAliases(ESRI.ArcGIS.Carto.ILayer pLayer);
    }

    /// <summary>
    /// Adds whether the start-up tasks have finished.
    /// </summary>
    public interface IBAExtension3 : IBAExtension2
    {
        bool AreStartUpActionsFinished { get; }
    }

    /// <summary>
    /// Adds the refresh of the data collections after data changed.
    /// </summary>
    public interface IBAExtension4 : IBAExtension3
    {
        void UpdateDataCollections();
    }
}
