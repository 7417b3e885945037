namespace dalraRa.Common
{
    /// <summary>
    /// Kinds of deferred tasks (what runs the task when the user starts it).
    /// </summary>
    public enum TaskTypes
    {
        BAExecuteFunction,
        GPTradeAreaTask,
        DeferredGPTask,
        BackgroundTask,
        TradeArea,
        TRADE_AREAS,
        ttAddDistanceDecay,
        SegmentationReport
    }
}
