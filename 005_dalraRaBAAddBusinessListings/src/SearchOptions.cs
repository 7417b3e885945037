using dalraRa.GpFunctions;

namespace dalraRa.BAAddBusinessListings
{
    /// <summary>
    /// What the user asks of a business search besides the query: match the words exactly, look in
    /// company names only, return at most Limit businesses, and the order to show them in.
    /// </summary>
    public class SearchOptions
    {
        /// <summary>The largest number of businesses a search returns unless the user asks otherwise.</summary>
        public const int DefaultLimit = 1000;

        public bool ExactMatch { get; set; }

        public bool CompanyNameOnly { get; set; }

        public int Limit { get; set; }

        /// <summary>Where to look.</summary>
        public LocationFilter Locations { get; set; }

        /// <summary>The order the results are shown in first; no field = the dataset's default order.</summary>
        public SearchResultSorting InitialSorting { get; set; }

        /// <summary>The options of a search started from the toolbar box: any words, all fields, the whole country, the default limit.</summary>
        public static SearchOptions Default
        {
            get { return new SearchOptions { Limit = DefaultLimit, Locations = LocationFilter.WholeCountry }; }
        }
    }
}
