using System.IO;
using BABusinessObjectsLib;

namespace dalraRa.Repository
{
    /// <summary>
    /// An update of the standard business listings (an item of Business Listings\Standard
    /// Data Updates or Exclude Lists): the user's copied table and how its fields map onto the
    /// standard ones, kept as metadata.xml in the item folder.
    /// </summary>
    public class BABLDataUpdateItem : BAFolderItem
    {
        public const string DataMetadataFileName = "metadata.xml";

        private IABLCustomBusinessDataInfo m_dataInfo;

        public BABLDataUpdateItem(string fullPath, BA9GxObject parent) : base(fullPath, parent)
        {
        }

        /// <summary>The update's description, read from metadata.xml on first use.</summary>
        public new IABLCustomBusinessDataInfo Metadata
        {
            get
            {
                if (m_dataInfo == null)
                {
                    m_dataInfo = new ABLCustomBusinessDataInfoClass();
                    string path = System.IO.Path.Combine(FullPath, DataMetadataFileName);
                    if (File.Exists(path))
                        m_dataInfo.Load(path);
                    else
                        m_dataInfo.DataItemFolder = FullPath;
                }
                return m_dataInfo;
            }
        }
    }
}
