using System.Net;

namespace dalraRa.Common.GEClient
{
    /// <summary>
    /// Requests to the online data service. Its address is the global property
    /// "GeoEnrichmentServiceUrl" (e.g. a local replacement: http://127.0.0.1:port).
    /// </summary>
    public static class ArcGISOnline
    {
        public const string GEDomainPropertyName = "GeoEnrichmentServiceUrl";

        public class ArcGISOnlineInfo
        {
            /// <summary>The service's address; without it the online services can't be reached.</summary>
            public string GEDomain
            {
                get
                {
                    string url = BARegistryUtilities.GetGlobalProperty(GEDomainPropertyName) as string;
                    if (string.IsNullOrEmpty(url))
                        throw new BAUserInfoException("The online data service is not set up (global property " + GEDomainPropertyName + ").");
                    return url.TrimEnd('/');
                }
            }
        }

        /// <summary>POSTs the form parameters (name=value&amp;...) to the url; the response text.</summary>
        public static string getResponse(string url, string parameters)
        {
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                client.Encoding = System.Text.Encoding.UTF8;
                return client.UploadString(url, parameters ?? "");
            }
        }
    }
}
