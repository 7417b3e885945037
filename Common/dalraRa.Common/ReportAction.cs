using System;

namespace dalraRa.Common
{
    /// <summary>What to do with a report once it is made (the ReportCreationActions bit mask).</summary>
    [Flags]
    public enum ReportAction
    {
        None = 0,
        Open = 1,
        Print = 2,
        Export = 4
    }
}
