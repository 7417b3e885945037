// Stand-in for the host GIS API: a feature layer shows a feature class, with a definition query and a selection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    [Guid("40A9E885-5533-11D0-98BE-00805F7CED21")]
    public interface IFeatureLayer : ILayer
    {
        IFeatureClass FeatureClass { get; set; }
        bool Selectable { get; set; }
        IFeatureCursor Search(IQueryFilter queryFilter, bool recycling);
    }

    public interface IFeatureLayer2 : IFeatureLayer
    {
        esriGeometryType ShapeType { get; }
    }

    [Guid("E156D7E5-22AF-11D3-9F99-00C04F6BC78E")]
    public interface IGeoFeatureLayer : IFeatureLayer2
    {
        IFeatureRenderer Renderer { get; set; }
        UID RendererPropertyPageClassID { get; set; }
    }

    public interface IFeatureSelection
    {
        ISelectionSet SelectionSet { get; set; }
        void SelectFeatures(IQueryFilter filter, esriSelectionResultEnum method, bool justOne);
        void Add(IFeature feature);
        void Clear();
        void SelectionChanged();
    }

    public interface IFeatureLayerDefinition
    {
        string DefinitionExpression { get; set; }
    }

    public interface IDisplayTable
    {
        ITable DisplayTable { get; }
    }

    public interface ILayerFields : ITableFields
    {
    }

    public class FeatureLayer : LayerBase, IGeoFeatureLayer, IFeatureSelection, IFeatureLayerDefinition, IDisplayTable, IDataLayer2,
        ILayerFields, IGeoDataset, IDataset, ITable
    {
        private IFeatureClass m_featureClass;
        private ISelectionSet m_selection;
        private readonly Dictionary<string, FieldInfoClass> m_fieldInfos = new Dictionary<string, FieldInfoClass>(StringComparer.OrdinalIgnoreCase);
        private IName m_dataSourceName;

        public FeatureLayer()
        {
            Selectable = true;
        }

        public IFeatureClass FeatureClass
        {
            get { return m_featureClass; }
            set
            {
                m_featureClass = value;
                m_selection = null;
                if (value != null)
                {
                    m_dataSourceName = ((IDataset)value).FullName;
                    if (string.IsNullOrEmpty(Name))
                        Name = string.IsNullOrEmpty(value.AliasName) ? ((IDataset)value).Name : value.AliasName;
                }
            }
        }

        public override bool Valid { get { return m_featureClass != null; } }
        public override IEnvelope AreaOfInterest { get { return Extent; } }
        public bool Selectable { get; set; }
        public esriGeometryType ShapeType { get { return m_featureClass == null ? esriGeometryType.esriGeometryNull : m_featureClass.ShapeType; } }
        public IFeatureRenderer Renderer { get; set; }
        public UID RendererPropertyPageClassID { get; set; }

        #region definition query

        public string DefinitionExpression { get; set; }

        /// <summary>The filter joined with the definition query ("(definition) AND (where)").</summary>
        private IQueryFilter WithDefinition(IQueryFilter filter)
        {
            if (string.IsNullOrWhiteSpace(DefinitionExpression))
                return filter;
            IQueryFilter f;
            ISpatialFilter sf = filter as ISpatialFilter;
            if (sf != null)
                f = new SpatialFilterClass { Geometry = sf.Geometry, SpatialRel = sf.SpatialRel, GeometryField = sf.GeometryField, SubFields = sf.SubFields };
            else
                f = new QueryFilterClass { SubFields = filter == null ? "*" : filter.SubFields };
            IQueryFilterDefinition from = filter as IQueryFilterDefinition, to = f as IQueryFilterDefinition;
            if (from != null && to != null)
                to.PostfixClause = from.PostfixClause;
            string where = filter == null ? null : filter.WhereClause;
            f.WhereClause = string.IsNullOrWhiteSpace(where) ? DefinitionExpression : "(" + DefinitionExpression + ") AND (" + where + ")";
            return f;
        }

        public IFeatureCursor Search(IQueryFilter queryFilter, bool recycling)
        {
            return m_featureClass.Search(WithDefinition(queryFilter), recycling);
        }

        #endregion

        #region selection

        public ISelectionSet SelectionSet
        {
            get
            {
                if (m_selection == null && m_featureClass != null)
                    m_selection = m_featureClass.Select(null, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionEmpty, null);
                return m_selection;
            }
            set { m_selection = value; }
        }

        public void SelectFeatures(IQueryFilter filter, esriSelectionResultEnum method, bool justOne)
        {
            ISelectionSet found = m_featureClass.Select(WithDefinition(filter), esriSelectionType.esriSelectionTypeIDSet,
                justOne ? esriSelectionOption.esriSelectionOptionOnlyOne : esriSelectionOption.esriSelectionOptionNormal, null);
            ISelectionSet current = SelectionSet;
            ISelectionSet result;
            switch (method)
            {
                case esriSelectionResultEnum.esriSelectionResultAdd: current.Combine(found, esriSetOperation.esriSetUnion, out result); break;
                case esriSelectionResultEnum.esriSelectionResultSubtract: current.Combine(found, esriSetOperation.esriSetDifference, out result); break;
                case esriSelectionResultEnum.esriSelectionResultAnd: current.Combine(found, esriSetOperation.esriSetIntersection, out result); break;
                case esriSelectionResultEnum.esriSelectionResultXOR: current.Combine(found, esriSetOperation.esriSetSymDifference, out result); break;
                default: result = found; break;
            }
            m_selection = result;
        }

        public void Add(IFeature feature)
        {
            SelectionSet.Add(feature.OID);
        }

        public void Clear()
        {
            m_selection = null;
        }

        /// <summary>
        /// This stub's SelectionChanged does nothing, whereas the real method fires the layer's
        /// selection-changed event.
        /// </summary>
        public void SelectionChanged()
        {
        }

        #endregion

        #region IDisplayTable

        public ITable DisplayTable { get { return m_featureClass as ITable; } }

        #endregion

        #region IDataLayer

        public IName DataSourceName
        {
            get { return m_featureClass != null ? ((IDataset)m_featureClass).FullName : m_dataSourceName; }
            set { m_dataSourceName = value; }
        }

        /// <summary>Opens the data source by its name (the given repair name, or the layer's own).</summary>
        public bool Connect(IName pOptRepairName)
        {
            IName name = pOptRepairName ?? m_dataSourceName;
            if (name == null)
                return false;
            try
            {
                IFeatureClass fc = name.Open() as IFeatureClass;
                if (fc == null)
                    return false;
                m_featureClass = fc;
                m_dataSourceName = name;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Disconnect()
        {
            if (m_featureClass != null)
                m_dataSourceName = ((IDataset)m_featureClass).FullName;
            m_featureClass = null;
        }

        #endregion

        #region ILayerFields

        public int FieldCount { get { return m_featureClass == null ? 0 : m_featureClass.Fields.FieldCount; } }
        public IField get_Field(int index) { return m_featureClass.Fields.get_Field(index); }
        public int FindField(string fieldName) { return m_featureClass == null ? -1 : m_featureClass.Fields.FindField(fieldName); }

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

        #endregion

        #region ITable (of the feature class, through the definition query)

        private ITable TableOf { get { return (ITable)m_featureClass; } }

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

        #region IGeoDataset / IDataset (of the feature class)

        public IEnvelope Extent { get { return m_featureClass == null ? new EnvelopeClass() : ((IGeoDataset)m_featureClass).Extent; } }

        ISpatialReference IGeoDataset.SpatialReference
        {
            get { return m_featureClass == null ? null : ((IGeoDataset)m_featureClass).SpatialReference; }
        }

        private IDataset Dataset { get { return (IDataset)m_featureClass; } }

        string IDataset.Name { get { return Dataset == null ? Name : Dataset.Name; } }
        string IDataset.BrowseName { get { return Dataset == null ? Name : Dataset.BrowseName; } set { Name = value; } }
        string IDataset.Category { get { return Dataset == null ? "" : Dataset.Category; } }
        esriDatasetType IDataset.Type { get { return esriDatasetType.esriDTLayer; } }
        IWorkspace IDataset.Workspace { get { return Dataset == null ? null : Dataset.Workspace; } }
        IName IDataset.FullName { get { return DataSourceName; } }
        IPropertySet IDataset.PropertySet { get { return Dataset == null ? null : Dataset.PropertySet; } }
        IEnumDataset IDataset.Subsets { get { return new EnumDataset(new IDataset[0]); } }
        bool IDataset.CanDelete() { return false; }
        IDataset IDataset.Copy(string copyName, IWorkspace copyWorkspace) { return Dataset.Copy(copyName, copyWorkspace); }
        void IDataset.Delete() { throw new NotSupportedException("A layer can't be deleted as a dataset"); }
        void IDataset.Rename(string name) { Name = name; }

        #endregion
    }

    public class FeatureLayerClass : FeatureLayer
    {
    }
}
