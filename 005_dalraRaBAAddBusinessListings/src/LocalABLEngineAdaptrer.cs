/*
 * Wraps the BABusinessObjectsLib business-listing engine and its COM result objects behind the
 * IBaseABL* interfaces. LocalABLEngineAdaptrer forwards calls to the engine, and Search and
 * ApplyFilters wrap what the engine returns in LocalABLSearchResultsAdapter. That adapter hands
 * out further wrappers for classificator results, categories, filters, rows and fields. Going the
 * other way, ApplyFilters unwraps its arguments by direct casts, so it only accepts adapters built
 * here. COM-holding adapters release their object in ReleaseComObject and null the field, so a
 * later member call on a released adapter throws NullReferenceException.
 */
using System;
using BABusinessObjectsLib;
using ESRI.ArcGIS.Geometry;

namespace dalraRa.BAAddBusinessListings
{
    /// <summary>
    /// Owns the engine it is given: Dispose final-releases it, after which every forwarding member
    /// fails because Engine is null.
    /// </summary>
    public class LocalABLEngineAdaptrer : IBaseABLEngine
    {
        /// <summary>
        /// Lazy caches for the four metadata getters below. They are not cleared on release, so
        /// cached values are still returned after the engine is gone. A null value from the engine
        /// is not cached and is queried again on the next read.
        /// </summary>
        private string defaultFieldForSorting;
        private string businessDatasetName;
        private ISpatialReference srOfBusinessFC;
        private IEnvelope extentOfBusinessFC;

        public IABLEngine Engine { get; private set; }

        public LocalABLEngineAdaptrer(IABLEngine engine)
        {
            // Rejecting null here lets every forwarding member dereference Engine without checks
            // until the engine is released.
            if (engine == null)
                throw new ArgumentNullException("engine");
            Engine = engine;
        }

        #region IBaseABLEngine Members

        public void Dispose()
        {
            ReleaseComObject(true);
        }

        /// <summary>
        /// With final=true the runtime wrapper's count drops straight to zero; with false it drops
        /// by one. Engine is nulled either way, so a second call does nothing.
        /// </summary>
        public void ReleaseComObject(bool final)
        {
            if (Engine != null)
            {
                if (final)
                    Marshal.FinalReleaseComObject(Engine);
                else
                    Marshal.ReleaseComObject(Engine);
                Engine = null;
            }
        }

        public void Init(string metadataFilePath)
        {
            Engine.Init(metadataFilePath);
        }

        public void PutBusinessTypeCodes(string businessTypeFieldName, string businessTypeCodesSeparatedByComma, bablBooleanOperator boolOperatorToCombine)
        {
            Engine.PutBusinessTypeCodes(businessTypeFieldName, businessTypeCodesSeparatedByComma, boolOperatorToCombine);
        }

        /// <summary>
        /// Write-only; the geometry goes straight to the engine and is not kept here.
        /// </summary>
        public IGeometry CurrentAnalysisExtent
        {
            set { Engine.CurrentAnalysisExtent = value; }
        }

        public IGeometry CurrentMapExtent
        {
            set { Engine.CurrentMapExtent = value; }
        }

        public IBaseABLSearchResults Search(string keywords, bool exactMatch, bool searchInCompanyNameOnly,
            IABLLocationFilter locationFilter, int maxNumberOfBusinesses, bool isRecycledSearchResult)
        {
            // Direct cast: any IABLLocationFilter other than the library's ABLLocationFilter
            // throws InvalidCastException, while null passes through as null.
            var aBLLocationFilter = (ABLLocationFilter)locationFilter;
            // Each search returns a new adapter that owns the engine's result and final-releases
            // it when disposed.
            return new LocalABLSearchResultsAdapter(
                Engine.Search(keywords, exactMatch, searchInCompanyNameOnly, aBLLocationFilter,
                    maxNumberOfBusinesses, isRecycledSearchResult));
        }

