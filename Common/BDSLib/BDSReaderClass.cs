/*
 * Reads and writes a BDS description as one XML document and holds it in memory as the main table,
 * additional tables, calculated fields, summarizations and alternative alias sets. Load first
 * resets everything through Create, then fills each part from its element; Save rebuilds the
 * document from the same parts in a fixed order. The nested table, data source and field classes
 * each pair a Read that takes an element with a ToXml that produces one. All of them share the
 * reader's Write and ReadEnum helpers, so a null string property is left out on save and comes
 * back as null on load.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using BACommonInterfacesLib;

namespace BDSLib
{
    /// <summary>
    /// A BDS description kept as XML:
    /// &lt;BDS Alias=".." DatasetID=".." StandardLayer=".." ScriptLanguage=".." Detailed=".." Generalized=".."&gt;
    ///   &lt;MainTable Path=".." PathType=".." Dataset=".." CLSID=".." IDField=".." NameField=".." DefQuery=".."&gt;
    ///     &lt;Field Name=".." Alias=".." .../&gt; ...&lt;/MainTable&gt;
    ///   &lt;AdditionalTable ...same.../&gt; ...
    ///   &lt;CalculatedFields&gt;&lt;Field .../&gt; ...&lt;/CalculatedFields&gt;
    ///   &lt;Summarization Name=".." Alias=".." FieldName=".." SummaryType=".." .../&gt; ...
    /// &lt;/BDS&gt;
    /// Attributes without a value are left out.
    /// </summary>
    public class BDSReader : IBDSReader4, IBDSSummarizations, IAlternativeAliases
    {
        /// <summary>
        /// Appended by GetFileName when missing, so callers may pass the layer path with or without
        /// it.
        /// </summary>
        public const string Extension = ".bds";

        /// <summary>
        /// Not readonly because Create and Load replace the whole table instead of clearing it.
        /// </summary>
        private BDSTable m_mainTable = new BDSTable();
        private readonly BDSTables m_tables = new BDSTables();
        private readonly BDSFields m_calculatedFields = new BDSFields();
        private readonly List<BDSSummarizationClass> m_summarizations = new List<BDSSummarizationClass>();

        /// <summary>The file of a BDS layer's description ("&lt;layer path&gt;.bds").</summary>
        public static string GetFileName(string bdsName)
        {
            // The check ignores case. Example: "C:\Geo\Blocks" becomes "C:\Geo\Blocks.bds", while
            // "C:\Geo\Blocks.BDS" is returned unchanged.
            return bdsName.EndsWith(Extension, StringComparison.OrdinalIgnoreCase) ? bdsName : bdsName + Extension;
        }

        public IBDSTable MainLayer { get { return m_mainTable; } }
        public IBDSTables AdditionalTables { get { return m_tables; } }
        public IBDSFields CalculatedFields { get { return m_calculatedFields; } }
        /// <summary>
        /// The reader itself implements IBDSSummarizations over m_summarizations, so this returns
        /// the same object.
        /// </summary>
        public IBDSSummarizations Summarizations { get { return this; } }
        public string AliasName { get; set; }
        public string StandardLayerDatasetID { get; set; }
        public string DetailedBDSName { get; set; }
        public string GeneralizedBDSName { get; set; }
        public string DSDatasetID { get; set; }
        public esriBAScriptLanguage ScriptLanguage { get; set; }

        /// <summary>
        /// Puts every part back to an empty description; Load depends on this so that parts missing
        /// from a file keep these defaults.
        /// </summary>
        public void Create()
        {
            m_mainTable = new BDSTable();
            m_tables.Clear();
            m_calculatedFields.Clear();
            m_summarizations.Clear();
            AliasName = null;
            StandardLayerDatasetID = null;
            DetailedBDSName = null;
            GeneralizedBDSName = null;
            DSDatasetID = null;
            // Python is also the fallback Load and the field and summarization readers use when
            // the attribute is missing or unreadable.
            ScriptLanguage = esriBAScriptLanguage.esriBAScriptPython;
        }

        public void Load(string fileName)
        {
            Create();
            // Casting an absent attribute to string gives null, which matches Save, since Save
            // leaves null properties out.
            XElement root = XDocument.Load(GetFileName(fileName)).Root;
            AliasName = (string)root.Attribute("Alias");
            DSDatasetID = (string)root.Attribute("DatasetID");
            StandardLayerDatasetID = (string)root.Attribute("StandardLayer");
            // Enum.TryParse accepts a member name or a number; anything else, or no attribute at
            // all, yields Python.
            ScriptLanguage = ReadEnum(root, "ScriptLanguage", esriBAScriptLanguage.esriBAScriptPython);
            DetailedBDSName = (string)root.Attribute("Detailed");
            GeneralizedBDSName = (string)root.Attribute("Generalized");
            XElement main = root.Element("MainTable");
            // Without a MainTable element the empty table set by Create stays in place.
            if (main != null)
                m_mainTable = BDSTable.Read(main);
            foreach (XElement table in root.Elements("AdditionalTable"))
                m_tables.Add(BDSTable.Read(table));
            XElement calculated = root.Element("CalculatedFields");
            if (calculated != null)
                m_calculatedFields.Read(calculated);
            foreach (XElement element in root.Elements("Summarization"))
                m_summarizations.Add(BDSSummarizationClass.Read(element));
            // Cleared here explicitly before the sets in the file are read.
            m_aliasSets.Clear();
            foreach (XElement element in root.Elements("AlternativeAliasSet"))
                m_aliasSets.Add(new[] { (string)element.Attribute("Alias"), (string)element.Attribute("FieldsFile"), (string)element.Attribute("SummarizationsFile") });
        }

        /// <summary>
        /// Each entry is a three-element array in the order alias, fields file, summarizations
        /// file, which Save and Load both rely on.
        /// </summary>
        private readonly List<string[]> m_aliasSets = new List<string[]>();

        /// <summary>
        /// Adds a set of other aliases of the fields and summarizations, kept in two files beside the
        /// BDS (names relative to its folder).
        /// </summary>
        public void AddAlternativeAliasSet(string alias, string fieldsFile, string summarizationsFile)
        {
            // Sets are appended without a check for an alias already present.
            m_aliasSets.Add(new[] { alias, fieldsFile, summarizationsFile });
        }

        public void Save(string fileName)
        {
            // Save always writes MainTable and CalculatedFields, even when they are empty, and
            // always writes ScriptLanguage, which is an enum and never null.
            XElement root = new XElement("BDS");
            Write(root, "Alias", AliasName);
            Write(root, "DatasetID", DSDatasetID);
            Write(root, "StandardLayer", StandardLayerDatasetID);
            Write(root, "ScriptLanguage", ScriptLanguage.ToString());
            Write(root, "Detailed", DetailedBDSName);
            Write(root, "Generalized", GeneralizedBDSName);
            root.Add(m_mainTable.ToXml("MainTable"));
            for (int i = 0; i < m_tables.Count; i++)
                root.Add(((BDSTable)m_tables.GetTable(i)).ToXml("AdditionalTable"));
            root.Add(m_calculatedFields.ToXml("CalculatedFields"));
            foreach (BDSSummarizationClass sum in m_summarizations)
                root.Add(sum.ToXml());
            foreach (string[] set in m_aliasSets)
                root.Add(new XElement("AlternativeAliasSet", new XAttribute("Alias", set[0] ?? ""),
                    new XAttribute("FieldsFile", set[1] ?? ""), new XAttribute("SummarizationsFile", set[2] ?? "")));
            // The file name goes through GetFileName, so Save and Load on the same name touch the
            // same .bds file.
            new XDocument(root).Save(GetFileName(fileName));
        }

        /// <summary>
        /// Implemented explicitly, so this Count is reached only through the IBDSSummarizations
        /// interface, for example through the Summarizations property.
        /// </summary>
        int IBDSSummarizations.Count { get { return m_summarizations.Count; } }

        public BDSSummarization GetSum(int index)
        {
            // The list indexer throws ArgumentOutOfRangeException for a position outside
            // 0..Count-1.
            return m_summarizations[index];
        }

        public int FindSummarization(string name)
        {
            // Returns the first match ignoring case, or -1; a null name matches the first
            // summarization whose Name is null.
            return m_summarizations.FindIndex(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public int AppendSum()
        {
            // Adds a blank summarization at the end; the caller fills it in through GetSum with
            // the returned position.
            m_summarizations.Add(new BDSSummarizationClass());
            return m_summarizations.Count - 1;
        }

        /// <summary>
        /// Only null is skipped; an empty string is written as an empty attribute, so null and ""
        /// stay distinct through a save and load.
        /// </summary>
        internal static void Write(XElement element, string name, string value)
        {
            if (value != null)
                element.Add(new XAttribute(name, value));
        }

        /// <summary>
        /// Shared with the nested classes and BDSSummarizationClass so that every enum attribute
        /// falls back the same way.
        /// </summary>
        internal static T ReadEnum<T>(XElement element, string name, T defaultValue) where T : struct
        {
            T value;
            return Enum.TryParse((string)element.Attribute(name), out value) ? value : defaultValue;
        }

        /// <summary>
        /// A main or additional table: its data source attributes, DefQuery and Field children all
        /// live on one element.
        /// </summary>
        private class BDSTable : IBDSTable2
        {
            private BDSDataSourceInfo m_info = new BDSDataSourceInfo();
            private BDSFields m_fields = new BDSFields();

            public IBDSDataSourceInfo DataSourceInfo { get { return m_info; } }
            public IBDSFields Fields { get { return m_fields; } }
            public string DefQuery { get; set; }

            public static BDSTable Read(XElement element)
            {
                BDSTable table = new BDSTable();
                table.m_info = BDSDataSourceInfo.Read(element);
                table.DefQuery = (string)element.Attribute("DefQuery");
                // Field elements are read straight from the table element, with no wrapper element
                // around them.
                table.m_fields.Read(element);
                return table;
            }

            public XElement ToXml(string elementName)
            {
                XElement element = m_info.ToXml(elementName);
                Write(element, "DefQuery", DefQuery);
                // m_fields.ToXml wraps the fields in a Fields element; only its children are
                // added, so Field elements sit directly under the table, where Read looks for
                // them.
                element.Add(m_fields.ToXml(null).Elements());
                return element;
            }
        }

        private class BDSTables : IBDSTables
        {
            private readonly List<BDSTable> m_tables = new List<BDSTable>();

            public int Count { get { return m_tables.Count; } }

            public IBDSTable GetTable(int index)
            {
                return m_tables[index];
            }

            /// <summary>
            /// Adds an empty table and returns its position, which GetTable accepts.
            /// </summary>
            public int AppendTable()
            {
                m_tables.Add(new BDSTable());
                return m_tables.Count - 1;
            }

            public void Add(BDSTable table)
            {
                m_tables.Add(table);
            }

            public void Clear()
            {
                m_tables.Clear();
            }
        }

        /// <summary>
        /// Where a table's dataset is: a workspace path, absolute or relative to a folder, plus the
        /// dataset name.
        /// </summary>
        private class BDSDataSourceInfo : IBDSDataSourceInfo
        {
            public string PathName { get; set; }
            /// <summary>
            /// Only "Absolute" or "Relative" here; the value changes only through
            /// ConvertPathToRelative or Read.
            /// </summary>
            public string PathType { get; private set; }
            public string CLSID { get; set; }
            public string Dataset { get; set; }
            public string IDFieldName { get; set; }
            public string NameFieldName { get; set; }
            public string FeatureDataset { get; set; }
            public int ShapeType { get; set; }

            public BDSDataSourceInfo()
            {
                PathType = "Absolute";
            }

            public void ConvertPathToRelative(string folder)
            {
                // With no path or no folder there is nothing to convert, and the path stays
                // absolute.
                if (string.IsNullOrEmpty(PathName) || string.IsNullOrEmpty(folder))
                    return;
                // The trailing separator keeps a sibling folder from matching. Example: folder
                // "C:\Data" gives root "C:\Data\", so "C:\Data2\x.gdb" stays absolute, while
                // "C:\Data\Geo\x.gdb" becomes "Geo\x.gdb" with PathType Relative.
                string root = System.IO.Path.GetFullPath(folder).TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
                string full = System.IO.Path.GetFullPath(PathName);
                if (full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                {
                    PathName = full.Substring(root.Length);
                    PathType = "Relative";
                }
            }

            public ESRI.ArcGIS.Geodatabase.ITable OpenAsTable(string folder)
            {
                // Example: folder "C:\Data", relative PathName "Geo\x.gdb" and Dataset "Blocks"
                // open "C:\Data\Geo\x.gdb\Blocks". A relative path with no folder is used as it
                // stands.
                string workspace = PathType == "Relative" && !string.IsNullOrEmpty(folder) ? System.IO.Path.Combine(folder, PathName) : PathName;
                // The as cast gives null when the opened dataset is not an ITable.
                return dalraRa.Common.DBUtilities.OpenDataset(System.IO.Path.Combine(workspace, Dataset)) as ESRI.ArcGIS.Geodatabase.ITable;
            }

            public static BDSDataSourceInfo Read(XElement element)
            {
                // A missing PathType means Absolute, a missing FeatureDataset becomes "" rather
                // than null, and a missing ShapeType becomes 0; ShapeType text that is not an
                // integer throws.
                return new BDSDataSourceInfo
                {
                    PathName = (string)element.Attribute("Path"),
                    PathType = (string)element.Attribute("PathType") ?? "Absolute",
                    Dataset = (string)element.Attribute("Dataset"),
                    CLSID = (string)element.Attribute("CLSID"),
                    IDFieldName = (string)element.Attribute("IDField"),
                    NameFieldName = (string)element.Attribute("NameField"),
                    FeatureDataset = (string)element.Attribute("FeatureDataset") ?? "",
                    ShapeType = (int?)element.Attribute("ShapeType") ?? 0
                };
            }

            public XElement ToXml(string elementName)
            {
                XElement element = new XElement(elementName);
                Write(element, "Path", PathName);
                Write(element, "PathType", PathType);
                Write(element, "Dataset", Dataset);
                Write(element, "CLSID", CLSID);
                Write(element, "IDField", IDFieldName);
                Write(element, "NameField", NameFieldName);
                // FeatureDataset defaults to "", so it is usually written as an empty attribute
                // rather than left out.
                Write(element, "FeatureDataset", FeatureDataset);
                // ShapeType is always written, including 0.
                element.SetAttributeValue("ShapeType", ShapeType);
                return element;
            }
        }

        private class BDSFields : IBDSFields
        {
            private readonly List<BDSFieldItem> m_fields = new List<BDSFieldItem>();

            public int Count { get { return m_fields.Count; } }

            public BDSField GetField(int index)
            {
                return m_fields[index];
            }

            /// <summary>
            /// Adds an empty field at the end and returns its position.
            /// </summary>
            public int AppendField()
            {
                m_fields.Add(new BDSFieldItem());
                return m_fields.Count - 1;
            }

            public int FindField(string name)
            {
                return m_fields.FindIndex(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
            }

            public void Clear()
            {
                m_fields.Clear();
            }

            /// <summary>
            /// Appends to the fields already held, so the list has to be empty first; Load gets
            /// that from Create, and BDSTable.Read uses a new instance.
            /// </summary>
            public void Read(XElement parent)
            {
                foreach (XElement element in parent.Elements("Field"))
                {
                    m_fields.Add(new BDSFieldItem
                    {
                        Name = (string)element.Attribute("Name"),
                        Alias = (string)element.Attribute("Alias"),
                        Category = (string)element.Attribute("Category"),
                        Script = (string)element.Attribute("Script"),
                        UsedFields = (string)element.Attribute("UsedFields"),
                        LongDescription = (string)element.Attribute("LongDescription"),
                        SearchTags = (string)element.Attribute("SearchTags"),
                        ScriptLanguage = ReadEnum(element, "ScriptLanguage", esriBAScriptLanguage.esriBAScriptPython)
                    });
                }
            }

            public XElement ToXml(string elementName)
            {
                // A null name gives a Fields wrapper, which BDSTable.ToXml unwraps;
                // CalculatedFields is saved with its own name.
                XElement parent = new XElement(elementName ?? "Fields");
                foreach (BDSFieldItem field in m_fields)
                {
                    XElement element = new XElement("Field");
                    Write(element, "Name", field.Name);
                    Write(element, "Alias", field.Alias);
                    Write(element, "Category", field.Category);
                    Write(element, "Script", field.Script);
                    Write(element, "UsedFields", field.UsedFields);
                    Write(element, "LongDescription", field.LongDescription);
                    Write(element, "SearchTags", field.SearchTags);
                    // ScriptLanguage is always written; the string properties are left out when
                    // null.
                    Write(element, "ScriptLanguage", field.ScriptLanguage.ToString());
                    parent.Add(element);
                }
                return parent;
            }
        }

        /// <summary>
        /// A plain property holder behind every BDSField handed out by BDSFields.
        /// </summary>
        private class BDSFieldItem : BDSField
        {
            public string Name { get; set; }
            public string Alias { get; set; }
            public string Category { get; set; }
            public string Script { get; set; }
            public string UsedFields { get; set; }
            public string LongDescription { get; set; }
            public esriBAScriptLanguage ScriptLanguage { get; set; }
            public string SearchTags { get; set; }
        }
    }

    /// <summary>
    /// Adds nothing to BDSReader; BDSReaderProvider creates readers of this type.
    /// </summary>
    public class BDSReaderClass : BDSReader
    {
    }

    /// <summary>
    /// A summarization of a BDS layer.
    /// </summary>
    public class BDSSummarizationClass : BDSSummarization
    {
        public string Name { get; set; }
        public string Alias { get; set; }
        public string Category { get; set; }
        public string FieldName { get; set; }
        public string BaseType { get; set; }
        public string SummaryType { get; set; }
        public string WeightField { get; set; }
        public string SummarizationScript { get; set; }
        public string IndexBaseValueName { get; set; }
        public string UsedFields { get; set; }
        public double IndexBaseValue { get; set; }
        public string PercentageField { get; set; }
        public bool LandAreaFlag { get; set; }
        public bool RateBasedVariable { get; set; }
        public bool AscendFlag { get; set; }
        public string LongDescription { get; set; }
        public string SearchTags { get; set; }
        public esriBAScriptLanguage ScriptLanguage { get; set; }
        public string DefaultPercentageSummName { get; set; }
        public int DefaultDecimalPlaces { get; set; }
        public esriCalculationValueType DefaultValueType { get; set; }
        public bool IsIndexable { get; set; }

        /// <summary>
        /// Attribute names by position: ToXml pairs entry i with values[i], so both arrays must
        /// keep the same order. "Script" holds SummarizationScript and "PercentageOf" holds
        /// DefaultPercentageSummName.
        /// </summary>
        private static readonly string[] s_textAttributes = { "Name", "Alias", "Category", "FieldName", "BaseType", "SummaryType", "WeightField", "Script", "IndexBaseValueName", "UsedFields", "PercentageField", "LongDescription", "SearchTags", "PercentageOf" };

        internal static BDSSummarizationClass Read(XElement element)
        {
            return new BDSSummarizationClass
            {
                Name = (string)element.Attribute("Name"),
                Alias = (string)element.Attribute("Alias"),
                Category = (string)element.Attribute("Category"),
                FieldName = (string)element.Attribute("FieldName"),
                BaseType = (string)element.Attribute("BaseType"),
                SummaryType = (string)element.Attribute("SummaryType"),
                WeightField = (string)element.Attribute("WeightField"),
                SummarizationScript = (string)element.Attribute("Script"),
                IndexBaseValueName = (string)element.Attribute("IndexBaseValueName"),
                UsedFields = (string)element.Attribute("UsedFields"),
                PercentageField = (string)element.Attribute("PercentageField"),
                LongDescription = (string)element.Attribute("LongDescription"),
                SearchTags = (string)element.Attribute("SearchTags"),
                DefaultPercentageSummName = (string)element.Attribute("PercentageOf"),
                IndexBaseValue = element.Attribute("IndexBaseValue") == null ? 0 : double.Parse((string)element.Attribute("IndexBaseValue"), CultureInfo.InvariantCulture),
                DefaultDecimalPlaces = element.Attribute("Decimals") == null ? 0 : int.Parse((string)element.Attribute("Decimals"), CultureInfo.InvariantCulture),
                LandAreaFlag = (string)element.Attribute("LandArea") == "true",
                RateBasedVariable = (string)element.Attribute("RateBased") == "true",
                AscendFlag = (string)element.Attribute("Ascend") == "true",
                IsIndexable = (string)element.Attribute("Indexable") == "true",
                ScriptLanguage = BDSReader.ReadEnum(element, "ScriptLanguage", esriBAScriptLanguage.esriBAScriptPython),
                DefaultValueType = BDSReader.ReadEnum(element, "ValueType", esriCalculationValueType.esriCalculationValueTypeCount)
            };
        }

        internal XElement ToXml()
        {
            XElement element = new XElement("Summarization");
            // The order must match s_textAttributes.
            string[] values = { Name, Alias, Category, FieldName, BaseType, SummaryType, WeightField, SummarizationScript, IndexBaseValueName, UsedFields, PercentageField, LongDescription, SearchTags, DefaultPercentageSummName };
            for (int i = 0; i < values.Length; i++)
                BDSReader.Write(element, s_textAttributes[i], values[i]);
            // Zero numbers and false flags are left out; Read turns a missing attribute back into
            // 0 or false, so values still survive a save and load.
            if (IndexBaseValue != 0)
                element.Add(new XAttribute("IndexBaseValue", IndexBaseValue.ToString(CultureInfo.InvariantCulture)));
            if (DefaultDecimalPlaces != 0)
                element.Add(new XAttribute("Decimals", DefaultDecimalPlaces.ToString(CultureInfo.InvariantCulture)));
            if (LandAreaFlag)
                element.Add(new XAttribute("LandArea", "true"));
            if (RateBasedVariable)
                element.Add(new XAttribute("RateBased", "true"));
            if (AscendFlag)
                element.Add(new XAttribute("Ascend", "true"));
            if (IsIndexable)
                element.Add(new XAttribute("Indexable", "true"));
            // Both enums are always written, so Read's fallbacks apply only to documents that lack
            // them.
            element.Add(new XAttribute("ScriptLanguage", ScriptLanguage.ToString()));
            element.Add(new XAttribute("ValueType", DefaultValueType.ToString()));
            return element;
        }
    }
}
