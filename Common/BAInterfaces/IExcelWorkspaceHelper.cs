namespace BAInterfaces
{
    /// <summary>
    /// The Excel plug-in data source's workspace: a folder whose workbooks' sheets are its tables.
    /// </summary>
    public interface IExcelWorkspaceHelper
    {
        string WorkspacePath { get; set; }
    }
}
