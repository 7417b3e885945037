// Stand-in for the host GIS application's API (esriSystem): an ordered list of objects.
using System.Collections.Generic;

namespace ESRI.ArcGIS.esriSystem
{
    public interface IArray
    {
        int Count { get; }
        object get_Element(int index);
        /// <summary>The elements by index, as Element[i].</summary>
        IList<object> Element { get; }
        void Add(object unk);
        void Insert(int index, object unk);
        void Remove(int index);
        void RemoveAll();
    }

    public class ArrayClass : IArray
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

        /// <summary>
        /// Hands out the live list, writable by callers; in the library, Element is a read-only
        /// indexed property.
        /// </summary>
        public IList<object> Element
        {
            get { return m_items; }
        }

        public void Add(object unk)
        {
            m_items.Add(unk);
        }

        public void Insert(int index, object unk)
        {
            m_items.Insert(index, unk);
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
