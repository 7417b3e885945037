using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Web.Services;
using System.Web.Services.Protocols;
using dalraRa.Common;
using BACommonInterfacesLib;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using dalraRa.BAOClient;
using dalraRa.BAAddBusinessListings.res;
using System.Net;

namespace dalraRa.BAAddBusinessListings.BingService
{
    class BingSearchService
    {
        /// <summary>The global property that holds the service's address, when it isn't the usual one.</summary>
        public const string ServiceUrlPropertyName = "BingSearchServiceUrl";

        #region Public Functions
        public BABusinessObjectsLib.VESearchResults Search(BingSearchQuery q, ITrackCancel trackCancel)
        {
            SearchService client = new BAAddBusinessListings.BingService.SearchService();
            // The service's address may be set (e.g. to a replacement on this machine).
            if (BARegistryUtilities.GetGlobalProperty(ServiceUrlPropertyName) is string url && url.Length > 0)
                client.Url = url;

            SearchRequest request = new SearchRequest();

            IDSDataset DSDataset = DatasetUtilities.CurrentDataset;
            IDSTasks DSTasks = DSDataset == null ? null : DSDataset.Tasks;

            if (DSTasks != null)
            {
                try
                {
                    IDSTask DSTask = DSTasks.FindTaskByID("BABingSearchService");

                    if (DSTasks != null)
                    {
                        request.Culture = DSTask.SimpleProperties.GetValueByName("Culture");
                    }
                }
                catch
                {
                }
            }

            request.Credentials = new BAAddBusinessListings.BingService.Credentials();
            request.Credentials.ApplicationId = q.Token;

            //check for need in proxy
            //
            string proxy, proxylogin, proxypasswd;
            BaoAccount.LoadProxySettings(out proxy, out proxylogin, out proxypasswd);
            if (!string.IsNullOrEmpty(proxy))
            {
                IWebProxy wproxy = new WebProxy(proxy);
                if (!(string.IsNullOrEmpty(proxylogin) && string.IsNullOrEmpty(proxypasswd)))
                {
                    wproxy.Credentials = new NetworkCredential(proxylogin, proxypasswd);
                }

                client.Proxy = wproxy;
            }

            if (String.IsNullOrEmpty(q.Keyword) && String.IsNullOrEmpty(q.Location))
            {
                request.Query = q.Query;
                request.StructuredQuery = null;
            }
            else
            {
                StructuredSearchQuery structuredQuery = new StructuredSearchQuery();
                structuredQuery.Keyword = q.Keyword;
                structuredQuery.Location = q.Location;

                request.StructuredQuery = structuredQuery;
                request.Query = "";
            }
            request.SearchOptions = new BAAddBusinessListings.BingService.SearchOptions();
            request.SearchOptions.CountSpecified = true;
            request.SearchOptions.ListingType = ListingType.Business;
            request.SearchOptions.ListingTypeSpecified = true;
            if (q.Boundary != null && IsBoundaryGood(q.Boundary))
            {
                Rectangle mapView = new Rectangle();
                Location mcNortheast = new Location();
                mcNortheast.Latitude = q.Boundary.YMax;
                mcNortheast.LatitudeSpecified = true;
                mcNortheast.Longitude = q.Boundary.XMax;
                mcNortheast.LongitudeSpecified = true;
                mapView.Northeast = mcNortheast;
                Location mcSouthwest = new Location();
                mcSouthwest.Latitude = q.Boundary.YMin;
                mcSouthwest.LatitudeSpecified = true;
                mcSouthwest.Longitude = q.Boundary.XMin;
                mcSouthwest.LongitudeSpecified = true;
                mapView.Southwest = mcSouthwest;
                request.UserProfile = new UserProfile();
                request.UserProfile.MapView = mapView;
            }

            BABusinessObjectsLib.VESearchResults result = new BABusinessObjectsLib.VESearchResults();

            int curIndex = 0;
            int estimatedMatches = -1;
            int bboPageSize = 25;
            request.SearchOptions.Count = bboPageSize;
            string dummyErrInfo = "";

            while (true)
            {
                if (bboPageSize == 0)
                {
                    if (result.Count == 0)
                    {
                        throw new BAException(String.Format(localization.IDS_BINGERRORINFOPREFIX, dummyErrInfo));
                    }
                    else
                    {
                        break;
                    }
                }

                request.SearchOptions.StartingIndex = curIndex;
                curIndex += bboPageSize;
                request.SearchOptions.StartingIndexSpecified = true;

                SearchResponse response = null;

                // retry quering bing
                //
                for (int querycount = 0; querycount < 5; querycount++)
                {
                    try
                    {
                        response = client.Search(request);
                    }
                    catch (Exception ex)
                    {
                        if (querycount < 4)
                        {
                            continue;
                        }
                        else if (bboPageSize >= 1)
                        {
                            curIndex -= bboPageSize;
                            bboPageSize = bboPageSize / 2;
                            request.SearchOptions.Count = bboPageSize;
                            dummyErrInfo = ex.Message;
                            goto restart;
                        }
                    }
                    break;
                }

                if (response.ResultSets.Length == 0)
                {
                    break;
                }

                SearchResultSet resultSet = null;
                for (int s = 0; s < response.ResultSets.Length; s++)
                {
                    SearchResultSet tmpSet = response.ResultSets[s];
                    if (tmpSet.AlternateSearchRegions.Length > 0 ||
                        tmpSet.Results.Length > 0 ||
                        (tmpSet.SearchRegion != null && tmpSet.SearchRegion.GeocodeLocation != null))
                    {
                        resultSet = tmpSet;
                        break;
                    }
                }

                if (resultSet == null)
                {
                    break;
                }

                if (estimatedMatches < 0)
                {
                    estimatedMatches = resultSet.EstimatedMatches;
                    ProgressorUtilities.SetRange(trackCancel, 0, (estimatedMatches / 25) + 1);
                    ProgressorUtilities.SetPosition(trackCancel, 0);
                    ProgressorUtilities.SetMessage(trackCancel, localization.IDS_PROGRESS_DIALOG_TITLE_SEARCHING);
                }

                if (resultSet.Parse != null)
                {
                    BABusinessObjectsLib.VEParsedQuery parsedQuery = result.Parse;
                    Parse parse = resultSet.Parse;
                    if (parse.Address != null)
                    {
                        this.SetAddress(parsedQuery.Address, parse.Address);
                    }
                    parsedQuery.Keyword = parse.Keyword;
                    parsedQuery.LocationSeparator = parse.LocationSeparator;
                }

                if (resultSet.SearchRegion != null && resultSet.SearchRegion.GeocodeLocation != null && result.SearchRegion == null)
                {
                    GeocodeResult tmpGeocodeResult = resultSet.SearchRegion.GeocodeLocation;
                    BABusinessObjectsLib.VEGeocodeResult searchRegion = new BABusinessObjectsLib.VEGeocodeResult();
                    this.PopulateSearchRegion(searchRegion, tmpGeocodeResult);
                    result.SearchRegion = searchRegion;
                }

                if (resultSet.Results.Length > 0)
                {
                    for (int i = 0; i < resultSet.Results.Length; i++)
                    {
                        BABusinessObjectsLib.VESearchResult curResult = result.CreateItem();
                        this.PopulateSearchResult(curResult, resultSet.Results[i]);
                        if (!SearchResultExists(result, curResult))
                            result.Add(curResult);
                    }
                }
                else if (resultSet.AlternateSearchRegions.Length > 0)
                {
                    foreach (SearchRegion currentRegion in resultSet.AlternateSearchRegions)
                    {
                        BABusinessObjectsLib.VEGeocodeResult geocodeResult = result.AlternatePlaces.CreateItem();
                        this.PopulateSearchRegion(geocodeResult, currentRegion.GeocodeLocation);
                        result.AlternatePlaces.Add(geocodeResult);
                    }
                }

                ProgressorUtilities.DoStep(trackCancel);
                ProgressorUtilities.CheckCancel(trackCancel);

                if (result.Count >= estimatedMatches)
                {
                    break;
                }

            restart:
                continue;
            }

            return result;
        }
        #endregion
        #region Private functions

