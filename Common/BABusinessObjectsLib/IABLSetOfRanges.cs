/*
 * Holds a field's ranges in the order they are added, and GetAt reads them by position; an index
 * outside 0 to Count - 1 throws.
 */
using System.Collections.Generic;

namespace BABusinessObjectsLib
{
    /// <summary>The ranges a numeric business field is classified by.</summary>
    public interface IABLSetOfRanges
    {
        int Count { get; }
        IABLRange GetAt(int index);
        void Add(IABLRange range);
    }

    public class ABLSetOfRangesClass : IABLSetOfRanges
    {
        private readonly List<IABLRange> m_ranges = new List<IABLRange>();

        public int Count
        {
            get { return m_ranges.Count; }
        }

        public IABLRange GetAt(int index)
        {
            return m_ranges[index];
        }

        /// <summary>
        /// No sorting or overlap check is done; the order added is the order Save writes.
        /// </summary>
        public void Add(IABLRange range)
        {
            m_ranges.Add(range);
        }
    }
}
