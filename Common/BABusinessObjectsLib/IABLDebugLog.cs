namespace BABusinessObjectsLib
{
    /// <summary>
    /// The debug log that the business-listings code writes to: plain lines and timing
    /// (profile) entries, to FilePath while SwitchedOn.
    /// </summary>
    public interface IABLDebugLog
    {
        string FilePath { get; set; }
        bool SwitchedOn { get; }
        bool DoProfilingOnly { get; }
        string PathToFormRelativeFilePath { get; set; }

        void WriteLine(string message, string fileName, int lineNum, int columnNum, string methodName, int offsetInJIT);
        void RawWriteLine(string message);
        void AddToProfileLog(string title, string fileName, int lineNum, int columnNum, string methodName, int offsetInJIT);
        void AddToProfileLogWithoutPlaceInfo(string title, string keyOfCodePlace);
        void ResetTimeForCalculatingTimeGap();
        void ResetProfiling();
        void OutputProfileLog(double thresholdValueOfTimeToOutput_sec);
    }
}
