// Stand-in for the host GIS API: the helpers of plug-in data sources (a workspace lists its datasets, a dataset gives
// its fields and name). The stand-in registers no plug-in data source; these are the interfaces such a source implements.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IPlugInWorkspaceHelper
    {
        IArray get_DatasetNames(esriDatasetType datasetType);
    }

    public interface IPlugInHelperContext
    {
        object Connection { get; }
    }

    public interface IPlugInDatasetHelper
    {
        IPlugInHelperContext HelperContext { get; }
        IFields get_Fields(int classIndex);
        string get_DatasetName(object connection, bool fullName);
    }
}
