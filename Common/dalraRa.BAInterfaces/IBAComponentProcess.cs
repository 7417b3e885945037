using ESRI.ArcGIS.esriSystem;

namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// A geoprocessing tool run for a component: the tool's name and parameters, and what to do
    /// with the result when it has run.
    /// </summary>
    public interface IBAComponentProcess
    {
        string ToolName { get; }
        IVariantArray Parameters { get; }
        void OnPostToolExecute(ESRI.ArcGIS.Geoprocessing.IGeoProcessorResult result);
    }

    /// <summary>
    /// A process that must run in the foreground even when background geoprocessing is on.
    /// </summary>
    public interface IBAComponentProcess2 : IBAComponentProcess
    {
        bool ForceForeground { get; }
    }
}
