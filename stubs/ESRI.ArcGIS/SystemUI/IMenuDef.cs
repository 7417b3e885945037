// Stand-in for the host GIS application's API (SystemUI): the definition of a menu (or toolbar) as a list of items
// that the application reads through GetItemInfo.
namespace ESRI.ArcGIS.SystemUI
{
    public interface IMenuDef
    {
        string Caption { get; }
        int ItemCount { get; }
        string Name { get; }
        void GetItemInfo(int pos, IItemDef itemDef);
    }

    public interface IToolBarDef
    {
        string Caption { get; }
        int ItemCount { get; }
        string Name { get; }
        void GetItemInfo(int pos, IItemDef itemDef);
    }

    /// <summary>One item of a menu or toolbar definition: ID is a GUID or ProgID, Group starts a new group (separator).</summary>
    public interface IItemDef
    {
        bool Group { get; set; }
        string ID { get; set; }
        int SubType { get; set; }
    }
}
