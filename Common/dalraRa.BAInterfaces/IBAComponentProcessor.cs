namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// Runs component processes through the geoprocessor.
    /// </summary>
    public interface IBAComponentProcessor
    {
        ESRI.ArcGIS.Geoprocessing.IGeoProcessorResult Execute(IBAComponentProcess pVal);
    }

    /// <summary>
    /// Raised when a tool run by the processor has finished.
    /// </summary>
    public interface IBAComponentProcessorEvents
    {
        event System.Action<ESRI.ArcGIS.Geoprocessing.IGeoProcessorResult> GPToolDialogClosed;
    }
}
