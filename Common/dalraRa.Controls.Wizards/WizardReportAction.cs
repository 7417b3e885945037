using System;

namespace dalraRa.Controls.Wizards
{
    /// <summary>What a wizard does with the report it makes (the ReportCreationActions bit mask).</summary>
    [Flags]
    public enum WizardReportAction
    {
        None = 0,
        Open = 1,
        Print = 2,
        Export = 4
    }
}
