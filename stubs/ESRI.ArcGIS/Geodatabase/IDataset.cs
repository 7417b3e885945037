// Stand-in for the host GIS API: datasets, their names and extents.
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IDataset
    {
        string Name { get; }
        string BrowseName { get; set; }
        string Category { get; }
        esriDatasetType Type { get; }
        IWorkspace Workspace { get; }
        IName FullName { get; }
        IPropertySet PropertySet { get; }
        IEnumDataset Subsets { get; }
        bool CanDelete();
        IDataset Copy(string copyName, IWorkspace copyWorkspace);
        void Delete();
        void Rename(string name);
    }

    public interface IGeoDataset
    {
        IEnvelope Extent { get; }
        ISpatialReference SpatialReference { get; }
    }

    public interface IEnumDataset
    {
        IDataset Next();
        void Reset();
    }

    public interface IEnumDatasetName
    {
        IDatasetName Next();
        void Reset();
    }

    public class EnumDataset : IEnumDataset
    {
        private readonly System.Collections.Generic.List<IDataset> m_items;
        private int m_next;

        public EnumDataset(System.Collections.Generic.IEnumerable<IDataset> items)
        {
            m_items = new System.Collections.Generic.List<IDataset>(items);
        }

        public IDataset Next() { return m_next < m_items.Count ? m_items[m_next++] : null; }
        public void Reset() { m_next = 0; }
    }

    public class EnumDatasetName : IEnumDatasetName
    {
        private readonly System.Collections.Generic.List<IDatasetName> m_items;
        private int m_next;

        public EnumDatasetName(System.Collections.Generic.IEnumerable<IDatasetName> items)
        {
            m_items = new System.Collections.Generic.List<IDatasetName>(items);
        }

        public IDatasetName Next() { return m_next < m_items.Count ? m_items[m_next++] : null; }
        public void Reset() { m_next = 0; }
    }
}
