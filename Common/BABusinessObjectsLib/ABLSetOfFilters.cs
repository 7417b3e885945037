/*
 * An append-only list of filters meant to be applied together; it accepts duplicates and nulls,
 * keeps them in the order added, and GetAt throws for an index outside 0 to Count - 1.
 */
using System.Collections.Generic;

namespace BABusinessObjectsLib
{
    /// <summary>A list of filters applied together to search results.</summary>
    public interface ABLSetOfFilters
    {
        int Count { get; }
        ABLFilter GetAt(int index);
        void Add(ABLFilter filter);
    }

    public class ABLSetOfFiltersClass : ABLSetOfFilters
    {
        private readonly List<ABLFilter> m_filters = new List<ABLFilter>();

        public int Count
        {
            get { return m_filters.Count; }
        }

        public ABLFilter GetAt(int index)
        {
            return m_filters[index];
        }

        public void Add(ABLFilter filter)
        {
            m_filters.Add(filter);
        }
    }
}