        private bool SearchResultExists(BABusinessObjectsLib.VESearchResults searchResults, BABusinessObjectsLib.VESearchResult searchResult)
        {
            for (int b = 0; b < searchResults.Count; b++)
            {
                BABusinessObjectsLib.VESearchResult curResults = searchResults[b];
                if ((curResults.Name == searchResult.Name) &&
                    AddressIsEqual(curResults.Address, searchResult.Address) &&
                    (curResults.PhoneNumber == searchResult.PhoneNumber) &&
                    (curResults.Website == searchResult.Website) &&
                    (curResults.Id == searchResult.Id) &&
                    (curResults.Description == searchResult.Description) &&
                    GeocodeLocationsIsEqual(curResults.LocationData.GeocodeLocations, searchResult.LocationData.GeocodeLocations))
                {
                    return true;
                }
            }
            return false;
        }

        private bool AddressIsEqual(BABusinessObjectsLib.VEAddress addr1, BABusinessObjectsLib.VEAddress addr2)
        {
            if ((addr1.AddressLine == addr2.AddressLine) &&
                (addr1.AdminDistrict == addr2.AdminDistrict) &&
                (addr1.CountryRegion == addr2.CountryRegion) &&
                (addr1.District == addr2.District) &&
                (addr1.FormattedAddress == addr2.FormattedAddress) &&
                (addr1.Locality == addr2.Locality) &&
                (addr1.PostalCode == addr2.PostalCode) &&
                (addr1.PostalTown == addr2.PostalTown))
            {
                return true;
            }
            return false;
        }