        public IBaseABLSearchResults ApplyFilters(IBaseABLSearchResults inputSearchResults, IBaseABLSetOfFilters setOfAppliedFilters, IBaseABLSetOfFilters setOfConstraints)
        {
            // All three arguments must be adapters from this file; any other implementation throws
            // InvalidCastException, and a null argument throws NullReferenceException when its
            // property is read.
            var inputSR = ((LocalABLSearchResultsAdapter)inputSearchResults).SearchResults;
            // LocalABLFilters builds a new library filter set on every read, so both sets here are
            // fresh COM objects made for this one call.
            var setOfApplFilters = ((ABLSetOfFiltersAdapter)setOfAppliedFilters).LocalABLFilters;
            var setOfConstr = ((ABLSetOfFiltersAdapter)setOfConstraints).LocalABLFilters;
            return new LocalABLSearchResultsAdapter(Engine.ApplyFilters(inputSR, setOfApplFilters, setOfConstr));
        }

        public ESRI.ArcGIS.esriSystem.ITrackCancel TrackCancel
        {
            get { return Engine.TrackCancel; }
            set { Engine.TrackCancel = value; }
        }

        public string DefaultFieldForSorting
        {
            // Read from BusinessDatasetInfo on first access, then served from the field.
            get { return defaultFieldForSorting ?? (defaultFieldForSorting = Engine.BusinessDatasetInfo.DefaultFieldForSorting); }
        }

        public string BusinessDatasetName
        {
            get { return businessDatasetName ?? (businessDatasetName = Engine.BusinessDatasetInfo.Name); }
        }

        public EngineKind EngineKind
        {
            get { return BAAddBusinessListings.EngineKind.Local; }
        }

        public IABLMainDataFieldInfo GetField(string name)
        {
            return Engine.BusinessDatasetInfo.GetField(name);
        }

        public void _InitCppDebugLog(IABLDebugLog pExternalDebugLogImpl)
        {
            Engine._InitCppDebugLog(pExternalDebugLogImpl);
        }

        public ISpatialReference SROfBusinessFC
        {
            get
            {
                // The business feature class is cast to IGeoDataset to reach its spatial
                // reference; Extent below works the same way.
                return srOfBusinessFC ?? (srOfBusinessFC = ((ESRI.ArcGIS.Geodatabase.IGeoDataset)Engine.BusinessesFeatureClass).SpatialReference);
            }
        }

        public IEnvelope ExtentOfBusinessFC
        {
            get
            {
                return extentOfBusinessFC ?? (extentOfBusinessFC = ((ESRI.ArcGIS.Geodatabase.IGeoDataset)Engine.BusinessesFeatureClass).Extent);
            }
        }

        #endregion

    } // class LocalABLEngineAdaptrer

    /// <summary>
    /// Owns one ABLSearchResults. The internal SearchResults property exposes it so ApplyFilters
    /// can hand the raw object back to the engine.
    /// </summary>
    class LocalABLSearchResultsAdapter : IBaseABLSearchResults
    {
        private ABLSearchResults searchResults;
        public LocalABLSearchResultsAdapter(ABLSearchResults searchResults)
        {
            this.searchResults = searchResults;
        }

        internal ABLSearchResults SearchResults { get { return searchResults; } }

        #region IBaseABLSearchResults Members

        public void Dispose()
        {
            ReleaseComObject(true);
        }

        public void ReleaseComObject(bool final)
        {
            if (searchResults != null)
            {
                if (final)
                    Marshal.FinalReleaseComObject(searchResults);
                else
                    Marshal.ReleaseComObject(searchResults);
                searchResults = null;
            }
        }

        /// <summary>
        /// Every read creates a new LocalABLClassificatorAdapter, and each one final-releases what
        /// it holds when disposed.
        /// </summary>
        public IBaseABLClassificatorResults ClassificatorResults
        {
            get{ return new LocalABLClassificatorAdapter(searchResults.ClassificatorResults); }
        }

        public int Count
        {
            get{ return searchResults.Count; }
        }

        public void GetHistogram(string fieldName, int gridCount, out double min, out double max, out int[] values)
        {
            searchResults.GetHistogram(fieldName, gridCount, out min, out max, out values);
        }

        public IBaseABLSetOfRows GetRows(int lStartIndex, int lNumberOfRowsToReturn, IABLSetOfIDs pSubfieldIndices)
        {
            // Direct cast: pSubfieldIndices must be the library's ABLSetOfIDs or null.
            var setOfIds = (ABLSetOfIDs)pSubfieldIndices;
            var setOfRows = searchResults.GetRows(lStartIndex, lNumberOfRowsToReturn, setOfIds);
            return new LocalABLSetOfRowsAdapter(setOfRows);
        }

