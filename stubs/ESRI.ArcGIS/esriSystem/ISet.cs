// Stand-in for the host GIS application's API (esriSystem): an unordered set of objects, read with Reset/Next.

namespace ESRI.ArcGIS.esriSystem
{
    public interface ISet
    {
        int Count { get; }
        void Add(object unk);
        void Remove(object unk);
        void RemoveAll();
        bool Find(object unk);
        object Next();
        void Reset();
    }
}
