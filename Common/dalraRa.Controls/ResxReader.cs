using dalraRa.Common;

namespace dalraRa.Controls
{
    /// <summary>Reads the texts of the shared controls' resources.</summary>
    public class ResxReader
    {
        /// <summary>The text of the key (the key itself when there is none).</summary>
        public string GetResourceTxt(string key)
        {
            return RMW.GetStr(key, typeof(ResxReader));
        }
    }
}
