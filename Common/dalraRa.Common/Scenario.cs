using System.Collections.Generic;
using System.Xml.Serialization;

namespace dalraRa.Common
{
    /// <summary>
    /// A recorded sequence of user actions (map extents, commands, wizard steps, shortcut
    /// components) that the scenario player replays.
    /// </summary>
    [XmlRoot("Scenario")]
    public class Scenario
    {
        private List<ScenarioAction> m_actions = new List<ScenarioAction>();

        [XmlArrayItem(typeof(ScenarioExtent))]
        [XmlArrayItem(typeof(ScenarioCommand))]
        [XmlArrayItem(typeof(ScenarioTool))]
        [XmlArrayItem(typeof(ScenarioWizard))]
        [XmlArrayItem(typeof(ScenarioShortcutComponent))]
        public List<ScenarioAction> Actions
        {
            get { return m_actions; }
            set { m_actions = value; }
        }
    }
}
