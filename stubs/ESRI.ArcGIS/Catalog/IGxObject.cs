// Stand-in for the host GIS application's API (Catalog): an object of the catalog tree (a folder, a dataset, a layer
// file, a project item ...), known by its full name (path).
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Catalog
{
    public interface IGxObject
    {
        string Name { get; }
        string BaseName { get; }
        string FullName { get; }
        string Category { get; }
        bool IsValid { get; }
        IGxObject Parent { get; }
        IName InternalObjectName { get; }
        void Refresh();
    }

    public interface IGxObjectContainer
    {
        bool HasChildren { get; }
        IEnumGxObject Children { get; }
    }

    public interface IEnumGxObject
    {
        void Reset();
        IGxObject Next();
    }

    public interface IGxObjectArray
    {
        int Count { get; }
        IGxObject Item(int index);
        void Insert(int index, IGxObject gxObject);
        void Remove(int index);
        void Empty();
    }

    /// <summary>A list of catalog objects; it also reads as an IEnumGxObject.</summary>
    public class GxObjectArray : IGxObjectArray, IEnumGxObject
    {
        private readonly List<IGxObject> m_items = new List<IGxObject>();
        private int m_pos;

        public int Count
        {
            get { return m_items.Count; }
        }

        public IGxObject Item(int index)
        {
            return m_items[index];
        }

        /// <summary>Inserts at the index, or appends when the index is -1.</summary>
        public void Insert(int index, IGxObject gxObject)
        {
            if (index < 0 || index > m_items.Count)
                m_items.Add(gxObject);
            else
                m_items.Insert(index, gxObject);
        }

        public void Remove(int index)
        {
            m_items.RemoveAt(index);
        }

        public void Empty()
        {
            m_items.Clear();
        }

        public void Reset()
        {
            m_pos = 0;
        }

        public IGxObject Next()
        {
            return m_pos < m_items.Count ? m_items[m_pos++] : null;
        }
    }

    public class GxObjectArrayClass : GxObjectArray
    {
    }
}
