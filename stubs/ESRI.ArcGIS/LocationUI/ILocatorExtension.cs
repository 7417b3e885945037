// Stand-in for the host GIS application's API (LocationUI): the application's list of address locators offered for
// finding places, kept per tag ("Address"). The application holds it as one of its extensions.
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.LocationUI
{
    public interface ILocatorExtension
    {
        int get_LocatorCount(string tag);
        ILocator get_Locator(string tag, int index);
        void AddLocator(ILocator locator);
    }

    /// <summary>Locators added by name; AddLocator files a locator under the tag "Address".</summary>
    public class LocatorExtension : ILocatorExtension, IExtension
    {
        public const string AddressTag = "Address";

        public string Name
        {
            get { return "Locator Extension"; }
        }

        public void Startup(ref object initializationData)
        {
        }

        public void Shutdown()
        {
        }

        private readonly Dictionary<string, List<ILocator>> m_locators = new Dictionary<string, List<ILocator>>();

        public int get_LocatorCount(string tag)
        {
            List<ILocator> list;
            return m_locators.TryGetValue(tag, out list) ? list.Count : 0;
        }

        public ILocator get_Locator(string tag, int index)
        {
            return m_locators[tag][index];
        }

        public void AddLocator(ILocator locator)
        {
            List<ILocator> list;
            if (!m_locators.TryGetValue(AddressTag, out list))
                m_locators[AddressTag] = list = new List<ILocator>();
            list.Add(locator);
        }
    }
}
