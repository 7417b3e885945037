namespace BDSLib
{
    /// <summary>Sets of other aliases of a BDS layer's fields and summarizations (e.g. shorter names).</summary>
    public interface IAlternativeAliases
    {
        void AddAlternativeAliasSet(string alias, string fieldsFile, string summarizationsFile);
    }
}
