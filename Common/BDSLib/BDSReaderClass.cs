using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace BDSLib
{
    /// <summary>
    /// A BDS description kept as XML:
    /// &lt;BDS Alias=".." DatasetID=".." ScriptLanguage=".." Detailed=".." Generalized=".."&gt;
    ///   &lt;MainTable Path=".." IDField=".." NameField=".."/&gt;
    ///   &lt;Summarization Name=".." Alias=".." Category=".." PercentageOf=".." SummaryType=".." Ascend="true"/&gt; ...
    /// &lt;/BDS&gt;
    /// </summary>
    public class BDSReaderClass : IBDSReader4, IBDSSummarizations
    {
        public const string Extension = ".bds";

        private readonly BDSTable m_mainTable = new BDSTable();
        private readonly List<BDSSummarizationClass> m_summarizations = new List<BDSSummarizationClass>();

        /// <summary>The file of a BDS layer's description ("&lt;layer path&gt;.bds").</summary>
        public static string GetFileName(string bdsName)
        {
            return bdsName.EndsWith(Extension, StringComparison.OrdinalIgnoreCase) ? bdsName : bdsName + Extension;
        }

        public IBDSTable MainLayer { get { return m_mainTable; } }
        public IBDSSummarizations Summarizations { get { return this; } }
        public string AliasName { get; set; }
        public string DetailedBDSName { get; set; }
        public string GeneralizedBDSName { get; set; }
        public string DSDatasetID { get; set; }
        public string ScriptLanguage { get; set; }

        public void Create()
        {
            m_summarizations.Clear();
            m_mainTable.DataSourceInfo.Path = null;
            m_mainTable.DataSourceInfo.IDFieldName = null;
            m_mainTable.DataSourceInfo.NameFieldName = null;
        }

        public void Load(string fileName)
        {
            XElement root = XDocument.Load(fileName).Root;
            AliasName = (string)root.Attribute("Alias");
            DSDatasetID = (string)root.Attribute("DatasetID");
            ScriptLanguage = (string)root.Attribute("ScriptLanguage");
            DetailedBDSName = (string)root.Attribute("Detailed");
            GeneralizedBDSName = (string)root.Attribute("Generalized");
            XElement main = root.Element("MainTable");
            if (main != null)
            {
                m_mainTable.DataSourceInfo.Path = (string)main.Attribute("Path");
                m_mainTable.DataSourceInfo.IDFieldName = (string)main.Attribute("IDField");
                m_mainTable.DataSourceInfo.NameFieldName = (string)main.Attribute("NameField");
            }
            m_summarizations.Clear();
            foreach (XElement element in root.Elements("Summarization"))
            {
                m_summarizations.Add(new BDSSummarizationClass
                {
                    Name = (string)element.Attribute("Name"),
                    Alias = (string)element.Attribute("Alias"),
                    Category = (string)element.Attribute("Category"),
                    DefaultPercentageSummName = (string)element.Attribute("PercentageOf"),
                    SummaryType = (string)element.Attribute("SummaryType"),
                    AscendFlag = (string)element.Attribute("Ascend") == "true"
                });
            }
        }

        public void Save(string fileName)
        {
            XElement root = new XElement("BDS");
            AddAttribute(root, "Alias", AliasName);
            AddAttribute(root, "DatasetID", DSDatasetID);
            AddAttribute(root, "ScriptLanguage", ScriptLanguage);
            AddAttribute(root, "Detailed", DetailedBDSName);
            AddAttribute(root, "Generalized", GeneralizedBDSName);
            XElement main = new XElement("MainTable");
            AddAttribute(main, "Path", m_mainTable.DataSourceInfo.Path);
            AddAttribute(main, "IDField", m_mainTable.DataSourceInfo.IDFieldName);
            AddAttribute(main, "NameField", m_mainTable.DataSourceInfo.NameFieldName);
            root.Add(main);
            foreach (BDSSummarizationClass sum in m_summarizations)
            {
                XElement element = new XElement("Summarization");
                AddAttribute(element, "Name", sum.Name);
                AddAttribute(element, "Alias", sum.Alias);
                AddAttribute(element, "Category", sum.Category);
                AddAttribute(element, "PercentageOf", sum.DefaultPercentageSummName);
                AddAttribute(element, "SummaryType", sum.SummaryType);
                if (sum.AscendFlag)
                    element.Add(new XAttribute("Ascend", "true"));
                root.Add(element);
            }
            new XDocument(root).Save(GetFileName(fileName));
        }

        private static void AddAttribute(XElement element, string name, string value)
        {
            if (value != null)
                element.Add(new XAttribute(name, value));
        }

        /// <summary>Adds a summarization at the end and returns it.</summary>
        public BDSSummarizationClass AddSummarization(string name)
        {
            BDSSummarizationClass sum = new BDSSummarizationClass { Name = name };
            m_summarizations.Add(sum);
            return sum;
        }

        int IBDSSummarizations.Count { get { return m_summarizations.Count; } }

        public IBDSSummarization GetSum(int index)
        {
            return m_summarizations[index];
        }

        public int FindSummarization(string name)
        {
            return m_summarizations.FindIndex(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        private class BDSTable : IBDSTable
        {
            private readonly BDSDataSourceInfo m_info = new BDSDataSourceInfo();

            public IBDSDataSourceInfo DataSourceInfo { get { return m_info; } }
        }

        private class BDSDataSourceInfo : IBDSDataSourceInfo
        {
            public string Path { get; set; }
            public string IDFieldName { get; set; }
            public string NameFieldName { get; set; }
        }
    }

    /// <summary>
    /// A summarization of a BDS layer.
    /// </summary>
    public class BDSSummarizationClass : IBDSSummarization4, IBDSSummarizationDefaults
    {
        public string Name { get; set; }
        public string Alias { get; set; }
        public string Category { get; set; }
        public string DefaultPercentageSummName { get; set; }
        public string SummaryType { get; set; }
        public bool AscendFlag { get; set; }
    }
}
