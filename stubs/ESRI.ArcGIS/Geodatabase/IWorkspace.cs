// Stand-in for the host GIS API: workspaces and their factories.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IWorkspace
    {
        string PathName { get; }
        esriWorkspaceType Type { get; }
        IWorkspaceFactory WorkspaceFactory { get; }
        IPropertySet ConnectionProperties { get; }
        IEnumDataset get_Datasets(esriDatasetType datasetType);
        IEnumDatasetName get_DatasetNames(esriDatasetType datasetType);
        bool IsDirectory();
        bool Exists();
    }

    public interface IWorkspace2 : IWorkspace
    {
        bool get_NameExists(esriDatasetType type, string name);
    }

    public interface IFeatureWorkspace
    {
        ITable OpenTable(string name);
        IFeatureClass OpenFeatureClass(string name);
        ITable CreateTable(string name, IFields fields, UID clsid, UID extclsid, string configKeyword);
        IFeatureClass CreateFeatureClass(string name, IFields fields, UID clsid, UID extclsid, esriFeatureType featureType, string shapeFieldName, string configKeyword);
    }

    public interface IWorkspaceEdit
    {
        void StartEditing(bool withUndoRedo);
        void StopEditing(bool saveEdits);
        void StartEditOperation();
        void StopEditOperation();
        void AbortEditOperation();
        bool IsBeingEdited();
    }

    public interface IWorkspaceFactory
    {
        esriWorkspaceType WorkspaceType { get; }
        IWorkspaceName Create(string parentDirectory, string name, IPropertySet connectionProperties, int hWnd);
        IWorkspace OpenFromFile(string fileName, int hWnd);
        IWorkspace Open(IPropertySet connectionProperties, int hWnd);
        bool IsWorkspace(string fileName);
        UID GetClassID();
        string get_WorkspaceDescription(bool plural);
    }

}
