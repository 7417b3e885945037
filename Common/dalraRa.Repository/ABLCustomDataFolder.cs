/*
 * Represents the business listings data folder, whose children are three fixed subfolders under
 * its path: Custom Business Listings, Standard Data Updates and Exclude Lists. Each property
 * builds a new BAItemsFolder on every access, with a factory that wraps each item path. Children
 * returns the three in that order.
 */
using System.Collections.Generic;

namespace dalraRa.Repository
{
    /// <summary>
    /// The user's business listings data: the folders of custom listings, of updates of the
    /// standard listings and of exclude lists.
    /// </summary>
    public class ABLCustomDataFolder : BAFolder
    {
        public ABLCustomDataFolder(string fullPath, BA9GxObject parent) : base(fullPath, parent)
        {
        }

        public BAFolder CustomBusinessListings
        {
            get
            {
                // Custom listings get BABLCustomBusinessDataItem, which reads its metadata.xml.
                return new BAItemsFolder<BABLCustomBusinessDataItem>(System.IO.Path.Combine(FullPath, "Custom Business Listings"), this,
                    (path, parent) => new BABLCustomBusinessDataItem(path, parent));
            }
        }

        public BAFolder StandardDataUpdatesFolder
        {
            get
            {
                return new BAItemsFolder<BABLDataUpdateItem>(System.IO.Path.Combine(FullPath, "Standard Data Updates"), this,
                    (path, parent) => new BABLDataUpdateItem(path, parent));
            }
        }

        public BAFolder ExcludeListsFolder
        {
            get
            {
                // Exclude lists use the same item type as the standard data updates.
                return new BAItemsFolder<BABLDataUpdateItem>(System.IO.Path.Combine(FullPath, "Exclude Lists"), this,
                    (path, parent) => new BABLDataUpdateItem(path, parent));
            }
        }

        /// <summary>The three folders.</summary>
        public override IEnumerable<BA9GxObject> Children
        {
            get { return new BA9GxObject[] { CustomBusinessListings, StandardDataUpdatesFolder, ExcludeListsFolder }; }
        }
    }
}
