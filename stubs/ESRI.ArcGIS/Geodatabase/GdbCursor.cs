// Stand-in for the host GIS API: a cursor over the rows of a stand-in table (search, update or insert).
using System;
using System.Collections.Generic;
using System.Linq;

namespace ESRI.ArcGIS.Geodatabase
{
    public class GdbCursor : ICursor, IFeatureCursor
    {
        public enum Mode { Search, Update, Insert }

        private readonly GdbTable m_table;
        private readonly IEnumerator<int> m_oids;
        private readonly Mode m_mode;
        private readonly bool m_buffered;
        private int m_current = -1;
        private bool m_pending;

        internal GdbCursor(GdbTable table, IEnumerable<int> oids, Mode mode)
        {
            m_table = table;
            m_oids = (oids ?? Enumerable.Empty<int>()).ToList().GetEnumerator();
            m_mode = mode;
        }

        internal GdbCursor(GdbTable table, bool buffered) : this(table, null, Mode.Insert)
        {
            m_buffered = buffered;
        }

        public IFields Fields { get { return m_table.Fields; } }

        public int FindField(string name)
        {
            return m_table.Fields.FindField(name);
        }

        public IRow NextRow()
        {
            while (m_oids.MoveNext())
            {
                int oid = m_oids.Current;
                if (m_table.ContainsOid(oid))
                {
                    m_current = oid;
                    return m_table.GetRow(oid);
                }
            }
            m_current = -1;
            return null;
        }

        public IFeature NextFeature()
        {
            return (IFeature)NextRow();
        }

        public object InsertRow(IRowBuffer buffer)
        {
            GdbRow row = buffer as GdbRow;
            object[] values;
            if (row != null && ReferenceEquals(row.m_table, m_table))
            {
                values = (object[])row.m_values.Clone();
            }
            else
            {
                values = m_table.NewValues();
                IFields from = buffer.Fields;
                for (int i = 0; i < from.FieldCount; i++)
                {
                    int j = m_table.Fields.FindField(from.get_Field(i).Name);
                    if (j >= 0 && j != m_table.OidIndex)
                        values[j] = buffer.get_Value(i);
                }
            }
            // With buffering, the row enters the in-memory table and gets its object ID at once,
            // so searches see it before Flush; only the disk write waits. An ArcObjects buffered
            // insert cursor holds rows back until Flush or until the cursor is released.
            int oid = m_table.InsertValues(values, !m_buffered);
            m_pending = m_buffered;
            return oid;
        }

        public object InsertFeature(IFeatureBuffer buffer)
        {
            return InsertRow(buffer);
        }

        public void UpdateRow(IRow row)
        {
            GdbRow r = (GdbRow)row;
            m_table.StoreValues(r.OID, r.m_values);
        }

        public void UpdateFeature(IFeature feature)
        {
            UpdateRow(feature);
        }

        public void DeleteRow()
        {
            if (m_current < 0)
                throw new InvalidOperationException("No current row");
            m_table.DeleteRow(m_current);
        }

        public void DeleteFeature()
        {
            DeleteRow();
        }

        public void Flush()
        {
            if (m_pending)
                m_table.Persist();
            m_pending = false;
        }
    }
}
