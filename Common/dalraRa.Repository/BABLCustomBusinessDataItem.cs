using System.IO;
using BABusinessObjectsLib;

namespace dalraRa.Repository
{
    /// <summary>
    /// A custom business-listings dataset (an item of Business Listings\Custom Business
    /// Listings): the copied feature class, its business index and its description,
    /// kept as metadata.xml in the item folder.
    /// </summary>
    public class BABLCustomBusinessDataItem : BAFolderItem
    {
        public const string DatasetMetadataFileName = "metadata.xml";

        private IABLMainDatasetInfo m_datasetInfo;

        public BABLCustomBusinessDataItem(string fullPath, BA9GxObject parent) : base(fullPath, parent)
        {
        }

        public string DatasetMetadataPath
        {
            get { return System.IO.Path.Combine(FullPath, DatasetMetadataFileName); }
        }

        /// <summary>The dataset's description, read from metadata.xml on first use.</summary>
        public new IABLMainDatasetInfo Metadata
        {
            get
            {
                if (m_datasetInfo == null)
                {
                    m_datasetInfo = new ABLMainDatasetInfoClass();
                    if (File.Exists(DatasetMetadataPath))
                        m_datasetInfo.Load(DatasetMetadataPath);
                }
                return m_datasetInfo;
            }
        }

        public override void Save()
        {
            base.Save();
            if (m_datasetInfo != null)
                m_datasetInfo.Save(DatasetMetadataPath);
        }
    }
}
