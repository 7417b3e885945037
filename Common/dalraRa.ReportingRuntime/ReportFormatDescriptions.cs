using System;
using dalraRa.Common;

namespace dalraRa.ReportingRuntime
{
    /// <summary>
    /// The formats the reports are written in: HTML pages and plain text. (Other formats, e.g.
    /// pdf, need a report engine this installation has not.)
    /// </summary>
    public static class ReportFormatDescriptions
    {
        public static readonly FormatDescription[] Formats = new FormatDescription[]
        {
            new FormatDescription("html", ".html", "HTML page"),
            new FormatDescription("txt", ".txt", "Plain text")
        };

        /// <summary>The formats used when the wizard chose none.</summary>
        public static string[] DefaultReportFormats
        {
            get { return new string[] { "html" }; }
        }

        /// <summary>The format of that name; an unknown format is a user error.</summary>
        public static FormatDescription GetFormatByName(string name)
        {
            foreach (FormatDescription format in Formats)
            {
                if (string.Equals(format.Name, name, StringComparison.OrdinalIgnoreCase))
                    return format;
            }
            throw new BAUserInfoException("Reports can't be written in the format '" + name + "'.");
        }
    }
}
