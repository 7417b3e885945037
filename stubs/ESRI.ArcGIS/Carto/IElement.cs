// Stand-in for the host GIS API: graphic elements (a geometry with a name) and the container of a view that holds them.
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    public interface IElement
    {
        IGeometry Geometry { get; set; }
        bool Locked { get; set; }
    }

    public interface IElementProperties
    {
        string Name { get; set; }
        string Type { get; set; }
        object CustomProperty { get; set; }
    }

    public interface IEnumElement
    {
        IElement Next();
        void Reset();
    }

    public interface IGraphicsContainer
    {
        void AddElement(IElement element, int zorder);
        void DeleteElement(IElement element);
        void DeleteAllElements();
        IElement Next();
        void Reset();
    }

    public interface IGraphicsContainerSelect
    {
        int ElementSelectionCount { get; }
        IEnumElement SelectedElements { get; }
        IElement SelectedElement(int index);
        void SelectElement(IElement element);
        void UnselectAllElements();
    }

    public class Element : IElement, IElementProperties
    {
        public IGeometry Geometry { get; set; }
        public bool Locked { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public object CustomProperty { get; set; }
    }

    public class MarkerElementClass : Element { }
    public class LineElementClass : Element { }
    public class PolygonElementClass : Element { }
    public class RectangleElementClass : Element { }
    public class CircleElementClass : Element { }

    public class EnumElement : IEnumElement
    {
        private readonly List<IElement> m_items;
        private int m_next;

        public EnumElement(IEnumerable<IElement> items) { m_items = items.ToList(); }
        public IElement Next() { return m_next < m_items.Count ? m_items[m_next++] : null; }
        public void Reset() { m_next = 0; }
    }

    /// <summary>The graphics of a view with their selection.</summary>
    public class GraphicsContainer : IGraphicsContainer, IGraphicsContainerSelect
    {
        private readonly List<IElement> m_elements = new List<IElement>();
        private readonly List<IElement> m_selected = new List<IElement>();
        private int m_next;

        public void AddElement(IElement element, int zorder) { m_elements.Add(element); }

        public void DeleteElement(IElement element)
        {
            m_elements.Remove(element);
            m_selected.Remove(element);
        }

        public void DeleteAllElements()
        {
            m_elements.Clear();
            m_selected.Clear();
        }

        public IElement Next() { return m_next < m_elements.Count ? m_elements[m_next++] : null; }
        public void Reset() { m_next = 0; }

        public int ElementSelectionCount { get { return m_selected.Count; } }
        public IEnumElement SelectedElements { get { return new EnumElement(m_selected); } }
        public IElement SelectedElement(int index) { return m_selected[index]; }

        public void SelectElement(IElement element)
        {
            if (!m_elements.Contains(element))
                m_elements.Add(element);
            if (!m_selected.Contains(element))
                m_selected.Add(element);
        }

        public void UnselectAllElements() { m_selected.Clear(); }
    }
}
