using dalraRa.BAInterfaces;

namespace dalraRa.Repository
{
    /// <summary>
    /// A Territory Design solution of the Territories folder; its metadata names the layer of
    /// its territories (MainLayerName).
    /// </summary>
    public class BATerritoriesItem : BAMultiLayerItem, IBATerritoriesItem
    {
        public BATerritoriesItem(string fullPath, BA9GxObject parent) : base(fullPath, parent)
        {
        }
    }
}
