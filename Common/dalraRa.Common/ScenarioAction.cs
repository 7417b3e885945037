namespace dalraRa.Common
{
    /// <summary>
    /// One recorded step of a scenario.
    /// </summary>
    public abstract class ScenarioAction
    {
    }
}
