namespace BACommonInterfacesLib
{
    /// <summary>
    /// Name/value pairs of a task.
    /// </summary>
    public interface IDSSimpleProperties
    {
        int Count { get; }
        string get_PropertyName(int index);
        string get_PropertyValue(int index);
        /// <summary>The value of the property, or null when the task has no such property.</summary>
        string GetValueByName(string name);
    }
}
