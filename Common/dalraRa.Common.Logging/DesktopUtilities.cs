using System.Diagnostics;

namespace dalraRa.Common.Logging
{
    /// <summary>
    /// Notes milestones of the desktop start-up in the trace.
    /// </summary>
    public static class DesktopUtilities
    {
        /// <summary>The extension's window definition was created by the application.</summary>
        public static void BAWindowDefCreated()
        {
            Logger.Trace("BAWindow definition created", "dalraRa.BAExtension", TraceLevel.Info);
            Logger.WriteHeapProfile("BAWindowDefCreated");
        }
    }
}
