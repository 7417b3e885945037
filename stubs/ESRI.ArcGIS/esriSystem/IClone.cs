// Stand-in for the host GIS application's API (esriSystem): objects that copy themselves.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IClone
    {
        IClone Clone();
        void Assign(IClone src);
        bool IsEqual(IClone other);
        bool IsIdentical(IClone other);
    }
}
