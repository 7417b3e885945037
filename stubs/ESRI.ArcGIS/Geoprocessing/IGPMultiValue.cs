// Stand-in for the host GIS application's API (Geoprocessing): a list of values of one member type (as text:
// the members' texts joined by ';'), and its data type.
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    /// <summary>
    /// Holds a list of parameter values of one member type and converts it to and from text.
    /// Members are joined by ';', and a member holding ';' or a space is wrapped in single quotes.
    /// On reading, each non-empty piece is parsed by the member type, or kept as a plain string
    /// when no member type is set, and the first invalid piece stops the read with an error.
    /// </summary>
    public interface IGPMultiValue : IGPValue
    {
        int Count { get; }
        IGPDataType MemberDataType { get; set; }
        IGPValue get_Value(int index);
        void AddValue(IGPValue value);
        void Remove(int index);
        void Clear();
    }

    public class GPMultiValue : GPValue, IGPMultiValue
    {
        private readonly List<IGPValue> m_values = new List<IGPValue>();

        public IGPDataType MemberDataType { get; set; }

        public int Count
        {
            get { return m_values.Count; }
        }

        public override IGPDataType DataType
        {
            get { return new GPMultiValueTypeClass { MemberDataType = MemberDataType }; }
        }

        public IGPValue get_Value(int index)
        {
            return m_values[index];
        }

        public void AddValue(IGPValue value)
        {
            m_values.Add(value);
        }

        public void Remove(int index)
        {
            m_values.RemoveAt(index);
        }

        public void Clear()
        {
            m_values.Clear();
        }

        public override string GetAsText()
        {
            List<string> texts = new List<string>();
            foreach (IGPValue v in m_values)
            {
                string t = v.GetAsText();
                texts.Add(t.IndexOf(';') >= 0 || t.IndexOf(' ') >= 0 ? "'" + t + "'" : t);
            }
            return string.Join(";", texts.ToArray());
        }

        /// <summary>Reads members separated by ';' (a member may be quoted with '), each through the member data type.</summary>
        public override IGPMessage SetAsText(string text)
        {
            m_values.Clear();
            if (string.IsNullOrEmpty(text))
                return null;
            foreach (string part in Split(text))
            {
                if (part.Length == 0)
                    continue;
                IGPValue v = MemberDataType != null ? MemberDataType.CreateValue(part) : new GPStringClass { Value = part };
                if (v == null)
                    return Error("'" + part + "' is not a valid " + MemberDataType.Name);
                m_values.Add(v);
            }
            return null;
        }

        internal static List<string> Split(string text)
        {
            List<string> parts = new List<string>();
            System.Text.StringBuilder current = new System.Text.StringBuilder();
            bool quoted = false;
            foreach (char c in text)
            {
                if (c == '\'')
                    quoted = !quoted;
                else if (c == ';' && !quoted)
                {
                    parts.Add(current.ToString().Trim());
                    current.Length = 0;
                }
                else
                    current.Append(c);
            }
            parts.Add(current.ToString().Trim());
            return parts;
        }

        public override bool IsEmpty()
        {
            return m_values.Count == 0;
        }

        public override void Empty()
        {
            m_values.Clear();
        }
    }

    public class GPMultiValueClass : GPMultiValue
    {
    }

    public class GPMultiValueType : GPDataType
    {
        public IGPDataType MemberDataType { get; set; }

        public override string Name
        {
            get { return "GPMultiValue"; }
        }

        protected override IGPValue NewValue()
        {
            return new GPMultiValueClass { MemberDataType = MemberDataType };
        }
    }

    public class GPMultiValueTypeClass : GPMultiValueType
    {
    }
}
