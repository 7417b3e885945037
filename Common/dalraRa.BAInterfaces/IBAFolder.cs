using ESRI.ArcGIS.esriSystem;

namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// A folder of a project in the repository (stores, customers, trade areas, ...). Items are
    /// found by name; the second argument of the item methods narrows the lookup (an extension,
    /// a sub-path or a project name) and may be empty or null.
    /// </summary>
    public interface IBAFolder
    {
        /// <summary>The folder's name (its directory's name).</summary>
        string Name { get; }
        /// <summary>Full path of the folder on disk.</summary>
        string Path { get; }
        IBAFolderItem GetItem(string name, string ext = "");
        IBAFolderItem CreateItem(string name, string ext);
        void DeleteItem(string name, string ext);
        bool ItemExists(string name, string ext = "");
        /// <summary>Names (strings) of the items in the folder.</summary>
        IArray GetItemsNames(string ext);
    }

    /// <summary>
    /// A plain folder of a project (custom data, network barriers): what it holds are the files and
    /// workspaces in it, not items.
    /// </summary>
    public interface IBASimpleFolder
    {
        /// <summary>Full path of the folder on disk.</summary>
        string Path { get; }
    }
}