        public void SortByField(string fieldName, bool isDescendingOrder)
        {
            searchResults.SortByField(fieldName, isDescendingOrder);
        }

        public IFieldsInfo Fields
        {
            // Every read wraps the result table's Fields in a new FieldsInfo, which final-releases
            // that collection when disposed.
            get { return new FieldsInfo(searchResults.Table.Fields); }
        }

        public ESRI.ArcGIS.Carto.IFeatureLayer CreateFeatureLayer(ESRI.ArcGIS.Geodatabase.IFeatureClassName featureClassName, string layerName, int[] excludeList, int[] includeList, ESRI.ArcGIS.esriSystem.ITrackCancel trackCancel)
        {
            // Fixed arguments: page number 0, page size -1 and no provider name. The provider
            // connection string that comes back is discarded.
            int lPageNumber = 0;
            int pageSize = -1;
            string providerName = null;
            string providerConnectionString;
            return searchResults.CreateFeatureLayer(featureClassName, layerName, excludeList, includeList, lPageNumber, pageSize, providerName, trackCancel, out providerConnectionString);
        }
        public string ShapeFieldName
        {
            // The result table is cast to IFeatureClass; a table of another kind throws
            // InvalidCastException.
            get { return ((ESRI.ArcGIS.Geodatabase.IFeatureClass)searchResults.Table).ShapeFieldName; }
        }

        #endregion

    }

    /// <summary>
    /// Gives index-based access to classification categories. Each GetCategory call wraps the
    /// library category in a new LocalABLFilterCategoryAdapter.
    /// </summary>
    class LocalABLClassificatorAdapter : IBaseABLClassificatorResults
    {
        IABLClassificatorResults classficatorResults;
        public LocalABLClassificatorAdapter(IABLClassificatorResults classficatorResults)
        {
            this.classficatorResults = classficatorResults;
        }

        #region IClassificatorResults Members

        public void Dispose()
        {
            ReleaseComObject(true);
        }

        public void ReleaseComObject(bool final)
        {
            if (classficatorResults != null)
            {
                if (final)
                    Marshal.FinalReleaseComObject(classficatorResults);
                else
                    Marshal.ReleaseComObject(classficatorResults);
                classficatorResults = null;
            }
        }

        public IBaseABLFilterCategory GetCategory(int lCategoryIndex)
        {
            return new LocalABLFilterCategoryAdapter(classficatorResults.GetCategory(lCategoryIndex));
        }

        public int NumberOfCategories
        {
            get { return classficatorResults.NumberOfCategories; }
        }

        #endregion
    }

    class LocalABLFilterCategoryAdapter : IBaseABLFilterCategory
    {
        ABLFilterCategory filterCategory;
        public LocalABLFilterCategoryAdapter(ABLFilterCategory filterCategory)
        {
            this.filterCategory = filterCategory;
        }

        #region IFilterCategory Members

        public void Dispose()
        {
            ReleaseComObject(true);
        }

        public void ReleaseComObject(bool final)
        {
            if (filterCategory != null)
            {
                if (final)
                    Marshal.FinalReleaseComObject(filterCategory);
                else
                    Marshal.ReleaseComObject(filterCategory);
                filterCategory = null;
            }
        }

        public bool IsCategoryOfRangeFilters
        {
            // The category's ClassificatorFieldInfo is cast to IABLBusinessIndexFieldInfo; field
            // info of another kind throws InvalidCastException.
            get { return ((IABLBusinessIndexFieldInfo)filterCategory.ClassificatorFieldInfo).IsCategoryOfRangeFilters; }
        }

        public int FieldIndex
        {
            get { return filterCategory.FieldIndex; }
        }

        public string FieldName
        {
            get { return filterCategory.FieldName; }
        }

        public int NumberOfFilters
        {
            get { return filterCategory.NumberOfFilters; }
        }

        public IBaseABLFilter GetFilter(int filterIndex)
        {
            // The returned LocalABLFilterAdapter can later be added to an ABLSetOfFiltersAdapter,
            // which unwraps it back to this ABLFilter.
            return new LocalABLFilterAdapter(filterCategory.GetFilter(filterIndex));
        }

        #endregion
    }

