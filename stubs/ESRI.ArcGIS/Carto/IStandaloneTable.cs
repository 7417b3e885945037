// Stand-in for the host GIS API: a table shown in a map without geometry.
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Carto
{
    public interface IStandaloneTable
    {
        string Name { get; set; }
        ITable Table { get; set; }
        bool Valid { get; }
    }

    public interface IStandaloneTableCollection
    {
        int StandaloneTableCount { get; }
        IStandaloneTable get_StandaloneTable(int index);
        void AddStandaloneTable(IStandaloneTable table);
        void RemoveStandaloneTable(IStandaloneTable table);
    }

    public class StandaloneTable : IStandaloneTable, IDisplayTable, ITableFields, IDataset, ITable
    {
        private ITable m_table;
        private string m_name;
        private readonly Dictionary<string, FieldInfoClass> m_fieldInfos = new Dictionary<string, FieldInfoClass>(StringComparer.OrdinalIgnoreCase);

        public string Name
        {
            get { return m_name ?? (m_table == null ? "" : ((IDataset)m_table).Name); }
            set { m_name = value; }
        }

        public ITable Table
        {
            get { return m_table; }
            set { m_table = value; }
        }

        public bool Valid { get { return m_table != null; } }
        public string DefinitionExpression { get; set; }

        private IQueryFilter WithDefinition(IQueryFilter filter)
        {
            if (string.IsNullOrWhiteSpace(DefinitionExpression))
                return filter;
            string where = filter == null ? null : filter.WhereClause;
            return new QueryFilterClass
            {
                SubFields = filter == null ? "*" : filter.SubFields,
                WhereClause = string.IsNullOrWhiteSpace(where) ? DefinitionExpression : "(" + DefinitionExpression + ") AND (" + where + ")"
            };
        }

        /// <summary>
        /// DisplayTable returns the source table itself in this stub, so the definition expression
        /// that this class's Search, Update, RowCount, Select and DeleteSearchedRows apply is not
        /// part of it, and no joins can show in it.
        /// </summary>
        public ITable DisplayTable { get { return m_table; } }

        public int FieldCount { get { return m_table == null ? 0 : m_table.Fields.FieldCount; } }
        public IField get_Field(int index) { return m_table.Fields.get_Field(index); }
        public int FindField(string fieldName) { return m_table == null ? -1 : m_table.FindField(fieldName); }

        public IndexedProperty<IFieldInfo> FieldInfo { get { return new IndexedProperty<IFieldInfo>(get_FieldInfo, null); } }

        public IFieldInfo get_FieldInfo(int index)
        {
            IField f = get_Field(index);
            FieldInfoClass info;
            if (!m_fieldInfos.TryGetValue(f.Name, out info))
            {
                info = new FieldInfoClass { Alias = f.AliasName, Visible = true };
                m_fieldInfos[f.Name] = info;
            }
            return info;
        }

        #region ITable (of the table, through the definition query)

        private ITable TableOf { get { return m_table; } }

        IFields IClass.Fields { get { return TableOf.Fields; } }
        bool IClass.HasOID { get { return TableOf.HasOID; } }
        string IClass.OIDFieldName { get { return TableOf.OIDFieldName; } }
        int IClass.FindField(string name) { return TableOf.FindField(name); }
        void IClass.AddField(IField field) { TableOf.AddField(field); }
        void IClass.DeleteField(IField field) { TableOf.DeleteField(field); }
        IRow ITable.CreateRow() { return TableOf.CreateRow(); }
        IRow ITable.GetRow(int oid) { return TableOf.GetRow(oid); }
        ICursor ITable.GetRows(object oids, bool recycling) { return TableOf.GetRows(oids, recycling); }
        IRowBuffer ITable.CreateRowBuffer() { return TableOf.CreateRowBuffer(); }
        ICursor ITable.Search(IQueryFilter queryFilter, bool recycling) { return TableOf.Search(WithDefinition(queryFilter), recycling); }
        ICursor ITable.Insert(bool useBuffering) { return TableOf.Insert(useBuffering); }
        ICursor ITable.Update(IQueryFilter queryFilter, bool recycling) { return TableOf.Update(WithDefinition(queryFilter), recycling); }
        int ITable.RowCount(IQueryFilter queryFilter) { return TableOf.RowCount(WithDefinition(queryFilter)); }
        void ITable.DeleteSearchedRows(IQueryFilter queryFilter) { TableOf.DeleteSearchedRows(WithDefinition(queryFilter)); }

        ISelectionSet ITable.Select(IQueryFilter queryFilter, esriSelectionType selType, esriSelectionOption selOption, IWorkspace selectionContainer)
        {
            return TableOf.Select(WithDefinition(queryFilter), selType, selOption, selectionContainer);
        }

        #endregion

        private IDataset Dataset { get { return (IDataset)m_table; } }
        string IDataset.BrowseName { get { return Name; } set { Name = value; } }
        string IDataset.Category { get { return Dataset == null ? "" : Dataset.Category; } }
        esriDatasetType IDataset.Type { get { return esriDatasetType.esriDTTable; } }
        IWorkspace IDataset.Workspace { get { return Dataset == null ? null : Dataset.Workspace; } }
        IName IDataset.FullName { get { return Dataset == null ? null : Dataset.FullName; } }
        IPropertySet IDataset.PropertySet { get { return Dataset == null ? null : Dataset.PropertySet; } }
        IEnumDataset IDataset.Subsets { get { return new EnumDataset(new IDataset[0]); } }
        bool IDataset.CanDelete() { return false; }
        IDataset IDataset.Copy(string copyName, IWorkspace copyWorkspace) { return Dataset.Copy(copyName, copyWorkspace); }
        void IDataset.Delete() { throw new NotSupportedException("A standalone table can't be deleted as a dataset"); }
        void IDataset.Rename(string name) { Name = name; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class StandaloneTableClass : StandaloneTable
    {
    }
}
