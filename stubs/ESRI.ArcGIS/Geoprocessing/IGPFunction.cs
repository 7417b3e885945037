// Stand-in for the host GIS application's API (Geoprocessing): a geoprocessing function (a tool written in code):
// its parameters, their validation and its execution. The functions that the geoprocessor runs by name are
// listed in GPFunctionRegistry.
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPFunction
    {
        string Name { get; }
        string DisplayName { get; }
        /// <summary>A new array of the function's parameters (IGPParameter), values empty or default.</summary>
        IArray ParameterInfo { get; }
        IGPMessages Validate(IArray paramvalues, bool updateValues, IGPEnvironmentManager envMgr);
        void Execute(IArray paramvalues, ITrackCancel trackcancel, IGPEnvironmentManager envMgr, IGPMessages message);
    }

    /// <summary>The geoprocessing environment (settings that tools share); none is read here.</summary>
    public interface IGPEnvironmentManager
    {
    }

    public class GPEnvironmentManager : IGPEnvironmentManager
    {
    }

    public class GPEnvironmentManagerClass : GPEnvironmentManager
    {
    }
}
