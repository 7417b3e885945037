namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// Component categories that the category server lists components by.
    /// </summary>
    public enum ba9CategoryType
    {
        Analysis = 0,
        Report = 1,
        SegmentationAnalysis = 2,
        StudyArea = 3,
        TradeArea = 4,
        Modeling = 5,
        ba9SegStudy = 6,
        BA9CAT_SEGSTUDIES = 7
    }
}
