// Stand-in for the host GIS API: a table kept in memory (its workspace writes it to disk where the workspace has a folder).
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public class GdbTable : ITable, IObjectClass, IDataset
    {
        private static int s_nextClassId = 1;

        internal readonly SortedDictionary<int, object[]> Rows = new SortedDictionary<int, object[]>();
        private int m_nextOid = 1;
        private FieldsClass m_fields;
        private string m_browseName;

        internal GdbTable(GdbWorkspace workspace, string name, IFields fields)
        {
            WorkspaceImpl = workspace;
            Name = name;
            m_fields = new FieldsClass();
            for (int i = 0; i < fields.FieldCount; i++)
                m_fields.AddField(fields.get_Field(i) is IClone ? (IField)((IClone)fields.get_Field(i)).Clone() : fields.get_Field(i));
            if (OidIndex < 0)
            {
                // every stand-in table has an object ID
                var oid = new FieldClass();
                oid.Name_2 = workspace != null && workspace.Kind == WorkspaceKind.Shapefile ? "FID" : "OBJECTID";
                oid.Type_2 = esriFieldType.esriFieldTypeOID;
                var list = new FieldsClass();
                list.AddField(oid);
                for (int i = 0; i < m_fields.FieldCount; i++)
                    list.AddField(m_fields.get_Field(i));
                m_fields = list;
                FieldsChanged();
            }
            // Each table gets the next number of a process-wide counter, shapefiles and tables
            // outside a geodatabase included; in ArcObjects a class not registered with a
            // geodatabase gives -1.
            ObjectClassID = s_nextClassId++;
            if (workspace != null && workspace.Kind == WorkspaceKind.Shapefile)
            {
                // shapefiles and dBASE tables number their rows from 0 in a field named FID
                m_nextOid = 0;
                IFieldEdit oid = m_fields.get_Field(OidIndex) as IFieldEdit;
                if (oid != null)
                    oid.Name_2 = "FID";
            }
        }

        internal GdbWorkspace WorkspaceImpl { get; set; }

        /// <summary>True where the storage cuts text to the field length (shapefiles and dBASE).</summary>
        internal bool TruncatesStrings { get { return WorkspaceImpl != null && WorkspaceImpl.Kind == WorkspaceKind.Shapefile; } }

        private int m_oidIndex = -2;

        internal int OidIndex
        {
            get
            {
                if (m_oidIndex == -2)
                    m_oidIndex = IndexOfType(esriFieldType.esriFieldTypeOID);
                return m_oidIndex;
            }
        }

        internal int IndexOfType(esriFieldType type)
        {
            for (int i = 0; i < m_fields.FieldCount; i++)
            {
                if (m_fields.get_Field(i).Type == type)
                    return i;
            }
            return -1;
        }

        /// <summary>Called when the field list changed.</summary>
        protected virtual void FieldsChanged()
        {
            m_oidIndex = -2;
        }

        #region rows

        internal object[] NewValues()
        {
            var values = new object[m_fields.FieldCount];
            for (int i = 0; i < values.Length; i++)
            {
                IField f = m_fields.get_Field(i);
                values[i] = f.DefaultValue != null && f.Type != esriFieldType.esriFieldTypeGeometry ? GdbFieldValues.Convert(f, f.DefaultValue) : DBNull.Value;
            }
            return values;
        }

        private static object[] Copy(object[] values)
        {
            var copy = (object[])values.Clone();
            for (int i = 0; i < copy.Length; i++)
            {
                if (copy[i] is IGeometry && copy[i] is IClone)
                    copy[i] = ((IClone)copy[i]).Clone();
            }
            return copy;
        }

        internal bool ContainsOid(int oid)
        {
            return Rows.ContainsKey(oid);
        }

        internal int InsertValues(object[] values, bool persist)
        {
            int oid = m_nextOid++;
            object[] stored = Copy(values);
            if (OidIndex >= 0)
                stored[OidIndex] = oid;
            Rows[oid] = stored;
            if (persist)
                Persist();
            return oid;
        }

        /// <summary>Adds rows read from storage under their own object IDs.</summary>
        internal void LoadRow(int oid, object[] values)
        {
            if (OidIndex >= 0)
                values[OidIndex] = oid;
            Rows[oid] = values;
            m_nextOid = Math.Max(m_nextOid, oid + 1);
        }

        internal void StoreValues(int oid, object[] values)
        {
            if (!Rows.ContainsKey(oid))
                throw new InvalidOperationException("Row " + oid + " doesn't exist in " + Name);
            object[] stored = Copy(values);
            if (OidIndex >= 0)
                stored[OidIndex] = oid;
            Rows[oid] = stored;
            Persist();
        }

        internal void DeleteRow(int oid)
        {
            if (Rows.Remove(oid))
                Persist();
        }

        internal void Persist()
        {
            if (WorkspaceImpl != null)
                WorkspaceImpl.Persist(this);
        }

        internal virtual GdbRow MakeRow(int oid, object[] values)
        {
            return new GdbRow(this, oid, values);
        }

        /// <summary>Object IDs of the rows that pass the filter (where clause, spatial test, ORDER BY postfix), in order.</summary>
        internal virtual List<int> Query(IQueryFilter filter)
        {
            // The filter's SubFields is not read, so every row found carries all its values; in
            // ArcObjects only the listed fields are fetched and the others are not available on
            // the row.
            IEnumerable<KeyValuePair<int, object[]>> rows = Rows;
            if (filter != null && !string.IsNullOrWhiteSpace(filter.WhereClause))
            {
                Func<object[], bool> test = WhereClauseEvaluator.Compile(filter.WhereClause, m_fields);
                rows = rows.Where(r => test(r.Value));
            }
            rows = FilterSpatially(rows, filter as ISpatialFilter);
            IQueryFilterDefinition def = filter as IQueryFilterDefinition;
            if (def != null && !string.IsNullOrWhiteSpace(def.PostfixClause))
                rows = WhereClauseEvaluator.OrderBy(rows, def.PostfixClause, m_fields);
            return rows.Select(r => r.Key).ToList();
        }

        internal virtual IEnumerable<KeyValuePair<int, object[]>> FilterSpatially(IEnumerable<KeyValuePair<int, object[]>> rows, ISpatialFilter filter)
        {
            return rows;
        }

        #endregion

        #region IClass / IObjectClass

        public IFields Fields { get { return m_fields; } }
        public bool HasOID { get { return OidIndex >= 0; } }
        public string OIDFieldName { get { return OidIndex >= 0 ? m_fields.get_Field(OidIndex).Name : ""; } }
        public int FindField(string name) { return m_fields.FindField(name); }

        public void AddField(IField field)
        {
            if (m_fields.FindField(field.Name) >= 0)
                throw new ArgumentException("Field " + field.Name + " already exists in " + Name);
            m_fields.AddField(field);
            FieldsChanged();
            object def = field.DefaultValue != null ? GdbFieldValues.Convert(field, field.DefaultValue) : DBNull.Value;
            foreach (int oid in Rows.Keys.ToList())
            {
                object[] v = Rows[oid];
                Array.Resize(ref v, v.Length + 1);
                v[v.Length - 1] = def;
                Rows[oid] = v;
            }
            Persist();
        }

        public void DeleteField(IField field)
        {
            int index = m_fields.FindField(field.Name);
            if (index < 0)
                return;
            if (m_fields.get_Field(index).Required)
                throw new InvalidOperationException("Required field " + field.Name + " can't be deleted");
            m_fields.DeleteField(m_fields.get_Field(index));
            FieldsChanged();
            foreach (int oid in Rows.Keys.ToList())
            {
                List<object> v = Rows[oid].ToList();
                v.RemoveAt(index);
                Rows[oid] = v.ToArray();
            }
            Persist();
        }

        public int ObjectClassID { get; private set; }
        private string m_alias;

        /// <summary>The alias; the name when none was given.</summary>
        public string AliasName
        {
            get { return string.IsNullOrEmpty(m_alias) ? Name : m_alias; }
            set { m_alias = value; }
        }

        #endregion

        #region ITable

        public IRow CreateRow()
        {
            int oid = InsertValues(NewValues(), false);
            return GetRow(oid);
        }

        public IRow GetRow(int oid)
        {
            object[] values;
            // A missing object ID throws ArgumentException in this stub; ArcObjects throws a
            // COMException for a row that doesn't exist.
            if (!Rows.TryGetValue(oid, out values))
                throw new ArgumentException("No row with object ID " + oid + " in " + Name);
            return MakeRow(oid, Copy(values));
        }

        internal static IEnumerable<int> OidList(object oids)
        {
            if (oids == null)
                return Enumerable.Empty<int>();
            if (oids is int)
                return new[] { (int)oids };
            System.Collections.IEnumerable e = oids as System.Collections.IEnumerable;
            if (e != null)
                return e.Cast<object>().Select(o => Convert.ToInt32(o)).ToList();
            return new[] { Convert.ToInt32(oids) };
        }

        public ICursor GetRows(object oids, bool recycling)
        {
            return new GdbCursor(this, OidList(oids), GdbCursor.Mode.Search);
        }

        public IRowBuffer CreateRowBuffer()
        {
            return MakeRow(-1, NewValues());
        }

        /// <summary>
        /// recycling is ignored: each NextRow returns a new row with its own copy of the values,
        /// whereas an ArcObjects recycling cursor hands back the same row object each time with its
        /// values replaced. The same holds for GetRows, Update and the feature-class versions.
        /// </summary>
        public ICursor Search(IQueryFilter queryFilter, bool recycling)
        {
            return new GdbCursor(this, Query(queryFilter), GdbCursor.Mode.Search);
        }

        public ICursor Insert(bool useBuffering)
        {
            return new GdbCursor(this, useBuffering);
        }

        public ICursor Update(IQueryFilter queryFilter, bool recycling)
        {
            return new GdbCursor(this, Query(queryFilter), GdbCursor.Mode.Update);
        }

        public int RowCount(IQueryFilter queryFilter)
        {
            return queryFilter == null ? Rows.Count : Query(queryFilter).Count;
        }

        public void DeleteSearchedRows(IQueryFilter queryFilter)
        {
            foreach (int oid in Query(queryFilter))
                Rows.Remove(oid);
            Persist();
        }

        public ISelectionSet Select(IQueryFilter queryFilter, esriSelectionType selType, esriSelectionOption selOption, IWorkspace selectionContainer)
        {
            if (selOption == esriSelectionOption.esriSelectionOptionEmpty)
                return new GdbSelectionSet(this);
            IEnumerable<int> ids = Query(queryFilter);
            if (selOption == esriSelectionOption.esriSelectionOptionOnlyOne)
                ids = ids.Take(1);
            return new GdbSelectionSet(this, ids);
        }

        #endregion

        #region IDataset

        public string Name { get; internal set; }

        public string BrowseName
        {
            get { return m_browseName ?? Name; }
            set { m_browseName = value; }
        }

        public virtual string Category
        {
            get { return WorkspaceImpl == null ? "Table" : WorkspaceImpl.CategoryPrefix + " Table"; }
        }

        public virtual esriDatasetType Type { get { return esriDatasetType.esriDTTable; } }
        public IWorkspace Workspace { get { return WorkspaceImpl; } }

        public virtual IName FullName
        {
            get
            {
                var name = new TableNameClass();
                name.Name = Name;
                name.WorkspaceName = WorkspaceImpl == null ? null : (IWorkspaceName)WorkspaceImpl.FullName;
                return name;
            }
        }

        public IPropertySet PropertySet { get { return new PropertySetClass(); } }
        public IEnumDataset Subsets { get { return new EnumDataset(new IDataset[0]); } }
        public bool CanDelete() { return true; }

        public IDataset Copy(string copyName, IWorkspace copyWorkspace)
        {
            GdbWorkspace target = copyWorkspace as GdbWorkspace;
            if (target == null)
                throw new ArgumentException("copyWorkspace");
            return (IDataset)target.CopyIn(this, copyName);
        }

        public void Delete()
        {
            if (WorkspaceImpl != null)
                WorkspaceImpl.DeleteDataset(this);
        }

        public void Rename(string name)
        {
            if (WorkspaceImpl != null)
                WorkspaceImpl.RenameDataset(this, name);
            else
                Name = name;
        }

        #endregion

        public override string ToString()
        {
            return Name;
        }
    }
}
