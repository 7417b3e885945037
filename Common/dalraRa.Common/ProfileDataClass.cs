using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace dalraRa.Common
{
    /// <summary>
    /// A segmentation profile: how a population (its Base, e.g. households) spreads over the
    /// segments (clusters) of a segmentation system, as a weight per segment; with volumetric
    /// data the weights are counts, else shares. Kept as an XML file.
    /// </summary>
    [XmlRoot("Profile")]
    public class ProfileDataClass
    {
        /// <summary>The share or count of the profile in one segment.</summary>
        public class ClusterDataClass
        {
            [XmlAttribute]
            public string ID { get; set; }

            [XmlAttribute]
            public double Weight { get; set; }
        }

        private List<ClusterDataClass> m_clusters = new List<ClusterDataClass>();

        /// <summary>The population the profile counts (e.g. "Households").</summary>
        [XmlAttribute]
        public string Base { get; set; }

        /// <summary>Whether the weights are counts (volumes) rather than shares.</summary>
        [XmlAttribute]
        public bool HasVolumetricData { get; set; }

        [XmlArrayItem("Cluster")]
        public List<ClusterDataClass> Clusters
        {
            get { return m_clusters; }
            set { m_clusters = value ?? new List<ClusterDataClass>(); }
        }

        public static ProfileDataClass DeserializeFromFile(string path)
        {
            using (Stream stream = File.OpenRead(path))
                return (ProfileDataClass)new XmlSerializer(typeof(ProfileDataClass)).Deserialize(stream);
        }

        public void SerializeToFile(string path)
        {
            using (Stream stream = File.Create(path))
                new XmlSerializer(typeof(ProfileDataClass)).Serialize(stream, this);
        }
    }
}
