// Stand-in for the host GIS API: checks field and table names for a target workspace and gives valid ones
// (letters, digits and underscores, not starting with a digit, unique; 10 characters in shapefile folders).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IFieldError
    {
        int FieldIndex { get; }
        esriFieldNameErrorType FieldError { get; }
    }

    public enum esriFieldNameErrorType
    {
        esriNoFieldError = 0,
        esriSQLReservedWord = 1,
        esriDuplicatedFieldName = 2,
        esriInvalidCharacter = 3,
        esriInvalidFieldNameLength = 4
    }

    public interface IEnumFieldError
    {
        IFieldError Next();
        void Reset();
    }

    public interface IFieldChecker
    {
        IWorkspace ValidateWorkspace { get; set; }
        IWorkspace InputWorkspace { get; set; }
        void Validate(IFields fields, out IEnumFieldError error, out IFields fixedFields);
        int ValidateTableName(string tableName, out string fixedName);
    }

    public class FieldCheckerClass : IFieldChecker
    {
        private class FieldErrorItem : IFieldError
        {
            public int FieldIndex { get; set; }
            public esriFieldNameErrorType FieldError { get; set; }
        }

        private class EnumFieldError : IEnumFieldError
        {
            private readonly List<IFieldError> m_errors;
            private int m_next;

            public EnumFieldError(List<IFieldError> errors) { m_errors = errors; }
            public IFieldError Next() { return m_next < m_errors.Count ? m_errors[m_next++] : null; }
            public void Reset() { m_next = 0; }
        }

        /// <summary>
        /// The same fixed list of reserved words is used for every workspace in this stub, whereas
        /// ArcObjects checks names against the reserved words of the database behind the validate
        /// workspace.
        /// </summary>
        private static readonly HashSet<string> s_reserved = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "ADD", "ALL", "AND", "AS", "ASC", "BETWEEN", "BY", "COLUMN", "CREATE", "DATE", "DELETE", "DESC", "DROP", "EXISTS",
            "FOR", "FROM", "GROUP", "IN", "INSERT", "INTO", "IS", "LIKE", "NOT", "NULL", "OR", "ORDER", "SELECT", "SET",
            "TABLE", "UPDATE", "VALUES", "WHERE"
        };

        public IWorkspace ValidateWorkspace { get; set; }
        public IWorkspace InputWorkspace { get; set; }

        private int MaxLength
        {
            get
            {
                GdbWorkspace ws = ValidateWorkspace as GdbWorkspace;
                return ws != null && ws.Kind == WorkspaceKind.Shapefile ? 10 : 64;
            }
        }

        private string Clean(string name, out esriFieldNameErrorType error)
        {
            error = esriFieldNameErrorType.esriNoFieldError;
            var sb = new StringBuilder();
            foreach (char c in name ?? "")
                sb.Append(char.IsLetterOrDigit(c) || c == '_' ? c : '_');
            string s = sb.ToString();
            if (s != name)
                error = esriFieldNameErrorType.esriInvalidCharacter;
            if (s.Length == 0 || char.IsDigit(s[0]))
            {
                s = "F" + s;
                error = esriFieldNameErrorType.esriInvalidCharacter;
            }
            if (s_reserved.Contains(s))
            {
                s = s + "_";
                error = esriFieldNameErrorType.esriSQLReservedWord;
            }
            if (s.Length > MaxLength)
            {
                s = s.Substring(0, MaxLength);
                error = esriFieldNameErrorType.esriInvalidFieldNameLength;
            }
            return s;
        }

        public void Validate(IFields fields, out IEnumFieldError error, out IFields fixedFields)
        {
            var errors = new List<IFieldError>();
            var result = new FieldsClass();
            var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < fields.FieldCount; i++)
            {
                IField f = fields.get_Field(i);
                esriFieldNameErrorType e;
                string name = Clean(f.Name, out e);
                string baseName = name;
                int k = 1;
                while (used.Contains(name))
                {
                    string suffix = "_" + k++;
                    name = (baseName.Length + suffix.Length > MaxLength ? baseName.Substring(0, MaxLength - suffix.Length) : baseName) + suffix;
                    e = esriFieldNameErrorType.esriDuplicatedFieldName;
                }
                used.Add(name);
                IField copy = f is IClone ? (IField)((IClone)f).Clone() : f;
                if (name != f.Name)
                {
                    IFieldEdit edit = copy as IFieldEdit;
                    if (edit != null)
                        edit.Name_2 = name;
                }
                if (e != esriFieldNameErrorType.esriNoFieldError)
                    errors.Add(new FieldErrorItem { FieldIndex = i, FieldError = e });
                result.AddField(copy);
            }
            error = errors.Count == 0 ? null : new EnumFieldError(errors);
            fixedFields = result;
        }

        /// <summary>Returns 0 when the name was valid, 1 when it had to be changed.</summary>
        public int ValidateTableName(string tableName, out string fixedName)
        {
            esriFieldNameErrorType e;
            fixedName = Clean(tableName, out e);
            if (fixedName.Length > 64)
                fixedName = fixedName.Substring(0, 64);
            return e == esriFieldNameErrorType.esriNoFieldError ? 0 : 1;
        }
    }
}