    /// <summary>
    /// A managed list of filters that becomes a library ABLSetOfFilters only when LocalABLFilters
    /// is read. Add accepts any IBaseABLFilter, but the conversion handles just two kinds.
    /// </summary>
    public class ABLSetOfFiltersAdapter : IBaseABLSetOfFilters
    {
        System.Collections.Generic.List<IBaseABLFilter> filters = new System.Collections.Generic.List<IBaseABLFilter>();
         
        #region IBaseABLSetOfFilters Members

        public BABusinessObjectsLib.ABLSetOfFilters LocalABLFilters 
        {
            get
            {
                // A new COM set is built on every read, in list order, and nothing from earlier
                // reads is reused.
                var retVal = new ABLSetOfFiltersClass();
                LocalABLFilterAdapter lfa;
                ABLNumericRangeFilterAdapter nrfa;
                foreach (var filter in filters)
                {
                    lfa = filter as LocalABLFilterAdapter;
                    nrfa = filter as ABLNumericRangeFilterAdapter;
                    // Range adapters hold only managed values, so a library filter is created from
                    // them with InitRange; for example, field index 3 with min 10 and max 50
                    // becomes a new ABLFilter over that range. Library filters are added as-is.
                    // Any other kind throws partway through the loop, and the set built so far is
                    // never returned.
                    if (nrfa != null)
                    {
                        var nrf = new ABLFilterClass();
                        nrf.InitRange(nrfa.FieldIndex, nrfa.Min, nrfa.Max);
                        retVal.Add(nrf);
                    }
                    else if (lfa != null)
                        retVal.Add(lfa.Filter);
                    else
                        throw new Exception("Unsupported type of filter object.");
                }
                return retVal;
            }
        }

        public void Add(IBaseABLFilter filter)
        {
            filters.Add(filter);
        }

        public int Count
        {
            get { return filters.Count; }
        }

        public IBaseABLFilter GetAt(int index)
        {
            // Gives ArgumentOutOfRangeException named "index" instead of the list's own exception;
            // with two filters, only 0 and 1 are valid.
            if (index < 0 || index >= filters.Count)
                throw new ArgumentOutOfRangeException("index");
            return filters[index];
        }

        public void Clear()
        {
            filters.Clear();
        }

        #endregion
        /// <summary>
        /// Only empties the list; the filters it held are neither disposed nor released.
        /// </summary>
        public void Dispose()
        {
            Clear();
        }
    } // End ABLSetOfFiltersAdapter

    /// <summary>
    /// Wraps a library ABLFilter. The internal Filter property lets ABLSetOfFiltersAdapter put this
    /// same object into the set it builds for the engine.
    /// </summary>
    class LocalABLFilterAdapter : IBaseABLFilter
    {
        ABLFilter filter;

        public LocalABLFilterAdapter(ABLFilter filter)
        {
            this.filter = filter;
        }

        internal ABLFilter Filter { get { return filter; } }

        public int NumberOfFeatures
        {
            get { return filter.NumberOfFeatures; }
        }

        public object SingleValue
        {
            get { return filter.SingleValue; }
        }

        public int FieldIndex
        {
            get { return filter.FieldIndex; }
        }

        /// <summary>
        /// Unlike most adapters here, Dispose decrements the COM reference by one instead of doing
        /// a final release.
        /// </summary>
        public void Dispose()
        {
            ReleaseComObject(false);
        }

        public void ReleaseComObject(bool final)
        {
            if (filter != null)
            {
                if (final)
                    Marshal.FinalReleaseComObject(filter);
                else
                    Marshal.ReleaseComObject(filter);
                filter = null;
            }
        }
    }

    /// <summary>
    /// A purely managed range filter over one field. It owns no COM object, so Dispose is empty,
    /// and numberOfFeatures is -1 when no count is given.
    /// </summary>
    public class ABLNumericRangeFilterAdapter : IBaseABLFilter, IBaseABLNumericRangeFlter
    {
        double dMin;
        double dMax;
        int fieldIndex;
        int numberOfFeatures;
        public ABLNumericRangeFilterAdapter(int fieldIndex, double dMin, double dMax, int numberOfFeatures = -1)
        {
            this.fieldIndex = fieldIndex;
            this.dMin = dMin;
            this.dMax = dMax;
            this.numberOfFeatures = numberOfFeatures;
        }

        #region IBaseABLNumericRangeFlter Members

        public object SingleValue
        {
            // A range has no single value, so this getter always throws.
            get { throw new NotSupportedException(); }
        }

