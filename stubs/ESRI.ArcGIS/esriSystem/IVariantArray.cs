// Stand-in for the host GIS application's API (esriSystem): an ordered list of values (tool parameters, ...).
using System.Collections.Generic;

namespace ESRI.ArcGIS.esriSystem
{
    public interface IVariantArray
    {
        int Count { get; }
        object get_Element(int index);
        void set_Element(int index, object value);
        void Add(object value);
        void Insert(int index, object value);
        void Remove(int index);
        void RemoveAll();
    }

    public class VarArrayClass : IVariantArray
    {
        private readonly List<object> m_items = new List<object>();

        public int Count
        {
            get { return m_items.Count; }
        }

        public object get_Element(int index)
        {
            return m_items[index];
        }

        public void set_Element(int index, object value)
        {
            m_items[index] = value;
        }

        public void Add(object value)
        {
            m_items.Add(value);
        }

        public void Insert(int index, object value)
        {
            m_items.Insert(index, value);
        }

        public void Remove(int index)
        {
            m_items.RemoveAt(index);
        }

        public void RemoveAll()
        {
            m_items.Clear();
        }
    }
}
