/*
 * Builds each report or book as one string in a StringBuilder and writes it to the file once, as
 * UTF-8. The format's extension alone decides between HTML and plain text. That choice is passed
 * to every helper, so headings, paragraphs and tables all use the same markup. WriteReport writes
 * the template's variables as paragraphs, then each data table's rows. WriteBook joins reports
 * that are already written by reading their files through ReadContent, which converts each one
 * into the book's kind of text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Common;

namespace dalraRa.ReportingRuntime
{
    /// <summary>
    /// Writes the reports' files: a report (its title, its texts and its data tables' rows) and a
    /// book joining reports, as an HTML page or plain text.
    /// </summary>
    internal static class ReportWriter
    {
        /// <summary>Writes a report made from a template's variables and tables in the format's kind of file.</summary>
        public static void WriteReport(string path, FormatDescription format, string title, ReportTemplateMetadata template)
        {
            StringBuilder text = new StringBuilder();
            // The extension must equal ".html" exactly, so any other extension, such as ".HTML" or
            // ".htm", gives plain text.
            bool html = IsHtml(format);
            if (html)
                text.Append("<html><head><meta charset=\"utf-8\"><title>").Append(Encode(title)).Append("</title></head><body>\n");
            Heading(text, html, 1, title);
            foreach (ReportTemplateMetadata.ReportVariableInfo variable in template.ReportVariables)
                Paragraph(text, html, variable.Name + ": " + variable.Text);
            foreach (ReportTemplateMetadata.ReportTableInfo table in template.DataTableInfos)
            {
                // A table with no ITable is left out entirely, its heading included.
                if (table.ITable == null)
                    continue;
                Heading(text, html, 2, table.ProgName);
                WriteTable(text, html, table.ITable);
            }
            if (html)
                text.Append("</body></html>\n");
            File.WriteAllText(path, text.ToString(), Encoding.UTF8);
        }

        /// <summary>
        /// Writes a book: the title, then each part in turn (a report's content under its content
        /// title, or, for a null report, the list of contents).
        /// </summary>
        public static void WriteBook(string path, FormatDescription format, string title, IReportMetadata[] reports, List<string> contentTitles)
        {
            StringBuilder text = new StringBuilder();
            bool html = IsHtml(format);
            if (html)
                text.Append("<html><head><meta charset=\"utf-8\"><title>").Append(Encode(title)).Append("</title></head><body>\n");
            Heading(text, html, 1, title);
            for (int i = 0; i < reports.Length; i++)
            {
                IReportMetadata report = reports[i];
                // A null entry marks where the list of contents goes. It lists every non-empty
                // content title, including the titles of reports that come after it.
                if (report == null)
                {
                    Heading(text, html, 2, "Contents");
                    if (contentTitles != null)
                    {
                        foreach (string content in contentTitles)
                        {
                            if (!string.IsNullOrEmpty(content))
                                Paragraph(text, html, content);
                        }
                    }
                    continue;
                }
                // contentTitles is indexed by the same position as reports. For reports [null, A,
                // B] and titles ["", "Sales", "Costs"], position 1 heads A with "Sales". A null or
                // shorter list falls back to the report's own title, and an empty title writes no
                // heading.
                string contentTitle = contentTitles != null && i < contentTitles.Count ? contentTitles[i] : report.Report.Title;
                if (!string.IsNullOrEmpty(contentTitle))
                    Heading(text, html, 2, contentTitle);
                text.Append(ReadContent(report, format, html)).Append('\n');
            }
            if (html)
                text.Append("</body></html>\n");
            File.WriteAllText(path, text.ToString(), Encoding.UTF8);
        }

        /// <summary>The content of a report in the book's format: its file of that format, else its main file.</summary>
        private static string ReadContent(IReportMetadata report, FormatDescription format, bool html)
        {
            string baseName = Path.GetFileNameWithoutExtension(report.Report.FileName ?? "");
            // This tries the report's base name with the book's extension first. For example,
            // "report.html" becomes "report.txt" in a text book. If that file is absent, the file
            // recorded in the metadata is used.
            string file = Path.Combine(report.FolderPath, baseName + format.FileExtenstion);
            if (!File.Exists(file))
                file = Path.Combine(report.FolderPath, report.Report.FileName ?? "");
            if (!File.Exists(file))
                return html ? "<p>(no report)</p>" : "(no report)";
            string content = File.ReadAllText(file);
            // Only the file's extension decides whether the content is treated as HTML.
            bool contentIsHtml = file.EndsWith(".html", StringComparison.OrdinalIgnoreCase) || file.EndsWith(".htm", StringComparison.OrdinalIgnoreCase);
            if (html && contentIsHtml)
            {
                // The greedy, single-line match takes everything from the first body tag to the
                // last closing body tag. A page without a body is embedded whole.
                Match body = Regex.Match(content, "<body[^>]*>(.*)</body>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                return body.Success ? body.Groups[1].Value : content;
            }
            // Text content in an HTML book is escaped and kept in a pre block, so its tabs and
            // line breaks survive.
            if (html)
                return "<pre>" + Encode(content) + "</pre>";
            if (contentIsHtml)
                return WebUtility.HtmlDecode(Regex.Replace(content, "<[^>]+>", ""));
            return content;
        }

        private static void WriteTable(StringBuilder text, bool html, ITable table)
        {
            IFields fields = table.Fields;
            List<int> columns = new List<int>();
            for (int i = 0; i < fields.FieldCount; i++)
            {
                // OID and geometry fields are skipped. columns keeps the field indexes, so the
                // header and every row use the same positions.
                if (fields.get_Field(i).Type != esriFieldType.esriFieldTypeOID && fields.get_Field(i).Type != esriFieldType.esriFieldTypeGeometry)
                    columns.Add(i);
            }
            if (html)
                text.Append("<table border=\"1\"><tr>");
            List<string> header = new List<string>();
            foreach (int column in columns)
            {
                if (html)
                    text.Append("<th>").Append(Encode(fields.get_Field(column).Name)).Append("</th>");
                header.Add(fields.get_Field(column).Name);
            }
            text.Append(html ? "</tr>\n" : string.Join("\t", header.ToArray()) + "\n");
            // A null filter with a non-recycling cursor reads every row of the table.
            ICursor cursor = table.Search(null, false);
            try
            {
                for (IRow row = cursor.NextRow(); row != null; row = cursor.NextRow())
                {
                    List<string> cells = new List<string>();
                    foreach (int column in columns)
                    {
                        object value = row.get_Value(column);
                        // Null and DBNull become empty cells. The invariant culture writes 1.5 as
                        // "1.5" whatever the machine's settings are.
                        cells.Add(value == null || value is DBNull ? "" : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
                    }
                    if (html)
                    {
                        text.Append("<tr>");
                        foreach (string cell in cells)
                            text.Append("<td>").Append(Encode(cell)).Append("</td>");
                        text.Append("</tr>\n");
                    }
                    else
                        text.Append(string.Join("\t", cells.ToArray())).Append('\n');
                }
            }
            finally
            {
                // Released in finally, so the cursor is freed even when reading a row throws.
                Marshal.ReleaseComObject(cursor);
            }
            if (html)
                text.Append("</table>\n");
        }

        private static bool IsHtml(FormatDescription format)
        {
            return format.FileExtenstion == ".html";
        }

        private static void Heading(StringBuilder text, bool html, int level, string title)
        {
            if (html)
                text.Append("<h").Append(level).Append('>').Append(Encode(title)).Append("</h").Append(level).Append(">\n");
            else
                text.Append(title).Append('\n').Append(new string(level == 1 ? '=' : '-', Math.Max(3, (title ?? "").Length))).Append("\n\n");
        }

        private static void Paragraph(StringBuilder text, bool html, string paragraph)
        {
            if (html)
                text.Append("<p>").Append(Encode(paragraph)).Append("</p>\n");
            else
                text.Append(paragraph).Append("\n\n");
        }

        private static string Encode(string text)
        {
            // A null text encodes as an empty string, so headings and cells never fail on null.
            return WebUtility.HtmlEncode(text ?? "");
        }
    }
}
