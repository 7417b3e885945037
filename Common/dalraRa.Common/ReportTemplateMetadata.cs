using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
    /// <summary>
    /// A report template the wizards fill: its name and whether its report reads tables of a
    /// personal geodatabase (such reports must be made in the foreground), its title, the report
    /// variables (texts the report shows) and the data tables (rows the report lists) that a report
    /// function fills. A template folder keeps it as template.xml.
    /// </summary>
    public class ReportTemplateMetadata : IReportTemplateMetadata
    {
        public const string MetadataFileName = "template.xml";

        private readonly ReportTemplateInfo m_templateInfo = new ReportTemplateInfo();
        private readonly ReportVariableCollection m_variables = new ReportVariableCollection();
        private readonly ArrayList m_tables = new ArrayList();

        public ReportTemplateMetadata(string name, bool usesMdbTables)
        {
            Name = name;
            UsesMdbTables = usesMdbTables;
            m_templateInfo.Name = name;
            m_templateInfo.Title = name;
        }

        public string Name { get; private set; }

        public bool UsesMdbTables { get; private set; }

        public ReportTemplateInfo TemplateInfo
        {
            get { return m_templateInfo; }
        }

        public ReportVariableCollection ReportVariables
        {
            get { return m_variables; }
        }

        /// <summary>The template's data tables (ReportTableInfo), in the order the report shows them.</summary>
        public ArrayList DataTableInfos
        {
            get { return m_tables; }
        }

        /// <summary>The data table of that name; null when the template has none.</summary>
        public ReportTableInfo GetDataTableByProgName(string progName)
        {
            foreach (ReportTableInfo table in m_tables)
            {
                if (table.ProgName == progName)
                    return table;
            }
            return null;
        }

        /// <summary>Writes template.xml (title, variables, tables and their fields) into the folder.</summary>
        public void Serialize(string folderPath)
        {
            Directory.CreateDirectory(folderPath);
            XElement root = new XElement("ReportTemplate",
                new XAttribute("Name", Name ?? ""),
                new XAttribute("Title", m_templateInfo.Title ?? ""));
            foreach (ReportVariableInfo variable in m_variables)
                root.Add(new XElement("Variable", new XAttribute("Name", variable.Name), variable.Text ?? ""));
            foreach (ReportTableInfo table in m_tables)
            {
                XElement element = new XElement("Table", new XAttribute("ProgName", table.ProgName));
                foreach (ReportFieldInfo field in table.Fields)
                    element.Add(new XElement("Field", new XAttribute("ProgName", field.ProgName), new XAttribute("Type", field.Type.ToString())));
                root.Add(element);
            }
            new XDocument(root).Save(Path.Combine(folderPath, MetadataFileName));
        }

        /// <summary>The template of the folder; null when the folder holds none.</summary>
        public static ReportTemplateMetadata Deserialize(string folderPath)
        {
            string file = Path.Combine(folderPath, MetadataFileName);
            if (!File.Exists(file))
                return null;
            XElement root = XDocument.Load(file).Root;
            ReportTemplateMetadata metadata = new ReportTemplateMetadata((string)root.Attribute("Name") ?? Path.GetFileName(folderPath), false);
            metadata.m_templateInfo.Title = (string)root.Attribute("Title") ?? metadata.Name;
            foreach (XElement variable in root.Elements("Variable"))
                metadata.m_variables[(string)variable.Attribute("Name")].Text = variable.Value;
            foreach (XElement table in root.Elements("Table"))
            {
                ReportTableInfo info = new ReportTableInfo((string)table.Attribute("ProgName"));
                foreach (XElement field in table.Elements("Field"))
                {
                    esriFieldType type = esriFieldType.esriFieldTypeString;
                    System.Enum.TryParse((string)field.Attribute("Type"), out type);
                    info.AddField((string)field.Attribute("ProgName"), type);
                }
                metadata.m_tables.Add(info);
            }
            return metadata;
        }

        /// <summary>What a template is called.</summary>
        public class ReportTemplateInfo
        {
            public string Name { get; set; }

            public string Title { get; set; }
        }

        /// <summary>A text of the report, set by the report function (e.g. the customers' alias).</summary>
        public class ReportVariableInfo
        {
            public ReportVariableInfo(string name)
            {
                Name = name;
                Text = "";
            }

            public string Name { get; private set; }

            public string Text { get; set; }
        }

        /// <summary>The variables of a template, by name.</summary>
        public class ReportVariableCollection : IEnumerable
        {
            private readonly List<ReportVariableInfo> m_list = new List<ReportVariableInfo>();

            /// <summary>The variable of that name; null when the template has none.</summary>
            public ReportVariableInfo GetByName(string name)
            {
                return m_list.Find(v => v.Name == name);
            }

            public bool Contains(string name)
            {
                return GetByName(name) != null;
            }

            /// <summary>The variable of that name, added to the template when it has none.</summary>
            public ReportVariableInfo this[string name]
            {
                get
                {
                    ReportVariableInfo variable = GetByName(name);
                    if (variable == null)
                    {
                        variable = new ReportVariableInfo(name);
                        m_list.Add(variable);
                    }
                    return variable;
                }
            }

            public int Count
            {
                get { return m_list.Count; }
            }

            public IEnumerator GetEnumerator()
            {
                return m_list.GetEnumerator();
            }
        }

        /// <summary>A field of a data table: its name and, once the table exists, its index there.</summary>
        public class ReportFieldInfo
        {
            public ReportFieldInfo(string progName, esriFieldType type)
            {
                ProgName = progName;
                Type = type;
                FieldIndex = -1;
            }

            public string ProgName { get; private set; }

            public esriFieldType Type { get; private set; }

            public int FieldIndex { get; set; }
        }

        /// <summary>A data table of the report: its fields, the file it is kept in and, while the report is made, the table.</summary>
        public class ReportTableInfo
        {
            private readonly List<ReportFieldInfo> m_fields = new List<ReportFieldInfo>();

            public ReportTableInfo(string progName)
            {
                ProgName = progName;
            }

            public string ProgName { get; private set; }

            /// <summary>The table's file, relative to the report folder.</summary>
            public string FileName { get; set; }

            public ITable ITable { get; set; }

            public List<ReportFieldInfo> Fields
            {
                get { return m_fields; }
            }

            public ReportFieldInfo AddField(string progName, esriFieldType type)
            {
                ReportFieldInfo field = new ReportFieldInfo(progName, type);
                m_fields.Add(field);
                return field;
            }

            /// <summary>The field of that name; null when the table has none.</summary>
            public ReportFieldInfo GetFieldByProgName(string progName)
            {
                return m_fields.Find(f => f.ProgName == progName);
            }
        }
    }
}
