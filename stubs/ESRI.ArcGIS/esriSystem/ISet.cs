// Stand-in for the host GIS application's API (esriSystem): an unordered set of objects, read with Reset/Next.
using System.Collections.Generic;

namespace ESRI.ArcGIS.esriSystem
{
    public interface ISet
    {
        int Count { get; }
        void Add(object unk);
        void Remove(object unk);
        void RemoveAll();
        bool Find(object unk);
        object Next();
        void Reset();
    }

    public class SetClass : ISet
    {
        private readonly List<object> m_items = new List<object>();
        private int m_pos;

        public int Count
        {
            get { return m_items.Count; }
        }

        public void Add(object unk)
        {
            if (!m_items.Contains(unk))
                m_items.Add(unk);
        }

        public void Remove(object unk)
        {
            m_items.Remove(unk);
        }

        public void RemoveAll()
        {
            m_items.Clear();
            m_pos = 0;
        }

        public bool Find(object unk)
        {
            return m_items.Contains(unk);
        }

        /// <summary>The next object, or null after the last one.</summary>
        public object Next()
        {
            return m_pos < m_items.Count ? m_items[m_pos++] : null;
        }

        public void Reset()
        {
            m_pos = 0;
        }
    }
}
