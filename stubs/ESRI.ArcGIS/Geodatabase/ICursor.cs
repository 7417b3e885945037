// Stand-in for the host GIS API: search, insert and update cursors.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface ICursor
    {
        IFields Fields { get; }
        int FindField(string name);
        IRow NextRow();
        object InsertRow(IRowBuffer buffer);
        void UpdateRow(IRow row);
        void DeleteRow();
        void Flush();
    }

    public interface IFeatureCursor
    {
        IFields Fields { get; }
        int FindField(string name);
        IFeature NextFeature();
        object InsertFeature(IFeatureBuffer buffer);
        void UpdateFeature(IFeature feature);
        void DeleteFeature();
        void Flush();
    }
}
