using dalraRa.BAInterfaces;

namespace dalraRa.Repository
{
    /// <summary>
    /// A project folder of segmentation analyses or profiles.
    /// </summary>
    public class BASegmentationFolder : BAFolder, IBASegmentationAnalysesFolder, IBASegmentationProfilesFolder
    {
        public BASegmentationFolder(string fullPath, BA9GxObject parent) : base(fullPath, parent)
        {
        }
    }
}
