namespace dalraRa.Common
{
    /// <summary>
    /// An entry of a list or combo box: the text shown and the number it stands for.
    /// </summary>
    public class ListItem
    {
        public ListItem(string name, int value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public int Value { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
