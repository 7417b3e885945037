using System;

namespace dalraRa.Common
{
    /// <summary>
    /// Parameter names of the market penetration part of the analysis functions.
    /// </summary>
    public static class MarketPenetrationParamNames
    {
        /// <summary>Where the total market count comes from (GPMarketPenetration.c_tmcCode*).</summary>
        public const string c_GPrmTMCType = "TMCType";
        /// <summary>Field of the geography layer holding the total market count.</summary>
        public const string c_GPrmTMCField = "TMCField";
        /// <summary>Field of the customers holding their store's ID.</summary>
        public const string c_customerInputStoreId = "CustomerStoreIDField";
        /// <summary>Field of the stores holding their ID.</summary>
        public const string c_storeInputStoreId = "StoreIDField";
        public const string c_outputFeatClassName = "OutputFeatureClass";
        public const string c_reportDirectory = "ReportDirectory";
    }
}
