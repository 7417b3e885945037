using ESRI.ArcGIS.esriSystem;

namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// An item of a repository folder: a trade area, a store layer, a report, ... kept in its own
    /// directory, with the parameters it was made with and the user's comments.
    /// </summary>
    public interface IBAFolderItem
    {
        /// <summary>Setting the name renames the item (its directory).</summary>
        string Name { get; set; }
        /// <summary>Full path of the item's directory.</summary>
        string FullPath { get; }
        string Comments { get; set; }
        /// <summary>The wizard values the item was created with.</summary>
        IPropertySet Parameters { get; set; }
        /// <summary>Whether the item is shown in lists (a hidden item is a work in progress).</summary>
        bool Visible { get; set; }
        /// <summary>Writes the item's properties (comments, parameters, ...) to its store.</summary>
        void Save();
    }
}
