namespace BA9ChartLib
{
    /// <summary>The kinds of chart the extension's chart control (ExtChartCtrl) draws.</summary>
    public enum ChartTypes
    {
        /// <summary>
        /// Each segment a bubble at its composition (its share of the target profile, %) and its
        /// index (target share / base share x 100), sized by its share of the base; two threshold
        /// lines (composition, index) mark the core segments.
        /// </summary>
        ChartBubbleCompositionVsIndexThreshold = 0
    }
}
