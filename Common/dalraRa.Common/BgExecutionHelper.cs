using System.Collections.Generic;

namespace dalraRa.Common
{
    /// <summary>
    /// Background geoprocessing jobs started by the product and not finished yet (by result
    /// ID, with what the job makes); cleared when the extension shuts down.
    /// </summary>
    public static class BgExecutionHelper
    {
        private static readonly Dictionary<string, string> s_jobs = new Dictionary<string, string>();

        public static void Add(string resultID, string description)
        {
            lock (s_jobs)
                s_jobs[resultID] = description;
        }

        public static void Remove(string resultID)
        {
            lock (s_jobs)
                s_jobs.Remove(resultID);
        }

        public static int Count
        {
            get
            {
                lock (s_jobs)
                    return s_jobs.Count;
            }
        }

        public static void Clear()
        {
            lock (s_jobs)
                s_jobs.Clear();
        }
    }
}
