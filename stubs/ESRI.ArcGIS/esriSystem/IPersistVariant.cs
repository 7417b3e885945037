// Stand-in for the host GIS application's API (esriSystem): objects that the document saves and loads through a stream of values.

namespace ESRI.ArcGIS.esriSystem
{
    public interface IPersistVariant
    {
        UID ID { get; }
        void Load(IVariantStream stream);
        void Save(IVariantStream stream);
    }

    public interface IVariantStream
    {
        object Read();
        void Write(object value);
    }
}
