namespace BACommonTypes
{
    /// <summary>
    /// An entry of a list or combo box: the text shown and the value it stands for.
    /// </summary>
    public class ListItem<T>
    {
        public ListItem(string name, T value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public T Value { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
