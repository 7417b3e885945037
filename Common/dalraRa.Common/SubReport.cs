using System;
using System.Globalization;
using System.Xml.Linq;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.Common
{
    /// <summary>
    /// One chapter of a segmentation study book: the sub folder of the study its report is made
    /// in, where it comes from (SourceName and SourceType), the project it was chosen in, the
    /// wizard parameters its pages were left with, and whether its last generation succeeded.
    /// </summary>
    public class SubReport
    {
        private IPropertySet m_parameters = new PropertySetClass();

        public SubReport()
        {
        }

        public SubReport(string folderName, string sourceName, SourceTypes sourceType)
        {
            FolderName = folderName;
            SourceName = sourceName;
            SourceType = sourceType;
        }

        /// <summary>Name of the chapter's sub folder in the study folder (unique in the study).</summary>
        public string FolderName { get; set; }

        /// <summary>Component name, report name or segmentation analysis name.</summary>
        public string SourceName { get; set; }

        public SourceTypes SourceType { get; set; }

        /// <summary>The project the chapter's source belongs to.</summary>
        public string Project { get; set; }

        public bool GeneratedSuccessfully { get; set; }

        /// <summary>The wizard parameters of the chapter's customization pages.</summary>
        public IPropertySet Parameters
        {
            get { return m_parameters; }
            set { m_parameters = value ?? new PropertySetClass(); }
        }

        internal XElement ToXml()
        {
            XElement element = new XElement("SubReport",
                new XAttribute("FolderName", FolderName ?? ""),
                new XAttribute("SourceName", SourceName ?? ""),
                new XAttribute("SourceType", SourceType.ToString()),
                new XAttribute("Project", Project ?? ""),
                new XAttribute("GeneratedSuccessfully", GeneratedSuccessfully ? "true" : "false"));
            XElement parameters = new XElement("Parameters");
            object names, values;
            m_parameters.GetAllProperties(out names, out values);
            object[] nameArray = (object[])names;
            object[] valueArray = (object[])values;
            for (int i = 0; i < nameArray.Length; i++)
            {
                XElement property = WriteValue(valueArray[i]);
                if (property == null)
                    continue;
                property.Add(new XAttribute("Name", nameArray[i]));
                parameters.Add(property);
            }
            element.Add(parameters);
            return element;
        }

        internal static SubReport FromXml(XElement element)
        {
            SubReport subReport = new SubReport(
                (string)element.Attribute("FolderName"),
                (string)element.Attribute("SourceName"),
                (SourceTypes)Enum.Parse(typeof(SourceTypes), (string)element.Attribute("SourceType") ?? "Component"));
            subReport.Project = (string)element.Attribute("Project");
            subReport.GeneratedSuccessfully = (string)element.Attribute("GeneratedSuccessfully") == "true";
            XElement parameters = element.Element("Parameters");
            if (parameters != null)
            {
                foreach (XElement property in parameters.Elements("Property"))
                    subReport.m_parameters.SetProperty((string)property.Attribute("Name"), ReadValue(property));
            }
            return subReport;
        }

        /// <summary>
        /// Simple values (text, numbers, booleans, dates) and arrays of text are kept; other values
        /// (layers, controls' objects) can't be stored and are left out.
        /// </summary>
        private static XElement WriteValue(object value)
        {
            if (value is string[])
            {
                XElement list = new XElement("Property", new XAttribute("Type", "System.String[]"));
                foreach (string item in (string[])value)
                    list.Add(new XElement("Item", item ?? ""));
                return list;
            }
            if (value == null || !(value is string || value.GetType().IsPrimitive || value is DateTime || value is decimal || value is Enum))
                return null;
            Type type = value is Enum ? typeof(int) : value.GetType();
            object stored = value is Enum ? Convert.ToInt32(value) : value;
            return new XElement("Property", new XAttribute("Type", type.FullName), Convert.ToString(stored, CultureInfo.InvariantCulture));
        }

        private static object ReadValue(XElement property)
        {
            string typeName = (string)property.Attribute("Type") ?? "System.String";
            if (typeName == "System.String[]")
            {
                System.Collections.Generic.List<string> items = new System.Collections.Generic.List<string>();
                foreach (XElement item in property.Elements("Item"))
                    items.Add(item.Value);
                return items.ToArray();
            }
            Type type = Type.GetType(typeName) ?? typeof(string);
            return Convert.ChangeType(property.Value, type, CultureInfo.InvariantCulture);
        }
    }
}
