/*
 * Loads every sheet of a workbook into memory as rows of cell values and builds a geodatabase
 * field list for a sheet. The constructor reads all cells once. GetFields then either takes the
 * field definitions stored for the sheet in the parameters XML or infers them, naming columns from
 * the first row and typing them with GuessType. ReadParameters reopens the parameters file on
 * every call, so a change to it shows up in the next GetFields without rereading the workbook.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using ESRI.ArcGIS.Geodatabase;
using ExcelDataReader;

namespace ExcelPDS
{
    /// <summary>
    /// One Excel workbook (.xls or .xlsx) read whole: its worksheets with their cells, and the field settings that
    /// the Add Excel Table wizard keeps beside it in "&lt;workbook without its last 4 characters&gt;.xlsparams".
    /// </summary>
    internal class ExcelWorkbook
    {
        /// <summary>
        /// Cells of one worksheet as read. Rows may differ in length, so ColumnCount holds the
        /// length of the widest row.
        /// </summary>
        internal class Sheet
        {
            public string Name;
            public List<object[]> Rows = new List<object[]>();
            public int ColumnCount;
        }

        /// <summary>
        /// IsWorkbook compares these with the lower-cased extension.
        /// </summary>
        public static readonly string[] Extensions = { ".xls", ".xlsx" };

        public string Path { get; private set; }
        public List<Sheet> Sheets { get; private set; }

        public ExcelWorkbook(string path)
        {
            Path = path;
            Sheets = new List<Sheet>();
            // FileShare.ReadWrite lets the workbook open even while another process has it open
            // for writing.
            using (FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                // The do/while reads the first sheet before NextResult moves on. Every sheet is
                // added; an empty one has no rows and a ColumnCount of 0.
                do
                {
                    Sheet sheet = new Sheet { Name = reader.Name };
                    while (reader.Read())
                    {
                        // Each row is sized by the reader's FieldCount for the current sheet, so a
                        // column beyond a shorter row is absent rather than null.
                        object[] row = new object[reader.FieldCount];
                        for (int i = 0; i < row.Length; i++)
                            row[i] = reader.GetValue(i);
                        sheet.Rows.Add(row);
                        sheet.ColumnCount = Math.Max(sheet.ColumnCount, row.Length);
                    }
                    Sheets.Add(sheet);
                }
                while (reader.NextResult());
            }
        }

        public static bool IsWorkbook(string path)
        {
            // The match ignores case, so "Sales.XLSX" matches. A path without an extension gives
            // "" and does not match.
            return Array.IndexOf(Extensions, System.IO.Path.GetExtension(path).ToLowerInvariant()) >= 0;
        }

        /// <summary>The parameters file of a workbook, named as the wizard names it.</summary>
        public static string ParametersPath(string workbookPath)
        {
            // Drops the last four characters, so "C:\data\sales.xls" gives
            // "C:\data\sales.xlsparams".
            return workbookPath.Substring(0, workbookPath.Length - 4) + ".xlsparams";
        }

        /// <summary>The DATASET element kept for the sheet in the parameters file, or null.</summary>
        public XmlElement ReadParameters(string sheetName)
        {
            string path = ParametersPath(Path);
            if (!File.Exists(path))
                return null;
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, DTDs or external entities the file refers to are not fetched.
                doc.XmlResolver = null;
                doc.Load(path);
                foreach (XmlElement ds in doc.SelectNodes("XLSPARAMS/DATASETS/DATASET"))
                    if (ds.GetAttribute("name") == sheetName)
                        return ds;
            }
            catch (XmlException)
            {
            }
            // Gives null for a missing file, a document that is not well-formed XML, or no DATASET
            // whose name attribute equals the sheet name exactly.
            return null;
        }

        /// <summary>Whether the sheet's first row holds the field names (yes unless its parameters say no).</summary>
        public bool UseFirstRowAsFieldNames(string sheetName)
        {
            XmlElement ds = ReadParameters(sheetName);
            // Only the attribute value "False", in any case, turns the header off; values such as
            // "0" or "no" still count as yes.
            return ds == null || !ds.HasAttribute("usefirstrowasfieldnames") ||
                !string.Equals(ds.GetAttribute("usefirstrowasfieldnames"), "False", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The fields of a sheet: an object ID, then one field per column, as edited in the parameters file if it
        /// holds them, else named from the first row (or F1, F2, ...) and typed from the column's values.
        /// </summary>
        public IFields GetFields(Sheet sheet)
        {
            IFieldsEdit fields = new FieldsClass();
            IFieldEdit oid = new FieldClass();
            oid.Name = "OBJECTID";
            oid.AliasName = "OBJECTID";
            oid.Type = esriFieldType.esriFieldTypeOID;
            fields.AddField((IField)oid);

            // Trailing '$' characters are trimmed so the lookup uses the bare sheet name.
            XmlElement ds = ReadParameters(sheet.Name.TrimEnd('$'));
            XmlNodeList edited = ds == null ? null : ds.SelectNodes("FIELDS/FIELD");
            // A DATASET with no FIELD children falls through to inference, the same as having no
            // DATASET.
            if (edited != null && edited.Count > 0)
            {
                foreach (XmlElement f in edited)
                {
                    IFieldEdit field = new FieldClass();
                    field.Name = f.GetAttribute("name");
                    field.AliasName = f.GetAttribute("alias");
                    // The type attribute must be an integer esriFieldType value; a missing or
                    // non-numeric one makes int.Parse throw. Precision, scale and length fall back
                    // to 0 through ParseInt.
                    field.Type = (esriFieldType)int.Parse(f.GetAttribute("type"), CultureInfo.InvariantCulture);
                    field.Precision = ParseInt(f.GetAttribute("precision"));
                    field.Scale = ParseInt(f.GetAttribute("scale"));
                    field.Length = ParseInt(f.GetAttribute("length"));
                    fields.AddField((IField)field);
                }
                return fields;
            }

            bool header = UseFirstRowAsFieldNames(sheet.Name.TrimEnd('$'));
            // Seeded with OBJECTID so that a header cell of that name, in any case, is renamed.
            HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "OBJECTID" };
            for (int c = 0; c < sheet.ColumnCount; c++)
            {
                string name = header && sheet.Rows.Count > 0 && c < sheet.Rows[0].Length && sheet.Rows[0][c] != null
                    ? Convert.ToString(sheet.Rows[0][c], CultureInfo.InvariantCulture).Trim() : "";
                // Example: headers "Name", "" and "name" in columns 0 to 2 give Name, F2 and F3.
                // The empty name and the repeat (compared ignoring case) fall back to F plus the
                // 1-based column number.
                if (name.Length == 0 || names.Contains(name))
                    name = "F" + (c + 1);
                names.Add(name);

                IFieldEdit field = new FieldClass();
                field.Name = name;
                field.AliasName = name;
                // When the first row is a header, typing starts at row 1 so the header text does
                // not turn a numeric column into a string.
                field.Type = GuessType(sheet, c, header ? 1 : 0);
                // Date fields get no size settings here.
                switch (field.Type)
                {
                    case esriFieldType.esriFieldTypeString:
                        field.Length = 255;
                        break;
                    case esriFieldType.esriFieldTypeInteger:
                        field.Precision = 10;
                        break;
                    case esriFieldType.esriFieldTypeDouble:
                        field.Precision = 15;
                        field.Scale = 6;
                        break;
                }
                fields.AddField((IField)field);
            }
            return fields;
        }

        private static int ParseInt(string s)
        {
            int v;
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
        }

        private static esriFieldType GuessType(Sheet sheet, int column, int firstRow)
        {
            // Each flag starts true and is cleared by the first value that contradicts it; null
            // and DBNull cells are skipped.
            bool any = false, allNumbers = true, allIntegers = true, allDates = true;
            for (int r = firstRow; r < sheet.Rows.Count; r++)
            {
                object v = column < sheet.Rows[r].Length ? sheet.Rows[r][column] : null;
                if (v == null || v is DBNull)
                    continue;
                any = true;
                if (v is DateTime)
                {
                    allNumbers = allIntegers = false;
                    continue;
                }
                allDates = false;
                if (v is double || v is int || v is long || v is float || v is decimal)
                {
                    double d = Convert.ToDouble(v, CultureInfo.InvariantCulture);
                    // Whole values within int range keep the column integer: 3 and 7 stay Integer,
                    // while 4.5 or 3e9 move it to Double.
                    if (Math.Floor(d) != d || Math.Abs(d) > int.MaxValue)
                        allIntegers = false;
                }
                else
                {
                    allNumbers = allIntegers = false;
                }
            }
            // The checks run in this order: no values gives String, all dates gives Date, all
            // whole numbers gives Integer and all numbers gives Double. Any mix, such as a date
            // and a number, or any text, gives String.
            if (!any)
                return esriFieldType.esriFieldTypeString;
            if (allDates)
                return esriFieldType.esriFieldTypeDate;
            if (allIntegers)
                return esriFieldType.esriFieldTypeInteger;
            return allNumbers ? esriFieldType.esriFieldTypeDouble : esriFieldType.esriFieldTypeString;
        }
    }
}
