// Stand-in for the host GIS API: graphic elements (a geometry with a name) and the selected graphics of a map.
// The stand-in has no drawing tools: graphics get into a map's selection through SelectElement.
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    public interface IElement
    {
        IGeometry Geometry { get; set; }
    }

    public interface IElementProperties
    {
        string Name { get; set; }
    }

    public interface IEnumElement
    {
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
        public string Name { get; set; }
    }

    public class EnumElement : IEnumElement
    {
        private readonly List<IElement> m_items;
        private int m_next;

        public EnumElement(IEnumerable<IElement> items) { m_items = items.ToList(); }
        public IElement Next() { return m_next < m_items.Count ? m_items[m_next++] : null; }
        public void Reset() { m_next = 0; }
    }
}
