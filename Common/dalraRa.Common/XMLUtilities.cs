using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace dalraRa.Common
{
    /// <summary>
    /// XML files and XML serialization of settings objects.
    /// </summary>
    public static class XMLUtilities
    {
        /// <summary>The XML document of the file.</summary>
        public static XmlNode OpenXMLFile(string path)
        {
            XmlDocument document = new XmlDocument();
            document.Load(path);
            return document;
        }

        /// <summary>
        /// Adds the element "name" with the text value under the node at the XPath (the document
        /// itself for "/"), and returns it.
        /// </summary>
        public static XmlNode WriteXMLProperty(XmlDocument document, string parentPath, string name, string value)
        {
            XmlNode parent = parentPath == "/" ? (XmlNode)document : document.SelectSingleNode(parentPath);
            if (parent == null)
                throw new ArgumentException("No node at " + parentPath);
            XmlElement element = document.CreateElement(name);
            if (!string.IsNullOrEmpty(value))
                element.InnerText = value;
            parent.AppendChild(element);
            return element;
        }

        public static string SerializeToXml(object value, Type type)
        {
            XmlSerializer serializer = new XmlSerializer(type);
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, value);
                return writer.ToString();
            }
        }

        public static string SerializeToXml<T>(T value)
        {
            return SerializeToXml(value, typeof(T));
        }

        /// <summary>The object read from the XML text; null for empty text.</summary>
        public static object DeserializeFromXml(string xml, Type type)
        {
            if (string.IsNullOrEmpty(xml))
                return null;
            XmlSerializer serializer = new XmlSerializer(type);
            using (StringReader reader = new StringReader(xml))
                return serializer.Deserialize(reader);
        }

        public static T DeserializeFromXml<T>(string xml)
        {
            object value = DeserializeFromXml(xml, typeof(T));
            return value == null ? default(T) : (T)value;
        }
    }
}
