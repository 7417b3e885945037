namespace dalraRa.Common
{
    /// <summary>
    /// The map extent at a point of the scenario (see Scenarios.CurrentExtent).
    /// </summary>
    public class ScenarioExtent : ScenarioAction
    {
        /// <summary>XMin, YMin, XMax, YMax.</summary>
        public double[] Value { get; set; }
    }
}
