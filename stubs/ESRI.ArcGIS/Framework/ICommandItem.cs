// Stand-in for the host GIS application's API (Framework): an item of the application's menus and toolbars,
// the command it runs, and the command bars (toolbars, menus, context menus) that hold items.
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.SystemUI;

namespace ESRI.ArcGIS.Framework
{
    public interface ICommandItem
    {
        string Caption { get; set; }
        string Category { get; }
        string Name { get; }
        string Tooltip { get; }
        string Message { get; }
        UID ID { get; }
        int Index { get; }
        bool Group { get; set; }
        esriCommandTypes Type { get; }
        ICommand Command { get; }
        ICommandBar Parent { get; }
        void Execute();
        void Delete();
        void Refresh();
    }

    public interface ICommandBar
    {
        int Count { get; }
        ICommandItem Add(UID id, ref object index);
        ICommandBar CreateMenu(string caption, ref object index);
        ICommandItem Find(object id, bool noRecurse);
        void Dock(esriDockFlags flags, ICommandBar referenceBar = null);
        bool IsVisible();
    }

    public interface ICommandBars
    {
        int Count { get; }
        ICommandItem Find(object identifier, bool noRecurse = false, bool noCreate = false);
        ICommandBar Create(string name, esriCmdBarType barType);
    }
}
