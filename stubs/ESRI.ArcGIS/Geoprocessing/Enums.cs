// Stand-in for the host GIS application's API (Geoprocessing): the enumerations that the callers use.
namespace ESRI.ArcGIS.Geoprocessing
{
    public enum esriGPParameterDirection
    {
        esriGPParameterDirectionInput = 0,
        esriGPParameterDirectionOutput = 1
    }

    public enum esriGPParameterType
    {
        esriGPParameterTypeRequired = 0,
        esriGPParameterTypeOptional = 1,
        esriGPParameterTypeDerived = 2
    }
}
