namespace dalraRa.SharedControls
{
    /// <summary>A variable that a script may use: its name, alias and the fields it is made of.</summary>
    public class VariableListItem
    {
        public VariableListItem(string name, string alias, string[] usedFields)
        {
            Name = name;
            Alias = alias;
            UsedFields = usedFields ?? new string[0];
        }

        public string Name { get; private set; }
        public string Alias { get; private set; }
        public string[] UsedFields { get; private set; }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Alias) ? Name : Alias + " (" + Name + ")";
        }
    }
}