        private bool GeocodeLocationsIsEqual(BABusinessObjectsLib.VEGeocodeLocations locs1, BABusinessObjectsLib.VEGeocodeLocations locs2)
        {
            if (locs1.Count != locs2.Count)
            {
                return false;
            }
            for (int c = 0; c < locs1.Count; c++)
            {
                BABusinessObjectsLib.VEGeocodeLocation locc1 = locs1[c];
                BABusinessObjectsLib.VEGeocodeLocation locc2 = locs2[c];
                if (!((locc1.CalculationMethod == locc2.CalculationMethod) &&
                    (locc1.Altitude == locc2.Altitude)
                    && (locc1.Latitude == locc2.Latitude)
                    && (locc1.Longitude == locc2.Longitude)))
                {
                    return false;
                }
            }
            return true;
        }

        private void PopulateSearchRegion(BABusinessObjectsLib.VEGeocodeResult geocodeResult, GeocodeResult veGeocodeResult)
        {
            if (veGeocodeResult.BestView != null)
            {
                this.SetBestView(geocodeResult.LocationData, veGeocodeResult.BestView);
            }
            this.SetAddress(geocodeResult.Address, veGeocodeResult.Address);
            geocodeResult.DisplayName = veGeocodeResult.DisplayName;
            geocodeResult.EntityType = veGeocodeResult.EntityType;
            this.SetGeocodeResult(geocodeResult.LocationData, veGeocodeResult);
        }

        private bool IsBoundaryGood(ESRI.ArcGIS.Geometry.IEnvelope env)
        {
            if (env.YMax <= 90 && env.YMax >= -90 &&
                env.YMin <= 90 && env.YMin >= -90 && 
                env.XMax <= 180 && env.XMax >= -180 &&
                env.XMin <= 180 && env.XMin >= -180 &&
                env.XMax >= env.XMin && env.YMax >= env.YMin)
            {
                return true;
            }

            return false;
        }

        private void PopulateSearchResults(BABusinessObjectsLib.VESearchResult curResult, GeocodeResult geocodeResult)
        {
            if (geocodeResult.BestView != null)
            {
                this.SetBestView(curResult.LocationData, geocodeResult.BestView);
            }
            this.SetAddress(curResult.Address, geocodeResult.Address);
            this.SetGeocodeResult(curResult.LocationData, geocodeResult);
            curResult.Name = geocodeResult.DisplayName;
            curResult.Description = geocodeResult.EntityType;
            curResult.PhoneNumber = "";
            curResult.RatingCount = 0;
            curResult.ReviewCount = 0;
            curResult.UserRating = 0;
            curResult.Website = "";
            curResult.Distance = 0;
            curResult.Id = "";
        }

        private void SetBestView(BABusinessObjectsLib.VELocationData locationData, Rectangle rectangle)
        {
            IEnvelope bestView = new EnvelopeClass();
            bestView.PutCoords(rectangle.Southwest.Longitude, rectangle.Southwest.Latitude, rectangle.Northeast.Longitude, rectangle.Northeast.Latitude);
            bestView.SpatialReference = SRUtilities.CreateWGS84SR();
            locationData.BestView = bestView;
        }

