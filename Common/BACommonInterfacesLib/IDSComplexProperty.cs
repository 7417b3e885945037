namespace BACommonInterfacesLib
{
    /// <summary>
    /// A named group of simple properties of a task (e.g. one layer's fields).
    /// </summary>
    public interface IDSComplexProperty
    {
        string Name { get; }
        IDSSimpleProperties SimpleProperties { get; }
        /// <summary>The complex properties it groups (e.g. predefined sets of values).</summary>
        IDSComplexProperties ComplexProperties { get; }
    }

    public interface IDSComplexProperties
    {
        int Count { get; }
        IDSComplexProperty GetProperty(int index);
        /// <summary>The property of that name, or null.</summary>
        IDSComplexProperty GetPropertyByName(string name);
    }
}
