using dalraRa.Common;

namespace dalraRa.Repository
{
    /// <summary>
    /// The project explorer's context menu of an item made of layers: add to map, zoom to, delete.
    /// </summary>
    public class BAMultiLayerItemContextMenuMx : BABaseMenu
    {
        public BAMultiLayerItemContextMenuMx()
        {
            m_caption = "Item";
            m_name = "BAMultiLayerItemContextMenu";
            AddItem("dalraRa.Repository.BAItemContextMenuCommands", BAItemContextMenuCommands.AddToMap, false);
            AddItem("dalraRa.Repository.BAItemContextMenuCommands", BAItemContextMenuCommands.ZoomTo, false);
            AddItem("dalraRa.Repository.BAItemContextMenuCommands", BAItemContextMenuCommands.Delete, true);
        }
    }
}
