namespace dalraRa.ReportingRuntime
{
    /// <summary>What a report folder keeps about its report (metadata.xml).</summary>
    public interface IReportMetadata
    {
        /// <summary>The folder the metadata was read from.</summary>
        string FolderPath { get; }

        IReportInfo Report { get; }
    }
}
