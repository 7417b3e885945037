namespace dalraRa.Common
{
    /// <summary>
    /// A variable a user can pick: a field's name and alias and, for a BDS summarization, the
    /// field of its percentage base (empty when none).
    /// </summary>
    public class Variable
    {
        public Variable()
        {
        }

        public Variable(BDSLib.IBDSSummarization summarization)
        {
            Name = summarization.Name;
            Alias = summarization.Alias;
            BDSLib.IBDSSummarizationDefaults defaults = summarization as BDSLib.IBDSSummarizationDefaults;
            Percentage = defaults == null ? null : defaults.DefaultPercentageSummName;
        }

        public string Name { get; set; }
        public string Alias { get; set; }
        public string Percentage { get; set; }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Alias) ? Name : Alias;
        }
    }
}
