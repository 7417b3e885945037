using System.Collections.Generic;

namespace dalraRa.Common
{
    /// <summary>The chapters of a study book, in the order of the book.</summary>
    public class SubReportCollection : List<SubReport>
    {
        /// <summary>Whether a chapter uses the given sub folder name.</summary>
        public bool Contains(string folderName)
        {
            return Exists(s => string.Equals(s.FolderName, folderName, System.StringComparison.OrdinalIgnoreCase));
        }
    }
}
