/*
 * Describes a variable of a BDS layer in two forms behind one interface. BDSVariable holds every
 * setting in memory. BDSVariableSummarization instead passes each property through to a BDSLib
 * summarization. It reaches the extended settings by casting to newer summarization interfaces,
 * and when one is missing its getters return fixed defaults and its setters do nothing.
 * BDSVariableCollection keeps variables in order and finds one by name regardless of case.
 * ScriptHelper collects the field names a calculation script refers to as one comma-separated
 * string.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using BDSLib;

namespace dalraRa.Shared
{
    /// <summary>The languages of a variable's calculation script.</summary>
    public enum ScriptLanguage
    {
        /// <summary>
        /// The values are explicit, and VbScript (0) is also the enum's default, so a new
        /// BDSVariable starts with VbScript.
        /// </summary>
        VbScript = 0,
        Python = 1
    }

    /// <summary>
    /// What a list filter matches a record against (its name, alias, category and keywords).
    /// </summary>
    public interface IFilterInfo
    {
        string Name { get; }
        string Alias { get; }
        string Category { get; }
        string[] Keywords { get; }
    }

    /// <summary>
    /// A variable of a BDS layer as the report and wizard code edit it: the summarization's
    /// settings, the script's language, and the defaults of its values.
    /// DefaultValueType is "COUNT", "CURRENCY", "PCT" or "OTHER".
    /// </summary>
    public interface IBDSVariable
    {
        string Name { get; set; }
        string Alias { get; set; }
        string Category { get; set; }
        string FieldName { get; set; }
        string BaseType { get; set; }
        string SummaryType { get; set; }
        string WeightField { get; set; }
        string SummarizationScript { get; set; }
        ScriptLanguage ScriptLanguage { get; set; }
        string UsedFields { get; set; }
        string PercentageField { get; set; }
        string IndexBaseValueName { get; set; }
        double IndexBaseValue { get; set; }
        bool RateBasedVariable { get; set; }
        bool LandAreaFlag { get; set; }
        bool IsIndexable { get; set; }
        int DefaultDecimalPlaces { get; set; }
        string DefaultValueType { get; set; }
        string LongDescription { get; set; }
        string SearchTags { get; set; }
    }

    /// <summary>A variable kept in memory only.</summary>
    public class BDSVariable : IBDSVariable
    {
        public BDSVariable()
        {
            // DefaultValueType starts as "COUNT", the same value BDSVariableSummarization reports
            // when it has no defaults. Every other property starts at its type's default: null, 0,
            // false or VbScript.
            DefaultValueType = "COUNT";
        }

        public string Name { get; set; }
        public string Alias { get; set; }
        public string Category { get; set; }
        public string FieldName { get; set; }
        public string BaseType { get; set; }
        public string SummaryType { get; set; }
        public string WeightField { get; set; }
        public string SummarizationScript { get; set; }
        public ScriptLanguage ScriptLanguage { get; set; }
        public string UsedFields { get; set; }
        public string PercentageField { get; set; }
        public string IndexBaseValueName { get; set; }
        public double IndexBaseValue { get; set; }
        public bool RateBasedVariable { get; set; }
        public bool LandAreaFlag { get; set; }
        public bool IsIndexable { get; set; }
        public int DefaultDecimalPlaces { get; set; }
        public string DefaultValueType { get; set; }
        public string LongDescription { get; set; }
        public string SearchTags { get; set; }

        /// <summary>
        /// Returns the alias, or the name when the alias is null or empty; if both are unset the
        /// result is null.
        /// </summary>
        public override string ToString()
        {
            return string.IsNullOrEmpty(Alias) ? Name : Alias;
        }
    }

    /// <summary>
    /// A variable that reads and writes a summarization of a BDS layer (BDSLib), so that what
    /// is set on the variable is set on the summarization.
    /// </summary>
    public class BDSVariableSummarization : IBDSVariable
    {
        /// <summary>
        /// Set once in the constructor and never null. Every property reads and writes this one
        /// object, so changes show to anything else holding the same summarization.
        /// </summary>
        private readonly IBDSSummarization m_summarization;

        public BDSVariableSummarization(IBDSSummarization summarization)
        {
            if (summarization == null)
                throw new ArgumentNullException("summarization");
            m_summarization = summarization;
        }

        /// <summary>The summarization the variable reads and writes.</summary>
        public IBDSSummarization Summarization
        {
            get { return m_summarization; }
        }

        /// <summary>
        /// Each of these casts anew on every access and is null when the summarization lacks that
        /// interface. The properties below test for null first, so a summarization without an
        /// interface gives defaults on read and ignores writes instead of throwing.
        /// </summary>
        private IBDSSummarization4 Sum4 { get { return m_summarization as IBDSSummarization4; } }
        private IBDSSummarization6 Sum6 { get { return m_summarization as IBDSSummarization6; } }
        private IBDSSummarization7 Sum7 { get { return m_summarization as IBDSSummarization7; } }
        private IBDSSummarizationDefaults2 Defaults { get { return m_summarization as IBDSSummarizationDefaults2; } }

        /// <summary>
        /// These members are on the base interface and pass straight through, with no conversion or
        /// null handling of the values.
        /// </summary>
        public string Name { get { return m_summarization.Name; } set { m_summarization.Name = value; } }
        public string Alias { get { return m_summarization.Alias; } set { m_summarization.Alias = value; } }
        public string Category { get { return m_summarization.Category; } set { m_summarization.Category = value; } }
        public string FieldName { get { return m_summarization.FieldName; } set { m_summarization.FieldName = value; } }
        public string BaseType { get { return m_summarization.BaseType; } set { m_summarization.BaseType = value; } }
        public string SummaryType { get { return m_summarization.SummaryType; } set { m_summarization.SummaryType = value; } }
        public string WeightField { get { return m_summarization.WeightField; } set { m_summarization.WeightField = value; } }
        public string SummarizationScript { get { return m_summarization.SummarizationScript; } set { m_summarization.SummarizationScript = value; } }
        public string UsedFields { get { return m_summarization.UsedFields; } set { m_summarization.UsedFields = value; } }
        public string IndexBaseValueName { get { return m_summarization.IndexBaseValueName; } set { m_summarization.IndexBaseValueName = value; } }

        public ScriptLanguage ScriptLanguage
        {
            // Without the newer interface the language reads as VbScript and writes are dropped.
            // Otherwise the two Utilities helpers convert between the library's value and
            // ScriptLanguage.
            get { return Sum7 == null ? ScriptLanguage.VbScript : dalraRa.Common.Utilities.BABOScriptLan2ReportingScriptLan(Sum7.ScriptLanguage); }
            set { if (Sum7 != null) Sum7.ScriptLanguage = dalraRa.Common.Utilities.ReportingScriptLan2BABOScriptLan(value); }
        }

        public string PercentageField
        {
            // When the interface is missing, reads give null for strings, 0 for numbers and false
            // for flags, as in the properties that follow.
            get { return Sum4 == null ? null : Sum4.PercentageField; }
            set { if (Sum4 != null) Sum4.PercentageField = value; }
        }

        public double IndexBaseValue
        {
            get { return Sum4 == null ? 0 : Sum4.IndexBaseValue; }
            set { if (Sum4 != null) Sum4.IndexBaseValue = value; }
        }

        public bool RateBasedVariable
        {
            get { return Sum4 != null && Sum4.RateBasedVariable; }
            set { if (Sum4 != null) Sum4.RateBasedVariable = value; }
        }

        public bool LandAreaFlag
        {
            get { return Sum4 != null && Sum4.LandAreaFlag; }
            set { if (Sum4 != null) Sum4.LandAreaFlag = value; }
        }

        public string LongDescription
        {
            get { return Sum6 == null ? null : Sum6.LongDescription; }
            set { if (Sum6 != null) Sum6.LongDescription = value; }
        }

        public string SearchTags
        {
            get { return Sum7 == null ? null : Sum7.SearchTags; }
            set { if (Sum7 != null) Sum7.SearchTags = value; }
        }

        public bool IsIndexable
        {
            get { return Defaults != null && Defaults.IsIndexable; }
            set { if (Defaults != null) Defaults.IsIndexable = value; }
        }

        public int DefaultDecimalPlaces
        {
            get { return Defaults == null ? 0 : Defaults.DefaultDecimalPlaces; }
            set { if (Defaults != null) Defaults.DefaultDecimalPlaces = value; }
        }

        public string DefaultValueType
        {
            get
            {
                // Maps the library's value type to one of four strings. Count, any value not
                // listed, and a summarization without defaults all read as "COUNT".
                if (Defaults == null)
                    return "COUNT";
                switch (Defaults.DefaultValueType)
                {
                    case esriCalculationValueType.esriCalculationValueTypeCurrency: return "CURRENCY";
                    case esriCalculationValueType.esriCalculationValueTypePercentage: return "PCT";
                    case esriCalculationValueType.esriCalculationValueTypeOther: return "OTHER";
                    default: return "COUNT";
                }
            }
            set
            {
                if (Defaults == null)
                    return;
                // Matching is exact and case-sensitive, so "pct" or any unknown string falls to
                // the default and stores Count. Writing "pct" and reading it back therefore gives
                // "COUNT".
                switch (value)
                {
                    case "CURRENCY": Defaults.DefaultValueType = esriCalculationValueType.esriCalculationValueTypeCurrency; break;
                    case "PCT": Defaults.DefaultValueType = esriCalculationValueType.esriCalculationValueTypePercentage; break;
                    case "OTHER": Defaults.DefaultValueType = esriCalculationValueType.esriCalculationValueTypeOther; break;
                    default: Defaults.DefaultValueType = esriCalculationValueType.esriCalculationValueTypeCount; break;
                }
            }
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Alias) ? Name : Alias;
        }
    }

    /// <summary>Variables in order, also found by name (null when there is none of that name).</summary>
    public class BDSVariableCollection : List<IBDSVariable>
    {
        public IBDSVariable this[string name]
        {
            get
            {
                // Scans in list order and returns the first variable whose name matches ignoring
                // case, so "pop" finds "POP". With duplicate names only the earliest is found, and
                // a null name matches a variable whose Name is null. The inherited integer indexer
                // still works by position.
                foreach (IBDSVariable variable in this)
                    if (string.Equals(variable.Name, name, StringComparison.OrdinalIgnoreCase))
                        return variable;
                return null;
            }
        }
    }

    /// <summary>Reading the calculation scripts of variables.</summary>
    public static class ScriptHelper
    {
        /// <summary>
        /// The fields a script reads, comma-separated, each once, in the order they first appear:
        /// VBScript reads a field as [name], Python as !name!.
        /// </summary>
        public static string GetUsedFieldsAsString(string script, ScriptLanguage language)
        {
            // A null or empty script gives an empty string, not null.
            if (string.IsNullOrEmpty(script))
                return "";
            // In Python a field is text between two exclamation marks with no line break or
            // percent sign. In any other language it is text between square brackets with no line
            // break.
            string pattern = language == ScriptLanguage.Python ? @"!([^!\r\n%]+)!" : @"\[([^\]\r\n]+)\]";
            List<string> fields = new List<string>();
            foreach (Match match in Regex.Matches(script, pattern))
            {
                // Trimming makes "[ POP ]" and "[POP]" the same field; a match holding only spaces
                // is dropped.
                string field = match.Groups[1].Value.Trim();
                // Duplicates are found ignoring case, and the first spelling is kept. For example,
                // "[Pop] + [POP] * [Age]" yields "Pop,Age", and the Python "!POP! / !HH!" yields
                // "POP,HH".
                if (field.Length > 0 && !fields.Exists(f => string.Equals(f, field, StringComparison.OrdinalIgnoreCase)))
                    fields.Add(field);
            }
            // Names are joined with a bare comma and no spaces.
            return string.Join(",", fields.ToArray());
        }
    }
}
