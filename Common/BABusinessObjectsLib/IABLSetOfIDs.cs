using System.Collections.Generic;

namespace BABusinessObjectsLib
{
    /// <summary>A list of indices (of fields, for the rows a search returns).</summary>
    public interface IABLSetOfIDs
    {
        int Count { get; }

        int GetAt(int index);
    }

    public class ABLSetOfIDs : IABLSetOfIDs
    {
        private readonly List<int> m_ids = new List<int>();

        public void Add(int id)
        {
            m_ids.Add(id);
        }

        public int Count
        {
            get { return m_ids.Count; }
        }

        public int GetAt(int index)
        {
            return m_ids[index];
        }
    }
}
