/*
 * Saves an ArcObjects table or feature class as plain fields and reopens it later. SetDataset
 * fills the fields from a live dataset. GetDataset uses them to create the workspace factory from
 * its class ID, open the workspace by path and open the dataset by name.
 */
using System;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.BDSWizard
{
    public class AODatasetWrapper
    {
        public string DatasetName;
        /// <summary>
        /// Holds an esriDatasetType value as an int. SetDataset only ever stores the table or
        /// feature class code.
        /// </summary>
        public int DatasetType;
        public string WorkspaceFactoryGuid;
        public string WorkspacePath;

        public AODatasetWrapper()
        {
        }

        public IDataset GetDataset()
        {
            Type t = Type.GetTypeFromCLSID(new Guid(WorkspaceFactoryGuid));

            IWorkspaceFactory wf = Activator.CreateInstance(t) as IWorkspaceFactory;

            IWorkspace ws = wf.OpenFromFile(WorkspacePath, 0);

            IFeatureWorkspace fws = ws as IFeatureWorkspace;

            // Any type code other than the table code opens a feature class.
            if (DatasetType == (int) esriDatasetType.esriDTTable)
            {
                ITable pt = fws.OpenTable(DatasetName);
                return pt as IDataset;
            }
            else
            {
                IFeatureClass pfc = fws.OpenFeatureClass(DatasetName);
                return pfc as IDataset;
            }
        }

        public void SetDataset(IDataset dataset)
        {
            DatasetName = dataset.Name;

            // Feature class is tested first because a feature class also implements ITable.
            // Checking ITable first would store the table code for every feature class.
            if (dataset is IFeatureClass)
            {
                DatasetType = (int) esriDatasetType.esriDTFeatureClass;
            }
            else if (dataset is ITable)
            {
                DatasetType = (int) esriDatasetType.esriDTTable;
            }
            else
            {
                throw new Exception("Unsupported dataset type");
            }

            IWorkspace ws = dataset.Workspace;

            WorkspaceFactoryGuid = ws.WorkspaceFactory.GetClassID().Value.ToString();
            WorkspacePath = ws.PathName;
        }
    }
}