        public int NumberOfFeatures
        {
            get { return numberOfFeatures; }
        }

        public int FieldIndex
        {
            get { return fieldIndex; }
        }

        public double Min
        {
            get { return dMin; }
        }

        public double Max
        {
            get { return dMax; }
        }

        public void Dispose()
        {
        }

        public override string ToString()
        {
            // For field index 2, min 0, max 100 and no count, this gives
            // "(ABLNumericRangeFilterAdapter: field index: 2, min: 0, max: 100, number of
            // features: -1)".
            return string.Format("(ABLNumericRangeFilterAdapter: field index: {0}, min: {1}, max: {2}, number of features: {3})",
                FieldIndex, Min, Max, NumberOfFeatures);
        }

        #endregion
    }

    /// <summary>
    /// A field description with two sources. The first constructor wraps an existing field and
    /// copies its metadata, including IsNumeric and IsNullable. The
    /// second constructor describes a field that is only created on demand by the Field getter.
    /// </summary>
    class FieldWrapper : IFieldWrapper
    {
        /// <summary>
        /// Stays null after the second constructor until Field is first read; from then on it holds
        /// the field created there.
        /// </summary>
        ESRI.ArcGIS.Geodatabase.IField field;
        #region IFieldWrapper Members

        /// <summary>
        /// The field is read at once, so a null argument throws NullReferenceException.
        /// </summary>
        public FieldWrapper(ESRI.ArcGIS.Geodatabase.IField field, int fieldIndex)
        {
            this.field = field;
            Name = field.Name;
            AliasName = field.AliasName;
            Type = field.Type;
            Length = field.Length;
            FieldIndex = fieldIndex;
            IsNumeric = field.Type.IsNumeric();
            IsNullable = field.IsNullable;
        }

        public FieldWrapper(string name, ESRI.ArcGIS.Geodatabase.esriFieldType type, string alias, int fieldIndex, bool isNullable = false, int length = -1,
            ESRI.ArcGIS.Geodatabase.IGeometryDef geomDef = null)
        {
            Name = name;
            Type = type;
            AliasName = alias;
            FieldIndex = fieldIndex;
            Length = length;
            IsNumeric = type.IsNumeric();
            IsNullable = isNullable;
            // Reading Field here creates the field from the values just set, then the geometry
            // definition is assigned to it through IFieldEdit.
            if (geomDef != null)
            {
                ((ESRI.ArcGIS.Geodatabase.IFieldEdit)Field).GeometryDef = geomDef;
            }
        }

        public string Name { get; private set; }

        public string AliasName { get; private set; }

        public ESRI.ArcGIS.Geodatabase.esriFieldType Type { get; private set; }

        public int FieldIndex { get; private set; }

        public int Length { get; private set; }

        public bool IsNumeric { get; private set; }

        public bool IsNullable { get; private set; }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Drops one reference rather than doing a final release; a wrapper with no field yet
            // releases nothing.
            ReleaseComObject(false);
        }

        #endregion

        #region IWrapperOfComObject Members

        public void ReleaseComObject(bool final)
        {
            if (field != null)
            {
                if (final)
                    Marshal.FinalReleaseComObject(field);
                else
                    Marshal.ReleaseComObject(field);
                field = null;
            }
        }

        #endregion

        public override string ToString()
        {
            // Output starts with a newline, and the length appears only when it is non-negative.
            // For name NAME, type esriFieldTypeString, alias Name, index 1 and length 50, it gives
            // a newline followed by "(FieldWrapper: NAME, type: esriFieldTypeString, alias: Name,
            // index: 1, length: 50)".
            return Environment.NewLine +
                string.Format("(FieldWrapper: {0}, type: {1}, alias: {2}, index: {3}", Name, Type, AliasName, FieldIndex) +
                (Length >= 0 ? string.Format(", length: {0}", Length) : "") + ")";
        }

