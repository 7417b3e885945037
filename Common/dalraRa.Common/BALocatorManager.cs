using BACommonInterfacesLib;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Location;

namespace dalraRa.Common
{
    /// <summary>
    /// Locators through the host's locator manager. A data set's locator is named by the
    /// "Locator" property of its "Geocoding" task.
    /// </summary>
    public class BALocatorManager : IBALocatorManager
    {
        public ILocator GetLocatorFromString(string name)
        {
            return string.IsNullOrEmpty(name) ? null : new LocatorManager().GetLocator(name);
        }

        public ILocator GetLocatorByDataset(string datasetID)
        {
            IDSDataset dataset = DatasetUtilities.GetDataset(datasetID);
            IDSTask task = dataset == null ? null : dataset.Tasks.FindTaskByID("Geocoding");
            return task == null ? null : GetLocatorFromString(task.SimpleProperties.GetValueByName("Locator"));
        }

        public ILocator GetDefaultLocator()
        {
            return LocatorUtilities.GetDefaultLocator();
        }
    }
}
