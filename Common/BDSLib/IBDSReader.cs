namespace BDSLib
{
    /// <summary>
    /// A BDS (business data summarization) layer: a feature class of areas whose attributes
    /// are summarized by the product. Its description, the file "&lt;feature class path&gt;.bds"
    /// beside the feature class, names the main table (the areas) and the additional tables
    /// joined to it, the calculated fields, the data set it was made from and the
    /// summarizations (variables) it offers.
    /// </summary>
    public interface IBDSReader
    {
        IBDSTable MainLayer { get; }
        IBDSTables AdditionalTables { get; }
        IBDSFields CalculatedFields { get; }
        IBDSSummarizations Summarizations { get; }
        string AliasName { get; set; }
        /// <summary>The data set layer (its ID) the BDS layer's geography comes from; empty for the user's own areas.</summary>
        string StandardLayerDatasetID { get; set; }
        /// <summary>Starts an empty description (no tables, no fields, no summarizations).</summary>
        void Create();
        /// <summary>Reads a description file.</summary>
        void Load(string fileName);
        /// <summary>Writes the description to the file.</summary>
        void Save(string fileName);
    }

    /// <summary>
    /// Adds the names of the detailed and generalized variants of the layer's geometry.
    /// </summary>
    public interface IBDSReader2 : IBDSReader
    {
        string DetailedBDSName { get; set; }
        string GeneralizedBDSName { get; set; }
    }

    /// <summary>
    /// Adds the data set the layer was made from.
    /// </summary>
    public interface IBDSReader3 : IBDSReader2
    {
        string DSDatasetID { get; set; }
    }

    /// <summary>
    /// Adds the language of the scripts of the layer's calculated fields and summarizations.
    /// </summary>
    public interface IBDSReader4 : IBDSReader3
    {
        BACommonInterfacesLib.esriBAScriptLanguage ScriptLanguage { get; set; }
    }
}
