// Stand-in for the host GIS application's API (Geoprocessing): values of tool parameters and their data types.
// Every value reads and writes itself as text (doubles in the invariant culture).
using System;
using System.Globalization;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    /// <summary>
    /// Defines parameter values that convert to and from text, and the data types that make them.
    /// GPDataType.CreateValue builds a fresh value through NewValue and gives null when SetAsText
    /// reports an error, while empty text yields an empty value. ValidateValue checks a value by
    /// re-reading its text into a new value of the type, then asks the domain if one is given.
    /// Doubles and integers parse with the invariant culture and track emptiness apart from the
    /// number, so 0 and empty differ. Booleans also accept 1/0 and yes/no and never count as empty.
    /// ValidateDataType compares type names by exact string.
    /// </summary>
    public interface IGPValue
    {
        IGPDataType DataType { get; }
        string GetAsText();
        /// <summary>Null when the text is a valid value, else an error message.</summary>
        IGPMessage SetAsText(string text);
        bool IsEmpty();
        void Empty();
    }

    public interface IGPDataType
    {
        string Name { get; }
        string DisplayName { get; }
        string MetadataFile { get; }
        int HelpContext { get; }
        string HelpFile { get; }
        IName FullName { get; }
        UID ControlCLSID { get; }
        IGPValue CreateValue(string text);
        IGPMessage ValidateDataType(IGPDataType type);
        IGPMessage ValidateValue(IGPValue value, IGPDomain domain);
    }

    /// <summary>The set of values a parameter accepts (a list of texts; empty: any).</summary>
    public interface IGPDomain
    {
        IGPMessage MemberOf(IGPValue value);
    }

    /// <summary>What every value has in common: its data type and an error helper.</summary>
    public abstract class GPValue : IGPValue
    {
        public abstract IGPDataType DataType { get; }
        public abstract string GetAsText();
        public abstract IGPMessage SetAsText(string text);
        public abstract bool IsEmpty();
        public abstract void Empty();

        internal static IGPMessage Error(string text)
        {
            return new GPMessageClass { Type = esriGPMessageType.esriGPMessageTypeError, ErrorCode = 1, Description = text };
        }

        public override string ToString()
        {
            return GetAsText();
        }
    }

    /// <summary>A data type that creates its value from text and checks that a value is of its kind.</summary>
    public abstract class GPDataType : IGPDataType
    {
        public abstract string Name { get; }

        public virtual string DisplayName
        {
            get { return Name; }
        }

        public string MetadataFile
        {
            get { return null; }
        }

        public int HelpContext
        {
            get { return 0; }
        }

        public string HelpFile
        {
            get { return null; }
        }

        public IName FullName
        {
            get { return null; }
        }

        public UID ControlCLSID
        {
            get { return null; }
        }

        protected abstract IGPValue NewValue();

        /// <summary>A new value of this type holding the text; null when the text is no valid value.</summary>
        public IGPValue CreateValue(string text)
        {
            IGPValue value = NewValue();
            if (!string.IsNullOrEmpty(text) && value.SetAsText(text) != null)
                return null;
            return value;
        }

        public IGPMessage ValidateDataType(IGPDataType type)
        {
            return type != null && type.Name == Name ? null : GPValue.Error("Data type " + (type == null ? "<null>" : type.Name) + " is not " + Name);
        }

        public IGPMessage ValidateValue(IGPValue value, IGPDomain domain)
        {
            if (value == null || value.IsEmpty())
                return null;
            IGPValue check = NewValue();
            IGPMessage message = check.SetAsText(value.GetAsText());
            if (message != null)
                return message;
            return domain == null ? null : domain.MemberOf(value);
        }
    }

    public interface IGPString : IGPValue
    {
        string Value { get; set; }
    }

    public class GPString : GPValue, IGPString
    {
        public string Value { get; set; }

        public override IGPDataType DataType
        {
            get { return new GPStringTypeClass(); }
        }

        public override string GetAsText()
        {
            return Value ?? "";
        }

        public override IGPMessage SetAsText(string text)
        {
            Value = text;
            return null;
        }

        public override bool IsEmpty()
        {
            return string.IsNullOrEmpty(Value);
        }

        public override void Empty()
        {
            Value = null;
        }
    }

    public class GPStringClass : GPString
    {
    }

    public class GPStringType : GPDataType
    {
        public override string Name
        {
            get { return "GPString"; }
        }

        protected override IGPValue NewValue()
        {
            return new GPStringClass();
        }
    }

    public class GPStringTypeClass : GPStringType
    {
    }

    public interface IGPDouble : IGPValue
    {
        double Value { get; set; }
    }

    public class GPDouble : GPValue, IGPDouble
    {
        private bool m_empty = true;
        private double m_value;

        public double Value
        {
            get { return m_value; }
            set
            {
                m_value = value;
                m_empty = false;
            }
        }

        public override IGPDataType DataType
        {
            get { return new GPDoubleTypeClass(); }
        }

        public override string GetAsText()
        {
            return m_empty ? "" : m_value.ToString("R", CultureInfo.InvariantCulture);
        }

        public override IGPMessage SetAsText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                Empty();
                return null;
            }
            double d;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return Error("'" + text + "' is not a number");
            Value = d;
            return null;
        }

        public override bool IsEmpty()
        {
            return m_empty;
        }

        public override void Empty()
        {
            m_empty = true;
            m_value = 0;
        }
    }

    public class GPDoubleClass : GPDouble
    {
    }

    public class GPDoubleType : GPDataType
    {
        public override string Name
        {
            get { return "GPDouble"; }
        }

        protected override IGPValue NewValue()
        {
            return new GPDoubleClass();
        }
    }

    public class GPDoubleTypeClass : GPDoubleType
    {
    }

    public interface IGPLong : IGPValue
    {
        int Value { get; set; }
    }

    public class GPLong : GPValue, IGPLong
    {
        private bool m_empty = true;
        private int m_value;

        public int Value
        {
            get { return m_value; }
            set
            {
                m_value = value;
                m_empty = false;
            }
        }

        public override IGPDataType DataType
        {
            get { return new GPLongTypeClass(); }
        }

        public override string GetAsText()
        {
            return m_empty ? "" : m_value.ToString(CultureInfo.InvariantCulture);
        }

        public override IGPMessage SetAsText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                Empty();
                return null;
            }
            int i;
            if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                return Error("'" + text + "' is not an integer");
            Value = i;
            return null;
        }

        public override bool IsEmpty()
        {
            return m_empty;
        }

        public override void Empty()
        {
            m_empty = true;
            m_value = 0;
        }
    }

    public class GPLongClass : GPLong
    {
    }

    public class GPLongType : GPDataType
    {
        public override string Name
        {
            get { return "GPLong"; }
        }

        protected override IGPValue NewValue()
        {
            return new GPLongClass();
        }
    }

    public class GPLongTypeClass : GPLongType
    {
    }

    public interface IGPBoolean : IGPValue
    {
        bool Value { get; set; }
    }

    /// <summary>Reads "true"/"false" and the keyword forms that tools use (anything else but empty is an error).</summary>
    public class GPBoolean : GPValue, IGPBoolean
    {
        public bool Value { get; set; }

        public override IGPDataType DataType
        {
            get { return new GPBooleanTypeClass(); }
        }

        public override string GetAsText()
        {
            return Value ? "true" : "false";
        }

        public override IGPMessage SetAsText(string text)
        {
            bool b;
            if (bool.TryParse(text, out b))
                Value = b;
            else if (text == "1" || string.Equals(text, "yes", StringComparison.OrdinalIgnoreCase))
                Value = true;
            else if (string.IsNullOrEmpty(text) || text == "0" || string.Equals(text, "no", StringComparison.OrdinalIgnoreCase))
                Value = false;
            else
                return Error("'" + text + "' is not a boolean");
            return null;
        }

        public override bool IsEmpty()
        {
            return false;
        }

        public override void Empty()
        {
            Value = false;
        }
    }

    public class GPBooleanClass : GPBoolean
    {
    }

    public class GPBooleanType : GPDataType
    {
        public override string Name
        {
            get { return "GPBoolean"; }
        }

        protected override IGPValue NewValue()
        {
            return new GPBooleanClass();
        }
    }

    public class GPBooleanTypeClass : GPBooleanType
    {
    }
}
