using dalraRa.BAInterfaces;

namespace dalraRa.Repository
{
    /// <summary>
    /// What an item keeps about itself in its item.xml: the user's comments and, for a
    /// multi-layer item, the path and name of its main layer.
    /// </summary>
    public class BAItemMetadata : IBAMetadata
    {
        private string m_comments = string.Empty;

        /// <summary>The user's comments; "" when there are none.</summary>
        public string Comments
        {
            get { return m_comments; }
            set { m_comments = value ?? string.Empty; }
        }

        /// <summary>Path of the main layer file of the item (source layer for a study area).</summary>
        public string MainLayer { get; set; }

        /// <summary>Name of the main layer as shown in the map.</summary>
        public string MainLayerName { get; set; }

        /// <summary>True when the item's data was made by the product (not the user's own data).</summary>
        public bool IsInternalData { get; set; }
    }
}
