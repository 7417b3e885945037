using System;

namespace dalraRa.ReportingRuntime
{
    /// <summary>A report can't be exported because the target format would run macros that security settings forbid.</summary>
    public class MacrosSecurityException : Exception
    {
        public MacrosSecurityException(string message) : base(message)
        {
        }
    }
}
