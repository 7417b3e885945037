// Stand-in for the host GIS API: tables and feature classes.
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IClass
    {
        IFields Fields { get; }
        bool HasOID { get; }
        string OIDFieldName { get; }
        int FindField(string name);
        void AddField(IField field);
        void DeleteField(IField field);
    }

    public interface IObjectClass : IClass
    {
        int ObjectClassID { get; }
        string AliasName { get; }
    }

    public interface ITable : IClass
    {
        IRow CreateRow();
        IRow GetRow(int oid);
        ICursor GetRows(object oids, bool recycling);
        IRowBuffer CreateRowBuffer();
        ICursor Search(IQueryFilter queryFilter, bool recycling);
        ICursor Insert(bool useBuffering);
        ICursor Update(IQueryFilter queryFilter, bool recycling);
        int RowCount(IQueryFilter queryFilter);
        void DeleteSearchedRows(IQueryFilter queryFilter);
        ISelectionSet Select(IQueryFilter queryFilter, esriSelectionType selType, esriSelectionOption selOption, IWorkspace selectionContainer);
    }

    public interface IFeatureClass : IObjectClass
    {
        esriGeometryType ShapeType { get; }
        string ShapeFieldName { get; }
        esriFeatureType FeatureType { get; }
        IFeatureDataset FeatureDataset { get; }
        IFeature CreateFeature();
        IFeature GetFeature(int oid);
        IFeatureCursor GetFeatures(object fids, bool recycling);
        IFeatureBuffer CreateFeatureBuffer();
        IFeatureCursor Search(IQueryFilter filter, bool recycling);
        IFeatureCursor Insert(bool useBuffering);
        IFeatureCursor Update(IQueryFilter filter, bool recycling);
        int FeatureCount(IQueryFilter queryFilter);
        ISelectionSet Select(IQueryFilter queryFilter, esriSelectionType selType, esriSelectionOption selOption, IWorkspace selectionContainer);
    }

    public interface IFeatureClassManage
    {
        void UpdateExtent();
    }

    public interface IFeatureDataset
    {
        string Name { get; }
    }
}
