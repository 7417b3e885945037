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
            get { return new BAFolder(System.IO.Path.Combine(FullPath, "Custom Business Listings"), this); }
        }

        public BAFolder StandardDataUpdatesFolder
        {
            get { return new BAFolder(System.IO.Path.Combine(FullPath, "Standard Data Updates"), this); }
        }

        public BAFolder ExcludeListsFolder
        {
            get { return new BAFolder(System.IO.Path.Combine(FullPath, "Exclude Lists"), this); }
        }

        /// <summary>The three folders.</summary>
        public override IEnumerable<BA9GxObject> Children
        {
            get { return new BA9GxObject[] { CustomBusinessListings, StandardDataUpdatesFolder, ExcludeListsFolder }; }
        }
    }
}
