using System.Xml.Serialization;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.Common
{
    /// <summary>
    /// A command clicked in a scenario: its GUID (or ProgID) and the session properties it ran
    /// with.
    /// </summary>
    public class ScenarioCommand : ScenarioAction
    {
        public string GuidString { get; set; }

        [XmlIgnore]
        public IPropertySet Parameters { get; set; }
    }

    /// <summary>
    /// A tool used in a scenario: the mouse button and the map point it was pressed at.
    /// </summary>
    public class ScenarioTool : ScenarioCommand
    {
        public int Button { get; set; }

        /// <summary>X and Y in map units.</summary>
        public double[] Point { get; set; }
    }
}