        private void PopulateSearchResult(BABusinessObjectsLib.VESearchResult curResult, SearchResultBase searchResultBase)
        {
            curResult.Distance = searchResultBase.Distance;
            curResult.Id = searchResultBase.Id;
            curResult.Name = searchResultBase.Name;

            this.SetLocationData(curResult.LocationData, searchResultBase.LocationData);
            if (searchResultBase is PersonSearchResult)
            {
                PersonSearchResult tmpSRB = searchResultBase as PersonSearchResult;
                curResult.PhoneNumber = tmpSRB.PhoneNumber;
                this.SetAddress(curResult.Address, tmpSRB.Address);
                return;
            }
            if (searchResultBase is CommunityContentSearchResult)
            {
                CommunityContentSearchResult tmpSRB = searchResultBase as CommunityContentSearchResult;
                curResult.Description = tmpSRB.Description;
                this.PopulateProperties(curResult.AdditionalProperties, tmpSRB.AdditionalProperties);
                return;
            }
            if (searchResultBase is BusinessSearchResult)
            {
                BusinessSearchResult tmpSRB = searchResultBase as BusinessSearchResult;
                this.SetAddress(curResult.Address, tmpSRB.Address);
                this.PopulateProperties(curResult.AdditionalProperties, tmpSRB.AdditionalProperties);
                this.PopulateCategoryProperties(curResult.CategorySpecificProperties, tmpSRB.CategorySpecificProperties);
                curResult.PhoneNumber = tmpSRB.PhoneNumber;
                curResult.RatingCount = tmpSRB.RatingCount;
                curResult.ReviewCount = tmpSRB.ReviewCount;
                curResult.UserRating = tmpSRB.UserRating;
                curResult.Website = tmpSRB.Website;
                foreach (Category tmpCategory in tmpSRB.Categories)
                {
                    BABusinessObjectsLib.VECategory category = curResult.Categories.CreateItem();
                    category.Id = tmpCategory.Id;
                    category.Name = tmpCategory.Name;
                    curResult.Categories.Add(category);
                }
                foreach (Neighborhood tmpNeighborhood in tmpSRB.Neighborhoods)
                {
                    BABusinessObjectsLib.VENeighborhood neighborhood = curResult.Neighborhoods.CreateItem();
                    neighborhood.Id = tmpNeighborhood.Id;
                    neighborhood.Name = tmpNeighborhood.Name;
                    neighborhood.City = tmpNeighborhood.City;
                    curResult.Neighborhoods.Add(neighborhood);
                }
            }
        }

        private void SetGeocodeResult(BABusinessObjectsLib.VELocationData locationData, GeocodeResult geocodeResult)
        {
            locationData.Confidence = geocodeResult.Confidence.ToString();
            foreach (string matchCode in geocodeResult.MatchCodes)
            {
                locationData.MatchCodes.Add(matchCode);
            }
            foreach (GeocodeLocation location in geocodeResult.Locations)
            {
                BABusinessObjectsLib.VEGeocodeLocation newLocation = locationData.GeocodeLocations.CreateItem();
                newLocation.Altitude = location.Altitude;
                newLocation.CalculationMethod = location.CalculationMethod;
                newLocation.Latitude = location.Latitude;
                newLocation.Longitude = location.Longitude;
                locationData.GeocodeLocations.Add(newLocation);
            }
        }

        private void SetLocationData(BABusinessObjectsLib.VELocationData locationData, LocationData veLocationData)
        {
            locationData.Confidence = veLocationData.Confidence.ToString();
            foreach (string matchCode in veLocationData.MatchCodes)
            {
                locationData.MatchCodes.Add(matchCode);
            }
            foreach (GeocodeLocation location in veLocationData.Locations)
            {
                BABusinessObjectsLib.VEGeocodeLocation newLocation = locationData.GeocodeLocations.CreateItem();
                newLocation.Altitude = location.Altitude;
                newLocation.CalculationMethod = location.CalculationMethod;
                newLocation.Latitude = location.Latitude;
                newLocation.Longitude = location.Longitude;
                locationData.GeocodeLocations.Add(newLocation);
            }
        }

