using System;

namespace dalraRa.Reports
{
    /// <summary>
    /// What the wizards do with a report they make (the ReportCreationActions bit mask).
    /// </summary>
    [Flags]
    public enum CreationAction
    {
        ActionNone = 0,
        ActionView = 1,
        ActionPrint = 2,
        ActionExport = 4,
        /// <summary>The report is made later, by the deferred task of the job.</summary>
        ActionCreateDeferred = 8
    }
}
