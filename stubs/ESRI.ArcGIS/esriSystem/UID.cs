// Stand-in for the host GIS application's API (esriSystem): a unique identifier of a component,
// given as a GUID string ("{...}") or a ProgID ("Namespace.ClassName"), with an optional subtype.
using System;

namespace ESRI.ArcGIS.esriSystem
{
    public interface IUID
    {
        object Value { get; set; }
        int SubType { get; set; }
        void Generate();
        bool Compare(IUID other);
    }

    public class UID : IUID
    {
        private object m_value;

        public object Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        public int SubType { get; set; }

        /// <summary>Gives the identifier a new GUID value.</summary>
        public void Generate()
        {
            m_value = Guid.NewGuid().ToString("B").ToUpperInvariant();
        }

        /// <summary>Two identifiers are equal when their values (GUIDs compared case-insensitively) and subtypes match.</summary>
        public bool Compare(IUID other)
        {
            return other != null && SubType == other.SubType && Matches(Convert.ToString(m_value), Convert.ToString(other.Value));
        }

        /// <summary>True when two identifier strings name the same thing: same GUID (braces optional) or same ProgID.</summary>
        public static bool Matches(string a, string b)
        {
            if (a == null || b == null)
                return false;
            Guid ga, gb;
            if (Guid.TryParse(a, out ga) && Guid.TryParse(b, out gb))
                return ga == gb;
            return string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return Convert.ToString(m_value);
        }
    }

    public class UIDClass : UID
    {
    }
}
