namespace dalraRa.GpFunctions
{
    /// <summary>
    /// The market area gap analysis: the customers found in each geography unit against those
    /// expected from the segment profiles (see GPMarketAnalysisReportBase).
    /// </summary>
    public class GPMarketAreaAnalysis : GPMarketAnalysisReportBase
    {
        public const string GPNAME = "MarketAreaGapAnalysisReport";

        public GPMarketAreaAnalysis() : base(GetTemplateSourceFromDataset(GPNAME), GPNAME, "Market Area Gap Analysis", ReportType.GapAnalysis)
        {
        }
    }
}
