using ESRI.ArcGIS.esriSystem;

namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// The field lists: presets of the data set, lists of report templates and the user's own
    /// lists (which can be added, renamed, changed and removed).
    /// </summary>
    public interface IFieldListManager
    {
        IFieldList GetList(dalraRa.Common.FieldList.FieldListCategory category, string name);
        bool AddCustomFieldList(string name, IArray fields);
        bool RenameFieldList(string oldName, string newName);
        bool RemoveCustomFieldList(string name);
        void UpdateCustomFieldList(string name, IArray fields);
    }

    /// <summary>
    /// Gives the field list manager to callers that create it by its COM class.
    /// </summary>
    public interface IFieldListManagerFactory
    {
        IFieldListManager GetFieldListManager { get; }
    }
}
