namespace BDSLib
{
    /// <summary>
    /// The kind of value a variable holds, for display.
    /// </summary>
    public enum esriCalculationValueType
    {
        esriCalculationValueTypeCount = 0,
        esriCalculationValueTypeCurrency = 1,
        esriCalculationValueTypePercentage = 2,
        esriCalculationValueTypeOther = 3
    }

    /// <summary>
    /// A variable of a BDS layer: the field it is computed from (FieldName) and how it sums up
    /// over areas (SummaryType "SUM", "AVE", "MAX", "PCT", "INDEX" ..., weighted by WeightField
    /// and based on BaseType) or the script that computes it.
    /// </summary>
    public interface IBDSSummarization
    {
        string Name { get; set; }
        string Alias { get; set; }
        string Category { get; set; }
        string FieldName { get; set; }
        string BaseType { get; set; }
        string SummaryType { get; set; }
        string WeightField { get; set; }
        string SummarizationScript { get; set; }
        string IndexBaseValueName { get; set; }
        /// <summary>The fields the summarization uses, comma-separated (for "PCT": numerator,base).</summary>
        string UsedFields { get; set; }
    }

    /// <summary>Adds the percentage base: the summarization this one is a percentage of.</summary>
    public interface IBDSSummarization2 : IBDSSummarization
    {
        string PercentageField { get; set; }
    }

    /// <summary>
    /// Adds the index base, land-area and rate flags, and whether the
    /// variable is taken up from the level above when missing (AscendFlag).
    /// </summary>
    public interface IBDSSummarization4 : IBDSSummarization2
    {
        double IndexBaseValue { get; set; }
        bool LandAreaFlag { get; set; }
        bool RateBasedVariable { get; set; }
        bool AscendFlag { get; set; }
    }

    public interface IBDSSummarization6 : IBDSSummarization4
    {
        string LongDescription { get; set; }
    }

    /// <summary>
    /// Adds the search tags (comma-separated) and the script's language.
    /// </summary>
    public interface IBDSSummarization7 : IBDSSummarization6
    {
        string SearchTags { get; set; }
        BACommonInterfacesLib.esriBAScriptLanguage ScriptLanguage { get; set; }
    }

    /// <summary>
    /// The default companion variables of a summarization (e.g. the base of a percentage).
    /// </summary>
    public interface IBDSSummarizationDefaults
    {
        /// <summary>Name of the summarization a percentage of this one is computed against; null for none.</summary>
        string DefaultPercentageSummName { get; set; }
    }

    /// <summary>
    /// Adds the display defaults: decimals, value type, and whether an index may be made of it.
    /// </summary>
    public interface IBDSSummarizationDefaults2 : IBDSSummarizationDefaults
    {
        int DefaultDecimalPlaces { get; set; }
        esriCalculationValueType DefaultValueType { get; set; }
        bool IsIndexable { get; set; }
    }

    /// <summary>
    /// A summarization with all its interfaces (the summarization class's own interface).
    /// </summary>
    public interface BDSSummarization : IBDSSummarization7, IBDSSummarizationDefaults2
    {
    }

    /// <summary>
    /// The summarizations of a BDS layer, by position.
    /// </summary>
    public interface IBDSSummarizations
    {
        int Count { get; }
        BDSSummarization GetSum(int index);
        /// <summary>Position of the summarization of that name (ignoring case), or -1.</summary>
        int FindSummarization(string name);
        /// <summary>Adds an empty summarization at the end and returns its position.</summary>
        int AppendSum();
    }
}
