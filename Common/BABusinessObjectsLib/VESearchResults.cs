/*
 * Holds the businesses and places a web search returned, as plain objects that the code reading
 * the service's reply fills in. Each list is a VEList whose CreateItem makes a blank item that
 * counts only after Add, so a reader creates, fills and then adds each item. Every nested object
 * (address, location data, lists, property sets) is made in a field initializer and exposed
 * read-only, so it is never null and is filled in place. Only SearchRegion and BestView are set
 * whole, and they may be null.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace BABusinessObjectsLib
{
    /// <summary>A list that makes its own new items (CreateItem) and takes them back with Add.</summary>
    public class VEList<T> where T : new()
    {
        private readonly List<T> m_items = new List<T>();

        public int Count
        {
            get { return m_items.Count; }
        }

        public T this[int index]
        {
            get { return m_items[index]; }
        }

        /// <summary>
        /// Does not add the item. Count and the indexer see it only after Add, and an item that is
        /// never added is dropped.
        /// </summary>
        public T CreateItem()
        {
            return new T();
        }

        public void Add(T item)
        {
            // Duplicates, and null for a reference T, are accepted.
            m_items.Add(item);
        }
    }

    /// <summary>The businesses a web search found, in the order the service sent them.</summary>
    public interface IVESearchResults
    {
        int Count { get; }

        VESearchResult this[int index] { get; }
    }

    public class VESearchResults : VEList<VESearchResult>, IVESearchResults
    {
        /// <summary>
        /// Parse is never null; an unfilled one has a null Keyword and LocationSeparator and an
        /// empty address.
        /// </summary>
        private readonly VEParsedQuery m_parse = new VEParsedQuery();
        private readonly VEList<VEGeocodeResult> m_alternatePlaces = new VEList<VEGeocodeResult>();

        /// <summary>How the service read the query (keyword and place).</summary>
        public VEParsedQuery Parse
        {
            get { return m_parse; }
        }

        /// <summary>The place searched in; null when the service named none.</summary>
        public VEGeocodeResult SearchRegion { get; set; }

        /// <summary>The places the query may mean when the service could not tell which.</summary>
        public VEList<VEGeocodeResult> AlternatePlaces
        {
            get { return m_alternatePlaces; }
        }
    }

    public class VESearchResult
    {
        private readonly VEAddress m_address = new VEAddress();
        private readonly VELocationData m_locationData = new VELocationData();
        private readonly VEList<VECategory> m_categories = new VEList<VECategory>();
        private readonly VEList<VENeighborhood> m_neighborhoods = new VEList<VENeighborhood>();
        /// <summary>
        /// Each result gets its own two ArcObjects property sets for values that have no dedicated
        /// property, so entries set on one result leave the others untouched.
        /// </summary>
        private readonly IPropertySet m_additionalProperties = new PropertySetClass();
        private readonly IPropertySet m_categorySpecificProperties = new PropertySetClass();

        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string PhoneNumber { get; set; }
        public string Website { get; set; }
        public double Distance { get; set; }
        public int RatingCount { get; set; }
        public int ReviewCount { get; set; }
        public double UserRating { get; set; }

        public VEAddress Address
        {
            get { return m_address; }
        }

        public VELocationData LocationData
        {
            get { return m_locationData; }
        }

        public VEList<VECategory> Categories
        {
            get { return m_categories; }
        }

        public VEList<VENeighborhood> Neighborhoods
        {
            get { return m_neighborhoods; }
        }

        public IPropertySet AdditionalProperties
        {
            get { return m_additionalProperties; }
        }

        public IPropertySet CategorySpecificProperties
        {
            get { return m_categorySpecificProperties; }
        }
    }

    /// <summary>
    /// Every part is a plain string and stays null until set.
    /// </summary>
    public class VEAddress
    {
        public string AddressLine { get; set; }
        public string AdminDistrict { get; set; }
        public string CountryRegion { get; set; }
        public string District { get; set; }
        public string FormattedAddress { get; set; }
        public string Locality { get; set; }
        public string PostalCode { get; set; }
        public string PostalTown { get; set; }
    }

    /// <summary>Where a business or place lies: its points, how sure the service is, its view.</summary>
    public class VELocationData
    {
        /// <summary>
        /// Match codes are kept as strings in the order added and read back by position with
        /// get_Element.
        /// </summary>
        private readonly VEStringArray m_matchCodes = new VEStringArray();
        private readonly VEGeocodeLocations m_geocodeLocations = new VEGeocodeLocations();

        public string Confidence { get; set; }

        public VEStringArray MatchCodes
        {
            get { return m_matchCodes; }
        }

        public VEGeocodeLocations GeocodeLocations
        {
            get { return m_geocodeLocations; }
        }

        /// <summary>The extent to show the place in (WGS84); null when none was sent.</summary>
        public IEnvelope BestView { get; set; }
    }

    public class VEStringArray
    {
        private readonly List<string> m_items = new List<string>();

        public int Count
        {
            get { return m_items.Count; }
        }

        public void Add(string item)
        {
            m_items.Add(item);
        }

        /// <summary>
        /// Throws for an index outside 0 to Count - 1, like the indexer of VEList.
        /// </summary>
        public string get_Element(int index)
        {
            return m_items[index];
        }
    }

    /// <summary>
    /// Gives VELocationData a named list type; it behaves exactly like VEList.
    /// </summary>
    public class VEGeocodeLocations : VEList<VEGeocodeLocation>
    {
    }

    public class VEGeocodeLocation
    {
        public double Altitude { get; set; }
        public string CalculationMethod { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    /// <summary>A place the service found for the query's location.</summary>
    public class VEGeocodeResult
    {
        /// <summary>
        /// The address and location are created with the result, so a place with no such data still
        /// has empty objects to read.
        /// </summary>
        private readonly VEAddress m_address = new VEAddress();
        private readonly VELocationData m_locationData = new VELocationData();

        public VEAddress Address
        {
            get { return m_address; }
        }

        public VELocationData LocationData
        {
            get { return m_locationData; }
        }

        public string DisplayName { get; set; }
        public string EntityType { get; set; }
    }

    public class VECategory
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class VENeighborhood
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string City { get; set; }
    }

    public class VEParsedQuery
    {
        private readonly VEAddress m_address = new VEAddress();

        public VEAddress Address
        {
            get { return m_address; }
        }

        public string Keyword { get; set; }
        public string LocationSeparator { get; set; }
    }
}
