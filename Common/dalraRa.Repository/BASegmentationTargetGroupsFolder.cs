namespace dalraRa.Repository
{
    /// <summary>
    /// A project's "Target Groups" folder: each item is a folder holding a target group
    /// (dalraRa.Common.TargetGroupMetadataClass reads it).
    /// </summary>
    public class BASegmentationTargetGroupsFolder : BASegmentationFolder
    {
        public BASegmentationTargetGroupsFolder(string fullPath, BA9GxObject parent) : base(fullPath, parent)
        {
        }
    }
}
