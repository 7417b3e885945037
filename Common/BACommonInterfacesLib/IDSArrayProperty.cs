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
    }

    public interface IDSArrayProperties
    {
        int Count { get; }
        IDSArrayProperty GetPropertyByName(string name);
    }
}
