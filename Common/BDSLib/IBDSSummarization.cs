namespace BDSLib
{
    /// <summary>
    /// A variable of a BDS layer: a field of the layer and how it is summarized over areas.
    /// </summary>
    public interface IBDSSummarization
    {
        /// <summary>Name of the field holding the variable.</summary>
        string Name { get; set; }
        string Alias { get; set; }
        string Category { get; set; }
        /// <summary>How the variable sums up over areas: "SUM", "AVE", "MAX", ... or "NONE".</summary>
        string SummaryType { get; set; }
    }

    /// <summary>
    /// Adds whether the variable is taken up from the level above when missing (AscendFlag).
    /// </summary>
    public interface IBDSSummarization4 : IBDSSummarization
    {
        bool AscendFlag { get; set; }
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
    /// The summarizations of a BDS layer, by position.
    /// </summary>
    public interface IBDSSummarizations
    {
        int Count { get; }
        IBDSSummarization GetSum(int index);
        /// <summary>Position of the summarization of that name (ignoring case), or -1.</summary>
        int FindSummarization(string name);
    }
}
