namespace dalraRa.Common
{
    /// <summary>
    /// Checks the data licence of a data set's layer.
    /// </summary>
    public interface ILicenseChecker
    {
        bool IsLayerLicensed(string datasetID, string layerID);
    }
}
