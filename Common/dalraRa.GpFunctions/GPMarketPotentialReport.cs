namespace dalraRa.GpFunctions
{
    /// <summary>
    /// The market potential report: the customers expected in each geography unit from the segment
    /// profiles (see GPMarketAnalysisReportBase).
    /// </summary>
    public class GPMarketPotentialReport : GPMarketAnalysisReportBase
    {
        public const string GPNAME = "MarketPotentialReport";

        public GPMarketPotentialReport() : base(GetTemplateSourceFromDataset(GPNAME), GPNAME, "Market Potential", ReportType.MarketPotential)
        {
        }
    }
}
