namespace dalraRa.Common
{
    /// <summary>
    /// An action a manage page offers for the chosen items: its label, the action, whether it
    /// works on several items at once, and whether it finishes the wizard (no page follows).
    /// </summary>
    public class ManageActionClass
    {
        public ManageActionClass(string text, DatasetActions action)
            : this(text, action, false, false)
        {
        }

        public ManageActionClass(string text, DatasetActions action, bool allowsMultipleItems, bool finishesWizard)
        {
            Text = text;
            Action = action;
            AllowsMultipleItems = allowsMultipleItems;
            FinishesWizard = finishesWizard;
        }

        public string Text { get; private set; }
        public DatasetActions Action { get; private set; }
        public bool AllowsMultipleItems { get; private set; }
        public bool FinishesWizard { get; private set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
