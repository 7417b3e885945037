// Stand-in for the host GIS application's API (esriSystem): the enumerations that the callers use.
namespace ESRI.ArcGIS.esriSystem
{
    public enum esriUnits
    {
        esriUnknownUnits = 0,
        esriInches = 1,
        esriPoints = 2,
        esriFeet = 3,
        esriYards = 4,
        esriMiles = 5,
        esriNauticalMiles = 6,
        esriMillimeters = 7,
        esriCentimeters = 8,
        esriMeters = 9,
        esriKilometers = 10,
        esriDecimalDegrees = 11,
        esriDecimeters = 12
    }

    /// <summary>
    /// This stub lacks the library's timed-out, cancelling, cancelled, deleting and deleted states.
    /// </summary>
    public enum esriJobStatus
    {
        esriJobNew = 0,
        esriJobSubmitted = 1,
        esriJobWaiting = 2,
        esriJobExecuting = 3,
        esriJobSucceeded = 4,
        esriJobFailed = 5
    }

    public enum esriExtensionState
    {
        esriESEnabled = 1,
        esriESDisabled = 2,
        esriESUnavailable = 4
    }
}
