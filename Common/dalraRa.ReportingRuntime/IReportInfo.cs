namespace dalraRa.ReportingRuntime
{
    /// <summary>The report a report folder holds: its file (relative to the folder) and its title.</summary>
    public interface IReportInfo
    {
        string FileName { get; set; }

        string Title { get; set; }
    }

    /// <summary>A report that may be stitched: made of one report per sub folder of its folder.</summary>
    public interface IReportInfo2 : IReportInfo
    {
        bool Stitched { get; set; }
    }

    /// <summary>The report of a report folder.</summary>
    public class ReportInfo : IReportInfo2
    {
        public string FileName { get; set; }

        public string Title { get; set; }

        public bool Stitched { get; set; }
    }
}
