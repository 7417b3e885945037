/*
 * Item metadata goes to and from item.xml in the item's directory. The constructor calls
 * ReloadMetaData, which gets a fresh metadata object from the overridable CreateMetadata and fills
 * it, along with visibility, category, type name and parameters, from the file. Save writes the
 * same elements and attributes back, so the two methods must stay in step. Parameters keep their
 * type name and invariant-culture text so ReadValue can rebuild the value. Two objects for one
 * directory share no state, so one of them must call ReloadMetaData after the other saves.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using dalraRa.BAInterfaces;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.Repository
{
    /// <summary>
    /// An item of a repository folder: a directory holding the item's files and its item.xml,
    /// which keeps the comments, the parameters the item was made with (names, types and values
    /// of simple values), its visibility, its category and its main layer. A directory without
    /// item.xml is an item with empty metadata.
    /// </summary>
    public class BAFolderItem : BA9GxObject, IBAFolderItem, IBAPersistentItem, IBACategorizedItem
    {
        /// <summary>
        /// MetadataPath joins this name to FullPath, so after a Rename it points into the new
        /// directory.
        /// </summary>
        public const string MetadataFileName = "item.xml";

        /// <summary>
        /// Never null once the constructor has run, because ReloadMetaData assigns it before
        /// anything else.
        /// </summary>
        private BAItemMetadata m_metadata;
        /// <summary>
        /// Null means the item has no parameters; Save then writes no Parameters element.
        /// </summary>
        private IPropertySet m_parameters;
        private bool m_visible = true;
        private string m_category;
        private string m_typeName;

        public BAFolderItem(string fullPath, BA9GxObject parent) : base(fullPath, parent)
        {
            // This is a virtual call from the base constructor, so a subclass's CreateMetadata
            // override runs before the subclass's own constructor body.
            ReloadMetaData();
        }

        /// <summary>The folder holding the item.</summary>
        public IBAFolder Folder
        {
            // Null when there is no parent or the parent does not implement IBAFolder.
            get { return Parent as IBAFolder; }
        }

        string IBAFolderItem.Name
        {
            get { return Name; }
            // Setting the name through the interface moves the directory on disk.
            set { Rename(value); }
        }

        /// <summary>Deletes the item's directory with everything in it.</summary>
        public void Delete()
        {
            if (Directory.Exists(FullPath))
                Directory.Delete(FullPath, true);
        }

        /// <summary>Renames the item's directory (a sibling of that name must not exist).</summary>
        public void Rename(string newName)
        {
            if (string.IsNullOrEmpty(newName) || newName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
                throw new ArgumentException("Invalid item name: " + newName);
            if (newName == Name)
                return;
            // The trailing separator is trimmed so that GetDirectoryName returns the folder. For
            // example, "C:\P\Items\A\" would give "C:\P\Items\A", while the trimmed "C:\P\Items\A"
            // gives "C:\P\Items".
            string newPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(FullPath.TrimEnd('\\', '/')), newName);
            if (Directory.Exists(newPath))
                throw new IOException("An item named " + newName + " already exists");
            // The move comes before SetFullPath, so if the move throws, the object keeps its old
            // path.
            Directory.Move(FullPath, newPath);
            SetFullPath(newPath);
        }

        public string MetadataPath
        {
            get { return System.IO.Path.Combine(FullPath, MetadataFileName); }
        }

        public BAItemMetadata Metadata
        {
            get { return m_metadata; }
        }

        IBAMetadata IBAPersistentItem.Metadata
        {
            get { return m_metadata; }
        }

        public string Comments
        {
            get { return m_metadata.Comments; }
            set { m_metadata.Comments = value; }
        }

        public IPropertySet Parameters
        {
            get
            {
                // Created on first read, so even reading Parameters makes the next Save write a
                // Parameters element, possibly an empty one.
                if (m_parameters == null)
                    m_parameters = new PropertySetClass();
                return m_parameters;
            }
            set { m_parameters = value; }
        }

        public bool Visible
        {
            get { return m_visible; }
            set { m_visible = value; }
        }

        public string ItemTypeCategory
        {
            get { return m_category; }
            set { m_category = value; }
        }

        public string ItemTypeName
        {
            get { return m_typeName; }
            set { m_typeName = value; }
        }

        /// <summary>
        /// The metadata object of this kind of item (projects keep theirs as SessionParameters).
        /// </summary>
        protected virtual BAItemMetadata CreateMetadata()
        {
            return new BAItemMetadata();
        }

        /// <summary>
        /// Rereads item.xml (after another object of the same item saved it).
        /// </summary>
        public void ReloadMetaData()
        {
            // Fields are reset before reading, so values from an earlier load don't survive a
            // reload, and a missing file leaves these defaults.
            m_metadata = CreateMetadata();
            m_parameters = null;
            m_visible = true;
            if (!File.Exists(MetadataPath))
                return;
            XElement root = XDocument.Load(MetadataPath).Root;
            // Any value other than exactly "false", including no attribute at all, counts as
            // visible.
            m_visible = (string)root.Attribute("Visible") != "false";
            m_category = (string)root.Attribute("Category");
            m_typeName = (string)root.Attribute("TypeName");
            // A missing element casts to null, and the Comments setter of BAItemMetadata turns
            // that into "".
            m_metadata.Comments = (string)root.Element("Comments");
            m_metadata.MainLayer = (string)root.Element("MainLayer");
            m_metadata.MainLayerName = (string)root.Element("MainLayerName");
            // Only the exact text "true" sets the flag; Save writes the attribute only when the
            // flag is true.
            m_metadata.IsInternalData = (string)root.Attribute("InternalData") == "true";
            XElement parameters = root.Element("Parameters");
            if (parameters != null)
            {
                m_parameters = new PropertySetClass();
                foreach (XElement property in parameters.Elements("Property"))
                    m_parameters.SetProperty((string)property.Attribute("Name"), ReadValue(property));
            }
        }

        /// <summary>
        /// Writes item.xml. Parameters whose values are not simple values (numbers, text, dates,
        /// booleans) are left out.
        /// </summary>
        public virtual void Save()
        {
            // The directory is created first so that saving a brand-new item doesn't fail.
            EnsureDirectory(FullPath);
            XElement root = new XElement("Item",
                new XAttribute("Visible", m_visible ? "true" : "false"));
            // Null values are left out, so reloading the file gives null again instead of "".
            if (m_category != null)
                root.Add(new XAttribute("Category", m_category));
            if (m_typeName != null)
                root.Add(new XAttribute("TypeName", m_typeName));
            if (m_metadata.IsInternalData)
                root.Add(new XAttribute("InternalData", "true"));
            if (m_metadata.Comments != null)
                root.Add(new XElement("Comments", m_metadata.Comments));
            if (m_metadata.MainLayer != null)
                root.Add(new XElement("MainLayer", m_metadata.MainLayer));
            if (m_metadata.MainLayerName != null)
                root.Add(new XElement("MainLayerName", m_metadata.MainLayerName));
            if (m_parameters != null)
            {
                XElement parameters = new XElement("Parameters");
                object names, values;
                // The two arrays are parallel: the name at index i belongs to the value at index
                // i.
                m_parameters.GetAllProperties(out names, out values);
                object[] nameArray = (object[])names;
                object[] valueArray = (object[])values;
                for (int i = 0; i < nameArray.Length; i++)
                {
                    object value = valueArray[i];
                    // For example, an int passes (it is primitive) and a string passes, but an
                    // IArray value is skipped and is missing after the next reload.
                    if (value == null || !(value is string || value.GetType().IsPrimitive || value is DateTime || value is decimal))
                        continue;
                    parameters.Add(new XElement("Property",
                        new XAttribute("Name", nameArray[i]),
                        new XAttribute("Type", value.GetType().FullName),
                        Convert.ToString(value, CultureInfo.InvariantCulture)));
                }
                root.Add(parameters);
            }
            new XDocument(root).Save(MetadataPath);
        }

        private static object ReadValue(XElement property)
        {
            string text = property.Value;
            // A missing Type attribute, or a name that Type.GetType cannot resolve without an
            // assembly, falls back to string.
            Type type = Type.GetType((string)property.Attribute("Type") ?? "System.String") ?? typeof(string);
            // Parses with the invariant culture, matching Save. A bool saved as "True" converts
            // back to true.
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
