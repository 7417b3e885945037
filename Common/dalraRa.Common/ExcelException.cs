using System;

namespace dalraRa.Common
{
    /// <summary>A failure of an Excel workbook a job reads or writes; shown to the user as it is.</summary>
    public class ExcelException : BAException
    {
        public ExcelException(string message) : base(message)
        {
        }

        public ExcelException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
