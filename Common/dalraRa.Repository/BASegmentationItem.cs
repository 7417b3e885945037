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

        /// <summary>A profile's metadata (SegProfileMetadataClass) where the item holds profile data.</summary>
        protected override BAItemMetadata CreateMetadata()
        {
            return (BAItemMetadata)dalraRa.Common.SegProfileMetadataClass.Deserialize(FullPath) ?? new BAItemMetadata();
        }
    }
}
