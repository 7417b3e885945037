using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
    /// <summary>
    /// Builds a custom business-listings dataset from a feature class: copies it (or uses it as
    /// is) into a new repository item and builds its business index.
    /// </summary>
    public interface IBusinessIndexBuilder
    {
        void MakeIndex(IFeatureClass sourceTable, bool copyFeatureClass, string itemName,
                       IList<ICustomDatasetFieldInfo> customDataset, TaskProgress progressOfBuilingIndex,
                       ITrackCancel trackCancelForFeatureClassCopying, out string outputItemFullPath);
    }
}
