namespace BDSLib
{
    /// <summary>
    /// A table of a BDS layer: where its data come from and its fields.
    /// </summary>
    public interface IBDSTable
    {
        IBDSDataSourceInfo DataSourceInfo { get; }
        IBDSFields Fields { get; }
    }

    /// <summary>
    /// Adds the definition query the table's rows are limited by.
    /// </summary>
    public interface IBDSTable2 : IBDSTable
    {
        string DefQuery { get; set; }
    }

    /// <summary>
    /// The additional tables of a BDS layer, by position.
    /// </summary>
    public interface IBDSTables
    {
        int Count { get; }
        IBDSTable GetTable(int index);
        /// <summary>Adds an empty table at the end and returns its position.</summary>
        int AppendTable();
    }

    /// <summary>
    /// The source of a BDS table: the workspace path (PathType "Absolute", or "Relative" to the
    /// BDS file's folder), the workspace factory's CLSID, the dataset's name and its ID and name
    /// fields.
    /// </summary>
    public interface IBDSDataSourceInfo
    {
        string PathName { get; set; }
        string PathType { get; }
        string CLSID { get; set; }
        string Dataset { get; set; }
        string IDFieldName { get; set; }
        string NameFieldName { get; set; }
        /// <summary>The feature dataset holding the feature class ("" for none).</summary>
        string FeatureDataset { get; set; }
        /// <summary>The geometry type of the feature class (esriGeometryType as a number).</summary>
        int ShapeType { get; set; }
        /// <summary>Makes PathName relative to the folder (when it lies under it).</summary>
        void ConvertPathToRelative(string folder);
        /// <summary>Opens the dataset as a table; a relative path is taken from the folder given.</summary>
        ESRI.ArcGIS.Geodatabase.ITable OpenAsTable(string folder);
    }
}
