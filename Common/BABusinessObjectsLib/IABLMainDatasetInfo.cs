/*
 * Reads and writes the XML description of a business-listings dataset and holds the result in
 * memory. Load parses the root attributes and each Field element into a plain, type or ranged
 * field object, resolving relative paths against the file's folder. Save walks the same objects
 * back into elements and turns paths under that folder into relative ones. Load does not open the
 * feature class: it keeps only its path, and the FeatureClass getter opens it on first use, so a
 * read after Close reopens it. Callers find fields by name through GetField or by position through
 * FieldInfos.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Common;

namespace BABusinessObjectsLib
{
    /// <summary>
    /// The description of a business-listings dataset: its feature class, its fields and where
    /// its business index and Lucene indexes lie. Kept as an XML metadata file.
    /// </summary>
    public interface IABLMainDatasetInfo
    {
        string Name { get; set; }
        string Title { get; set; }
        IFeatureClass FeatureClass { get; set; }
        IABLMainDataFieldInfos FieldInfos { get; }
        string BusinessIndexPath { get; set; }
        string LuceneIndexPath { get; set; }

        /// <summary>The field search results are sorted by at first (descending); empty = the dataset's order.</summary>
        string DefaultFieldForSorting { get; set; }

        /// <summary>The field of that name (ignoring case), or null.</summary>
        IABLMainDataFieldInfo GetField(string name);

        void Load(string metadataFilePath);
        void Save(string metadataFilePath);

        /// <summary>Lets go of the feature class.</summary>
        void Close();
    }

    public class ABLMainDatasetInfoClass : IABLMainDatasetInfo
    {
        /// <summary>
        /// Each Load replaces this with a new list, so a reference taken from FieldInfos before
        /// Load keeps the old fields.
        /// </summary>
        private IABLMainDataFieldInfos m_fieldInfos = new ABLMainDataFieldInfosClass();
        private IFeatureClass m_featureClass;
        /// <summary>
        /// The path resolved by Load or given by the setter; Close leaves it in place so the getter
        /// can reopen the class.
        /// </summary>
        private string m_featureClassPath;
        /// <summary>
        /// Null or empty means the default under BusinessIndexPath. Save writes this field rather
        /// than the property, so the default is not fixed into the file.
        /// </summary>
        private string m_luceneIndexPath;

        public string Name { get; set; }
        public string Title { get; set; }
        public string BusinessIndexPath { get; set; }
        public string DefaultFieldForSorting { get; set; }

        /// <summary>The feature class, opened from its path on first use after Load.</summary>
        public IFeatureClass FeatureClass
        {
            get
            {
                // An open that gives something other than an IFeatureClass leaves the field null,
                // so each later get tries again.
                if (m_featureClass == null && !string.IsNullOrEmpty(m_featureClassPath))
                    m_featureClass = DBUtilities.OpenDataset(m_featureClassPath) as IFeatureClass;
                return m_featureClass;
            }
            set
            {
                m_featureClass = value;
                // Keeps the path so that Save can write it and the getter can reopen the class
                // after Close.
                m_featureClassPath = value == null ? null : DBUtilities.GetDatasetFilePath((IDataset)value);
            }
        }

        public IABLMainDataFieldInfos FieldInfos
        {
            get { return m_fieldInfos; }
        }

        /// <summary>Unless set, the Lucene indexes lie in the business index folder's "LuceneIndex".</summary>
        public string LuceneIndexPath
        {
            get
            {
                // Example: BusinessIndexPath C:\data\idx with nothing set gives
                // C:\data\idx\LuceneIndex. With neither path set, the stored value is returned as
                // it is.
                if (string.IsNullOrEmpty(m_luceneIndexPath) && !string.IsNullOrEmpty(BusinessIndexPath))
                    return Path.Combine(BusinessIndexPath, "LuceneIndex");
                return m_luceneIndexPath;
            }
            set { m_luceneIndexPath = value; }
        }

        public IABLMainDataFieldInfo GetField(string name)
        {
            // A linear scan in list order. If two fields differ only in case, the first one wins;
            // a null name matches only a field whose name is null.
            for (int i = 0; i < m_fieldInfos.Count; i++)
            {
                if (string.Equals(m_fieldInfos[i].Name, name, StringComparison.OrdinalIgnoreCase))
                    return m_fieldInfos[i];
            }
            return null;
        }

        public void Close()
        {
            // Only the reference is dropped; the stored path stays.
            m_featureClass = null;
        }

        /// <summary>Relative paths in the file are taken from the file's folder; a missing file is refused.</summary>
        public void Load(string metadataFilePath)
        {
            // Checked before parsing, so a missing file gives FileNotFoundException with its path;
            // malformed XML still throws from XmlDocument.Load.
            if (string.IsNullOrEmpty(metadataFilePath) || !File.Exists(metadataFilePath))
                throw new FileNotFoundException("The description of the business listings is not found", metadataFilePath);
            var doc = new XmlDocument();
            doc.Load(metadataFilePath);
            XmlElement root = doc.DocumentElement;
            // Takes the full path first, so a bare file name still yields a folder to resolve
            // relative paths against.
            string folder = Path.GetDirectoryName(Path.GetFullPath(metadataFilePath));

            Name = root.GetAttribute("Name");
            Title = root.GetAttribute("Title");
            DefaultFieldForSorting = root.GetAttribute("DefaultFieldForSorting");
            // Cleared so that the next FeatureClass get opens the class at the newly read path
            // instead of returning one opened earlier.
            m_featureClass = null;
            m_featureClassPath = ResolvePath(folder, root.GetAttribute("FeatureClass"));
            BusinessIndexPath = ResolvePath(folder, root.GetAttribute("BusinessIndexPath"));
            // An absent attribute resolves to null, so LuceneIndexPath falls back to the
            // LuceneIndex folder.
            m_luceneIndexPath = ResolvePath(folder, root.GetAttribute("LuceneIndexPath"));

            m_fieldInfos = new ABLMainDataFieldInfosClass();
            foreach (XmlElement fieldElement in root.SelectNodes("Field"))
            {
                IABLMainDataFieldInfo field;
                // Any Kind other than Ranged or Type makes a plain field; this includes Plain and
                // a missing attribute.
                switch (fieldElement.GetAttribute("Kind"))
                {
                    case "Ranged":
                        var rangedField = new ABLMainDataRangedFieldInfoClass();
                        var ranges = new ABLSetOfRangesClass();
                        foreach (XmlElement rangeElement in fieldElement.SelectNodes("Range"))
                        {
                            // Min and Max are parsed with the invariant culture to match Save. A
                            // missing or non-numeric value throws FormatException, which stops the
                            // whole load.
                            ranges.Add(new ABLRangeClass
                            {
                                Min = double.Parse(rangeElement.GetAttribute("Min"), CultureInfo.InvariantCulture),
                                Max = double.Parse(rangeElement.GetAttribute("Max"), CultureInfo.InvariantCulture),
                                Title = rangeElement.GetAttribute("Title")
                            });
                        }
                        // A ranged field with no Range elements gets null rather than an empty
                        // set, and Save writes no Range elements for null.
                        rangedField.SetOfRanges = ranges.Count > 0 ? ranges : null;
                        field = rangedField;
                        break;
                    case "Type":
                        var typeField = new ABLMainDataTypeFieldInfoClass();
                        string typeTablePath = ResolvePath(folder, fieldElement.GetAttribute("TypeTable"));
                        if (!string.IsNullOrEmpty(typeTablePath))
                            typeField.TypeTable = DBUtilities.OpenDataset(typeTablePath) as ITable;
                        typeField.NameField = fieldElement.GetAttribute("NameField");
                        typeField.ValueField = fieldElement.GetAttribute("ValueField");
                        field = typeField;
                        break;
                    default:
                        field = new ABLMainDataFieldInfoClass();
                        break;
                }
                field.Name = fieldElement.GetAttribute("Name");
                field.Caption = fieldElement.GetAttribute("Caption");
                esriFieldType type;
                // An absent or unknown type name leaves Type at its default. Each class created
                // above derives from ABLMainDataFieldInfoClass, so the cast holds.
                if (Enum.TryParse(fieldElement.GetAttribute("Type"), out type))
                    ((ABLMainDataFieldInfoClass)field).Type = type;
                // Only the exact text true counts; anything else, such as True or a missing
                // attribute, reads as false.
                field.Searchable = fieldElement.GetAttribute("Searchable") == "true";
                field.AllowFilter = fieldElement.GetAttribute("AllowFilter") == "true";
                field.IsIndexed = fieldElement.GetAttribute("IsIndexed") == "true";
                // Fields are added in document order, which becomes the order FieldInfos reports.
                m_fieldInfos.Add(field);
            }
        }

        public void Save(string metadataFilePath)
        {
            var doc = new XmlDocument();
            XmlElement root = doc.CreateElement("BusinessDataset");
            doc.AppendChild(root);
            // Nulls are written as empty attributes, and Load reads them back as empty strings,
            // not null.
            root.SetAttribute("Name", Name ?? "");
            root.SetAttribute("Title", Title ?? "");
            root.SetAttribute("DefaultFieldForSorting", DefaultFieldForSorting ?? "");
            // Uses the same folder rule as Load, so paths made relative here resolve to the same
            // place when loaded from this path.
            string folder = Path.GetDirectoryName(Path.GetFullPath(metadataFilePath));
            root.SetAttribute("FeatureClass", RelativePath(folder, m_featureClassPath));
            root.SetAttribute("BusinessIndexPath", RelativePath(folder, BusinessIndexPath));
            // Writes the stored Lucene path, not the property, so an unset path stays unset.
            root.SetAttribute("LuceneIndexPath", RelativePath(folder, m_luceneIndexPath));

            for (int i = 0; i < m_fieldInfos.Count; i++)
            {
                IABLMainDataFieldInfo field = m_fieldInfos[i];
                XmlElement fieldElement = doc.CreateElement("Field");
                root.AppendChild(fieldElement);
                fieldElement.SetAttribute("Name", field.Name ?? "");
                fieldElement.SetAttribute("Caption", field.Caption ?? "");
                // Fields from other IABLMainDataFieldInfo implementations get no Type attribute
                // and load with the default type.
                if (field is ABLMainDataFieldInfoClass)
                    fieldElement.SetAttribute("Type", ((ABLMainDataFieldInfoClass)field).Type.ToString());
                fieldElement.SetAttribute("Searchable", field.Searchable ? "true" : "false");
                fieldElement.SetAttribute("AllowFilter", field.AllowFilter ? "true" : "false");
                fieldElement.SetAttribute("IsIndexed", field.IsIndexed ? "true" : "false");

                var typeField = field as IABLMainDataTypeFieldInfo;
                var rangedField = field as IABLMainDataRangedFieldInfo;
                // The type test comes first, so an object implementing both interfaces is written
                // as a type field, with no Range elements.
                if (typeField != null)
                {
                    fieldElement.SetAttribute("Kind", "Type");
                    // The type table path is written as DBUtilities returns it; it is not made
                    // relative.
                    fieldElement.SetAttribute("TypeTable", typeField.TypeTable == null ? "" : DBUtilities.GetDatasetFilePath((IDataset)typeField.TypeTable));
                    fieldElement.SetAttribute("NameField", typeField.NameField ?? "");
                    fieldElement.SetAttribute("ValueField", typeField.ValueField ?? "");
                }
                else if (rangedField != null)
                {
                    fieldElement.SetAttribute("Kind", "Ranged");
                    IABLSetOfRanges ranges = rangedField.SetOfRanges;
                    for (int k = 0; ranges != null && k < ranges.Count; k++)
                    {
                        XmlElement rangeElement = doc.CreateElement("Range");
                        fieldElement.AppendChild(rangeElement);
                        // The round-trip format R keeps every digit, so Load parses back the same
                        // double.
                        rangeElement.SetAttribute("Min", ranges.GetAt(k).Min.ToString("R", CultureInfo.InvariantCulture));
                        rangeElement.SetAttribute("Max", ranges.GetAt(k).Max.ToString("R", CultureInfo.InvariantCulture));
                        rangeElement.SetAttribute("Title", ranges.GetAt(k).Title ?? "");
                    }
                }
                else
                {
                    fieldElement.SetAttribute("Kind", "Plain");
                }
            }

            // Creates the target folder so that saving into a new folder works.
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            doc.Save(metadataFilePath);
        }

        /// <summary>The path as written: relative to the file's folder when it lies in it, so that the folder can move.</summary>
        private static string RelativePath(string folder, string path)
        {
            // A null or empty path writes an empty attribute, which Load turns back into null.
            if (string.IsNullOrEmpty(path))
                return "";
            // Example with folder C:\data: C:\data\idx\ trims to C:\data\idx and gives idx;
            // C:\data gives a dot; D:\other is written as the original path text.
            string full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
            if (full == folder)
                return ".";
            // Checking for the separator keeps a sibling such as C:\database from matching the
            // folder C:\data.
            return full.StartsWith(folder + Path.DirectorySeparatorChar) ? full.Substring(folder.Length + 1) : path;
        }

        private static string ResolvePath(string folder, string path)
        {
            // An empty attribute means the path is not set.
            if (string.IsNullOrEmpty(path))
                return null;
            // Rooted paths pass through unchanged; others, including a dot, are combined with the
            // metadata file's folder.
            return Path.IsPathRooted(path) ? path : Path.Combine(folder, path);
        }
    }
}
