namespace dalraRa.Common
{
    /// <summary>
    /// A calculated variable of a statistical data collection: a script over the other variables.
    /// </summary>
    public class ScriptField : FieldMeta
    {
        public string Script { get; set; }
        public string ScriptLanguage { get; set; }
    }
}
