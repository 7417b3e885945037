// Stand-in for the host GIS API: a set of object IDs of one table.
using System.Collections.Generic;
using System.Linq;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IEnumIDs
    {
        int Next();
        void Reset();
    }

    public interface ISelectionSet
    {
        int Count { get; }
        IEnumIDs IDs { get; }
        ITable Target { get; }
        void Add(int oid);
        void Search(IQueryFilter queryFilter, bool recycling, out ICursor cursor);
        ISelectionSet Select(IQueryFilter queryFilter, esriSelectionType selType, esriSelectionOption selOption, IWorkspace selectionContainer);
        void Combine(ISelectionSet otherSet, esriSetOperation setOp, out ISelectionSet resultSet);
    }

    public class EnumIDs : IEnumIDs
    {
        private readonly int[] m_ids;
        private int m_next;

        public EnumIDs(IEnumerable<int> ids)
        {
            m_ids = ids.ToArray();
        }

        public int Next()
        {
            return m_next < m_ids.Length ? m_ids[m_next++] : -1;
        }

        public void Reset()
        {
            m_next = 0;
        }
    }

    /// <summary>A selection of rows of a stand-in table, kept as a sorted set of object IDs.</summary>
    public class GdbSelectionSet : ISelectionSet
    {
        private readonly GdbTable m_table;
        internal readonly SortedSet<int> Oids = new SortedSet<int>();

        public GdbSelectionSet(GdbTable table)
        {
            m_table = table;
        }

        public GdbSelectionSet(GdbTable table, IEnumerable<int> oids) : this(table)
        {
            foreach (int oid in oids)
                Oids.Add(oid);
        }

        public int Count
        {
            get
            {
                Oids.RemoveWhere(oid => !m_table.ContainsOid(oid));
                return Oids.Count;
            }
        }

        public IEnumIDs IDs { get { return new EnumIDs(Oids.Where(m_table.ContainsOid)); } }
        public ITable Target { get { return m_table; } }

        public void Add(int oid)
        {
            Oids.Add(oid);
        }

        public void Search(IQueryFilter queryFilter, bool recycling, out ICursor cursor)
        {
            // The recycling flag is not passed on to the cursor in this stub, whereas in
            // ArcObjects a recycling cursor hands back the same row object on every call, refilled
            // with the next row's values.
            cursor = new GdbCursor(m_table, m_table.Query(queryFilter).Where(Oids.Contains), GdbCursor.Mode.Search);
        }

        public ISelectionSet Select(IQueryFilter queryFilter, esriSelectionType selType, esriSelectionOption selOption, IWorkspace selectionContainer)
        {
            if (selOption == esriSelectionOption.esriSelectionOptionEmpty)
                return new GdbSelectionSet(m_table);
            IEnumerable<int> ids = m_table.Query(queryFilter).Where(Oids.Contains);
            if (selOption == esriSelectionOption.esriSelectionOptionOnlyOne)
                ids = ids.Take(1);
            return new GdbSelectionSet(m_table, ids);
        }

        public void Combine(ISelectionSet otherSet, esriSetOperation setOp, out ISelectionSet resultSet)
        {
            var other = new HashSet<int>();
            IEnumIDs e = otherSet.IDs;
            for (int id = e.Next(); id != -1; id = e.Next())
                other.Add(id);
            var result = new GdbSelectionSet(m_table, Oids);
            switch (setOp)
            {
                case esriSetOperation.esriSetUnion: result.Oids.UnionWith(other); break;
                case esriSetOperation.esriSetIntersection: result.Oids.IntersectWith(other); break;
                case esriSetOperation.esriSetDifference: result.Oids.ExceptWith(other); break;
                default: result.Oids.SymmetricExceptWith(other); break;
            }
            resultSet = result;
        }
    }
}
