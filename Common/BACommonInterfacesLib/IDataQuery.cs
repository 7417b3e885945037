namespace BACommonInterfacesLib
{
    /// <summary>
    /// Opens the feature classes of the installed data sets.
    /// </summary>
    public interface IDataQuery
    {
        /// <summary>The feature class of a data set's layer.</summary>
        ESRI.ArcGIS.Geodatabase.IFeatureClass get_FeatureClass(string layerID, string datasetID);
    }

    /// <summary>
    /// AskForCD: whether opening data on a missing medium prompts for it.
    /// </summary>
    public interface IDataQueryOptions
    {
        bool AskForCD { get; set; }
    }
}
