namespace BDSLib
{
    /// <summary>
    /// The geography hierarchy of a data set's BDS layers: the base types (populations) its
    /// variables can be based on.
    /// </summary>
    public interface IBDSHierarchy
    {
        int BaseTypeCount { get; }
        IBDSBaseType get_BaseType(int index);
    }

    /// <summary>
    /// A base type: its name (as summarizations name it) and its alias.
    /// </summary>
    public interface IBDSBaseType
    {
        string Name { get; }
        string Alias { get; }
    }

    public interface IBDSBaseType3 : IBDSBaseType
    {
        /// <summary>A base type kept for older data; pickers list it only when asked to.</summary>
        bool IsLegacy { get; }
    }
}
