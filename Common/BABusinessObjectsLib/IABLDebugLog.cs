namespace BABusinessObjectsLib
{
    /// <summary>The debug log that the business-listings engine writes to.</summary>
    public interface IABLDebugLog
    {
    }
}
