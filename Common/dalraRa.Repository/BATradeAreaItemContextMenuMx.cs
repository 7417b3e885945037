using dalraRa.Common;

namespace dalraRa.Repository
{
    /// <summary>
    /// The project explorer's context menu of a trade area: add to map, zoom to, delete.
    /// </summary>
    public class BATradeAreaItemContextMenuMx : BABaseMenu
    {
        public BATradeAreaItemContextMenuMx()
        {
            m_caption = "Item";
            m_name = "BATradeAreaItemContextMenu";
            AddItem("dalraRa.Repository.BAItemContextMenuCommands", BAItemContextMenuCommands.AddToMap, false);
            AddItem("dalraRa.Repository.BAItemContextMenuCommands", BAItemContextMenuCommands.ZoomTo, false);
            AddItem("dalraRa.Repository.BAItemContextMenuCommands", BAItemContextMenuCommands.Delete, true);
        }
    }
}
