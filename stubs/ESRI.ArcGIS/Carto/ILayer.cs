// Stand-in for the host GIS API: a layer of a map.
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    public interface ILayer
    {
        string Name { get; set; }
        bool Visible { get; set; }
        bool Valid { get; }
        IEnvelope AreaOfInterest { get; }
    }

    public interface ILayerGeneralProperties
    {
        string LayerDescription { get; set; }
    }

    public interface ILayerEffects
    {
        short Transparency { get; set; }
        bool SupportsTransparency { get; }
    }

    public interface IEnumLayer
    {
        ILayer Next();
        void Reset();
    }

    public class EnumLayer : IEnumLayer
    {
        private readonly System.Collections.Generic.List<ILayer> m_layers;
        private int m_next;

        public EnumLayer(System.Collections.Generic.IEnumerable<ILayer> layers)
        {
            m_layers = new System.Collections.Generic.List<ILayer>(layers);
        }

        public ILayer Next() { return m_next < m_layers.Count ? m_layers[m_next++] : null; }
        public void Reset() { m_next = 0; }
    }

    [Guid("6CA416B1-E160-11D2-9F4E-00C04F6BC78E")]
    public interface IDataLayer
    {
        ESRI.ArcGIS.esriSystem.IName DataSourceName { get; set; }
        bool Connect(ESRI.ArcGIS.esriSystem.IName pOptRepairName);
    }

    public interface IDataLayer2 : IDataLayer
    {
        void Disconnect();
    }

    /// <summary>The common body of the stand-in layers.</summary>
    public abstract class LayerBase : ILayer, ILayerGeneralProperties, ILayerEffects
    {
        protected LayerBase()
        {
            Name = "";
            Visible = true;
        }

        public string Name { get; set; }
        public bool Visible { get; set; }
        public virtual bool Valid { get { return true; } }
        public virtual IEnvelope AreaOfInterest { get { return new EnvelopeClass(); } }
        public string LayerDescription { get; set; }
        public short Transparency { get; set; }
        public bool SupportsTransparency { get { return true; } }

        public override string ToString()
        {
            return Name;
        }
    }
}
