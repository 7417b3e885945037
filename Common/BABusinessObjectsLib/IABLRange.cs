using System.Collections.Generic;

namespace BABusinessObjectsLib
{
    /// <summary>A range of a numeric business field (e.g. sales 0 - 500000, "Small").</summary>
    public interface IABLRange
    {
        double Min { get; set; }
        double Max { get; set; }
        string Title { get; set; }
    }

    /// <summary>The ranges a numeric business field is classified by.</summary>
    public interface IABLSetOfRanges
    {
        int Count { get; }
        IABLRange GetAt(int index);
        void Add(IABLRange range);
    }

    public class ABLRangeClass : IABLRange
    {
        public double Min { get; set; }
        public double Max { get; set; }
        public string Title { get; set; }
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

        public void Add(IABLRange range)
        {
            m_ranges.Add(range);
        }
    }
}
