namespace BACommonInterfacesLib
{
    /// <summary>
    /// A task of a data set: named settings (simple, complex and array properties) that tell a
    /// product feature which layers and fields of the data set to use.
    /// </summary>
    public interface IDSTask
    {
        string ID { get; }
        string Caption { get; }
        IDSSimpleProperties SimpleProperties { get; }
        IDSComplexProperties ComplexProperties { get; }
        IDSArrayProperties ArrayProperties { get; }
        IDSTasks SubTasks { get; }
    }

    /// <summary>
    /// Tasks looked up by their ID or type; null when there is none.
    /// </summary>
    public interface IDSTasks
    {
        int Count { get; }
        IDSTask FindTaskByID(string id);
        IDSTask FindTaskByType(string type);
        /// <summary>The task at that position (0 .. Count - 1).</summary>
        IDSTask get_Task(int index);
    }
}
