/*
 * A project is an item whose metadata is a SessionParameters object, supplied through
 * CreateMetadata, which the base constructor calls. Each folder property builds a new folder
 * object on every call from FullPath and a fixed directory name. Folder objects therefore cache
 * nothing and follow a path change made by Moved or Rename. Typed folders pass a factory lambda so
 * their children are the specific item classes; the plain folders list BAMultiLayerItem children.
 * Building a folder object does not create its directory.
 */
using System.Collections.Generic;
using dalraRa.BAInterfaces;

namespace dalraRa.Repository
{
    /// <summary>
    /// A project: a directory under the repository's Projects directory with one folder per
    /// kind of item (StoreLayers, Customers, Trade Areas, ...) and its own item.xml for comments.
    /// </summary>
    public class BAProject : BAFolderItem, IBAProject7
    {
        protected override BAItemMetadata CreateMetadata()
        {
            // Runs from the BAFolderItem constructor, before this class's constructor body.
            return new SessionParameters();
        }

        public BAProject(string fullPath, BA9GxObject parent) : base(fullPath, parent)
        {
        }

        public string ProjectName
        {
            // Both names are the project's directory name.
            get { return Name; }
        }

        public string BaseName
        {
            get { return Name; }
        }

        /// <summary>
        /// Follows a rename of the project's directory.
        /// </summary>
        internal void Moved(string newPath)
        {
            // Only updates the stored path; unlike Rename, it does not move the directory.
            SetFullPath(newPath);
        }

        private BAFolder Folder(string name)
        {
            // A plain BAFolder, whose items are created as BAMultiLayerItem by the default
            // CreateItemObject.
            return new BAFolder(System.IO.Path.Combine(FullPath, name), this);
        }

        public IBAFolder StoresFolder
        {
            // The lambda passes the folder through as parent, so each BAStoreItem's Folder is this
            // folder.
            get { return new BAItemsFolder<BAStoreItem>(System.IO.Path.Combine(FullPath, "StoreLayers"), this, (path, parent) => new BAStoreItem(path, parent)); }
        }
        public IBAFolder CustomersFolder
        {
            get { return new BAItemsFolder<BACustomerItem>(System.IO.Path.Combine(FullPath, "Customers"), this, (path, parent) => new BACustomerItem(path, parent)); }
        }
        public IBAFolder TradeAreasFolder
        {
            get { return new BAItemsFolder<BATradeAreaItem>(System.IO.Path.Combine(FullPath, "Trade Areas"), this, (path, parent) => new BATradeAreaItem(path, parent)); }
        }
        public IBAFolder StudyAreasFolder { get { return Folder("Study Areas"); } }
        public IBAFolder AnalysesFolder { get { return Folder("Analyses"); } }
        public IBAReportsFolder ReportsFolder { get { return new BAReportsFolder(System.IO.Path.Combine(FullPath, "Reports"), this); } }
        /// <summary>
        /// A simple folder without item methods; reading its Path creates the directory.
        /// </summary>
        public IBASimpleFolder CustomDataFolder { get { return new BAGxFolder(System.IO.Path.Combine(FullPath, "Custom Data"), this); } }
        public IBAFolder ModelsResultsFolder { get { return Folder("Models Results"); } }
        public IBAFolder ModelsParametersFolder { get { return Folder("Models Parameters"); } }
        public IBAFolder SegmentationStudiesFolder
        {
            get { return new BASegStudiesFolder(System.IO.Path.Combine(FullPath, "Segmentation Studies"), this); }
        }
        public IBAFolder TargetGroupsFolder
        {
            get { return new BASegmentationTargetGroupsFolder(System.IO.Path.Combine(FullPath, "Target Groups"), this); }
        }
        public IBAFolder TerritoriesFolder
        {
            get { return new BAItemsFolder<BATerritoriesItem>(System.IO.Path.Combine(FullPath, "Territories"), this, (path, parent) => new BATerritoriesItem(path, parent)); }
        }

        public IBASegmentationAnalysesFolder SegmentationAnalysesFolder
        {
            // The same class backs Segmentation Profiles below, only with another directory.
            get { return new BASegmentationFolder(System.IO.Path.Combine(FullPath, "Segmentation Analyses"), this); }
        }

        public IBASegmentationProfilesFolder SegmentationProfilesFolder
        {
            get { return new BASegmentationFolder(System.IO.Path.Combine(FullPath, "Segmentation Profiles"), this); }
        }

        public IBABarriersFolder BarriersFolder
        {
            get { return new BABarriersFolder(System.IO.Path.Combine(FullPath, "Barriers"), this); }
        }

        /// <summary>The project's folders.</summary>
        public override IEnumerable<BA9GxObject> Children
        {
            get
            {
                // These fifteen folders come in this fixed order, not sorted the way
                // BAFolder.Children sorts directories. A folder whose directory does not exist is
                // still listed.
                return new BA9GxObject[]
                {
                    (BA9GxObject)StoresFolder, (BA9GxObject)CustomersFolder, (BA9GxObject)TradeAreasFolder,
                    (BA9GxObject)StudyAreasFolder, (BA9GxObject)AnalysesFolder, (BA9GxObject)ReportsFolder,
                    (BA9GxObject)CustomDataFolder, (BA9GxObject)ModelsResultsFolder, (BA9GxObject)ModelsParametersFolder,
                    (BA9GxObject)SegmentationAnalysesFolder, (BA9GxObject)SegmentationProfilesFolder,
                    (BA9GxObject)SegmentationStudiesFolder, (BA9GxObject)TargetGroupsFolder,
                    (BA9GxObject)TerritoriesFolder, (BA9GxObject)BarriersFolder
                };
            }
        }
    }
}
