using System.IO;
using dalraRa.Repository;

namespace dalraRa.Common
{
    /// <summary>
    /// The metadata of a segmentation profile item: where its profile data (ProfileDataClass) is
    /// kept, and the tag of the segmentation system the profile was made with (a profile can only
    /// be compared with data of the same system).
    /// </summary>
    public class SegProfileMetadataClass : BAItemMetadata
    {
        public const string ProfileFileName = "Profile.xml";
        public const string SystemTagFileName = "SegmentationSystem.txt";

        private ProfileDataClass m_profileData;

        /// <summary>The profile data file.</summary>
        public string ProfileDataFile { get; set; }

        /// <summary>The segmentation system the profile was made with; empty when not known.</summary>
        public string SegmentationSystemTag { get; set; }

        /// <summary>The profile data, read from ProfileDataFile on first use.</summary>
        public ProfileDataClass ProfileData
        {
            get
            {
                if (m_profileData == null && File.Exists(ProfileDataFile))
                    m_profileData = ProfileDataClass.DeserializeFromFile(ProfileDataFile);
                return m_profileData;
            }
        }

        /// <summary>The metadata of the profile in the folder; null when the folder holds no profile data.</summary>
        public static SegProfileMetadataClass Deserialize(string folderPath)
        {
            string file = Path.Combine(folderPath, ProfileFileName);
            if (!File.Exists(file))
                return null;
            SegProfileMetadataClass metadata = new SegProfileMetadataClass();
            metadata.ProfileDataFile = file;
            string tagFile = Path.Combine(folderPath, SystemTagFileName);
            metadata.SegmentationSystemTag = File.Exists(tagFile) ? File.ReadAllText(tagFile).Trim() : "";
            return metadata;
        }
    }
}
