namespace BDSLib
{
    /// <summary>
    /// A table of a BDS layer and where its data come from.
    /// </summary>
    public interface IBDSTable
    {
        IBDSDataSourceInfo DataSourceInfo { get; }
    }

    /// <summary>
    /// The source of a BDS table: its path and its ID and name fields.
    /// </summary>
    public interface IBDSDataSourceInfo
    {
        string Path { get; set; }
        string IDFieldName { get; set; }
        string NameFieldName { get; set; }
    }
}
