using System.IO;
using System.Xml.Linq;

namespace dalraRa.Common
{
    /// <summary>
    /// What a segmentation study book (or a study template) keeps in its folder: the comments, the
    /// template it was made from, the name of the book's report file, whether a table of contents
    /// is generated, whether the last generation finished, and its chapters. It is stored as
    /// SegStudy.xml in the study's folder.
    /// </summary>
    public class SegStudyMetadata
    {
        public const string MetadataFileName = "SegStudy.xml";

        private SubReportCollection m_subReports = new SubReportCollection();

        public SegStudyMetadata()
        {
            Comments = "";
            FileName = "";
            SourceName = "";
            FolderPath = "";
        }

        public string Comments { get; set; }

        /// <summary>The book's report file, relative to FolderPath (e.g. "SegStudy.pdf").</summary>
        public string FileName { get; set; }

        /// <summary>Name of the template the book was made from.</summary>
        public string SourceName { get; set; }

        public bool GenerateContents { get; set; }

        /// <summary>Whether the last generation of the book finished.</summary>
        public bool Generated { get; set; }

        /// <summary>The folder the metadata was read from or last written to.</summary>
        public string FolderPath { get; set; }

        public SubReportCollection SubReports
        {
            get { return m_subReports; }
        }

        /// <summary>Writes SegStudy.xml into the folder (created when missing); FolderPath becomes that folder.</summary>
        public void Serialize(string folderPath)
        {
            Directory.CreateDirectory(folderPath);
            XElement root = new XElement("SegStudy",
                new XAttribute("SourceName", SourceName ?? ""),
                new XAttribute("FileName", FileName ?? ""),
                new XAttribute("GenerateContents", GenerateContents ? "true" : "false"),
                new XAttribute("Generated", Generated ? "true" : "false"),
                new XElement("Comments", Comments ?? ""));
            XElement subReports = new XElement("SubReports");
            foreach (SubReport subReport in m_subReports)
                subReports.Add(subReport.ToXml());
            root.Add(subReports);
            new XDocument(root).Save(Path.Combine(folderPath, MetadataFileName));
            FolderPath = folderPath;
        }

        /// <summary>Reads the metadata of the study in the folder; a folder without SegStudy.xml is no study.</summary>
        public static SegStudyMetadata Deserialize(string folderPath)
        {
            string file = Path.Combine(folderPath, MetadataFileName);
            if (!File.Exists(file))
                throw new BAException("The folder " + folderPath + " holds no segmentation study.");
            XElement root = XDocument.Load(file).Root;
            SegStudyMetadata metadata = new SegStudyMetadata();
            metadata.SourceName = (string)root.Attribute("SourceName") ?? "";
            metadata.FileName = (string)root.Attribute("FileName") ?? "";
            metadata.GenerateContents = (string)root.Attribute("GenerateContents") == "true";
            metadata.Generated = (string)root.Attribute("Generated") == "true";
            metadata.Comments = (string)root.Element("Comments") ?? "";
            XElement subReports = root.Element("SubReports");
            if (subReports != null)
            {
                foreach (XElement element in subReports.Elements("SubReport"))
                    metadata.m_subReports.Add(SubReport.FromXml(element));
            }
            metadata.FolderPath = folderPath;
            return metadata;
        }
    }
}
