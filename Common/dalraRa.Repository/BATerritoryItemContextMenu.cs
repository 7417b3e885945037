using dalraRa.Common;

namespace dalraRa.Repository
{
    /// <summary>
    /// The project explorer's context menu of a territory design solution: add to map, zoom to, delete.
    /// </summary>
    public class BATerritoryItemContextMenu : BABaseMenu
    {
        public BATerritoryItemContextMenu()
        {
            m_caption = "Item";
            m_name = "BATerritoryItemContextMenu";
            AddItem("dalraRa.Repository.BAItemContextMenuCommands", BAItemContextMenuCommands.AddToMap, false);
            AddItem("dalraRa.Repository.BAItemContextMenuCommands", BAItemContextMenuCommands.ZoomTo, false);
            AddItem("dalraRa.Repository.BAItemContextMenuCommands", BAItemContextMenuCommands.Delete, true);
        }
    }
}
