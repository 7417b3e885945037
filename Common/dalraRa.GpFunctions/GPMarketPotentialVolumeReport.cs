namespace dalraRa.GpFunctions
{
    /// <summary>
    /// The market potential report with volumes: the customers and the volume expected in each
    /// geography unit from the segment profiles (see GPMarketAnalysisReportBase).
    /// </summary>
    public class GPMarketPotentialVolumeReport : GPMarketAnalysisReportBase
    {
        public const string GPNAME = "MarketPotentialVolumeReport";

        public GPMarketPotentialVolumeReport() : base(GetTemplateSourceFromDataset(GPNAME), GPNAME, "Market Potential with Volumes", ReportType.MarketPotentialVolume)
        {
        }
    }
}
