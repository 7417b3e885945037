/*
 * Runs online business-listing searches and adapts their results to the engine interface. Search
 * turns the caller's location filter kind into an online extent, polygonal or specific-locations
 * filter, or into no filter. It queries BusinessFinderByGE with that filter and the default
 * geoenrichment country. It wraps the answer in OnlineABLSearchResults and keeps it in
 * ablSearchResults_, which GetField later reads. ApplyFilters hands filtering to that results
 * object. Several interface members only throw NotImplementedException.
 */
using System;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using dalraRa.Common;
using dalraRa.Properties;

using BABusinessObjectsLib;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.BAAddBusinessListings {
    class OnlineABLEngine : OnlineABLCommon, IBaseABLEngine {
        /// <summary>
        /// Replaced on every Search call; GetField dereferences it, so GetField needs a Search to
        /// have run first on this instance.
        /// </summary>
        OnlineABLSearchResults ablSearchResults_;

        public OnlineABLEngine() {
        }

        public void Dispose() {
        }

        /// <summary>
        /// A null filter, the complete-study-area kind and any kind not listed below all leave
        /// oablLocationFilter null, which is passed on to the query as is.
        /// </summary>
        public IBaseABLSearchResults Search(string query, bool exactMatch, bool companyNameOnly, IABLLocationFilter locationFilter, int numBusinessesToReturn, bool useRecycledSearchResults) {
            if (IsLogOn) {
                log("OnlineABLEngine.Search()");
            }
            OnlineABLLocationFilter oablLocationFilter;
            if (locationFilter != null) {
                if (locationFilter.Type == bablTypeOfLocation.bablTOLBySpecificLocations) {
                    oablLocationFilter = new OnlineABLSpecificLocationsFilter(locationFilter);
                }
                else if (locationFilter.Type == bablTypeOfLocation.bablTOLCompleteStudyArea_NotDefinedInRepository) {
                    oablLocationFilter = null;
                }
                else if (locationFilter.Type == bablTypeOfLocation.bablTOLCurrentAnalysisExtent) {
                    // The analysis extent becomes a rectangular filter when it is an envelope, and
                    // a polygonal filter over the same geometry otherwise.
                    IGeometry curBAExtent = Utilities.GetCurrentAnalysisExtent();
                    IEnvelope currentBAExtentAsEnvelope = curBAExtent as IEnvelope;
                    if (currentBAExtentAsEnvelope != null) {
                        oablLocationFilter = new OnlineABLExtentFilter(currentBAExtentAsEnvelope);
                    }
                    else {
                        oablLocationFilter = new OnlineABLPolygonalFilter(curBAExtent);
                    }
                }
                else if (locationFilter.Type == bablTypeOfLocation.bablTOLCurrentDataFrameExtent) {
                    // The focus map is cast to IActiveView to read the extent currently shown in
                    // the data frame.
                    IEnvelope mapExtent = ((IActiveView)Utilities.GetDocumentFocusMap()).Extent;
                    oablLocationFilter = new OnlineABLExtentFilter(mapExtent);
                }
                else if (locationFilter.Type == bablTypeOfLocation.bablTOLPolygonalFeatures) {
                    oablLocationFilter = new OnlineABLPolygonalFilter(locationFilter.GeometryOfPolygonalFeatures);
                }
                else
                    oablLocationFilter = null;
            }
            else
                oablLocationFilter = null;

            // The country always comes from GlobalProperties.DefaultGeoenrichmentCountry, whatever
            // location filter was chosen.
            var results = BusinessFinderByGE.getBusinessesFromGE(query, exactMatch, companyNameOnly, oablLocationFilter, 
                                    GlobalProperties.DefaultGeoenrichmentCountry, numBusinessesToReturn);
            ablSearchResults_ = new OnlineABLSearchResults(results.FieldNameToValues, results.Fields.Items, results.DataProviderName);
            return ablSearchResults_;
        }

        public IBaseABLSearchResults ApplyFilters(IBaseABLSearchResults inputSearchResults, IBaseABLSetOfFilters singleValueFilters, IBaseABLSetOfFilters rangeFilters) {
            if (IsLogOn) {
                log("OnlineABLEngine.ApplyFilters()");
            }
            // The cast means only results created by this online engine are accepted; any other
            // IBaseABLSearchResults implementation raises InvalidCastException here.
            return ((OnlineABLSearchResults)inputSearchResults).ApplyFilters(singleValueFilters, rangeFilters);
        }

        public void PutBusinessTypeCodes(string businessTypeFieldName, string businessTypeCodesSeparatedByComma, bablBooleanOperator boolOperatorToCombine) {
            throw new NotImplementedException();
        }

        public IGeometry CurrentAnalysisExtent {
            set { throw new NotImplementedException(); }
        }

        public IGeometry CurrentMapExtent {
            set { throw new NotImplementedException(); }
        }

        public ITrackCancel TrackCancel { get; set; }

        public string DefaultFieldForSorting { get; set; }

        public string BusinessDatasetName {
            // A fixed label is returned because the online engine has no local business feature
            // class to name.
            get { return "<Online Business Data>"; }
        }

        public ISpatialReference SROfBusinessFC {
            get { return null; }
        }

        public IEnvelope ExtentOfBusinessFC {
            get { throw new NotImplementedException(); }
        }

        public BAAddBusinessListings.EngineKind EngineKind {
            get { return EngineKind.Online; }
        }

        public IABLMainDataFieldInfo GetField(string name) {
            return ablSearchResults_.GetFieldInfo(name);
        }

        public void _InitCppDebugLog(IABLDebugLog externalDebugLogImpl) {
        }
    }
}
