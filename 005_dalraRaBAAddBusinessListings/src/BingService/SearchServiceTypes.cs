// The web search service's message types (SOAP, document/literal, XmlSerializer): the part of the
// service's generated proxy that Reference.cs and BingSearchService.cs use but don't hold.
namespace dalraRa.BAAddBusinessListings.BingService {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    public partial class SearchCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SearchCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public SearchResponse Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((SearchResponse)(this.results[0]));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/common")]
    public partial class Credentials {
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ApplicationId { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Token { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/common")]
    public partial class ExecutionOptions {
        public bool SuppressFaults { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/common")]
    public partial class UserProfile {
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ShapeBase MapView { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Rectangle))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/common")]
    public partial class ShapeBase {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/common")]
    public partial class Rectangle : ShapeBase {
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public Location Northeast { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public Location Southwest { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GeocodeLocation))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/common")]
    public partial class Location {
        public double Altitude { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AltitudeSpecified { get; set; }
        public double Latitude { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LatitudeSpecified { get; set; }
        public double Longitude { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LongitudeSpecified { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/common")]
    public partial class GeocodeLocation : Location {
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string CalculationMethod { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/common")]
    public partial class Address {
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string AddressLine { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string AdminDistrict { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string CountryRegion { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string District { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string FormattedAddress { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Locality { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string PostalCode { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string PostalTown { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/common")]
    public partial class GeocodeResult {
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public Address Address { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public Rectangle BestView { get; set; }
        public Confidence Confidence { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DisplayName { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string EntityType { get; set; }
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/common")]
        public GeocodeLocation[] Locations { get; set; }
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute("string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/Arrays")]
        public string[] MatchCodes { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SearchResponse))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/common")]
    public partial class ResponseBase {
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string BrandLogoUri { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Copyright { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/search")]
    public partial class SearchOptions {
        public int Count { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CountSpecified { get; set; }
        public ListingType ListingType { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ListingTypeSpecified { get; set; }
        public int StartingIndex { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StartingIndexSpecified { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/search")]
    public partial class StructuredSearchQuery {
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Keyword { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Location { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/search")]
    public partial class FilterValue {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/search")]
    public partial class SearchResponse : ResponseBase {
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/search")]
        public SearchResultSet[] ResultSets { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/search")]
    public partial class SearchResultSet {
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/search")]
        public SearchRegion[] AlternateSearchRegions { get; set; }
        public int EstimatedMatches { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public Parse Parse { get; set; }
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/search")]
        public SearchResultBase[] Results { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SearchRegion SearchRegion { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/search")]
    public partial class Parse {
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public Address Address { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Keyword { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string LocationSeparator { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/search")]
    public partial class SearchRegion {
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public GeocodeResult GeocodeLocation { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/search")]
    public partial class LocationData {
        public Confidence Confidence { get; set; }
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/search")]
        public GeocodeLocation[] Locations { get; set; }
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute("string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/Arrays")]
        public string[] MatchCodes { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BusinessSearchResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PersonSearchResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CommunityContentSearchResult))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/search")]
    public partial class SearchResultBase {
        public double Distance { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Id { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public LocationData LocationData { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Name { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/search")]
    public partial class PersonSearchResult : SearchResultBase {
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public Address Address { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string PhoneNumber { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/search")]
    public partial class CommunityContentSearchResult : SearchResultBase {
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute("KeyValueOf", Namespace="http://schemas.microsoft.com/2003/10/Serialization/Arrays")]
        public ArrayOfKeyValueOfstringanyTypeKeyValueOfstringanyType[] AdditionalProperties { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Description { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/search")]
    public partial class BusinessSearchResult : SearchResultBase {
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public Address Address { get; set; }
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute("KeyValueOf", Namespace="http://schemas.microsoft.com/2003/10/Serialization/Arrays")]
        public ArrayOfKeyValueOfstringanyTypeKeyValueOfstringanyType[] AdditionalProperties { get; set; }
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/search")]
        public Category[] Categories { get; set; }
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute("KeyValueOf", Namespace="http://schemas.microsoft.com/2003/10/Serialization/Arrays")]
        public ArrayOfKeyValueOfintCategorySpecificPropertySetn6Q9q_P9sKeyValueOfintCategorySpecificPropertySetn6Q9q_P9s[] CategorySpecificProperties { get; set; }
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/search")]
        public Neighborhood[] Neighborhoods { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string PhoneNumber { get; set; }
        public int RatingCount { get; set; }
        public int ReviewCount { get; set; }
        public double UserRating { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Website { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/search")]
    public partial class Category {
        public int Id { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Name { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/search")]
    public partial class Neighborhood {
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string City { get; set; }
        public int Id { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Name { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/2003/10/Serialization/Arrays")]
    public partial class ArrayOfKeyValueOfstringanyTypeKeyValueOfstringanyType {
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Key { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public object Value { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/2003/10/Serialization/Arrays")]
    public partial class ArrayOfKeyValueOfintCategorySpecificPropertySetn6Q9q_P9sKeyValueOfintCategorySpecificPropertySetn6Q9q_P9s {
        public int Key { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Value { get; set; }
    }
    
}
