using System.Collections;
using System.IO;
using System.Xml.Linq;
using dalraRa.Common;

namespace dalraRa.ReportingRuntime
{
    /// <summary>
    /// What a report folder keeps about its report in metadata.xml: the report file and title,
    /// whether it is stitched from the reports of its sub folders, and the data tables (files in
    /// the folder) the report was made from.
    /// </summary>
    public class ReportMetadata : IReportMetadata
    {
        public const string MetadataFileName = "metadata.xml";

        private readonly ReportInfo m_report = new ReportInfo();
        private readonly ArrayList m_tables = new ArrayList();

        public ReportMetadata()
        {
            FolderPath = "";
        }

        public string FolderPath { get; set; }

        public IReportInfo Report
        {
            get { return m_report; }
        }

        /// <summary>The report's data tables (ReportTemplateMetadata.ReportTableInfo).</summary>
        public ArrayList Tables
        {
            get { return m_tables; }
        }

        /// <summary>Writes metadata.xml into the folder; FolderPath becomes that folder.</summary>
        public void Serialize(string folderPath)
        {
            Directory.CreateDirectory(folderPath);
            XElement tables = new XElement("Tables");
            foreach (object table in m_tables)
            {
                ReportTemplateMetadata.ReportTableInfo info = table as ReportTemplateMetadata.ReportTableInfo;
                if (info != null)
                    tables.Add(new XElement("Table", new XAttribute("ProgName", info.ProgName ?? ""), new XAttribute("FileName", info.FileName ?? "")));
            }
            XElement root = new XElement("ReportMetadata",
                new XElement("Report",
                    new XAttribute("FileName", m_report.FileName ?? ""),
                    new XAttribute("Title", m_report.Title ?? ""),
                    new XAttribute("Stitched", m_report.Stitched ? "true" : "false")),
                tables);
            new XDocument(root).Save(Path.Combine(folderPath, MetadataFileName));
            FolderPath = folderPath;
        }

        /// <summary>Reads the metadata of the report in the folder; a folder without metadata.xml holds no report.</summary>
        public static ReportMetadata Deserialize(string folderPath)
        {
            string file = Path.Combine(folderPath, MetadataFileName);
            if (!File.Exists(file))
                throw new BAException("The folder " + folderPath + " holds no report.");
            XElement root = XDocument.Load(file).Root;
            ReportMetadata metadata = new ReportMetadata();
            XElement report = root.Element("Report");
            if (report != null)
            {
                metadata.m_report.FileName = (string)report.Attribute("FileName") ?? "";
                metadata.m_report.Title = (string)report.Attribute("Title") ?? "";
                metadata.m_report.Stitched = (string)report.Attribute("Stitched") == "true";
            }
            XElement tables = root.Element("Tables");
            if (tables != null)
            {
                foreach (XElement table in tables.Elements("Table"))
                {
                    ReportTemplateMetadata.ReportTableInfo info = new ReportTemplateMetadata.ReportTableInfo((string)table.Attribute("ProgName"));
                    info.FileName = (string)table.Attribute("FileName");
                    metadata.m_tables.Add(info);
                }
            }
            metadata.FolderPath = folderPath;
            return metadata;
        }
    }
}
