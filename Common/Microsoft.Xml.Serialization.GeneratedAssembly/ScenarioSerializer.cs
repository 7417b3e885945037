using System.Xml.Serialization;
using dalraRa.Common;

namespace Microsoft.Xml.Serialization.GeneratedAssembly
{
    /// <summary>
    /// Reads and writes scenario files (XML of dalraRa.Common.Scenario).
    /// </summary>
    public sealed class ScenarioSerializer : XmlSerializer
    {
        public ScenarioSerializer() : base(typeof(Scenario))
        {
        }
    }
}
