using dalraRa.Common;

namespace dalraRa.Repository
{
    /// <summary>
    /// A segmentation report template of the repository's templates (e.g. "Table of Contents"): a
    /// folder holding the template's template.xml.
    /// </summary>
    public class BASegRepTemplatesItem : BASegmentationItem
    {
        public BASegRepTemplatesItem(string fullPath, BA9GxObject parent) : base(fullPath, parent)
        {
        }

        /// <summary>The template; one named after the folder when the folder holds no template.xml.</summary>
        public new ReportTemplateMetadata Metadata
        {
            get { return ReportTemplateMetadata.Deserialize(FullPath) ?? new ReportTemplateMetadata(Name, false); }
        }
    }
}
