namespace BDSLib
{
    /// <summary>
    /// A field of a BDS table, or a calculated field (its value computed by a script).
    /// </summary>
    public interface IBDSField
    {
        string Name { get; set; }
        string Alias { get; set; }
        string Category { get; set; }
        string Script { get; set; }
    }

    /// <summary>
    /// Adds the fields the script uses (comma-separated) and a long description.
    /// </summary>
    public interface IBDSField3 : IBDSField
    {
        string UsedFields { get; set; }
        string LongDescription { get; set; }
    }

    /// <summary>
    /// Adds the search tags (comma-separated).
    /// </summary>
    public interface IBDSField4 : IBDSField3
    {
        string SearchTags { get; set; }
    }

    /// <summary>
    /// Adds the script's language.
    /// </summary>
    public interface IBDSField5 : IBDSField4
    {
        BACommonInterfacesLib.esriBAScriptLanguage ScriptLanguage { get; set; }
    }

    /// <summary>
    /// A field of a BDS description with all its properties.
    /// </summary>
    public interface BDSField : IBDSField5
    {
    }

    /// <summary>
    /// The fields of a BDS table, by position.
    /// </summary>
    public interface IBDSFields
    {
        int Count { get; }
        BDSField GetField(int index);
        /// <summary>Adds an empty field at the end and returns its position.</summary>
        int AppendField();
        /// <summary>Position of the field of that name (ignoring case), or -1.</summary>
        int FindField(string name);
    }
}
