namespace dalraRa.Common
{
    /// <summary>
    /// The data licence checker. Data licences are issued with purchased data, and this
    /// installation holds none: no layer is licensed.
    /// </summary>
    public class LicenseCheckerClass : ILicenseChecker
    {
        public bool IsLayerLicensed(string datasetID, string layerID)
        {
            return false;
        }
    }
}
