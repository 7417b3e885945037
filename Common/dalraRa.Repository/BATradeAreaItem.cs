using dalraRa.BAInterfaces;

namespace dalraRa.Repository
{
    /// <summary>
    /// An item of the Trade Areas folder.
    /// </summary>
    public class BATradeAreaItem : BAMultiLayerItem, IBATradeAreaItem
    {
        public BATradeAreaItem(string fullPath, BA9GxObject parent) : base(fullPath, parent)
        {
        }
    }
}
