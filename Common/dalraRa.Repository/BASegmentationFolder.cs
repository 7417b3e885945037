using dalraRa.BAInterfaces;

namespace dalraRa.Repository
{
    /// <summary>
    /// A folder of segmentation analyses, profiles or studies (and study templates).
    /// </summary>
    public class BASegmentationFolder : BAFolder, IBASegmentationAnalysesFolder, IBASegmentationProfilesFolder, IBASegStudiesTemplatesFolder
    {
        public BASegmentationFolder(string fullPath, BA9GxObject parent) : base(fullPath, parent)
        {
        }

        protected override BAFolderItem CreateItemObject(string itemPath)
        {
            return new BASegmentationItem(itemPath, this);
        }
    }
}
