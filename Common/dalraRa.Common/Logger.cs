using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace dalraRa.Common
{
    /// <summary>
    /// Trace output of the product. A message is written when the trace switch named by its
    /// category is at the message's level or above (switches are set in the application's
    /// configuration file; without one only errors pass); category-less messages use the
    /// "dalraRa" switch. The performance log collects memory readings (WriteHeapProfile) between
    /// StartPerformanceLog and StopPerformanceLog and writes them to BAPerformance.log in the
    /// temporary folder.
    /// </summary>
    public static class Logger
    {
        private const string DefaultCategory = "dalraRa";
        private static readonly Dictionary<string, TraceSwitch> s_switches = new Dictionary<string, TraceSwitch>();
        private static readonly List<string> s_performanceLog = new List<string>();
        private static bool s_performanceLogOn;

        public static TraceSwitch GetTraceSwitch(string name)
        {
            lock (s_switches)
            {
                TraceSwitch traceSwitch;
                if (!s_switches.TryGetValue(name, out traceSwitch))
                {
                    traceSwitch = new TraceSwitch(name, name, "Error");
                    s_switches.Add(name, traceSwitch);
                }
                return traceSwitch;
            }
        }

        public static void Trace(string message)
        {
            Trace(message, DefaultCategory, TraceLevel.Verbose);
        }

        public static void Trace(string message, string category, TraceLevel level)
        {
            if (GetTraceSwitch(category).Level >= level)
                System.Diagnostics.Trace.WriteLine(message, category);
        }

        public static void TraceUnconditionally(string message)
        {
            System.Diagnostics.Trace.WriteLine(message, DefaultCategory);
        }

        public static void Indent()
        {
            System.Diagnostics.Trace.Indent();
        }

        public static void Unindent()
        {
            System.Diagnostics.Trace.Unindent();
        }

        /// <summary>
        /// Notes the managed heap size at a named point while the performance log is on.
        /// </summary>
        public static void WriteHeapProfile(string point)
        {
            if (!s_performanceLogOn)
                return;
            lock (s_performanceLog)
            {
                s_performanceLog.Add(string.Format("{0:HH:mm:ss.fff}\t{1}\t{2}", DateTime.Now, point, GC.GetTotalMemory(false)));
            }
        }

        public static void ClearPerformanceLog()
        {
            lock (s_performanceLog)
            {
                s_performanceLog.Clear();
            }
        }

        public static void StartPerformanceLog()
        {
            s_performanceLogOn = true;
        }

        public static void StopPerformanceLog()
        {
            s_performanceLogOn = false;
        }

        public static void WritePerformanceLog()
        {
            StringBuilder text = new StringBuilder();
            lock (s_performanceLog)
            {
                foreach (string line in s_performanceLog)
                    text.AppendLine(line);
            }
            File.AppendAllText(Path.Combine(Path.GetTempPath(), "BAPerformance.log"), text.ToString());
        }
    }
}
