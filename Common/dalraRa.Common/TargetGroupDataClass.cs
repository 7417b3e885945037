using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using dalraRa.Repository;

namespace dalraRa.Common
{
    /// <summary>
    /// A segmentation target group: named targets (e.g. core and developmental), each a set of
    /// segments (clusters) of a segmentation system. Kept as an XML file.
    /// </summary>
    [XmlRoot("TargetGroup")]
    public class TargetGroupDataClass
    {
        /// <summary>A segment that belongs to a target.</summary>
        public class ClusterInfo
        {
            [XmlAttribute]
            public string ClusterCode { get; set; }

            [XmlAttribute]
            public string Name { get; set; }
        }

        /// <summary>A named target: its segments.</summary>
        public class TargetInfo
        {
            private List<ClusterInfo> m_clusters = new List<ClusterInfo>();

            [XmlAttribute]
            public string Name { get; set; }

            [XmlArrayItem("Cluster")]
            public List<ClusterInfo> Clusters
            {
                get { return m_clusters; }
                set { m_clusters = value ?? new List<ClusterInfo>(); }
            }
        }

        private List<TargetInfo> m_targets = new List<TargetInfo>();

        [XmlArrayItem("Target")]
        public List<TargetInfo> Targets
        {
            get { return m_targets; }
            set { m_targets = value ?? new List<TargetInfo>(); }
        }

        /// <summary>The targets' names, in order.</summary>
        public string[] GetTargetNames()
        {
            return m_targets.ConvertAll(t => t.Name).ToArray();
        }

        public static TargetGroupDataClass DeserializeFromFile(string path)
        {
            using (Stream stream = File.OpenRead(path))
                return (TargetGroupDataClass)new XmlSerializer(typeof(TargetGroupDataClass)).Deserialize(stream);
        }

        public void SerializeToFile(string path)
        {
            using (Stream stream = File.Create(path))
                new XmlSerializer(typeof(TargetGroupDataClass)).Serialize(stream, this);
        }
    }

    /// <summary>
    /// The metadata of a target group item (a folder): where its data (TargetGroupDataClass) is
    /// kept, and the tag of the segmentation system its segments belong to.
    /// </summary>
    public class TargetGroupMetadataClass : BAItemMetadata
    {
        public const string TargetGroupFileName = "TargetGroup.xml";
        public const string SystemTagFileName = "SegmentationSystem.txt";

        private TargetGroupDataClass m_data;

        /// <summary>The target group data file.</summary>
        public string TargetGroupFile { get; set; }

        /// <summary>The segmentation system of the group; empty when not known.</summary>
        public string SegmentationSystemTag { get; set; }

        /// <summary>The target group, read from TargetGroupFile on first use.</summary>
        public TargetGroupDataClass TargetGroupData
        {
            get
            {
                if (m_data == null && File.Exists(TargetGroupFile))
                    m_data = TargetGroupDataClass.DeserializeFromFile(TargetGroupFile);
                return m_data;
            }
        }

        /// <summary>The metadata of the target group in the folder; null when the folder holds none.</summary>
        public static TargetGroupMetadataClass Deserialize(string folderPath)
        {
            string file = Path.Combine(folderPath, TargetGroupFileName);
            if (!File.Exists(file))
                return null;
            TargetGroupMetadataClass metadata = new TargetGroupMetadataClass();
            metadata.TargetGroupFile = file;
            string tagFile = Path.Combine(folderPath, SystemTagFileName);
            metadata.SegmentationSystemTag = File.Exists(tagFile) ? File.ReadAllText(tagFile).Trim() : "";
            return metadata;
        }
    }

    /// <summary>What segmentation data a chart shows.</summary>
    public enum SegmentationTask
    {
        SegmentationSystem = 0
    }

    /// <summary>
    /// The data of a segmentation chart, serialised to XML for the chart control: up to two
    /// profiles (0 base, 1 target) as a value per segment, and the target group's segments.
    /// </summary>
    [XmlRoot("SegChartData")]
    public class SegChartData
    {
        /// <summary>One profile of the chart.</summary>
        public class ProfileSeries
        {
            [XmlAttribute]
            public int Index { get; set; }

            [XmlAttribute]
            public string Base { get; set; }

            [XmlArrayItem("Cluster")]
            public List<ProfileDataClass.ClusterDataClass> Clusters { get; set; }
        }

        private List<ProfileSeries> m_profiles = new List<ProfileSeries>();
        private List<TargetGroupDataClass.TargetInfo> m_targets = new List<TargetGroupDataClass.TargetInfo>();

        public SegChartData() : this(SegmentationTask.SegmentationSystem)
        {
        }

        public SegChartData(SegmentationTask task)
        {
            Task = task;
        }

        [XmlAttribute]
        public SegmentationTask Task { get; set; }

        [XmlArrayItem("Profile")]
        public List<ProfileSeries> Profiles
        {
            get { return m_profiles; }
            set { m_profiles = value ?? new List<ProfileSeries>(); }
        }

        [XmlArrayItem("Target")]
        public List<TargetGroupDataClass.TargetInfo> Targets
        {
            get { return m_targets; }
            set { m_targets = value ?? new List<TargetGroupDataClass.TargetInfo>(); }
        }

        /// <summary>Sets the profile shown at the position (0 base, 1 target); null removes it.</summary>
        public void SetProfile(int index, ProfileDataClass profile)
        {
            m_profiles.RemoveAll(p => p.Index == index);
            if (profile == null)
                return;
            m_profiles.Add(new ProfileSeries { Index = index, Base = profile.Base, Clusters = new List<ProfileDataClass.ClusterDataClass>(profile.Clusters) });
            m_profiles.Sort((a, b) => a.Index.CompareTo(b.Index));
        }

        /// <summary>Shows the target group's targets (their segments) on the chart.</summary>
        public void SetTargetGroup(TargetGroupDataClass targetGroup)
        {
            m_targets = targetGroup == null ? new List<TargetGroupDataClass.TargetInfo>() : new List<TargetGroupDataClass.TargetInfo>(targetGroup.Targets);
        }
    }

    /// <summary>Values of a file chooser's FileType (an int): the files it offers.</summary>
    public static class FileSelectorTypes
    {
        /// <summary>Shapefiles only.</summary>
        public const int ShapeFile = 2;
    }
}