        private void PopulateCategoryProperties(IPropertySet iPropertySet, ArrayOfKeyValueOfintCategorySpecificPropertySetn6Q9q_P9sKeyValueOfintCategorySpecificPropertySetn6Q9q_P9s[] propArray)
        {
            for (int i = 0; i < propArray.Length; i++)
            {
                iPropertySet.SetProperty(propArray[i].Key.ToString(), propArray[i].Value.ToString());
            }
        }

        private void PopulateProperties(IPropertySet iPropertySet, ArrayOfKeyValueOfstringanyTypeKeyValueOfstringanyType[] propArray)
        {
            for (int i = 0; i < propArray.Length; i++)
            {
                iPropertySet.SetProperty(propArray[i].Key, propArray[i].Value);
            }
        }

        private void SetAddress(BABusinessObjectsLib.VEAddress vEAddress, Address address)
        {
            vEAddress.AddressLine = address.AddressLine;
            vEAddress.AdminDistrict = address.AdminDistrict;
            vEAddress.CountryRegion = address.CountryRegion;
            vEAddress.District = address.District;
            vEAddress.FormattedAddress = address.FormattedAddress;
            vEAddress.Locality = address.Locality;
            vEAddress.PostalCode = address.PostalCode;
            vEAddress.PostalTown = address.PostalTown;
        }
        #endregion
    }

    class BingSearchQuery
    {
        public IEnvelope Boundary
        { get; set; }
        public string Query
        { get; set; }
        public string Token
        { get; set; }
        public string Keyword
        { get; set; }
        public string Location
        { get; set; }
    }
}
namespace dalraRa.BAAddBusinessListings.BingService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SearchRequest))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/common")]
    public class RequestBase {
        
        private Credentials credentialsField;
        
        private string cultureField;
        
        private ExecutionOptions executionOptionsField;
        
        private UserProfile userProfileField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public Credentials Credentials {
            get {
                return this.credentialsField;
            }
            set {
                this.credentialsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Culture {
            get {
                return this.cultureField;
            }
            set {
                this.cultureField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ExecutionOptions ExecutionOptions {
            get {
                return this.executionOptionsField;
            }
            set {
                this.executionOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public UserProfile UserProfile {
            get {
                return this.userProfileField;
            }
            set {
                this.userProfileField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/search")]
    public class SearchRequest : RequestBase {
        
        private string queryField;
        
        private SearchOptions searchOptionsField;
        
        private StructuredSearchQuery structuredQueryField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Query {
            get {
                return this.queryField;
            }
            set {
                this.queryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SearchOptions SearchOptions {
            get {
                return this.searchOptionsField;
            }
            set {
                this.searchOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public StructuredSearchQuery StructuredQuery {
            get {
                return this.structuredQueryField;
            }
            set {
                this.structuredQueryField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="BasicHttpBinding_ISearchService", Namespace="http://dev.virtualearth.net/webservices/v1/search")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FilterValue))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RequestBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseBase))]
    public class SearchService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback SearchOperationCompleted;
        
        public SearchService() {
            this.Url = "http://dev.virtualearth.net/webservices/v1/searchservice/searchservice.svc";
        }
        
        public event SearchCompletedEventHandler SearchCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dev.virtualearth.net/webservices/v1/search/contracts/ISearchService/Sear" +
            "ch", RequestNamespace="http://dev.virtualearth.net/webservices/v1/search/contracts", ResponseNamespace="http://dev.virtualearth.net/webservices/v1/search/contracts", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SearchResponse Search([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] SearchRequest request) {
            object[] results = this.Invoke("Search", new object[] {
                        request});
            return ((SearchResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginSearch(SearchRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Search", new object[] {
                        request}, callback, asyncState);
        }
        
        public SearchResponse EndSearch(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SearchResponse)(results[0]));
        }
        
        public void SearchAsync(SearchRequest request) {
            this.SearchAsync(request, null);
        }
        
        public void SearchAsync(SearchRequest request, object userState) {
            if ((this.SearchOperationCompleted == null)) {
                this.SearchOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSearchOperationCompleted);
            }
            this.InvokeAsync("Search", new object[] {
                        request}, this.SearchOperationCompleted, userState);
        }
        
        private void OnSearchOperationCompleted(object arg) {
            if ((this.SearchCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SearchCompleted(this, new SearchCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
}
