/*
 * Runs a business-listing search through either a local index engine or an online engine and wraps
 * the engine's result set so that it can be filtered, sorted, paged and turned into a feature
 * layer. Invoke calls InitEngine to pick or reuse the engine, loads the matching custom data into
 * a local engine, and builds the location filter. It then runs the search, applies the initial
 * sort and hands the raw results to the nested Result. Result keeps the unfiltered set and an
 * optional filtered set, and every read goes through whichever of the two is current. The string
 * and numeric filters it builds come from the categories of that current set. In both Invoke and
 * CreateFeatureLayer, a COM abort raised through the cancel tracker is turned into
 * CancelException.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using dalraRa.BAAddBusinessListings.res;
using dalraRa.Common;
using dalraRa.GpFunctions;
using dalraRa.GpFunctions.Properties;
using dalraRa.Repository;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;
using BABusinessObjectsLib;

#endregion

namespace dalraRa.BAAddBusinessListings
{
    /// <summary>
    /// The engine is created only inside Invoke, so Name for a non-custom provider and Engine
    /// depend on Invoke having run at least once.
    /// </summary>
    class BASearch : Search
    {
        /// <summary>
        /// Name of field in data for U.S. and Canada, which contains concatenated fields 'Pref_Dir STREET Stype, Suf_Dir'
        /// </summary>
        public const string ADDR_FIELD_IN_US_AND_CA_DATA = "ADDR";
        /// <summary>
        /// Name of field in data for U.S. and Canada, which contains house number
        /// </summary>
        public const string LOCNUM_FIELD_IN_US_AND_CA_DATA = "LOCNUM";

        /// <summary>
        /// Used only when a local engine is created, as the argument to its Init call.
        /// </summary>
        private string _metadataPath;
        /// <summary>
        /// Holds either an OnlineABLEngine or a LocalABLEngineAdaptrer; InitEngine replaces it when
        /// the online or local choice changes, and Dispose releases it.
        /// </summary>
        private IBaseABLEngine _engine;

        public IBaseABLEngine Engine
        {
            get { return _engine; }
        }

        public BASearch(SearchProvider provider, string metadataPath)
            : base(provider)
        {
            _metadataPath = metadataPath;
        }

        /// <inheritdoc />
        public override string Name
        {
            get
            {
                // Custom providers report their own data name, so the engine is not consulted for
                // them.
                if (Provider.Type == SearchType.Custom)
                    return Provider.CustomDataName;
                
                return _engine.BusinessDatasetName;
            }
        }

        /// <inheritdoc />
        public override SearchResult Invoke(string query, SearchOptions options)
        {
            if (OnlineABLCommon.IsLogOn) LoggerOfABL.Clear();
            
            InitEngine();
            
            // Name is read after InitEngine so that, for non-custom providers, the engine already
            // exists; the value then selects which custom data updates belong to this search.
            var name = Name;

            if (_engine.EngineKind == EngineKind.Local)
            {
                // The local engine's custom data is cleared first, so data from an earlier Invoke
                // does not pile up. Items from both the standard updates folder and the exclude
                // lists folder are then added whenever their metadata's BusinessDatasetName equals
                // the search name.
                var offlineEngine = _engine as LocalABLEngineAdaptrer;

                // Update custom business data
                offlineEngine.Engine.ClearCustomBusinessData();

                var updates = BARepository.Default.ABLCustomDataFolder;
                var updateItems = ((BA9GxObject)updates.StandardDataUpdatesFolder).Children
                    .Concat(((BA9GxObject)updates.ExcludeListsFolder).Children);
                foreach (BABLDataUpdateItem updateItem in updateItems)
                {
                    var customDataInfo = updateItem.Metadata;

                    if (customDataInfo.BusinessDatasetName == name)
                        offlineEngine.Engine.AddCustomBusinessData((ABLCustomBusinessDataInfo)customDataInfo);
                }
            }

            // Declared outside the try so the finally block can hide the progressor on success, on
            // cancel and on error alike.
            ITrackCancel trackCancel = null;
            try
            {
                trackCancel = Progressor.StartLongOperation();
                ProgressorUtilities.SetMessage(trackCancel, _engine.EngineKind == EngineKind.Local
                    ? localization.IDS_PERFORMING_SEARCH_IN_INDEX
                    : localization.IDS_PERFORMING_SEARCH_IN_ONLINE_DATA);

                // Giving the engine the tracker lets a long search be aborted; the abort comes
                // back as the COMException handled below.
                _engine.TrackCancel = trackCancel;

                // For polygon-based locations this call first writes a geometry into
                // options.Locations, so it must run before the search.
                var locationFilter = GetLocationFilter(options);

                // The extents are computed only for the local engine, from the business feature
                // class extent and spatial reference, and only for the location type that needs
                // them.
                if (_engine.EngineKind == EngineKind.Local)
                {
                    if (locationFilter.Type == bablTypeOfLocation.CurrentAnayslisExtent)
                    {
                        _engine.CurrentAnalysisExtent =
                            CurrentArcMapDocumentInfo.GetCurrentAnalysisExtentGeometry(
                                _engine.ExtentOfBusinessFC, _engine.SROfBusinessFC, null);
                    }
                    else if (locationFilter.Type == bablTypeOfLocation.CurrentMapExtent)
                    {
                        _engine.CurrentMapExtent = CurrentArcMapDocumentInfo.GetCurrentMapExtentGeometry(
                            _engine.ExtentOfBusinessFC, _engine.SROfBusinessFC, null);
                    }
                }

                // The search takes its exact-match flag, company-name-only flag and row limit
                // straight from the options.
                var baseResult = _engine.Search(query, options.ExactMatch, options.CompanyNameOnly, locationFilter,
                    options.Limit, true);
                
                var sorting = options.InitialSorting;

                // A null field name means no sort was chosen, so the engine's default sort field
                // is used. An empty string is kept as is and skips sorting. For example, a
                // FieldName of null with a DefaultFieldForSorting of "" leads to no SortByField
                // call.
                if (sorting.FieldName == null)
                    sorting = new SearchResultSorting() { FieldName = _engine.DefaultFieldForSorting };

                if (!string.IsNullOrEmpty(sorting.FieldName))
                {
                    baseResult.SortByField(sorting.FieldName, sorting.Descending);
                }

                // From here the Result owns baseResult and releases it in its own Dispose.
                var result = new Result(_engine, baseResult, query, sorting, Progressor);

                return result;
            }
            catch (COMException exc)
            {
                // check if operation was canceled (E_ABORT)
                if (exc.ErrorCode == -2147467260)
                    throw new CancelException(exc);

                throw;
            }
            finally
            {
                ProgressorUtilities.HideProgressor(trackCancel);
            }
        }

        private void InitEngine()
        {
            // The online or local choice is read from the global SearchFactory flag on every call,
            // so switching the option takes effect on the next Invoke.
            var engineKind = SearchFactory.IsOnlineSearchSelected ? EngineKind.Online : EngineKind.Local;

            // Don't recreate engine when option hasn't changed
            if (_engine != null && _engine.EngineKind == engineKind)
                return;
            
            if (engineKind == EngineKind.Online)
            {
                _engine = new OnlineABLEngine();
            }
            else
            {
                IABLEngine offlineEngine = new ABLEngineClass();

                // The local engine is initialised from the metadata path before it is wrapped in
                // the adapter that exposes IBaseABLEngine.
                offlineEngine.Init(_metadataPath);

                _engine = new LocalABLEngineAdaptrer(offlineEngine);
            }

            // Both engine kinds are attached to the same debug log instance.
            _engine._InitCppDebugLog(Debug_.DebugLogInstance);
        }

        private ABLLocationFilter GetLocationFilter(SearchOptions options)
        {
            // Only polygon-based locations need a geometry prepared; every other location type
            // returns its filter unchanged.
            var locations = options.Locations;

            if (locations.Type == bablTypeOfLocation.AreaOfPolygonalFeatures)
            {
                ISpatialReference sr1;

                // A local engine always uses its business spatial reference. An online engine
                // falls back to WGS84 when it reports none.
                if (_engine.EngineKind != EngineKind.Online)
                {
                    sr1 = _engine.SROfBusinessFC;
                }
                else
                {
                    sr1 = _engine.SROfBusinessFC ?? SRUtilities.CreateWGS84SR();
                }

                var sr = sr1;
                
                locations.SetGeometryForAreaOfPolygonalFeaturesFilter(sr, null);
            }

            // The cast expects the options to hold an ABLLocationFilter; any other filter type
            // throws here.
            return (ABLLocationFilter)locations.Filter;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The engine is disposed only if it implements IDisposable, and the field is
                // cleared in both cases.
                var disposableEngine = _engine as IDisposable;
                if (disposableEngine != null)
                {
                    disposableEngine.Dispose();
                }

                _engine = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Wraps one engine result set. The unfiltered set stays fixed while filtering produces and
        /// replaces a second set.
        /// </summary>
        class Result : SearchResult
        {
            private IBaseABLEngine _engine;
            private IBaseABLSearchResults _result;
            /// <summary>
            /// Null means no filter is active; the Current property then falls back to the
            /// unfiltered set.
            /// </summary>
            private IBaseABLSearchResults _filteredResult;
            private SearchResultSorting _sorting;
            private SearchProgressor _progressor;

            public Result(IBaseABLEngine engine, IBaseABLSearchResults result, string query, SearchResultSorting sorting, SearchProgressor progressor)
                : base(query)
            {
                _engine = engine;
                _result = result;
                _sorting = sorting;
                _progressor = progressor;
            }

            public override IFieldsInfo Fields
            {
                get { return _result.Fields; }
            }

            IBaseABLSearchResults Current
            {
                // Row count, rows, filter categories, sorting and layer creation all read this, so
                // they follow the active filter.
                get { return _filteredResult ?? _result; }
            }

            public override int RowCount
            {
                get { return Current.Count; }
            }

            public override SearchResultSorting Sorting
            {
                get { return _sorting; }
            }

            /// <summary>
            /// Each call applies the given filters to the unfiltered set rather than to the
            /// previous filtered one, so filters replace each other instead of stacking. A null
            /// argument removes filtering altogether. Filters that are neither string nor numeric
            /// are skipped.
            /// </summary>
            public override void Filter(IEnumerable<ISearchResultFilter> filters)
            {
                using (_progressor.StartQuickOperation())
                {
                    if (_filteredResult != null)
                    {
                        // The previous filtered set is released before being replaced, because it
                        // is owned solely by this object.
                        DisposeHelper.Dispose(_filteredResult, true);
                    }

                    if (filters == null)
                    {
                        _filteredResult = null;
                    }
                    else
                    {
                        var filtersString = new ABLSetOfFiltersAdapter();
                        var filtersNum = new ABLSetOfFiltersAdapter();

                        foreach (var filter in filters)
                        {
                            if (filter is StringFilterImpl)
                            {
                                filtersString.Add(((StringFilterImpl)filter).Filter);
                            }
                            else if (filter is NumericFilterImpl)
                            {
                                var numFilter = (NumericFilterImpl)filter;
                                var newNumFilter =
                                    new ABLNumericRangeFilterAdapter(numFilter.FieldIndex, numFilter.Lower, numFilter.Upper, -1);
                                filtersNum.Add(newNumFilter);
                            }
                        }

                        // The engine builds a new filtered set from the unfiltered one. The two
                        // adapter collections are released once it returns.
                        _filteredResult = _engine.ApplyFilters(_result, filtersString, filtersNum);
                        DisposeHelper.Dispose(filtersString, true);
                        DisposeHelper.Dispose(filtersNum, true);
                    }

                    // The new current set has not been sorted yet, so the stored sort order is
                    // applied to it again.
                    Sort();
                }
            }

            public override string GetFieldAlias(int index)
            {
                // The engine's field caption is used when the engine knows the field; otherwise
                // the raw field name is returned.
                var fieldOrigName = Fields.get_Field(index).Name;
                var field = _engine.GetField(fieldOrigName);

                return field == null ? fieldOrigName : field.Caption;
            }

            public override IEnumerable<ISearchResultFilter> GetFilters(string fieldName)
            {
                // Categories are read from the current set, so the choices offered reflect the
                // rows left after filtering. The first category whose field name matches wins, and
                // null is returned when none matches. A numeric category yields one range filter,
                // while a text category yields one filter per value.
                var catResults = Current.ClassificatorResults;

                var n = catResults.NumberOfCategories;
                for (var catIndex = 0; catIndex < n; catIndex++)
                {
                    var cat = catResults.GetCategory(catIndex);

                    if (fieldName == cat.FieldName)
                    {
                        IEnumerable<ISearchResultFilter> result;

                        // In case of numeric field, we have range filter
                        if (cat.IsCategoryOfRangeFilters)
                        {
                            result = new ISearchResultFilter[] { new NumericFilterImpl(Current, fieldName, cat.FieldIndex) };
                        }
                        // Textual one has regular set of filters
                        else
                        {
                            var n1 = cat.NumberOfFilters;
                            var filters = new ISearchResultFilter[n1];

                            for (int i = 0; i < n1; i++)
                            {
                                filters[i] = new StringFilterImpl(fieldName, cat.GetFilter(i));
                            }

                            result = filters;
                        }
                        return result;
                    }
                }

                return null;
            }

            public override void GetRows(int startIndex, int length, SearchResultRow[] buffer, int bufferOffset)
            {
                // The shape field index is looked up once per call. The loop then copies exactly
                // length rows into the buffer from bufferOffset on, relying on the engine
                // returning that many rows from startIndex.
                var shapeFieldIndex = Current.Fields.FindField(Current.ShapeFieldName);
                var result = Current.GetRows(startIndex, length, null);
                result.Reset();

                for (int i = 0; i < length; i++)
                {
                    result.MoveNext();
                    buffer[bufferOffset + i] = new Row(result.Current, shapeFieldIndex);
                }

                DisposeHelper.Dispose(result, false);
            }

            public override void Sort(SearchResultSorting sorting)
            {
                using (_progressor.StartQuickOperation())
                {
                    // The new sort order is stored before sorting so that later Filter calls
                    // reapply it.
                    _sorting = sorting;
                    Sort();
                }
            }

            private void Sort()
            {
                if (_sorting.FieldName != null)
                {
                    // A sort field that is absent from the result's fields is cleared to null, so
                    // this and later calls leave the row order as it is.
                    if (Fields.FindField(_sorting.FieldName) < 0)
                    {
                        _sorting.FieldName = null;
                    }
                    else
                    {
                        Current.SortByField(_sorting.FieldName, _sorting.Descending);
                    }
                }
            }

            public override IFeatureLayer CreateFeatureLayer(IFeatureClassName fcName, string layerName, Set<int> removedTemporary, Set<int> removedPermanently, ITrackCancel trackCancel)
            {
                try
                {
                    // Temporarily and permanently removed rows are merged into one set. Exactly
                    // one of the two arrays is then filled: the removed rows when the set is in
                    // normal form, or the kept rows when it is inversed. In the inversed case,
                    // kept is computed as a filled set minus the removed set.
                    var removed = new Set<int>();

                    removed.UnionWith(removedTemporary);
                    removed.UnionWith(removedPermanently);

                    int[] removedRows = null;
                    int[] keptRows = null;

                    if (!removed.IsInversed)
                    {
                        removedRows = new int[removed.Count];

                        int rowIndex = 0;
                        foreach (var rowNum in removed)
                        {
                            removedRows[rowIndex++] = rowNum;
                        }
                    }
                    else
                    {
                        var kept = new Set<int>();
                        kept.Fill();
                        kept.ExceptWith(removed);

                        keptRows = new int[kept.Count];

                        int rowIndex = 0;
                        foreach (var rowNum in kept)
                        {
                            keptRows[rowIndex++] = rowNum;
                        }
                    }

                    return Current.CreateFeatureLayer(fcName, layerName, removedRows, keptRows, trackCancel);
                }
                catch (COMException exc)
                {
                    // check if operation was canceled (E_ABORT)
                    if (exc.ErrorCode == -2147467260)
                        throw new CancelException(exc);

                    throw;
                }
            }

            /// <summary>
            /// The filtered set and the unfiltered set are both owned here and are released with
            /// different flags.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (_filteredResult != null)
                    {
                        DisposeHelper.Dispose(_filteredResult, true);
                    }

                    if (_result != null)
                    {
                        DisposeHelper.Dispose(_result, false);
                    }
                }

                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Holds only the field name shared by string and numeric filters.
        /// </summary>
        abstract class FilterImpl : ISearchResultFilter
        {
            private string _fieldName;

            public FilterImpl(string fieldName)
            {
                _fieldName = fieldName;
            }

            public string FieldName
            {
                get { return _fieldName; }
            }
        }

        class StringFilterImpl : FilterImpl, IStringFilter
        {
            public StringFilterImpl(string fieldName, IBaseABLFilter filter)
                : base(fieldName)
            {
                Filter = filter;
            }
            
            public IBaseABLFilter Filter
            {
                get;
                private set;
            }

            public string Label
            {
                get 
                {
                    // A null value is labelled with the "other" text, and an empty or
                    // whitespace-only value with the "empty" text. For example, "" gives
                    // IDS_EMPTY, while "Cafe" is returned unchanged.
                    var value = (string)Filter.SingleValue;

                    if (string.IsNullOrWhiteSpace(value))
                        return value == null ? localization.IDS_OTHER :localization.IDS_EMPTY;
                    else
                        return value;
                }
            }

            /// <summary>
            /// The row count comes from the engine filter's feature count.
            /// </summary>
            public int RowCount
            {
                get { return Filter.NumberOfFeatures; }
            }
        }

        class NumericFilterImpl : FilterImpl, INumericFilter
        {

            private double _min;
            private double _max;
            private int[] _histogram;

            public NumericFilterImpl(IBaseABLSearchResults result, string fieldName, int fieldIndex)
                : base(fieldName)
            {
                FieldIndex = fieldIndex;
                // A 20-bin histogram of the field over the given result sets Min and Max. Lower
                // and Upper start at that full range, and after the caller narrows them, Filter
                // turns them into a range filter on FieldIndex.
                result.GetHistogram(fieldName, 20, out _min, out _max, out _histogram);
                Lower = _min;
                Upper = _max;
            }

            public int FieldIndex
            {
                get;
                private set;
            }
            
            public double Lower
            {
                get;
                set;
            }

            public double Upper
            {
                get;
                set;
            }

            public double Min
            {
                get { return _min; }
            }

            public double Max
            {
                get { return _max; }
            }

            /// <summary>
            /// Returns the bin counts from the histogram call in the constructor.
            /// </summary>
            public int[] Histogam
            {
                get { return _histogram; }
            }
        }

        class Row : SearchResultRow
        {
            private int _oid;
            private object[] _values;
            private int _shapeFieldIndex;
            private object _tag;

            /// <summary>
            /// All field values are copied into an array when the row is built, so the row does not
            /// keep the engine's row object.
            /// </summary>
            public Row(IBaseABLRowValues rowValues, int shapeFieldIndex)
            {
                _oid = rowValues.OID;
                _shapeFieldIndex = shapeFieldIndex;
                var n = rowValues.Count;
                _values = new object[n];
                for (int i = 0; i < n; i++)
                {
                    _values[i] = rowValues.GetAt(i);
                }

                // Only online rows set Tag: it holds the address field value when that field's
                // index is valid, or null when the value is not a string.
                if (rowValues is OnlineABLRowValues)
                {
                    var rowValuesOnline = (OnlineABLRowValues)rowValues;
                    
                    if (rowValuesOnline.AddrFieldIndex >= 0)
                        _tag = _values[rowValuesOnline.AddrFieldIndex] as string;
                }
            }

            public override int Oid
            {
                get { return _oid; }
            }

            public override IGeometry GetShapeCopy()
            {
                // The stored shape is cloned, so callers can change the returned geometry without
                // touching the row's own value.
                var geom = (IClone)_values[_shapeFieldIndex];
                return (IGeometry)geom.Clone();
            }

            public override object GetValue(int index)
            {
                return _values[index];
            }

            internal override object Tag
            {
                get { return _tag; }
            }
        }
    }
}
