using dalraRa.BAInterfaces;

namespace dalraRa.Repository
{
    /// <summary>
    /// A customer layer of a project (an item of its Customers folder).
    /// </summary>
    public class BACustomerItem : BAMultiLayerItem
    {
        public BACustomerItem(string fullPath, BA9GxObject parent) : base(fullPath, parent)
        {
        }

        /// <summary>True when the product made the data, false when it is the user's own (kept in item.xml).</summary>
        public bool IsInternalData
        {
            get { return Metadata.IsInternalData; }
            set { Metadata.IsInternalData = value; }
        }
    }
}
