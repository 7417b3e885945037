/*
 * An immutable bundle of a query, its search type and options, set through the constructor; the
 * this() call lets the struct assign its auto-properties.
 */
namespace dalraRa.BAAddBusinessListings
{
   internal struct SearchParams
    {
       public string Query { get; private set; }

       public SearchType SearchType { get; private set; }

       public SearchOptions Options { get; private set; }

       public SearchParams(string query, SearchType searchType, SearchOptions options)
           : this()
       {
           Query = query;
           SearchType = searchType;
           Options = options;
       }
    }
}
