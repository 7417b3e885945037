using ESRI.ArcGIS.Geodatabase;

namespace BACommonInterfacesLib
{
    /// <summary>
    /// The address locators of the product: by name, the locator of a data set, the default.
    /// Each answers null when there is no such locator.
    /// </summary>
    public interface IBALocatorManager
    {
        ILocator GetLocatorFromString(string name);
        ILocator GetLocatorByDataset(string datasetID);
        ILocator GetDefaultLocator();
    }
}
