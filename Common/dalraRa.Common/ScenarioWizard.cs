namespace dalraRa.Common
{
    /// <summary>
    /// A wizard step of a scenario: the page the user went on to (null: the next page).
    /// </summary>
    public class ScenarioWizard : ScenarioAction
    {
        public string TargetPage { get; set; }
    }
}
