using System.IO;
using dalraRa.Common;

namespace dalraRa.Repository
{
    /// <summary>
    /// A segmentation study book of a project, or a study template (of the repository's templates
    /// folders): a folder holding SegStudy.xml (SegStudyMetadata) with the book's chapters, and,
    /// for a book, the chapters' sub folders and the book's report.
    /// </summary>
    public class BASegStudyTemplateItem : BASegmentationItem
    {
        public BASegStudyTemplateItem(string fullPath, BA9GxObject parent) : base(fullPath, parent)
        {
        }

        /// <summary>
        /// The study's metadata as stored in its folder; a folder without SegStudy.xml gives empty
        /// metadata of that folder.
        /// </summary>
        public new SegStudyMetadata Metadata
        {
            get
            {
                if (File.Exists(System.IO.Path.Combine(FullPath, SegStudyMetadata.MetadataFileName)))
                    return SegStudyMetadata.Deserialize(FullPath);
                SegStudyMetadata metadata = new SegStudyMetadata();
                metadata.FolderPath = FullPath;
                return metadata;
            }
        }

        /// <summary>Writes item.xml, and the comments into the study's SegStudy.xml too.</summary>
        public override void Save()
        {
            base.Save();
            if (File.Exists(System.IO.Path.Combine(FullPath, SegStudyMetadata.MetadataFileName)))
            {
                SegStudyMetadata metadata = SegStudyMetadata.Deserialize(FullPath);
                metadata.Comments = Comments ?? "";
                metadata.Serialize(FullPath);
            }
        }

        /// <summary>Renames the study's folder and stores the new comments.</summary>
        public void Rename(string newName, string newComments)
        {
            Rename(newName);
            Comments = newComments;
            Save();
        }
    }
}
