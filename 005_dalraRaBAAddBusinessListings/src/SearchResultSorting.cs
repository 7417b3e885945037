namespace dalraRa.BAAddBusinessListings
{
    /// <summary>
    /// The order of search results: a field (null = unsorted) and its direction. A value type, so an
    /// unset sorting is simply "no field".
    /// </summary>
    public struct SearchResultSorting
    {
        public string FieldName { get; set; }

        public bool Descending { get; set; }
    }
}
