using System.Xml.Serialization;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.Common
{
    /// <summary>
    /// A component run from a favourites shortcut: the shortcut's ID, subtype and category,
    /// and the session properties it ran with.
    /// </summary>
    public class ScenarioShortcutComponent : ScenarioAction
    {
        public string Id { get; set; }
        public int SubType { get; set; }
        public string Category { get; set; }

        [XmlIgnore]
        public IPropertySet Parameters { get; set; }
    }
}
