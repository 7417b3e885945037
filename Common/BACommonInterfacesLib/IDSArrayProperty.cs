namespace BACommonInterfacesLib
{
    /// <summary>
    /// A named list of complex properties of a task (e.g. the thresholds of a report).
    /// </summary>
    public interface IDSArrayProperty
    {
        string Name { get; }
        int Count { get; }
        IDSComplexProperty GetProperty(int index);
        /// <summary>The element of that name, or null.</summary>
        IDSComplexProperty GetPropertyByName(string name);
    }

    public interface IDSArrayProperties
    {
        int Count { get; }
        IDSArrayProperty GetPropertyByName(string name);
    }
}
