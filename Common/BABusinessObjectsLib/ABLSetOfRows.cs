/*
 * A forward cursor over rows built in memory: it starts before the first row, Reset returns it
 * there, and the list is kept by reference.
 */
using System.Collections.Generic;

namespace BABusinessObjectsLib
{
    /// <summary>Rows of search results, read with Reset / MoveNext / Current.</summary>
    public interface ABLSetOfRows
    {
        int Count { get; }
        void Reset();
        bool MoveNext();
        ABLRowValues Current { get; }
        int CurrentOID { get; }
    }

    public class ABLSetOfRowsClass : ABLSetOfRows
    {
        private readonly List<ABLRowValues> m_rows;
        private int m_position = -1;

        public ABLSetOfRowsClass(List<ABLRowValues> rows)
        {
            m_rows = rows;
        }

        public int Count
        {
            get { return m_rows.Count; }
        }

        public void Reset()
        {
            m_position = -1;
        }

        public bool MoveNext()
        {
            // The position stops at Count, so calling MoveNext again after the end keeps returning
            // false.
            if (m_position < m_rows.Count)
                m_position++;
            return m_position < m_rows.Count;
        }

        public ABLRowValues Current
        {
            // Null before the first MoveNext and after the last row; CurrentOID is then -1.
            get { return m_position >= 0 && m_position < m_rows.Count ? m_rows[m_position] : null; }
        }

        public int CurrentOID
        {
            get { return Current == null ? -1 : Current.OID; }
        }
    }
}
