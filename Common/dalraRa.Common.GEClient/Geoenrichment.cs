using System.Collections.Generic;

namespace dalraRa.Common.GEClient
{
    /// <summary>
    /// The online data service (demographic summarizations by country, statistical data
    /// collections, report metadata). It serves signed-in organizational accounts only.
    /// </summary>
    public static class Geoenrichment
    {
        /// <summary>The country whose data the online service answers with unless another is chosen.</summary>
        public static string DefaultCountryInfo
        {
            get { return GlobalProperties.DefaultGeoenrichmentCountry; }
        }

        /// <summary>Statistical data collections can be made only through a signed-in organizational account.</summary>
        public static bool IsStatisticalDataCollectionsSupported
        {
            get { return AGOUtilities.SignedInWithOrganizationalLevel2Account; }
        }

        /// <summary>Report metadata is discovered online only through a signed-in organizational account.</summary>
        public static bool IsReportsMetadataDiscoverySupported
        {
            get { return AGOUtilities.SignedInWithOrganizationalLevel2Account; }
        }

        /// <summary>The country's summarizations (population, households ...) that areas can be measured by.</summary>
        public static IEnumerable<Variable> GetSummarizations(string countryInfo)
        {
            return GetAllCountrySummarizations(countryInfo);
        }

        /// <summary>All summarizations of the country's data collections.</summary>
        public static IEnumerable<Variable> GetAllCountrySummarizations(string countryInfo)
        {
            // The sign-in stand-in answers "not signed in", so the service is never reached here.
            if (!AGOUtilities.SignedInWithOrganizationalLevel2Account)
                throw new BAUserInfoException("Online data need a signed-in organizational account.");
            throw new BAUserInfoException("The online data service for " + countryInfo + " can't be reached.");
        }
    }
}
