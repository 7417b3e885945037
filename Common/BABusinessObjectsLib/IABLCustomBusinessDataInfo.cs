/*
 * Describes a user-supplied update of the business listings and saves it to, or loads it from, an
 * XML metadata file. The plain string properties become attributes of the root element, and each
 * field mapping becomes a child CustomField element. Load takes the item folder from where the
 * metadata file lies, so FeatureClassOrTableRelativePath resolves against it. FeatureClass opens
 * the table lazily from that folder and path and caches it until Close or the next Load. The field
 * mapping is an ordered list searched case-insensitively, so the earliest matching pair wins.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Common;

namespace BABusinessObjectsLib
{
    /// <summary>
    /// An update of the standard business listings by the user's own table: where the copied
    /// table lies (relative to the item folder), which of its fields play which role, how its
    /// fields map onto the standard fields, and its Lucene index and exclude list.
    /// </summary>
    public interface IABLCustomBusinessDataInfo
    {
        string DatasetID { get; set; }
        string BusinessDatasetName { get; set; }
        string DataItemFolder { get; set; }
        /// <summary>
        /// Combined with DataItemFolder by Path.Combine, so a rooted path here is used as it
        /// stands.
        /// </summary>
        string FeatureClassOrTableRelativePath { get; set; }
        IFeatureClass FeatureClass { get; }
        string LuceneIndexPath { get; set; }
        string ExcludeListPath { get; set; }

        string IdField { get; set; }
        string NameField { get; set; }
        string StateField { get; set; }
        string CityField { get; set; }
        string ZipField { get; set; }
        string SalesField { get; set; }
        string EmployeeField { get; set; }
        string FranchiseField { get; set; }
        string PlaceTypeField { get; set; }

        /// <summary>Maps a field of the user's table onto a standard field.</summary>
        void AddCustomField(string customField, string standardField);
        /// <summary>The user's field mapped onto the standard field, or null.</summary>
        string StandardFieldToCustomField(string standardField);
        /// <summary>The standard field the user's field is mapped onto, or null.</summary>
        string CustomFieldToStandardField(string customField);

        /// <summary>
        /// Sets DataItemFolder from the file's location and drops any open feature class.
        /// </summary>
        void Load(string metadataFilePath);
        void Save(string metadataFilePath);

        /// <summary>Lets go of the feature class.</summary>
        void Close();
    }

    public class ABLCustomBusinessDataInfo : IABLCustomBusinessDataInfo
    {
        /// <summary>
        /// Duplicates are kept. After Add("SALES","Sales") then Add("REV","Sales"),
        /// StandardFieldToCustomField("sales") returns "SALES", because lookups stop at the first
        /// pair in insertion order.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> m_customToStandard = new List<KeyValuePair<string, string>>();
        /// <summary>
        /// Stays null until a FeatureClass read opens the table. Close and Load reset it.
        /// </summary>
        private IFeatureClass m_featureClass;

        public string DatasetID { get; set; }
        public string BusinessDatasetName { get; set; }
        public string DataItemFolder { get; set; }
        public string FeatureClassOrTableRelativePath { get; set; }
        public string LuceneIndexPath { get; set; }
        public string ExcludeListPath { get; set; }

        public string IdField { get; set; }
        public string NameField { get; set; }
        public string StateField { get; set; }
        public string CityField { get; set; }
        public string ZipField { get; set; }
        public string SalesField { get; set; }
        public string EmployeeField { get; set; }
        public string FranchiseField { get; set; }
        public string PlaceTypeField { get; set; }

        /// <summary>The copied table, opened from the item folder on first use.</summary>
        public IFeatureClass FeatureClass
        {
            get
            {
                // With either path part empty, no open is tried. If the dataset opened is not an
                // IFeatureClass, the cast gives null, nothing is cached, and the next read tries
                // again.
                if (m_featureClass == null && !string.IsNullOrEmpty(DataItemFolder) && !string.IsNullOrEmpty(FeatureClassOrTableRelativePath))
                    m_featureClass = DBUtilities.OpenDataset(Path.Combine(DataItemFolder, FeatureClassOrTableRelativePath)) as IFeatureClass;
                return m_featureClass;
            }
        }

        public void AddCustomField(string customField, string standardField)
        {
            m_customToStandard.Add(new KeyValuePair<string, string>(customField, standardField));
        }

        public string StandardFieldToCustomField(string standardField)
        {
            foreach (var pair in m_customToStandard)
            {
                // Ordinal and case-insensitive, so "Sales" and "SALES" name the same standard
                // field.
                if (string.Equals(pair.Value, standardField, StringComparison.OrdinalIgnoreCase))
                    return pair.Key;
            }
            return null;
        }

        public string CustomFieldToStandardField(string customField)
        {
            foreach (var pair in m_customToStandard)
            {
                if (string.Equals(pair.Key, customField, StringComparison.OrdinalIgnoreCase))
                    return pair.Value;
            }
            return null;
        }

        public void Close()
        {
            // Only the reference is dropped; the next FeatureClass read opens the table again.
            m_featureClass = null;
        }

        /// <summary>
        /// Each entry must match a public string property name exactly, since Load and Save reach
        /// the properties through reflection; a name with no matching property makes GetProperty
        /// return null and the call throw. DataItemFolder is left out because Load derives it.
        /// </summary>
        private static readonly string[] s_attributes =
        {
            "DatasetID", "BusinessDatasetName", "FeatureClassOrTableRelativePath", "LuceneIndexPath", "ExcludeListPath",
            "IdField", "NameField", "StateField", "CityField", "ZipField", "SalesField", "EmployeeField", "FranchiseField", "PlaceTypeField"
        };

        /// <summary>The item folder is the folder of the metadata file.</summary>
        public void Load(string metadataFilePath)
        {
            var doc = new XmlDocument();
            doc.Load(metadataFilePath);
            XmlElement root = doc.DocumentElement;
            // Taking the full path first turns a relative metadata path into an absolute item
            // folder.
            DataItemFolder = Path.GetDirectoryName(Path.GetFullPath(metadataFilePath));
            foreach (string name in s_attributes)
            {
                // A missing attribute sets the property to null, so Load replaces every listed
                // value instead of merging with earlier ones.
                string value = root.HasAttribute(name) ? root.GetAttribute(name) : null;
                GetType().GetProperty(name).SetValue(this, value, null);
            }
            // Without the clear, loading twice would append a second copy of the mapping.
            m_customToStandard.Clear();
            // Only direct children of the root are read; GetAttribute gives an empty string for a
            // missing attribute.
            foreach (XmlElement field in root.SelectNodes("CustomField"))
                AddCustomField(field.GetAttribute("Name"), field.GetAttribute("StandardField"));
            // The folder or relative path may have changed, so the cached table is dropped.
            m_featureClass = null;
        }

        public void Save(string metadataFilePath)
        {
            var doc = new XmlDocument();
            XmlElement root = doc.CreateElement("CustomBusinessData");
            doc.AppendChild(root);
            foreach (string name in s_attributes)
            {
                string value = GetType().GetProperty(name).GetValue(this, null) as string;
                // Null properties are written as no attribute, which Load reads back as null.
                if (value != null)
                    root.SetAttribute(name, value);
            }
            foreach (var pair in m_customToStandard)
            {
                XmlElement field = doc.CreateElement("CustomField");
                field.SetAttribute("Name", pair.Key ?? "");
                field.SetAttribute("StandardField", pair.Value ?? "");
                root.AppendChild(field);
            }
            string folder = Path.GetDirectoryName(Path.GetFullPath(metadataFilePath));
            // A new item folder is created first so doc.Save can write the file; an existing file
            // is overwritten.
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            doc.Save(metadataFilePath);
        }
    }

    /// <summary>
    /// Adds no members and behaves exactly like ABLCustomBusinessDataInfo.
    /// </summary>
    public class ABLCustomBusinessDataInfoClass : ABLCustomBusinessDataInfo
    {
    }
}
