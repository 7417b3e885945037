namespace dalraRa.Repository
{
    /// <summary>
    /// A folder of segmentation study books (a project's) or of study templates (the
    /// repository's): its items are BASegStudyTemplateItem.
    /// </summary>
    public class BASegStudiesFolder : BASegmentationFolder
    {
        public BASegStudiesFolder(string fullPath, BA9GxObject parent) : base(fullPath, parent)
        {
        }

        protected override BAFolderItem CreateItemObject(string itemPath)
        {
            return new BASegStudyTemplateItem(itemPath, this);
        }
    }
}
