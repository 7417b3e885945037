// Stand-in for the host GIS API: rows, features and their buffers.
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IRowBuffer
    {
        IFields Fields { get; }
        object get_Value(int index);
        void set_Value(int index, object value);
        IndexedProperty<object> Value { get; }
    }

    public interface IRow : IRowBuffer
    {
        bool HasOID { get; }
        int OID { get; }
        ITable Table { get; }
        void Store();
        void Delete();
    }

    public interface IObject : IRow
    {
        IObjectClass Class { get; }
    }

    public interface IFeatureBuffer : IRowBuffer
    {
        IGeometry Shape { get; set; }
    }

    public interface IFeature : IObject
    {
        IGeometry Shape { get; set; }
        IGeometry ShapeCopy { get; }
        IEnvelope Extent { get; }
        esriFeatureType FeatureType { get; }
    }
}
