using System.Collections.Generic;
using dalraRa.BAInterfaces;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.Common
{
    /// <summary>
    /// Named values in memory (the extension's run-time and document properties); saved with
    /// the document as a count followed by name/value pairs. Names ignore case; a missing
    /// property reads as null.
    /// </summary>
    public class BA9PropertySet : IBA9PropertySet, IPersistVariant
    {
        private readonly Dictionary<string, object> m_properties = new Dictionary<string, object>(System.StringComparer.OrdinalIgnoreCase);

        public object GetProperty(string name)
        {
            object value;
            return m_properties.TryGetValue(name, out value) ? value : null;
        }

        public void SetProperty(string name, object value)
        {
            m_properties[name] = value;
        }

        public UID ID
        {
            get
            {
                UID id = new UIDClass();
                id.Value = "dalraRa.Common.BA9PropertySet";
                return id;
            }
        }

        public void Load(IVariantStream stream)
        {
            m_properties.Clear();
            int count = (int)stream.Read();
            for (int i = 0; i < count; i++)
            {
                string name = (string)stream.Read();
                m_properties[name] = stream.Read();
            }
        }

        public void Save(IVariantStream stream)
        {
            stream.Write(m_properties.Count);
            foreach (KeyValuePair<string, object> property in m_properties)
            {
                stream.Write(property.Key);
                stream.Write(property.Value);
            }
        }
    }
}
