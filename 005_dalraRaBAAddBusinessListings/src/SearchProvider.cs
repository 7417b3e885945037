namespace dalraRa.BAAddBusinessListings
{
    /// <summary>
    /// A search of business listings: the standard (installed) data, the web search, the online data,
    /// or a custom business-listings dataset of the repository, named by CustomDataName.
    /// </summary>
    public struct SearchProvider
    {
        public SearchProvider(SearchType type)
            : this()
        {
            Type = type;
        }

        /// <summary>A search in the custom business-listings dataset of that name.</summary>
        public SearchProvider(string customDataName)
            : this()
        {
            Type = SearchType.Custom;
            CustomDataName = customDataName;
        }

        public SearchType Type { get; private set; }

        public string CustomDataName { get; private set; }

        public override bool Equals(object obj)
        {
            if (!(obj is SearchProvider))
                return false;
            var other = (SearchProvider)obj;
            return other.Type == Type && other.CustomDataName == CustomDataName;
        }

        public static bool operator ==(SearchProvider a, SearchProvider b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(SearchProvider a, SearchProvider b)
        {
            return !a.Equals(b);
        }

        public override int GetHashCode()
        {
            return Type.GetHashCode() ^ (CustomDataName ?? "").GetHashCode();
        }

        /// <summary>"StandardLocal", "Online", ... or "Custom:&lt;name&gt;" (as kept in the settings).</summary>
        public override string ToString()
        {
            return Type == SearchType.Custom ? "Custom:" + CustomDataName : Type.ToString();
        }

        /// <summary>The provider written by ToString, or null.</summary>
        public static SearchProvider? Parse(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            if (text.StartsWith("Custom:"))
                return new SearchProvider(text.Substring("Custom:".Length));
            SearchType type;
            return System.Enum.TryParse(text, out type) ? new SearchProvider(type) : (SearchProvider?)null;
        }
    }
}
