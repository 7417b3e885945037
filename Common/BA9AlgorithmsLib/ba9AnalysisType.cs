namespace BA9AlgorithmsLib
{
    /// <summary>
    /// How a customer-derived trade area is drawn around the customers it holds: a simple hull,
    /// an "amoeba" (concave) outline, or detailed areas built from the customers' neighbourhoods,
    /// optionally smoothed.
    /// </summary>
    public enum ba9AnalysisType
    {
        ba9anSimple = 0,
        ba9anAmoeba = 1,
        ba9anDetailed = 2,
        ba9anDetailedWithSmoothing = 3
    }
}
