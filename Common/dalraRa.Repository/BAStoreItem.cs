using dalraRa.BAInterfaces;

namespace dalraRa.Repository
{
    /// <summary>
    /// A store layer of a project (an item of its Stores folder).
    /// </summary>
    public class BAStoreItem : BAMultiLayerItem, IBAStoreItem
    {
        public BAStoreItem(string fullPath, BA9GxObject parent) : base(fullPath, parent)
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
