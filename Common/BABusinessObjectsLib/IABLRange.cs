namespace BABusinessObjectsLib
{
    /// <summary>A range of a numeric business field (e.g. sales 0 - 500000, "Small").</summary>
    public interface IABLRange
    {
        double Min { get; set; }
        double Max { get; set; }
        string Title { get; set; }
    }

    public class ABLRangeClass : IABLRange
    {
        public double Min { get; set; }
        public double Max { get; set; }
        public string Title { get; set; }
    }
}
