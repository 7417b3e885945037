namespace dalraRa.ReportingRuntime
{
    /// <summary>What ReportFrameworkUtilities.ShellExecute asks the system to do with a report file.</summary>
    public enum ReportShellAction
    {
        OpenFile = 0,
        PrintFile = 1
    }
}
