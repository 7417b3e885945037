// Stand-in for the host GIS application's API (esriSystem): objects that the document saves and loads through a stream of values.
using System.Collections.Generic;

namespace ESRI.ArcGIS.esriSystem
{
    public interface IPersistVariant
    {
        UID ID { get; }
        void Load(IVariantStream stream);
        void Save(IVariantStream stream);
    }

    public interface IVariantStream
    {
        object Read();
        void Write(object value);
    }

    /// <summary>An in-memory stream of values: written in order, read back in the same order.</summary>
    public class VariantStreamIOClass : IVariantStream
    {
        private readonly List<object> m_values = new List<object>();
        private int m_pos;

        public object Read()
        {
            if (m_pos >= m_values.Count)
                throw new System.IO.EndOfStreamException();
            return m_values[m_pos++];
        }

        public void Write(object value)
        {
            m_values.Add(value);
        }

        /// <summary>Starts reading from the first value again.</summary>
        public void Rewind()
        {
            m_pos = 0;
        }
    }
}
