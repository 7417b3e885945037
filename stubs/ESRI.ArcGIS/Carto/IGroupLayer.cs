// Stand-in for the host GIS API: a group layer holds other layers.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    public interface ICompositeLayer
    {
        int Count { get; }
        ILayer get_Layer(int index);
    }

    public interface IGroupLayer : ILayer
    {
        bool Expanded { get; set; }
        void Add(ILayer layer);
        void Delete(ILayer layer);
        void Clear();
    }

    [Guid("EDAD6644-1810-11D1-86AE-0000F8751720")]
    public class GroupLayer : LayerBase, IGroupLayer, ICompositeLayer
    {
        internal readonly List<ILayer> Layers = new List<ILayer>();

        public bool Expanded { get; set; }
        public int Count { get { return Layers.Count; } }
        public ILayer get_Layer(int index) { return Layers[index]; }
        public void Add(ILayer layer) { Layers.Add(layer); }
        public void Delete(ILayer layer) { Layers.Remove(layer); }
        public void Clear() { Layers.Clear(); }

        public override IEnvelope AreaOfInterest
        {
            get
            {
                var env = new EnvelopeClass();
                foreach (ILayer l in Layers)
                    env.Union(l.AreaOfInterest);
                return env;
            }
        }
    }

    [Guid("EDAD6644-1810-11D1-86AE-0000F8751720")]
    public class GroupLayerClass : GroupLayer
    {
    }
}
