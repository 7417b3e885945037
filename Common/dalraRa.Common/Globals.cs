namespace dalraRa.Common
{
    /// <summary>
    /// Names and flags the wizards share: what to do with a report once it is made (the
    /// ReportCreationActions bit mask) and the result properties that tell how.
    /// </summary>
    public static class Globals
    {
        public enum ReportCreationActionFlags
        {
            rcaNone = 0,
            rcaViewReport = 1,
            rcaPrintReport = 2,
            rcaExportReport = 4
        }

        public const string PropNameReportExportFormat = "ReportExportFormat";
        public const string PropNameReportExportPath = "ReportExportPath";
        public const string PropNamePrinterName = "PrinterName";
        public const string PropNameNumberOfCopies = "NumberOfCopies";
        public const string PropNameCollateCopies = "CollateCopies";
    }
}
