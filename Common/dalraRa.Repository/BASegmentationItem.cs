using dalraRa.BAInterfaces;

namespace dalraRa.Repository
{
    /// <summary>
    /// An item of a segmentation folder: an analysis, a profile, a study or a study template.
    /// </summary>
    public class BASegmentationItem : BAMultiLayerItem, IBASegmentationAnalysisItem, IBASegmentationProfileItem, IBASegStudyTemplateItem
    {
        public BASegmentationItem(string fullPath, BA9GxObject parent) : base(fullPath, parent)
        {
        }
    }
}