        public ESRI.ArcGIS.Geodatabase.IField Field 
        {
            // Created on first read from the stored properties and then cached. After
            // ReleaseComObject nulls the field, the next read creates a new one.
            get { return field ?? (field = ((ESRI.ArcGIS.Geodatabase.IField)new ESRI.ArcGIS.Geodatabase.FieldClass()).Set(Name, Type, AliasName, IsNullable, true, Length, -1)); }
        }
    }

    /// <summary>
    /// Wraps an IFields collection. FindField passes the collection's answer through unchanged.
    /// </summary>
    class FieldsInfo : IFieldsInfo
    {
        ESRI.ArcGIS.Geodatabase.IFields fields;
        public FieldsInfo(ESRI.ArcGIS.Geodatabase.IFields fields)
        {
            this.fields = fields;
        }

        #region IFieldsInfo Members

        public void Dispose()
        {
            ReleaseComObject(true);
        }

        public void ReleaseComObject(bool final)
        {
            if (fields != null)
            {
                if (final)
                    Marshal.FinalReleaseComObject(fields);
                else
                    Marshal.ReleaseComObject(fields);
                fields = null;
            }
        }

        public int FieldCount
        {
            get { return fields.FieldCount; }
        }

        public int FindField(string name)
        {
            return fields.FindField(name);
        }

        public IFieldWrapper get_Field(int i)
        {
            // A new wrapper on every call, with i recorded as its FieldIndex.
            return new FieldWrapper(fields.get_Field(i), i);
        }

        #endregion
    }

    /// <summary>
    /// Owns one library row, final-released on Dispose. Reads and writes are forwarded by field
    /// index.
    /// </summary>
    class LocalABLRowValuesAdapter : IBaseABLRowValues
    {
        BABusinessObjectsLib.ABLRowValues baseRowValues;
        public LocalABLRowValuesAdapter(BABusinessObjectsLib.ABLRowValues baseRowValues)
        {
            this.baseRowValues = baseRowValues;
        }
     
        #region IBaseABLRowValues Members

        public void Dispose()
        {
            ReleaseComObject(true);
        }

        public void ReleaseComObject(bool final)
        {
            if (baseRowValues != null)
            {
                if (final)
                    Marshal.FinalReleaseComObject(baseRowValues);
                else
                    Marshal.ReleaseComObject(baseRowValues);
                baseRowValues = null;
            }
        }

        public int Count
        {
           get{ return baseRowValues.Count; }
        }

        public object GetAt(int lFieldIndex)
        {
            return baseRowValues.GetAt(lFieldIndex);
        }

        public void Init(int lSize, int lOidFieldIndex)
        {
            // Do nothing here, as we should have already been initialized 
        }

        public int OID
        {
            get { return baseRowValues.OID; }
        }

        public void SetAt(int lFieldIndex, object pValue)
        {
            // The library takes the value by ref, but only the parameter copy is passed, so any
            // change the library makes to it is not seen by the caller.
            this.baseRowValues.SetAt(lFieldIndex, ref pValue);
        }

        #endregion
    }

    /// <summary>
    /// Wraps the library's row cursor. Reset, MoveNext, Current and Rows all move or read that one
    /// shared position.
    /// </summary>
    class LocalABLSetOfRowsAdapter : IBaseABLSetOfRows
    {
        BABusinessObjectsLib.ABLSetOfRows rows;

        public LocalABLSetOfRowsAdapter(BABusinessObjectsLib.ABLSetOfRows rows)
        {
            this.rows = rows;
        }

        #region IBaseABLSetOfRows Members

        public void Dispose()
        {
            ReleaseComObject(true);
        }

        public void ReleaseComObject(bool final)
        {
            if (rows != null)
            {
                if (final)
                    Marshal.FinalReleaseComObject(rows);
                else
                    Marshal.ReleaseComObject(rows);
                rows = null;
            }
        }

        public void Reset()
        {
            rows.Reset();
        }

        public bool MoveNext()
        {
            return rows.MoveNext();
        }

        public IBaseABLRowValues Current
        {
            // Every read wraps the current row in a new LocalABLRowValuesAdapter, which
            // final-releases that row when disposed.
            get { return new LocalABLRowValuesAdapter(rows.Current); }
        }

        public int CurrentOID
        {
            get { return rows.CurrentOID; }
        }

        public int Count
        {
            get { return rows.Count; }
        }

        public System.Collections.Generic.IEnumerable<IBaseABLRowValues> Rows
        {
            get
            {
                // Runs lazily, when enumeration starts. It resets the shared cursor, so every
                // enumeration begins at the first row, and manual MoveNext or Reset calls made
                // during an enumeration change what it yields.
                this.Reset();
                while (this.MoveNext())
                {
                    yield return this.Current;
                }
            }
        }

        #endregion
    }
}
