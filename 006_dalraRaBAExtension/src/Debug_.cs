/*
 * Appends timestamped debug messages to a text file while switched on; setting the path empties
 * that file, and any I/O error in either step is swallowed.
 */
using System;
using System.IO;

using dalraRa.GpFunctions;

namespace dalraRa.BAExtension
{
    class Debug_
    {
        private static bool m_isSwitchedOn; // when true, writes every message to m_filePath
        private static string m_filePath; // file where to write the debug messages

        public static string FilePath
        {
            get { return m_filePath; }
            set { m_filePath = value;

            try
            { File.WriteAllText(m_filePath, ""); }
            catch { }
            }
        }

        public static bool SwitchedOn
        {
            get { return m_isSwitchedOn; }
            set { m_isSwitchedOn = value; }
        }

        public static void WriteLine(string message)
        {
            try
            {
                // Messages are dropped while switched off, and a missing or bad path makes the
                // append throw into the empty catch.
                if (m_isSwitchedOn)
                    File.AppendAllText(FilePath, message + " (time: " + DateTime.Now + ")" + Environment.NewLine);
            }
            catch { }
        }
    }
}
