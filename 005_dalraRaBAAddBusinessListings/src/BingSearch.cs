/*
 * Runs a Bing business-listing search for a query, lets the user pick one of several suggested
 * places and search again when nothing is found, and wraps the listings in an in-memory result
 * that can be paged, sorted, filtered and exported. Invoke builds the request around the current
 * analysis extent and hands the raw results to the nested Result class. Result copies each listing
 * into a DataTable whose columns mirror an ESRI field list that begins with a Shape field, so
 * field position j maps to table column j-1. Table row indices act as OIDs: Sort rebuilds allOIDs,
 * Filter derives visibleOIDs from it, and paging, histogram filters and export all read whichever
 * of the two is current. CreateFeatureLayer writes the current view in batches of 1000 into a new
 * feature class, projecting WGS84 points into its spatial reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using dalraRa.Common;
using BABusinessObjectsLib;
using dalraRa.BAAddBusinessListings.BingService;
using BAInterfaces;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.BAAddBusinessListings
{
    /// <summary>
    /// Passes a Bing SearchProvider to the base constructor; all state for a search lives in the
    /// Result it returns, since this class has no fields.
    /// </summary>
    internal class BingSearch : Search
    {
        public BingSearch()
            : base(new SearchProvider(SearchType.Bing))
        {
        }

        public override string Name
        {
            get
            {
                // Reading Name always throws NotSupportedException, so this provider has no
                // display name of its own.
                throw new NotSupportedException();
            }
        }

        public override SearchResult Invoke(string query, SearchOptions options)
        {
            // An empty or null query returns null before any progress dialog is shown or any
            // service call is made.
            if (string.IsNullOrEmpty(query))
            {
                return null;
            }

            ITrackCancel trackCancel = null;
            try
            {
                trackCancel = Progressor.StartLongOperation();
                // The progressor range is fixed at 0 to 250; trackCancel is passed on to both
                // Search calls below.
                ProgressorUtilities.SetRange(trackCancel, 0, 250);
                ProgressorUtilities.SetMessage(trackCancel, res.localization.IDS_PROGRESS_DIALOG_TITLE_SEARCHING);

                BingSearchService eventBitService = new BingSearchService();
                BingSearchQuery eventBit = new BingSearchQuery();
                eventBit.Query = query;
                eventBit.Token = "YOUR_BING_MAPS_KEY"; // Bing Maps account key.
                // Limits the search to the extension's analysis extent when one is set; otherwise
                // Boundary is null.
                eventBit.Boundary = GetCurrentExtent();

                VESearchResults results = eventBitService.Search(eventBit, trackCancel);

                // Ask the user if the results look right; if none found, try location field.
                if (results.Count == 0 && results.SearchRegion == null && results.AlternatePlaces.Count > 0)
                {
                    // The picker appears only when the first search returned nothing, Bing
                    // reported no search region and it offered alternate places; otherwise the
                    // first results are used as they are.
                    SelectLocation slDlg = new SelectLocation(results.AlternatePlaces);
                    if (slDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // Re-run search with a specific location.
                        VEGeocodeResult geocodeResult = slDlg.SelectedLocation;
                        if (geocodeResult != null)
                        {
                            // The second search drops the free-text query and sends the keyword
                            // Bing parsed out of it, plus the chosen place's formatted address and
                            // best-view box as location and boundary. If the user cancels or picks
                            // nothing, the empty first results are kept.
                            eventBit.Query = "";
                            eventBit.Keyword = results.Parse.Keyword;
                            eventBit.Location = geocodeResult.Address.FormattedAddress;
                            eventBit.Boundary = geocodeResult.LocationData.BestView;
                            results = eventBitService.Search(eventBit, trackCancel);
                        }
                    }
                }

                // options.InitialSorting is applied inside the Result constructor, so the result
                // comes back already ordered.
                return new Result(results, query, options.InitialSorting);
            }
            finally
            {
                // Runs on success, cancellation or exception, so the progressor opened above is
                // hidden in every case.
                ProgressorUtilities.HideProgressor(trackCancel);
            }
        }

        private IEnvelope GetCurrentExtent()
        {
            // Returns a new envelope filled from the extension's analysis extent through
            // QueryEnvelope, or null when the extension is not found or has no analysis extent.
            if (Utilities.GetBAExtension(ArcGIS.Application) is IBAExtension baExtension)
            {
                IEnvelope envelope = new EnvelopeClass();
                IGeometry geometry = baExtension.AnalysisExtent;
                if (geometry != null)
                {
                    baExtension.AnalysisExtent.QueryEnvelope(envelope);
                    return envelope;
                }
            }
            return null;
        }

        /// <summary>
        /// Holds one search's listings in resultTable; the row index of each listing is its OID for
        /// paging, filtering and export.
        /// </summary>
        private class Result : SearchResult
        {
            #region Field Names
            private readonly string idField = res.localization.IDS_VECOLUMNNAMEID;
            private readonly string nameField = res.localization.IDS_VECOLUMNNAMENAME;
            private readonly string addressField = res.localization.IDS_VECOLUMNNAMEADDRESS;
            private readonly string latField = res.localization.IDS_VECOLUMNNAMELAT;
            private readonly string lonField = res.localization.IDS_VECOLUMNNAMELON;
            private readonly string altField = res.localization.IDS_VECOLUMNNAMEALT;
            private readonly string calcMethodField = res.localization.IDS_VECOLUMNNAMECALCMETHOD;
            /// <summary>
            /// These four lists hold the generated column names in creation order, so element j is
            /// the column for a listing's j-th match code, category, category id or neighborhood.
            /// </summary>
            private List<string> matchCodeFields = new List<string>(2);
            private List<string> catFields = new List<string>();
            private List<string> catIdFields = new List<string>();
            private List<string> neighborhoodFields = new List<string>();
            private readonly string ratingCountField = res.localization.IDS_VECOLUMNNAMERATCOUNT;
            private readonly string reviewCountField = res.localization.IDS_VECOLUMNNAMEREVIEWCOUNT;
            private readonly string userRatingField = res.localization.IDS_VECOLUMNNAMEUSERRATING;
            #endregion

            /// <summary>
            /// Both sets are built lazily on first use and decide which columns GetFilters offers
            /// as value lists or as numeric ranges.
            /// </summary>
            private HashSet<string> stringHistogramFields; // String filtering fields
            private HashSet<string> numericHistogramFields; // Numeric filtering fields

            /// <summary>
            /// AddField keeps fields and resultTable in step; fields also starts with the Shape
            /// field, which has no table column.
            /// </summary>
            private FieldsClass fields = new FieldsClass();
            private IFieldsInfo fieldsInfo;
            private DataTable resultTable = new DataTable();

            /// <summary>
            /// Row indices into resultTable; Sort rebuilds this array from 0..n-1 every time it
            /// runs.
            /// </summary>
            private int[] allOIDs; // in default _server_ ordering
            /// <summary>
            /// null means no filter is active; otherwise it is a subset of allOIDs in the same
            /// order.
            /// </summary>
            private int[] visibleOIDs; // in sorted order, if _visible_ rows are reordered/filtered
            private SearchResultSorting sorting;
            /// <summary>
            /// Created lazily by CreatePoint and shared by every point it returns.
            /// </summary>
            private ISpatialReference spatialReference;

            public Result(IVESearchResults results, string query, SearchResultSorting initialSorting): base(query)
            {
                // The Shape field must be added first, because Row.GetValue relies on field j
                // matching table column j-1.
                fieldsInfo = new FieldsInfo(fields);

                AddShapeField();
                AddField(idField, typeof(string), esriFieldType.esriFieldTypeString);
                AddField(nameField, typeof(string), esriFieldType.esriFieldTypeString);
                AddField(addressField, typeof(string), esriFieldType.esriFieldTypeString);
                AddField(latField, typeof(double), esriFieldType.esriFieldTypeDouble);
                AddField(lonField, typeof(double), esriFieldType.esriFieldTypeDouble);
                AddField(altField, typeof(double), esriFieldType.esriFieldTypeDouble);
                AddField(calcMethodField, typeof(string), esriFieldType.esriFieldTypeString);

                // This first pass only sizes the variable columns: it finds the largest match-code
                // and neighborhood counts and whether any listing has a description.
                bool includeDescriptions = false;
                int maxMatchCodes = 0;
                int maxNeighborhoods = 0;
                for (int i = 0; i < results.Count; i++)
                {
                    VESearchResult result = results[i];
                    includeDescriptions |= !string.IsNullOrEmpty(result.Description);
                    maxMatchCodes = Math.Max(maxMatchCodes, result.LocationData.MatchCodes.Count);
                    maxNeighborhoods = Math.Max(maxNeighborhoods, result.Neighborhoods.Count);
                }
                // At most five neighborhood columns are created; if one listing has seven
                // neighborhoods, only its first five are kept.
                maxNeighborhoods = Math.Min(maxNeighborhoods, 5);

                // get all MatchCodes
                for (int i = 0; i < maxMatchCodes; i++)
                {
                    string name = string.Format(res.localization.IDS_VECOLUMNMATCHCODEN, i + 1);
                    AddField(name, typeof(string), esriFieldType.esriFieldTypeString);
                    matchCodeFields.Add(name);
                }

                // get up to four Categories
                for (int i = 0; i < 4; i++)
                {
                    // Four category name/id column pairs are always added, interleaved as name 1,
                    // id 1, name 2, id 2 and so on, even when no listing has categories.
                    string name = string.Format(res.localization.IDS_VECOLUMNNAMECATN, i + 1);
                    AddField(name, typeof(string), esriFieldType.esriFieldTypeString);
                    catFields.Add(name);

                    name = string.Format(res.localization.IDS_VECOLUMNNAMECATIDN, i + 1);
                    AddField(name, typeof(int), esriFieldType.esriFieldTypeInteger);
                    catIdFields.Add(name);
                }

                for (int i = 0; i < maxNeighborhoods; i++)
                {
                    string name = string.Format(res.localization.IDS_VECOLUMNNAMENBHN, i + 1);
                    AddField(name, typeof(string), esriFieldType.esriFieldTypeString);
                    neighborhoodFields.Add(name);
                }

                AddField(res.localization.IDS_VECOLUMNNAMEPHONENUMBER, typeof(string), esriFieldType.esriFieldTypeString);
                AddField(ratingCountField, typeof(int), esriFieldType.esriFieldTypeInteger);
                AddField(reviewCountField, typeof(int), esriFieldType.esriFieldTypeInteger);
                AddField(userRatingField, typeof(int), esriFieldType.esriFieldTypeInteger);
                // The description column is always created, but rows get values only when
                // includeDescriptions is true; otherwise it stays null.
                AddField(res.localization.IDS_VECOLUMNNAMEDESC, typeof(string), esriFieldType.esriFieldTypeString);
                AddField(res.localization.IDS_VECOLUMNNAMEWEBSITE, typeof(string), esriFieldType.esriFieldTypeString);

                // adding each record
                for (int i = 0; i < results.Count; i++)
                {
                    VESearchResult result = results[i];
                    string matchName = result.Name;
                    DataRow outputRow = resultTable.NewRow();
                    // Each listing becomes one row, appended in the order the service returned it,
                    // so row index i is OID i.
                    outputRow[idField] = result.Id;
                    outputRow[nameField] = matchName;
                    outputRow[addressField] = result.Address.FormattedAddress;

                    VELocationData locationData = result.LocationData;
                    VEGeocodeLocations geocodeLocations = locationData.GeocodeLocations;
                    // find the first rooftop result if there are any, otherwise just select the first one
                    int index = 0;
                    for (int j = 0; j < geocodeLocations.Count; j++)
                    {
                        // Takes the first location whose calculation method is rooftop, compared
                        // in lower case; if there is none, index stays 0 and the first location is
                        // used.
                        if (geocodeLocations[j].CalculationMethod.ToLower() == "rooftop")
                        {
                            index = j;
                            break;
                        }
                    }

                    outputRow[latField] = geocodeLocations[index].Latitude;
                    outputRow[lonField] = geocodeLocations[index].Longitude;
                    outputRow[altField] = geocodeLocations[index].Altitude;
                    outputRow[calcMethodField] = geocodeLocations[index].CalculationMethod;
                    // Match codes fill the columns in order; their count never exceeds
                    // matchCodeFields.Count because the first pass took the maximum.
                    for (int j = 0; j < locationData.MatchCodes.Count; j++)
                    {
                        outputRow[matchCodeFields[j]] = locationData.MatchCodes.get_Element(j);
                    }
                    // Categories beyond four and neighborhoods beyond the cap are dropped, and any
                    // that are missing leave their columns null.
                    for (int j = 0; j < this.catFields.Count && j < result.Categories.Count; j++)
                    {
                        outputRow[catFields[j]] = result.Categories[j].Name;
                        outputRow[catIdFields[j]] = result.Categories[j].Id;
                    }
                    for (int j = 0; j < this.neighborhoodFields.Count && j < result.Neighborhoods.Count; j++)
                    {
                        outputRow[neighborhoodFields[j]] = result.Neighborhoods[j].Name;
                    }
                    outputRow[RMW.GetStr("IDS_VECOLUMNNAMEPHONENUMBER", this)] = result.PhoneNumber;
                    outputRow[ratingCountField] = result.RatingCount;
                    outputRow[reviewCountField] = result.ReviewCount;
                    outputRow[userRatingField] = result.UserRating;
                    if (includeDescriptions)
                    {
                        outputRow[RMW.GetStr("IDS_VECOLUMNNAMEDESC", this)] = result.Description;
                    }
                    outputRow[RMW.GetStr("IDS_VECOLUMNNAMEWEBSITE", this)] = result.Website;
                    resultTable.Rows.Add(outputRow);
                }

                // Sort also builds allOIDs, so the constructor must end with it before any row is
                // read.
                this.Sort(initialSorting);
            }

            /// <summary>
            /// Adds the same column to the DataTable and to the ESRI field list in one step, which
            /// keeps their orders aligned.
            /// </summary>
            private void AddField(string name, Type systemType, esriFieldType esriType)
            {
                resultTable.Columns.Add(name, systemType);

                IFieldEdit field = new FieldClass();
                field.Name_2 = name;
                field.Type_2 = esriType;
                fields.AddField(field);
            }

            private void AddShapeField()
            {
                // Defines point geometry without Z or M, with one spatial grid of size 10, in the
                // default spatial reference for the current dataset; the points themselves are
                // built in WGS84 by CreatePoint.
                IGeometryDefEdit geometryDef = (IGeometryDefEdit) new GeometryDefClass();
                geometryDef.GeometryType_2 = esriGeometryType.esriGeometryPoint;
                geometryDef.GridCount_2 = 1;
                geometryDef.set_GridSize(0, 10);
                geometryDef.AvgNumPoints_2 = 2;
                geometryDef.HasM_2 = false;
                geometryDef.HasZ_2 = false;
                geometryDef.SpatialReference_2 = SRUtilities.CreateDefaultSR(DatasetUtilities.CurrentDataset);

                IFieldEdit field = new FieldClass();
                field.Name_2 = "Shape";
                field.AliasName_2 = "Shape";
                field.Type_2 = esriFieldType.esriFieldTypeGeometry;
                field.GeometryDef_2 = geometryDef;
                fields.AddField(field);
            }

            public override IFieldsInfo Fields
            {
                get { return fieldsInfo; }
            }

            private int[] OIDs
            {
                // Visible OIDs have precedence over all OIDs
                get { return visibleOIDs ?? allOIDs; }
            }

            public override int RowCount
            {
                // Counts only the visible rows while a filter is active.
                get { return OIDs.Length; }
            }

            public override SearchResultSorting Sorting
            {
                // Holds the last sorting whose field was found in the table.
                get { return sorting; }
            }

            #region Filtering
            public override void Filter(IEnumerable<ISearchResultFilter> filters)
            {
                // A null filter set clears filtering and shows every row.
                if (filters == null)
                {
                    this.visibleOIDs = null;
                    return;
                }

                // strFilters collects the OIDs to hide, since each string filter passed in names
                // rows to exclude. Every element must be a FilterImpl from this class, or the cast
                // in foreach throws.
                var strFilters = new HashSet<int>();
                var numFilters = new List<Tuple<int, INumericFilter>>();
                foreach (FilterImpl f in filters)
                {
                    if (f is StringFilterImpl)
                    {
                        strFilters.UnionWith(((StringFilterImpl) f).OIDs);
                    }
                    else if (f is NumericFilterImpl)
                    {
                        // Numeric filters are stored with their column index so the row scan below
                        // can read by position.
                        numFilters.Add(Tuple.Create(this.resultTable.Columns.IndexOf(f.FieldName), (INumericFilter) f));
                    }
                }

                if (numFilters.Count > 0)
                {
                    int rc = this.resultTable.Rows.Count;
                    for (int i = 0; i < rc; i++)
                    {
                        // Rows already hidden by a string filter are not tested again. A row is
                        // hidden as soon as one numeric filter rejects it, including when its
                        // value is null; with Lower 2 and Upper 4, the values 1 and 5 are hidden
                        // while 2 and 4 stay.
                        if (!strFilters.Contains(i))
                        {
                            foreach (var t in numFilters)
                            {
                                object value = this.resultTable.Rows[i][t.Item1];
                                if (Convert.IsDBNull(value) || Convert.ToDouble(value) < t.Item2.Lower || Convert.ToDouble(value) > t.Item2.Upper)
                                {
                                    strFilters.Add(i);
                                    break;
                                }
                            }
                        }
                    }
                }
                
                // An empty filter collection leaves strFilters empty, which makes every row
                // visible.
                this.Filter(strFilters);
            }

            private void Filter(HashSet<int> oids)
            {
                if (oids == null)
                {
                    visibleOIDs = null;
                    return;
                }

                // Keeps the current sort order of allOIDs and drops only the hidden OIDs.
                visibleOIDs = allOIDs.Where(oid => !oids.Contains(oid)).ToArray();
            }

            public override IEnumerable<ISearchResultFilter> GetFilters(string fieldName)
            {
                // String fields produce one filter per distinct value, counted over the rows
                // visible now, with values grouped without regard to case.
                if (CanBuildStringHistogram(fieldName))
                {
                    var builder = new StringFilterBuilder(fieldName, StringComparer.CurrentCultureIgnoreCase);
                    foreach (int oid in OIDs)
                    {
                        // A null cell converts to an empty string, which the builder labels with
                        // IDS_EMPTY.
                        builder.Add(oid, Convert.ToString(this.resultTable.Rows[oid][fieldName]));
                    }
                    return builder.GetFilters();
                }
                if (CanBuildNumericHistogram(fieldName))
                {
                    // Numeric fields produce a single range filter whose bounds and histogram come
                    // from the visible rows.
                    return new ISearchResultFilter[] { new NumericFilterImpl(fieldName, this.resultTable, OIDs) };
                }
                // Other columns, such as id, address, phone and the category ids, offer no
                // filters.
                return null;
            }

            private bool CanBuildStringHistogram(string fieldName)
            {
                if (stringHistogramFields == null)
                {
                    // The set is filled once, after the constructor has created every generated
                    // column, so later calls only do a lookup.
                    stringHistogramFields = new HashSet<string>();
                    stringHistogramFields.Add(nameField);
                    stringHistogramFields.Add(calcMethodField);
                    foreach (string s in catFields)
                    {
                        stringHistogramFields.Add(s);
                    }
                    foreach (string s in matchCodeFields)
                    {
                        stringHistogramFields.Add(s);
                    }
                    foreach (string s in neighborhoodFields)
                    {
                        stringHistogramFields.Add(s);
                    }
                }
                return stringHistogramFields.Contains(fieldName);
            }
            private bool CanBuildNumericHistogram(string fieldName)
            {
                if (numericHistogramFields == null)
                {
                    numericHistogramFields = new HashSet<string>();
                    numericHistogramFields.Add(ratingCountField);
                    numericHistogramFields.Add(reviewCountField);
                    numericHistogramFields.Add(userRatingField);
                }
                return numericHistogramFields.Contains(fieldName);
            }
            #endregion

            #region GetRows
            public override void GetRows(int startIndex, int length, SearchResultRow[] buffer, int bufferOffset)
            {
                // startIndex is a position in the current view, not an OID, and startIndex +
                // length must not exceed RowCount.
                for (int i = 0; i < length; i++)
                {
                    int oid = OIDs[startIndex + i];
                    buffer[bufferOffset + i] = new Row(oid, this);
                }
            }

            /// <summary>
            /// Light view of one table row that captures its DataRow when created.
            /// </summary>
            private class Row : SearchResultRow
            {
                private int oid;
                private DataRow row;
                private Result result;

                public Row(int oid, Result result)
                {
                    this.oid = oid;
                    this.row = result.resultTable.Rows[oid];
                    this.result = result;
                }

                public override int Oid
                {
                    get { return oid; }
                }

                public override IGeometry GetShapeCopy()
                {
                    return result.CreatePoint(this.row);
                }

                public override object GetValue(int index)
                {
                    // Index 0 is the Shape field, which has no table column, so field index i
                    // reads column i-1; DBNull is returned as null.
                    object value = row[index - 1];
                    if (value == DBNull.Value)
                    {
                        return null;
                    }
                    return value;
                }

                internal override object Tag
                {
                    get { return null; }
                }
            }
            #endregion

            #region Sorting
            public override void Sort(SearchResultSorting sorting)
            {
                // String comparator would be nice, but unfortunately SortableBindingList<>
                // leaves it all up to IComparable<T> all the way down there in ListSortDescriptionCollection.Sort.
                int rows = this.resultTable.Rows.Count;
                // Each call starts again from table order, so sorts do not stack; OrderBy and
                // OrderByDescending are stable, so ties keep table order.
                allOIDs = new int[rows];
                for (int i = 0; i < rows; i++)
                {
                    allOIDs[i] = i;
                }

                // If the requested field is not a table column, such as Shape, allOIDs stays in
                // table order and the previous sorting is kept with its field name cleared.
                int columnIndex = this.resultTable.Columns.IndexOf(sorting.FieldName);
                if (columnIndex >= 0)
                {
                    this.sorting = sorting;
                    if (sorting.Descending)
                    {
                        // DBNull becomes null, which the default comparer ranks below any value,
                        // so empty cells come last when descending and first when ascending.
                        allOIDs = allOIDs.OrderByDescending(oid => Convert.IsDBNull(this.resultTable.Rows[oid][columnIndex]) ? null : this.resultTable.Rows[oid][columnIndex]).ToArray();
                    }
                    else
                    {
                        allOIDs = allOIDs.OrderBy(oid => Convert.IsDBNull(this.resultTable.Rows[oid][columnIndex]) ? null : this.resultTable.Rows[oid][columnIndex]).ToArray();
                    }

                    if (visibleOIDs != null)
                    {
                        // Assume a very generous overlap in sorting OIDs and visibleOIDs so the set is
                        // small comparing to allOIDs.
                        HashSet<int> filtered = new HashSet<int>(this.allOIDs);
                        // filtered becomes the set of hidden OIDs, and passing it to Filter
                        // rebuilds visibleOIDs in the new sort order.
                        filtered.ExceptWith(this.visibleOIDs);
                        Filter(filtered);
                    }
                }
                else
                {
                    // Rows still get re-ordered, but don't use it for further sorting:
                    this.sorting.FieldName = null;
                }
            }
            #endregion

            #region CreateFeatureLayer
            public override IFeatureLayer CreateFeatureLayer(IFeatureClassName fcName, string layerName, Set<int> removedTemporary, Set<int> removedPermanently, ITrackCancel trackCancel)
            {
                // One progress step per batch of 1000 rows, plus one; for example, 2500 rows give
                // 3 batches and a range of 0 to 4.
                ProgressorUtilities.SetRange(trackCancel, 0, (int)Math.Ceiling(this.RowCount / 1000.0) + 1);
                int[] indices;
                IFeatureClass featureClass = CreateOutputFeatureClass(fcName, fields, out indices);
                IFeatureCursor cursor = null;
                try
                {
                    // Insert(true) opens a buffered insert cursor, and the same feature buffer is
                    // refilled for each row.
                    cursor = featureClass.Insert(true);
                    IFeatureBuffer featureBuffer = featureClass.CreateFeatureBuffer();
                    SearchResultRow[] rows = new SearchResultRow[1000];
                    int offset = 0;
                    int totalRows = RowCount;
                    ISpatialReference sr = ((IGeoDataset) featureClass).SpatialReference;
                    while (offset < totalRows)
                    {
                        int length = Math.Min(totalRows - offset, 1000);
                        // Reads through GetRows, so the export follows the current sort and
                        // filter; the 1000-slot array is reused for every batch.
                        GetRows(offset, length, rows, 0);
                        for (int i = 0; i < length; i++)
                        {
                            SearchResultRow row = rows[i];
                            int oid = row.Oid;
                            // Rows the caller removed, temporarily or permanently, are skipped but
                            // still count toward the batch offset.
                            if (removedPermanently.Contains(oid) || removedTemporary.Contains(oid))
                            {
                                continue;
                            }
                            IGeometry shape = row.GetShapeCopy();
                            // ArcObjects write features with output SR into a geodatabase in Search SR:
                            SRUtilities.ProjectGeom(shape, sr);
                            featureBuffer.Shape = shape;
                            // Values are copied by source field position. Fields missing from the
                            // new class (index -1) are skipped, as are the geometry field, because
                            // the shape is already set, and blob fields.
                            for (int j = 0; j < this.fields.FieldCount; j++)
                            {
                                if (indices[j] < 0)
                                {
                                    continue;
                                }
                                IField field = this.fields.Field[j];
                                if (field.Type == esriFieldType.esriFieldTypeGeometry)
                                {
                                    continue;
                                }

                                if (field.Type == esriFieldType.esriFieldTypeBlob)
                                {
                                    continue;
                                }

                                featureBuffer.Value[indices[j]] = row.GetValue(j);
                            }
                            cursor.InsertFeature(featureBuffer);
                        }
                        // Flushes each batch before stepping the progressor, which also checks for
                        // cancellation.
                        cursor.Flush();
                        ProgressorUtilities.DoStepWithCheckCancel(trackCancel);
                        offset += length;
                    }
                    // The spatial index is built once, after all inserts.
                    GPFunctionUtilities.CreateSpatialIndex(featureClass);
                }
                finally
                {
                    if (cursor != null)
                    {
                        // Releases the COM cursor even when inserting fails or is cancelled.
                        Marshal.FinalReleaseComObject(cursor);
                    }
                }
                return CreateLayer(layerName, featureClass, indices);
            }

            private IFeatureClass CreateOutputFeatureClass(IFeatureClassName fcName, IFields fields, out int[] indices)
            {
                // fcName supplies both the class name and the workspace to open.
                IDatasetName datasetName = (IDatasetName) fcName;
                string name = datasetName.Name;
                IName wsName = (IName) datasetName.WorkspaceName;
                IFeatureWorkspace ws = (IFeatureWorkspace) wsName.Open();
                IFields newFields;
                IFeatureClass featureClass;
                DBUtilities.WorkspaceType wsType = DBUtilities.GetCurrentWorkspaceType();

                if (wsType == DBUtilities.WorkspaceType.FileGDB)
                {
                    // In a file geodatabase any extension is stripped from the name, so
                    // Listings.shp becomes Listings.
                    featureClass = DBUtilities.CreateFeatureClass(ws, Path.GetFileNameWithoutExtension(name), fields, out newFields);
                }
                else
                {
                    featureClass = DBUtilities.CreateFeatureClass(ws, name, fields, out newFields);
                }

                int fc = fields.FieldCount;
                indices = new int[fc];
                // indices[i] is the position in the new class of source field i, matched by the
                // name in newFields, or -1 when FindField does not find it.
                for (int i = 0; i < fc; i++)
                {
                    indices[i] = featureClass.FindField(newFields.Field[i].Name);
                }

                return featureClass;
            }

            private IFeatureLayer CreateLayer(string layerName, IFeatureClass featureClass, int[] indices)
            {
                FeatureLayerClass layer = new FeatureLayerClass();
                layer.Name = layerName;
                layer.FeatureClass = featureClass;
                // A field gets an alias only if it exists in the new class and GetFieldAlias
                // returns a non-empty alias for it.
                int fc = this.Fields.FieldCount;
                ITableFields fields = layer;
                for (int i = 0; i < fc; i++)
                {
                    if (indices[i] < 0)
                    {
                        continue;
                    }

                    string alias = GetFieldAlias(i);
                    if (!string.IsNullOrEmpty(alias))
                    {
                        fields.FieldInfo[indices[i]].Alias = alias;
                    }
                }
                return layer;
            }

            private IGeometry CreatePoint(DataRow row)
            {
                if (spatialReference == null)
                {
                    spatialReference = SRUtilities.CreateWGS84SR();
                }
                IPoint point = new PointClass();
                // Longitude is X and latitude is Y; both columns are typed double, so the casts
                // hold for filled cells.
                point.PutCoords((double) row[lonField], (double) row[latField]);
                point.SpatialReference = spatialReference;
                return point;
            }
            #endregion

            #region Filter Implementation
            /// <summary>
            /// Groups OIDs by field value with the comparer it is given, so with a case-insensitive
            /// comparer Cafe and CAFE fall into one filter.
            /// </summary>
            private class StringFilterBuilder
            {
                private string fieldName;
                private Dictionary<string, HashSet<int>> histogram;

                public StringFilterBuilder(string fieldName, StringComparer comparer)
                {
                    this.fieldName = fieldName;
                    this.histogram = new Dictionary<string, HashSet<int>>(comparer);
                }

                public void Add(int oid, string value)
                {
                    HashSet<int> set;
                    if (!this.histogram.TryGetValue(value, out set))
                    {
                        set = new HashSet<int>();
                        this.histogram.Add(value, set);
                    }
                    set.Add(oid);
                }

                public IEnumerable<StringFilterImpl> GetFilters()
                {
                    // Orders groups from largest to smallest and labels an empty value with
                    // IDS_EMPTY. The method is an iterator, so this work runs only when the caller
                    // enumerates it.
                    IEnumerable<StringFilterImpl> filters = this.histogram.OrderByDescending(p => p.Value.Count).Select(p => new StringFilterImpl(this.fieldName, p.Value.ToArray(), p.Key == "" ? res.localization.IDS_EMPTY : p.Key));
                    int i = 0;
                    List<int> rest = new List<int>();
                    foreach (StringFilterImpl f in filters)
                    {
                        // The five largest groups are returned as they are, and all remaining OIDs
                        // go into one IDS_OTHER filter; seven distinct values give five filters
                        // plus one holding the two smallest groups.
                        if (i < 5)
                        {
                            yield return f;
                        }
                        else
                        {
                            rest.AddRange(f.OIDs);
                        }
                        i++;
                    }
                    if (rest.Count > 0)
                    {
                        yield return new StringFilterImpl(this.fieldName, rest.ToArray(), res.localization.IDS_OTHER);
                    }
                }
            }

            /// <summary>
            /// Base for both filter kinds; Filter tells them apart by runtime type.
            /// </summary>
            private class FilterImpl : ISearchResultFilter
            {
                public FilterImpl(string fieldName)
                {
                    FieldName = fieldName;
                }

                public string FieldName { get; private set; }
            }

            /// <summary>
            /// Carries the OIDs that share one value and the label shown for it.
            /// </summary>
            private class StringFilterImpl : FilterImpl, IStringFilter
            {
                private string label;

                public StringFilterImpl(string fieldName, int[] oids, string label)
                    : base(fieldName)
                {
                    OIDs = oids;
                    this.label = label;
                }

                public string Label
                {
                    get { return label; }
                }

                public int[] OIDs
                {
                    get; private set;
                }

                public int RowCount
                {
                    get { return OIDs.Length; }
                }
            }

            private class NumericFilterImpl : FilterImpl, INumericFilter
            {
                public NumericFilterImpl(string fieldName, DataTable table, int[] oids)
                    : base(fieldName)
                {
                    // Scans only the given OIDs, skipping nulls, to find Min and Max. Lower and
                    // Upper start at that full range and can be narrowed to drive Filter.
                    List<double> values = new List<double>(table.Rows.Count);
                    Min = double.MaxValue;
                    Max = double.MinValue;
                    int fieldIndex = table.Columns.IndexOf(fieldName);

                    foreach (int oid in oids)
                    {
                        object value = table.Rows[oid][fieldIndex];
                        if (Convert.IsDBNull(value))
                        {
                            continue;
                        }
                        double d = Convert.ToDouble(value);
                        if (d > Max)
                        {
                            Max = d;
                        }
                        if (d < Min)
                        {
                            Min = d;
                        }
                        values.Add(d);
                    }
                    Lower = Min;
                    Upper = Max;

                    // A histogram is built only when the values span a range. With one distinct
                    // value or none, Histogam stays null, and with no values Min and Max keep
                    // their starting extremes.
                    if (Max > Min)
                    {
                        int freqCount;
                        if (table.Columns[fieldName].DataType == typeof(int))
                        {
                            // Integer columns use one bucket per unit of range, up to 20, so
                            // values 1 to 5 give 4 buckets of width 1.
                            freqCount = Math.Min((int)(Max - Min), 20);
                        }
                        else
                        {
                            freqCount = 20;
                        }

                        Histogam = new int[freqCount];
                        double w = (Max - Min) / freqCount;
                        foreach (double d in values)
                        {
                            // Truncating the offset picks the bucket. The maximum lands one past
                            // the end and is clamped into the last bucket: 5 gives (5-1)/1 = 4,
                            // which is moved to 3.
                            int i = (int)((d - Min) / w);
                            if (i >= freqCount)
                            {
                                i = freqCount - 1;
                            }
                            Histogam[i]++;
                        }
                    }
                }

                public double Lower { get; set; }
                public double Upper { get; set; }
                public double Min { get; private set; }
                public double Max { get; private set; }
                public int[] Histogam { get; private set; }
            }
            #endregion
        }
    }
}
