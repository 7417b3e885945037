// Stand-in for the host GIS API: the map, its layers, standalone tables, spatial reference, extent and graphics.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    public interface IMap
    {
        string Name { get; set; }
        string Description { get; set; }
        int LayerCount { get; }
        ILayer get_Layer(int index);
        IEnumLayer get_Layers(UID uid = null, bool recursive = false);
        void AddLayer(ILayer layer);
        void DeleteLayer(ILayer layer);
        void MoveLayer(ILayer layer, int toIndex);
        ISpatialReference SpatialReference { get; set; }
        esriUnits DistanceUnits { get; set; }
        double MapScale { get; set; }
        IEnvelope AreaOfInterest { get; }
        int SelectionCount { get; }
        void ClearSelection();
        void DelayDrawing(bool delay);
    }

    public interface IMaps
    {
        int Count { get; }
        IMap get_Item(int index);
        [System.Runtime.CompilerServices.IndexerName("Items")]
        IMap this[int index] { get; }
        void Add(IMap map);
        void Remove(IMap map);
        void RemoveAt(int index);
        void Reset();
        IMap Next();
        IMap Create();
    }

    public class Map : IMap, IActiveView, IActiveViewEvents_Event, IStandaloneTableCollection, IGraphicsContainerSelect
    {
        private readonly List<ILayer> m_layers = new List<ILayer>();
        private readonly List<IStandaloneTable> m_tables = new List<IStandaloneTable>();
        private readonly List<IElement> m_selectedElements = new List<IElement>();
        private readonly ScreenDisplay m_display = new ScreenDisplayClass();
        private readonly ExtentStack m_extentStack;
        private ISpatialReference m_spatialReference;
        private IEnvelope m_fullExtent;

        public Map()
        {
            Name = "Layers";
            Description = "";
            m_extentStack = new ExtentStack(this);
            DistanceUnits = esriUnits.esriMeters;
        }

        public event IActiveViewEvents_ItemAddedEventHandler ItemAdded;
        public event IActiveViewEvents_ItemDeletedEventHandler ItemDeleted;
        public event IActiveViewEvents_SelectionChangedEventHandler SelectionChanged;

        public string Name { get; set; }
        public string Description { get; set; }

        #region layers

        public int LayerCount { get { return m_layers.Count; } }

        public ILayer get_Layer(int index)
        {
            return m_layers[index];
        }

        private static IEnumerable<ILayer> Flatten(IEnumerable<ILayer> layers, bool recursive)
        {
            foreach (ILayer l in layers)
            {
                yield return l;
                ICompositeLayer c = l as ICompositeLayer;
                if (recursive && c != null)
                {
                    var children = new List<ILayer>();
                    for (int i = 0; i < c.Count; i++)
                        children.Add(c.get_Layer(i));
                    foreach (ILayer child in Flatten(children, true))
                        yield return child;
                }
            }
        }

        /// <summary>True when the layer's class or one of its interfaces carries the GUID of the UID.</summary>
        private static bool Matches(ILayer layer, Guid guid)
        {
            Type t = layer.GetType();
            if (t.GUID == guid || t.GetCustomAttributes(typeof(GuidAttribute), true).Any())
            {
                if (t.GUID == guid)
                    return true;
            }
            return t.GetInterfaces().Any(i => i.GUID == guid && i.GetCustomAttributes(typeof(GuidAttribute), false).Any());
        }

        public IEnumLayer get_Layers(UID uid = null, bool recursive = false)
        {
            IEnumerable<ILayer> all = Flatten(m_layers, recursive);
            Guid guid;
            if (uid != null && uid.Value != null && Guid.TryParse(Convert.ToString(uid.Value), out guid))
                all = all.Where(l => Matches(l, guid));
            return new EnumLayer(all);
        }

        public void AddLayer(ILayer layer)
        {
            m_layers.Insert(0, layer);
            if (m_spatialReference == null)
            {
                IGeoDataset gd = layer as IGeoDataset;
                if (gd != null && gd.SpatialReference != null)
                    m_spatialReference = gd.SpatialReference;
            }
            if (Extent.IsEmpty && layer.AreaOfInterest != null && !layer.AreaOfInterest.IsEmpty)
                m_display.DisplayTransformation.VisibleBounds = layer.AreaOfInterest;
            if (ItemAdded != null)
                ItemAdded(layer);
        }

        private static bool RemoveFrom(List<ILayer> layers, ILayer layer)
        {
            if (layers.Remove(layer))
                return true;
            foreach (GroupLayer g in layers.OfType<GroupLayer>())
            {
                if (RemoveFrom(g.Layers, layer))
                    return true;
            }
            return false;
        }

        public void DeleteLayer(ILayer layer)
        {
            if (RemoveFrom(m_layers, layer) && ItemDeleted != null)
                ItemDeleted(layer);
        }

        public void MoveLayer(ILayer layer, int toIndex)
        {
            if (!m_layers.Remove(layer))
                return;
            m_layers.Insert(Math.Max(0, Math.Min(toIndex, m_layers.Count)), layer);
        }

        #endregion

        #region standalone tables

        public int StandaloneTableCount { get { return m_tables.Count; } }
        public IStandaloneTable get_StandaloneTable(int index) { return m_tables[index]; }

        public void AddStandaloneTable(IStandaloneTable table)
        {
            m_tables.Add(table);
            if (ItemAdded != null)
                ItemAdded(table);
        }

        public void RemoveStandaloneTable(IStandaloneTable table)
        {
            if (m_tables.Remove(table) && ItemDeleted != null)
                ItemDeleted(table);
        }

        #endregion

        #region spatial reference, units, selection

        public ISpatialReference SpatialReference
        {
            get { return m_spatialReference; }
            set
            {
                m_spatialReference = value;
                m_display.DisplayTransformation.SpatialReference = value;
            }
        }

        public esriUnits DistanceUnits { get; set; }

        public double MapScale
        {
            get { return ((DisplayTransformation)m_display.DisplayTransformation).ScaleRatio; }
            set { ((DisplayTransformation)m_display.DisplayTransformation).ScaleRatio = value; }
        }

        public IEnvelope AreaOfInterest { get { return FullExtent; } }

        private IEnumerable<IFeatureSelection> SelectableLayers
        {
            get { return Flatten(m_layers, true).OfType<IFeatureSelection>(); }
        }

        public int SelectionCount
        {
            get { return SelectableLayers.Sum(l => l.SelectionSet == null ? 0 : l.SelectionSet.Count); }
        }

        public void ClearSelection()
        {
            foreach (IFeatureSelection fs in SelectableLayers)
                fs.Clear();
            if (SelectionChanged != null)
                SelectionChanged();
        }

        /// <summary>
        /// The stub ignores the argument, whereas the real map suspends or resumes drawing.
        /// </summary>
        public void DelayDrawing(bool delay) { }

        #endregion

        #region IActiveView

        public IEnvelope Extent
        {
            get { return m_display.DisplayTransformation.VisibleBounds; }
            set { m_display.DisplayTransformation.VisibleBounds = value; }
        }

        public IEnvelope FullExtent
        {
            get
            {
                if (m_fullExtent != null)
                    return m_fullExtent;
                var env = new EnvelopeClass();
                foreach (ILayer l in m_layers)
                {
                    IEnvelope e = l.AreaOfInterest;
                    if (e != null)
                        env.Union(e);
                }
                env.SpatialReference = m_spatialReference;
                return env;
            }
            set { m_fullExtent = value; }
        }

        public IScreenDisplay ScreenDisplay { get { return m_display; } }

        public IMap FocusMap
        {
            get { return this; }
            set { }
        }

        public IExtentStack ExtentStack { get { return m_extentStack; } }

        /// <summary>Nothing is drawn by the stand-in.</summary>
        public void Refresh()
        {
        }

        /// <summary>
        /// Like Refresh, this draws nothing, whereas the real view redraws the given phase within
        /// the envelope.
        /// </summary>
        public void PartialRefresh(esriViewDrawPhase phase, object data, IEnvelope envelope)
        {
        }


        #endregion

        #region selected graphics

        public int ElementSelectionCount { get { return m_selectedElements.Count; } }
        public IEnumElement SelectedElements { get { return new EnumElement(m_selectedElements); } }
        public IElement SelectedElement(int index) { return m_selectedElements[index]; }

        public void SelectElement(IElement element)
        {
            if (!m_selectedElements.Contains(element))
                m_selectedElements.Add(element);
        }

        public void UnselectAllElements() { m_selectedElements.Clear(); }

        #endregion

        public override string ToString()
        {
            return Name;
        }
    }

    public class MapClass : Map
    {
    }

    /// <summary>The maps of a document.</summary>
    public class Maps : IMaps
    {
        private readonly List<IMap> m_maps = new List<IMap>();
        private int m_next;

        public int Count { get { return m_maps.Count; } }
        public IMap get_Item(int index) { return m_maps[index]; }

        [System.Runtime.CompilerServices.IndexerName("Items")]
        public IMap this[int index] { get { return m_maps[index]; } }
        public void Add(IMap map) { m_maps.Add(map); }
        public void Remove(IMap map) { m_maps.Remove(map); }
        public void RemoveAt(int index) { m_maps.RemoveAt(index); }
        public void Reset() { m_next = 0; }
        public IMap Next() { return m_next < m_maps.Count ? m_maps[m_next++] : null; }

        public IMap Create()
        {
            var map = new MapClass();
            map.Name = "New Data Frame";
            return map;
        }
    }
}
