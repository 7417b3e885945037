// Stand-in for the host GIS API: reads a delimited text file (.csv, .txt, .tab) as a read-only table; the first line names
// the fields and each field's type is taken from its values (integer, double or text).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace ESRI.ArcGIS.Geodatabase
{
    internal static class TextTable
    {
        public static bool IsTextFile(string path)
        {
            string ext = Path.GetExtension(path).ToLowerInvariant();
            return ext == ".csv" || ext == ".txt" || ext == ".tab" || ext == ".asc";
        }

        private static char Delimiter(string header, string path)
        {
            if (Path.GetExtension(path).Equals(".tab", StringComparison.OrdinalIgnoreCase) || header.Contains('\t'))
                return '\t';
            if (!header.Contains(',') && header.Contains(';'))
                return ';';
            return ',';
        }

        public static List<string> SplitLine(string line, char delimiter)
        {
            var result = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted)
                {
                    if (c == '"')
                    {
                        if (i + 1 < line.Length && line[i + 1] == '"') { sb.Append('"'); i++; }
                        else quoted = false;
                    }
                    else sb.Append(c);
                }
                else if (c == '"') quoted = true;
                else if (c == delimiter) { result.Add(sb.ToString()); sb.Clear(); }
                else sb.Append(c);
            }
            result.Add(sb.ToString());
            return result;
        }

        public static GdbTable Read(GdbWorkspace ws, string path, string name)
        {
            string[] lines = File.ReadAllLines(path, Encoding.UTF8).Where(l => l.Trim().Length > 0).ToArray();
            if (lines.Length == 0)
                throw new InvalidDataException("Empty text file " + path);
            char d = Delimiter(lines[0], path);
            List<string> header = SplitLine(lines[0], d).Select(h => h.Trim()).ToList();
            List<List<string>> rows = lines.Skip(1).Select(l => SplitLine(l, d)).ToList();
            var fields = new FieldsClass();
            var oid = new FieldClass();
            oid.Name_2 = "ObjectID";
            oid.Type_2 = esriFieldType.esriFieldTypeOID;
            fields.AddField(oid);
            var types = new List<esriFieldType>();
            for (int c = 0; c < header.Count; c++)
            {
                var values = rows.Select(r => c < r.Count ? r[c].Trim() : "").Where(v => v.Length > 0).ToList();
                long l;
                double x;
                esriFieldType t = esriFieldType.esriFieldTypeString;
                if (values.Count > 0 && values.All(v => long.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out l) && l >= int.MinValue && l <= int.MaxValue && !(v.Length > 1 && v[0] == '0')))
                    t = esriFieldType.esriFieldTypeInteger;
                else if (values.Count > 0 && values.All(v => double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out x) && !(v.Length > 1 && v[0] == '0' && v[1] != '.')))
                    t = esriFieldType.esriFieldTypeDouble;
                types.Add(t);
                var f = new FieldClass();
                f.Name_2 = header[c].Length == 0 ? "Field" + (c + 1) : header[c];
                f.Type_2 = t;
                f.Length_2 = t == esriFieldType.esriFieldTypeString ? Math.Max(1, values.Count == 0 ? 1 : values.Max(v => v.Length)) : 0;
                fields.AddField(f);
            }
            var table = new GdbTable(ws, name, fields);
            int oidValue = 1;
            foreach (List<string> r in rows)
            {
                object[] values = table.NewValues();
                for (int c = 0; c < header.Count; c++)
                {
                    string v = c < r.Count ? r[c].Trim() : "";
                    values[c + 1] = v.Length == 0 ? (object)DBNull.Value : GdbFieldValues.Convert(fields.get_Field(c + 1), v);
                }
                table.LoadRow(oidValue++, values);
            }
            return table;
        }
    }
}
