using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;

using ESRI.ArcGIS.Framework;

using dalraRa.Common;

namespace dalraRa.Reports
{
    /// <summary>Printing and opening the reports the wizards make.</summary>
    public static class ReportUtilities
    {
        /// <summary>Prints the report's text on the named printer (the default one when empty).</summary>
        public static void PrintReport(string reportPath, string printerName, short numberOfCopies, bool collateCopies)
        {
            if (!File.Exists(reportPath))
                throw new BAUserInfoException("The report " + reportPath + " doesn't exist.");
            string[] lines = File.ReadAllLines(reportPath);
            int next = 0;
            using (PrintDocument document = new PrintDocument())
            using (Font font = new Font(FontFamily.GenericMonospace, 9))
            {
                if (!string.IsNullOrEmpty(printerName))
                    document.PrinterSettings.PrinterName = printerName;
                if (numberOfCopies > 0)
                    document.PrinterSettings.Copies = numberOfCopies;
                document.PrinterSettings.Collate = collateCopies;
                document.DocumentName = Path.GetFileName(reportPath);
                document.PrintPage += delegate(object sender, PrintPageEventArgs e)
                {
                    float y = e.MarginBounds.Top;
                    float lineHeight = font.GetHeight(e.Graphics);
                    while (next < lines.Length && y + lineHeight <= e.MarginBounds.Bottom)
                    {
                        e.Graphics.DrawString(lines[next++], font, Brushes.Black, e.MarginBounds.Left, y);
                        y += lineHeight;
                    }
                    e.HasMorePages = next < lines.Length;
                };
                document.Print();
            }
        }

        /// <summary>Opens the report with the report viewer the user set, else with the program the system has for its kind of file.</summary>
        public static void OpenReportFile(string reportPath, IApplication application)
        {
            dalraRa.ReportingRuntime.ReportFrameworkUtilities.ShellExecute(dalraRa.ReportingRuntime.ReportShellAction.OpenFile, reportPath);
        }

        /// <summary>
        /// Opens a report given without its file's extension (or its folder): the first file of
        /// that name in one of the report formats, or the book of the folder.
        /// </summary>
        public static void OpenAdditionalReport(string reportPath)
        {
            string folder = Directory.Exists(reportPath) ? reportPath : Path.GetDirectoryName(reportPath);
            string baseName = Directory.Exists(reportPath) ? "SegStudy" : Path.GetFileName(reportPath);
            foreach (dalraRa.ReportingRuntime.FormatDescription format in dalraRa.ReportingRuntime.ReportFormatDescriptions.Formats)
            {
                string file = Path.Combine(folder, baseName + format.FileExtenstion);
                if (File.Exists(file))
                {
                    OpenReportFile(file, null);
                    return;
                }
            }
            throw new BAUserInfoException("The report " + reportPath + " doesn't exist.");
        }
    }
}
