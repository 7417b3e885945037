// Stand-in for the host GIS application's API (Geoprocessing): a table of values, each column of a data type
// (as text: rows joined by ';', the row's values by ' ').
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPValueTable : IGPValue
    {
        int RecordCount { get; }
        int DataTypeCount { get; }
        void AddDataType(IGPDataType dataType, string name, int width, IGPDomain domain);
        IGPDataType GetDataType(int index);
        /// <summary>Adds a row: an IArray of IGPValue or of values that the column types read as text.</summary>
        void AddRecord(IArray record);
        IArray GetRecord(int index);
        IGPValue GetValue(int record, int field);
        void RemoveRecord(int index);
    }

    public class GPValueTable : GPValue, IGPValueTable
    {
        private readonly List<IGPDataType> m_types = new List<IGPDataType>();
        private readonly List<string> m_names = new List<string>();
        private readonly List<IGPValue[]> m_rows = new List<IGPValue[]>();

        public override IGPDataType DataType
        {
            get
            {
                GPValueTableTypeClass t = new GPValueTableTypeClass();
                for (int i = 0; i < m_types.Count; i++)
                    t.AddDataType(m_types[i], m_names[i]);
                return t;
            }
        }

        public int RecordCount
        {
            get { return m_rows.Count; }
        }

        public int DataTypeCount
        {
            get { return m_types.Count; }
        }

        /// <summary>
        /// The width and domain arguments are ignored in this stub, so no column width is kept and
        /// values are not checked against a domain, unlike the real value table, which keeps both
        /// for each column.
        /// </summary>
        public void AddDataType(IGPDataType dataType, string name, int width, IGPDomain domain)
        {
            m_types.Add(dataType);
            m_names.Add(name);
        }

        public IGPDataType GetDataType(int index)
        {
            return m_types[index];
        }

        public void AddRecord(IArray record)
        {
            IGPValue[] row = new IGPValue[record.Count];
            for (int i = 0; i < record.Count; i++)
                row[i] = ToValue(i, record.get_Element(i));
            m_rows.Add(row);
        }

        private IGPValue ToValue(int column, object element)
        {
            IGPValue value = element as IGPValue;
            if (value != null)
                return value;
            string text = System.Convert.ToString(element, System.Globalization.CultureInfo.InvariantCulture);
            IGPDataType type = column < m_types.Count ? m_types[column] : null;
            IGPValue created = type != null ? type.CreateValue(text) : null;
            return created ?? new GPStringClass { Value = text };
        }

        public IArray GetRecord(int index)
        {
            IArray record = new ArrayClass();
            foreach (IGPValue v in m_rows[index])
                record.Add(v);
            return record;
        }

        public IGPValue GetValue(int record, int field)
        {
            return m_rows[record][field];
        }

        public void RemoveRecord(int index)
        {
            m_rows.RemoveAt(index);
        }

        public override string GetAsText()
        {
            List<string> rows = new List<string>();
            foreach (IGPValue[] row in m_rows)
            {
                List<string> cells = new List<string>();
                foreach (IGPValue v in row)
                {
                    string t = v.GetAsText();
                    cells.Add(t.IndexOf(' ') >= 0 ? "'" + t + "'" : t);
                }
                rows.Add(string.Join(" ", cells.ToArray()));
            }
            return string.Join(";", rows.ToArray());
        }

        public override IGPMessage SetAsText(string text)
        {
            m_rows.Clear();
            if (string.IsNullOrEmpty(text))
                return null;
            foreach (string rowText in GPMultiValue.Split(text))
            {
                if (rowText.Length == 0)
                    continue;
                List<string> cells = SplitCells(rowText);
                IGPValue[] row = new IGPValue[cells.Count];
                for (int i = 0; i < cells.Count; i++)
                    row[i] = ToValue(i, cells[i]);
                m_rows.Add(row);
            }
            return null;
        }

        private static List<string> SplitCells(string text)
        {
            List<string> cells = new List<string>();
            System.Text.StringBuilder current = new System.Text.StringBuilder();
            bool quoted = false;
            foreach (char c in text)
            {
                if (c == '\'')
                    quoted = !quoted;
                else if (c == ' ' && !quoted)
                {
                    if (current.Length > 0)
                        cells.Add(current.ToString());
                    current.Length = 0;
                }
                else
                    current.Append(c);
            }
            if (current.Length > 0)
                cells.Add(current.ToString());
            return cells;
        }

        public override bool IsEmpty()
        {
            return m_rows.Count == 0;
        }

        public override void Empty()
        {
            m_rows.Clear();
        }
    }

    public class GPValueTableClass : GPValueTable
    {
    }

    public class GPValueTableType : GPDataType
    {
        private readonly List<IGPDataType> m_types = new List<IGPDataType>();
        private readonly List<string> m_names = new List<string>();

        public void AddDataType(IGPDataType dataType, string name)
        {
            m_types.Add(dataType);
            m_names.Add(name);
        }

        public override string Name
        {
            get { return "GPValueTable"; }
        }

        protected override IGPValue NewValue()
        {
            GPValueTableClass table = new GPValueTableClass();
            for (int i = 0; i < m_types.Count; i++)
                table.AddDataType(m_types[i], m_names[i], 0, null);
            return table;
        }
    }

    public class GPValueTableTypeClass : GPValueTableType
    {
    }
}
