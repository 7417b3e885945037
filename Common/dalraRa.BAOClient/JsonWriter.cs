using System;
using System.Globalization;
using System.Text;

namespace dalraRa.BAOClient
{
    /// <summary>
    /// Writes JSON text into a StringBuilder that others may write into too; with EncodeForUrl
    /// what it writes is escaped for a URL parameter.
    /// </summary>
    public class JsonWriter
    {
        private readonly StringBuilder m_sb;

        public JsonWriter(StringBuilder sb)
        {
            m_sb = sb;
        }

        public bool EncodeForUrl { get; set; }

        /// <summary>Raw JSON text.</summary>
        public void WriteRaw(string json)
        {
            m_sb.Append(EncodeForUrl ? Uri.EscapeDataString(json) : json);
        }

        public void WriteNumber(double value)
        {
            WriteRaw(value.ToString("R", CultureInfo.InvariantCulture));
        }
    }
}
