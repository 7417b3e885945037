namespace BAInterfaces
{
    /// <summary>
    /// The extension's performance log.
    /// </summary>
    public interface IBALogger
    {
        void ClearPerformanceLog();
        void StartPerformanceLog();
        void StopPerformanceLog();
        void WritePerformanceLog();
    }
}
