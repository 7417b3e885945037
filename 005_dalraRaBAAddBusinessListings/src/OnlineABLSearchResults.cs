/*
 * Holds the columns of an online business-listings response in memory and serves them as sortable,
 * filterable search results that can be exported to a point feature layer. The constructor builds
 * a values object per field, builds row arrays indexed by storage position, detects the OID and
 * ADDR fields and applies a default sort. Sorting only records a field and a direction; reading
 * rows turns storage indices into display order through the sorting field's precomputed index
 * lists. ApplyFilters removes the storage indices each filter rejects and builds a new instance
 * from the surviving values, carrying the sort over. CreateFeatureLayer writes the included rows
 * into a new feature class and layer file in the active project's custom data folder, reporting
 * progress and credits, and deletes the partial output on failure or cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Threading;
using System.Threading.Tasks;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using dalraRa.Common;
using BABusinessObjectsLib;
using BACommonInterfacesLib;
using BAInterfaces;

namespace dalraRa.BAAddBusinessListings
{
    /// <summary>
    /// Columns are kept per field in storage order, which is the order of the response arrays;
    /// display order is derived on demand from the current sort, so sorting never moves data.
    /// </summary>
    class OnlineABLSearchResults : OnlineABLCommon, IBaseABLSearchResults
    {
        public OnlineABLSearchResults(IDictionary<string, object[]> fieldNameToValuesInStorageOrder, IList<IFieldWrapper> fieldInfosObjsInOrderOfFieldsInResponse, string dataProviderName)
        {
            // One values object per field in response order, so this list shares positions with
            // fieldInfosObjs_; a field missing from the dictionary throws KeyNotFoundException
            // here.
            fieldIndexToValuesObj_ = fieldInfosObjsInOrderOfFieldsInResponse.map(fieldInfo => new OnlineABLFieldValues(fieldNameToValuesInStorageOrder[fieldInfo.Name], fieldInfo.castTo<FieldWrapper>()));
            fieldInfosObjs_ = fieldInfosObjsInOrderOfFieldsInResponse.Cast<FieldWrapper>().ToList();
            // Name lookups elsewhere index fieldIndexToValuesObj_ and fieldInfosObjs_ with this
            // FieldIndex, so it must equal the field's position in the response list.
            fieldNameToIndex_ = fieldInfosObjsInOrderOfFieldsInResponse.map(fieldInfo => Utils.pair(fieldInfo.Name, fieldInfo.castTo<FieldWrapper>().FieldIndex)).ToDictionary();
            // The row count comes from the first field's array; for example, 3 fields of 120
            // values give 120, and no fields give 0.
            count_ = fieldInfosObjsInOrderOfFieldsInResponse.Any() ? fieldNameToValuesInStorageOrder[fieldInfosObjsInOrderOfFieldsInResponse[0].Name].Length : 0;
            dataProviderName_ = dataProviderName;
            // The row list is indexed by storage index, which is how getValuesOfRowsInDisplayOrder
            // resolves the sorted index lists into rows.
            rowsIndexInStorageOrderToRowValues_ = Utils.zip(fieldNameToValuesInStorageOrder.Values.ToList(), false).ToList();

            // Try to find out which field is an OID.
            oidFieldIndex_ = -1;
            foreach (var nameAndIndex in fieldNameToIndex_)
            {
                var fi = fieldInfosObjs_[nameAndIndex.Value];
                if (fi.Type == esriFieldType.esriFieldTypeOID || fi.Name == "OBJECTID" || fi.Name == "OID")
                {
                    oidFieldIndex_ = nameAndIndex.Value;
                }
            }


            // Automatically sort the results by first string field.
            var fieldToSortBy = fieldInfosObjs_.FirstOrDefault(fi => fi.Name == "CONAME" || fi.Type == esriFieldType.esriFieldTypeString && fi.Name != "LOCNUM");
            // Without a match the sort stays on the default field index 0, ascending.
            if (fieldToSortBy != null)
            {
                SortByField(fieldToSortBy.Name, false);
            }


            // TryGetValue writes 0 on a miss, which is a real field index, hence the explicit
            // reset to -1 before it is passed to OnlineABLRowValues.
            if (!fieldNameToIndex_.TryGetValue("ADDR", out addrFieldIndex_))
            {
                addrFieldIndex_ = -1;
            }
        }

        
        #region IABLSearchResults implementation

        public void Dispose()
        {
        }

        public IBaseABLClassificatorResults ClassificatorResults
        {
            // A new classificator wrapper over this instance is built on every read.
            get { return new OnlineABLClassificatorResults(this); }
        }

        public int Count
        {
            get { return count_; }
        }

        public object[] this[string fieldName]
        {
            // Values come back in storage order, not in the current sort order; an unknown name
            // throws KeyNotFoundException from the dictionary.
            get { return fieldIndexToValuesObj_[fieldNameToIndex_[fieldName]].FieldValuesInStorageOrder; }
        }

        public IABLMainDataFieldInfo GetFieldInfo(string fieldName)
        {
            // Unknown names return null instead of throwing, unlike the indexer and GetHistogram.
            if (fieldName.isIn(fieldNameToIndex_.Keys))
            {
                return new OnlineABLMainDataFieldInfo(fieldInfosObjs_[fieldNameToIndex_[fieldName]]);
            }
            return null;
        }

        public void GetHistogram(string fieldName, int nBins, out double min, out double max,
            out int[] values)
        {
            var fieldValuesObj = fieldIndexToValuesObj_[fieldNameToIndex_[fieldName]];
            // The bins and the min and max are computed by the field's values object; this method
            // only resolves the name.
            fieldValuesObj.getHistogram(nBins, out min, out max, out values);
        }

        public IBaseABLSetOfRows GetRows(int startDispIndex, int numberOfRowsToReturn, IABLSetOfIDs subfieldIndices = null)
        {
            if (startDispIndex < 0)
            {
                throw new ArgumentOutOfRangeException("startDispIndex");
            }
            // The requested window may not run past count_; with 10 rows, start 8 with 2 rows is
            // accepted, while start 8 with 3 rows throws.
            if (numberOfRowsToReturn < 0 || startDispIndex + numberOfRowsToReturn > count_)
            {
                throw new ArgumentOutOfRangeException("nRowsToReturn");
            }

            if (startDispIndex + numberOfRowsToReturn > count_)
            {
                numberOfRowsToReturn = count_ - startDispIndex;
            }

            // The whole display order is materialized on each call and then cut to the window from
            // startDispIndex to startDispIndex + numberOfRowsToReturn. Each row is wrapped with
            // the OID and ADDR positions so the row object can report its OID.
            var valuesOfRowsInDisplayOrder = getValuesOfRowsInDisplayOrder();

            var curRows = valuesOfRowsInDisplayOrder.ToList().slice(startDispIndex, startDispIndex + numberOfRowsToReturn).map(rowValues => new OnlineABLRowValues(rowValues, oidFieldIndex_, addrFieldIndex_)).Cast<IBaseABLRowValues>().ToList();

            var rowset = new OnlineABLSetOfRows(curRows);

            return rowset;
        }
        
        /// <summary>
        /// Runs lazily: the sort field and direction are read only when enumeration starts. The
        /// sorting field's values object supplies storage indices ordered by value, and each index
        /// is turned into its stored row array.
        /// </summary>
        public IEnumerable<object[]> getValuesOfRowsInDisplayOrder()
        {
            var fieldValuesObj = fieldIndexToValuesObj_[sortingFieldIndex_];
            var storageIndicesInDisplayOrder = isSortingInDescendingOrder_ ? fieldValuesObj.StorageRowIndicesInDescendingSortingByValueOrder : fieldValuesObj.StorageRowIndicesInOrderOfAscendingSortingByValue;
            foreach (var storageIndex in storageIndicesInDisplayOrder)
            {
                yield return rowsIndexInStorageOrderToRowValues_[storageIndex];
            }
        }
        
        /// <summary>
        /// Only records the field and direction; rows are reordered when they are next read through
        /// getValuesOfRowsInDisplayOrder.
        /// </summary>
        public void SortByField(string fieldName, bool isDescendingOrder)
        {
            // Unknown names are rejected when FindField reports a negative index, before the name
            // is looked up in fieldNameToIndex_.
            if (Fields.FindField(fieldName) < 0)
            {
                throw new ArgumentOutOfRangeException("sFieldName");
            }

            sortingFieldIndex_ = fieldNameToIndex_[fieldName];
            isSortingInDescendingOrder_ = isDescendingOrder;
        }

        public IFieldsInfo Fields
        {
            // Built once and cached; the constructor's SortByField call already creates it when a
            // sort field is found.
            get { return fieldsObj_ ?? (fieldsObj_ = new OnlineABLFields(fieldInfosObjs_.ToArray())); }
        }

        public string OIDFieldName
        {
            get { return null; }
        }

        /// <summary>
        /// Shared by ShapeFieldName and by the geometry lookup in CreateFeatureLayer.
        /// </summary>
        internal static string ShapeField {
            get { return "Shape"; }
        }

        public string ShapeFieldName
        {
            get { return ShapeField; }
        }

        public IBaseABLSearchResults ApplyFilters(IBaseABLSetOfFilters singleValueFilters, IBaseABLSetOfFilters rangeFilters)
        {
            if (IsLogOn)
            {
                log("OnlineABLSearchResults.ApplyFilters()");
            }

            // One filter list per field position, so filters can be grouped by f.FieldIndex.
            var fieldIndexToFilters = fieldInfosObjs_.map(_ => new List<IBaseABLFilter>());

            // Appends each filter to its field's list; both filter sets go through this helper, so
            // single value and range filters on one field are applied together.
            Action<IBaseABLSetOfFilters> addFiltersToCorrespondingFieldFilterLists = filters =>
                {
                    foreach (var i in Utils.range(0, filters.Count))
                    {
                        var f = filters.GetAt(i);
                        var filters2 = fieldIndexToFilters[f.FieldIndex];
                        if (filters2 == null)
                        {
                            filters2 = new List<IBaseABLFilter>();
                        }
                        filters2.Add(f);
                    }
                };
            addFiltersToCorrespondingFieldFilterLists(singleValueFilters);
            addFiltersToCorrespondingFieldFilterLists(rangeFilters);

            if (IsLogOn)
            {
                log("fieldIndexToFilters for all filters (single value + range ones): ", fieldIndexToFilters.repr());
            }

            // Filtering starts from every storage index and subtracts the indices each filter
            // rejects. Except is deferred, so the chain is evaluated only when the surviving
            // values are read below.
            IEnumerable<int> storageIndicesOfFeaturesPassedFiltration = Utils.range(0, Count);


            foreach (var fieldFiltersInOrderOfFieldatResponse in fieldIndexToFilters.eachWithIndex())
            {
                var filters = fieldFiltersInOrderOfFieldatResponse.Key;
                // eachWithIndex yields the filter list as Key and its field position as Value.
                var fieldIndex = fieldFiltersInOrderOfFieldatResponse.Value;
                if (filters.Any())
                {
                    var fieldValuesObj = fieldIndexToValuesObj_[fieldIndex];

                    if (IsLogOn)
                    {
                        log("PROCESSING FILTERS OF THE FIELD ", fieldInfosObjs_[fieldIndex].Name);
                    }

                    if (IsLogOn)
                    {
                        log("  fieldValuesObj: ", fieldValuesObj);
                    }

                    foreach (var filter in filters)
                    {
                        if (IsLogOn)
                        {
                            log("    VALUE FILTER: ", filter);
                        }
                        IList<int> storageIndicesOfCurrentFilter;
                        var rangeFilter = filter as IBaseABLNumericRangeFlter;
                        if (rangeFilter != null)
                        {
                            // A range filter rejects the complement of the rows in the range; with
                            // 5 rows and rows 1 and 3 in range, rows 0, 2 and 4 are removed.
                            var storageIndicesOfFeaturesMatchedTheRange = fieldValuesObj.getStorageIndicesForRange(rangeFilter.Min, rangeFilter.Max);
                            storageIndicesOfCurrentFilter = Utils.range(0, Count).Except(storageIndicesOfFeaturesMatchedTheRange).ToArray();
                        }
                        else if (filter is OnlineABLOtherValuesFilter)
                        {
                            // Rows whose value is one of ValuesNotIncludedInOtherFilter are kept,
                            // and every other row is rejected.
                            var storageIndicesOfFeaturesMatchedOtherValuesFilter = new List<int>();
                            foreach (var uniqueValue in ((OnlineABLOtherValuesFilter) filter).ValuesNotIncludedInOtherFilter)
                            {
                                storageIndicesOfFeaturesMatchedOtherValuesFilter.castTo<List<int>>().AddRange(fieldValuesObj.getStorageIndicesForUniqueValue(uniqueValue));
                            }
                            storageIndicesOfCurrentFilter = Utils.range(0, fieldValuesObj.Count).Except(storageIndicesOfFeaturesMatchedOtherValuesFilter).ToArray();
                        }
                        else
                        {
                            // A single value filter rejects the rows that hold that value;
                            // continuing the example, if row 3 holds it, only row 1 survives.
                            storageIndicesOfCurrentFilter = fieldValuesObj.getStorageIndicesForUniqueValue(filter.SingleValue);
                        }

                        if (IsLogOn)
                        {
                            log("(       Before substracting: storageIndicesOfFeaturesPassedFiltration: ",
                                CollectionExt.repr(storageIndicesOfFeaturesPassedFiltration));
                        }
                        if (IsLogOn)
                        {
                            log("(       Substracted storageIndicesOfCurrentFilter: ",
                                CollectionExt.repr(storageIndicesOfCurrentFilter));
                        }
                        // Except also drops duplicates, so the result stays a set of distinct
                        // storage indices, and filters across fields combine as an AND of what
                        // each one keeps.
                        storageIndicesOfFeaturesPassedFiltration = storageIndicesOfFeaturesPassedFiltration.Except(storageIndicesOfCurrentFilter);
                        if (IsLogOn)
                        {
                            log("        After substracting: storageIndicesOfFeaturesPassedFiltration: ",
                                CollectionExt.repr(storageIndicesOfFeaturesPassedFiltration));
                        }
                    }
                }
            }

            // Each column is cut to the surviving storage indices in the same order, so the
            // columns stay aligned row for row.
            var filteredFieldNameToValues = fieldIndexToValuesObj_.AsEnumerable()
                .Select(fieldValuesObj => Utils.pair(fieldValuesObj.FieldInfo.Name, fieldValuesObj.getAt(storageIndicesOfFeaturesPassedFiltration).ToArray()))
                .ToDictionary();

            // The new instance applies its own default sort in its constructor; the current sort
            // is then re-applied by name, since field positions match between the two instances.
            var filteredResults = new OnlineABLSearchResults(filteredFieldNameToValues, fieldInfosObjs_.Cast<IFieldWrapper>().ToList(), dataProviderName_);
            if (sortingFieldIndex_ >= 0 && Fields.FieldCount > 0)
            {
                filteredResults.SortByField(Fields.get_Field(sortingFieldIndex_).Name, isSortingInDescendingOrder_);
            }

            return filteredResults;
        }

        /// <summary>
        /// A row is written only if includeList is null or contains its OID, and excludeList does
        /// not contain it. The method returns null when the user cancels.
        /// </summary>
        public IFeatureLayer CreateFeatureLayer(IFeatureClassName fcName, string layerName, int[] excludeList, int[] includeList, ITrackCancel trackCancel)
        {
            IProgressDialog2 progressDialog = null;
            IFeatureLayer outFLayer = null;

            CreditsWindow creditsWindow = null;

            try
            {
                creditsWindow = new CreditsWindow();

                var outFieldsEdit = new FieldsClass();
                // The OID field goes first, then every other field except ADDR, geometry included,
                // so the new class gets a shape field.
                fieldInfosObjs_.firstOrDefault(fi => fi.Type == esriFieldType.esriFieldTypeOID).ifNotNull(
                    fi => { outFieldsEdit.AddField(fi.Field.Set()); });
                foreach (var fi in fieldInfosObjs_.Where(fi => fi.Type != esriFieldType.esriFieldTypeOID && fi.Name != "ADDR"))
                {
                    outFieldsEdit.AddField(fi.Field);
                }
                var activeProject = dalraRa.Common.Utilities.GetActiveProject((IApplication)dalraRa.Common.Utilities.GetApplicationObject());
                var pFolderPath = activeProject.CustomDataFolder.Path;
                IFields fields2 = outFieldsEdit;
                IFields fixedFields = null;
                IFeatureClass outFC = null;
                // A failed creation removes any partial item before rethrowing; the outer catch
                // then deletes again and wraps the message.
                try
                {
                    outFC = MakeOutputFeatureClass(layerName, pFolderPath, ref fields2, out fixedFields);
                }
                catch
                {
                    TryDeleteOutput(layerName);
                    throw;
                }
                var progressor = MakeProgressor(
                    String.Format(res.localization.IDS_ABL_MESSAGE_CREATING_LAYER, layerName + ".lyr"), trackCancel);
                // progressDialog_ is set only by MakeProgressor, so it is read after that call and
                // kept locally for the finally block.
                progressDialog = progressDialog_;
                var stepProgressor = progressor as IStepProgressor;
                // From here on, cancellation is checked on the progressor instead of the caller's
                // trackCancel.
                trackCancel = progressor as ITrackCancel;

                var restFieldsInOrderOfOutputFC = fieldInfosObjs_.Where(f => f.Type != esriFieldType.esriFieldTypeOID && f.Type != esriFieldType.esriFieldTypeGeometry && f.Name != "ADDR");

                // CreateFeatureClass may rename fields. Each output index is found through the
                // original name's position in fields2, the name at that position in fixedFields,
                // and that name in outFC. The array is indexed by input FieldIndex; OID, geometry
                // and ADDR stay -1 and are skipped.
                var outputFCStorageIndices = CollectionExt.SetAll(new int[fieldInfosObjs_.Count], -1);
                foreach (var fi in restFieldsInOrderOfOutputFC)
                {
                    var fcFieldIndex = fields2.FindField(fi.Name);
                    var newFieldName = fixedFields.get_Field(fcFieldIndex).Name;
                    var fcStorageIndex = outFC.FindField(newFieldName);
                    outputFCStorageIndices[fi.FieldIndex] = fcStorageIndex;
                }

                // Insert(true) requests a buffered insert cursor, so the loop flushes periodically
                // and once more at the end.
                var outputFCurs = outFC.Insert(true);
                var FCBuffer = outFC.CreateFeatureBuffer();

                // Rows come in the current display order, so features are inserted in sort order.
                var rows = GetRows(0, Count);

                var shapeFI = Fields.FindField(ShapeField);
                var spatialReference = (Fields.get_Field(shapeFI).castTo<FieldWrapper>()).Field.GeometryDef.SpatialReference;

                var hsExcludedOIDs = excludeList != null ? excludeList.ToHashSet() : new HashSet<int>();

                var hsIncludedOIDs = includeList != null ? includeList.ToHashSet() : null;

                // For example, with no include list and an exclude list of {7}, every OID but 7
                // passes.
                Func<int, bool> filterIncludesExcludesList = oid => (hsIncludedOIDs == null || hsIncludedOIDs.Contains(oid)) && !hsExcludedOIDs.Contains(oid);

                var oidValues = fieldIndexToValuesObj_[oidFieldIndex_].FieldValuesInStorageOrder.Cast<int>();
                // Counted from the OID column before writing, for the credits message and the
                // reported export count; 250 passing OIDs give 2.50 credits at 0.01 each.
                var totalFeaturesAfterFileration = oidValues.Count(filterIncludesExcludesList);

                const double costPerFeature = 0.01;
                double totalCommittedCredits = totalFeaturesAfterFileration * costPerFeature;

                // The format 'N2' makes sure there's two decimals
                var totalCommittedCreditsString = String.Format("{0:N2}", totalCommittedCredits);

                if (AGOUtilities.PortalConsumeCredits)
                {
                    var strCreditsResult = RMW.GetStr("IDS_CREDITS_RESULT", typeof(CreditsWindow));
                    creditsWindow.ShowMessageAsync(string.Format(strCreditsResult, totalCommittedCreditsString) + Utils.NewLine + String.Format(res.localization.IDS_NUM_BUISNESSES_DISPLAYED_IN_CREDITS_WIN, totalFeaturesAfterFileration));
                }

                var i = 0;
                rows.Reset();
                // i counts every row read, skipped ones included, so progress is relative to
                // Count, and a flush happens when a written row has i + 1 as a multiple of 100.
                while (rows.MoveNext())
                {
                    var row = rows.Current;
                    var id = row.OID;
                    if (filterIncludesExcludesList(id))
                    {                        
                        // The shape column holds X as Key and Y as Value; the point takes the
                        // spatial reference of the input shape field.
                        var xyPair = ((KeyValuePair<double, double>)row.GetAt(shapeFI));
                        FCBuffer.Shape = new PointClass { X = xyPair.Key, Y = xyPair.Value, SpatialReference = spatialReference };
                        foreach (var fi in restFieldsInOrderOfOutputFC)
                        {
                            // Find the corresponding field in outFC
                            var fcFieldIndex = outputFCStorageIndices[fi.FieldIndex];
                            if (fcFieldIndex >= 0)
                            {
                                var v = row.GetAt(fi.FieldIndex);
                                var fcField = outFC.Fields.get_Field(fcFieldIndex);
                                // Values go only into editable fields, and DBNull only into
                                // nullable ones, so no null is stored where the field disallows
                                // it.
                                if (fcField.Editable)
                                {
                                    if (!(v is DBNull) || fcField.IsNullable)
                                    {
                                        FCBuffer.set_Value(fcFieldIndex, v);
                                    }
                                }
                            }
                        }
                        outputFCurs.InsertFeature(FCBuffer);

                        if ((i + 1) % 100 == 0)
                        {
                            outputFCurs.Flush();
                        }

                        // Update progress bar
                        var fPercent = (int)((100 * i) / (double)Count);
                        if (fPercent != stepProgressor.Position)
                        {
                            if (!trackCancel.Continue())
                            {
                                // On cancel the partial output is deleted and null is returned;
                                // the finally block still hides both windows.
                                TryDeleteOutput(layerName);
                                trackCancel.Cancel();
                                return null;
                            }
                            stepProgressor.Position = fPercent;
                        }
                    }
                    i++;
                }
                if (outputFCurs != null)
                {
                    outputFCurs.Flush();
                }
                // Releases the COM cursor at once rather than waiting for garbage collection.
                Marshal.ReleaseComObject(outputFCurs);
                outputFCurs = null;
                FCBuffer = null;

                // The layer and its .lyr file are created only after all features are inserted.
                outFLayer = MakeFeatureLayer(outFC, layerName);

                BusinessFinderByGE.InformToGENumberOfExportedBusinesses(dataProviderName_, totalFeaturesAfterFileration);

                stepProgressor.Position = 100;
            }
            catch (Exception ex)
            {
                // Any failure, including one passed on from the feature class creation, deletes
                // the output and is rethrown with the original exception text inside a localized
                // message.
                TryDeleteOutput(layerName);
                throw new Exception(String.Format(res.localization.IDS_EXCEPTION_WHEN_CREATING_OUTPUT_FEATURE_LAYER, layerName, ex.ToString()));
            }
            finally
            {
                if (creditsWindow != null)
                {
                    // Hide the credits window after 3 seconds.
                    var dispatcher = Dispatcher.CurrentDispatcher;
                    Task.Delay(3000).ContinueWith(task => dispatcher.BeginInvoke(new Action(creditsWindow.Hide)));
                }
                if (progressDialog != null)
                {
                    progressDialog.HideDialog();
                }
            }
            return outFLayer;
        }
        #endregion


        /// <summary>
        /// Shows a cancellable spiral progress dialog bound to trackCancel and the application
        /// window. It returns a partial progressor on the same trackCancel with range 0 to 100, and
        /// stores the dialog in progressDialog_ so the caller can hide it.
        /// </summary>
        private IPartialProgressor MakeProgressor(string title, ITrackCancel trackCancel)
        {
            IProgressDialogFactory progressDialogFactory = new ProgressDialogFactoryClass();
            IStepProgressor stepProgressor = progressDialogFactory.Create(trackCancel, Utilities.GetApplicationHWHD());
            IProgressDialog2 progressDialog = stepProgressor as IProgressDialog2;
            progressDialog.Title = title;
            progressDialog.Animation = esriProgressAnimationTypes.esriProgressSpiral;
            progressDialog.CancelEnabled = true;

            var progressor = new PartialProgressorClass();
            progressor.Init(trackCancel);
            stepProgressor = progressor as IStepProgressor;
            if (stepProgressor != null)
            {
                stepProgressor.MinRange = 0;
                stepProgressor.MaxRange = 100;
            }
            progressDialog.ShowDialog();
            progressDialog_ = progressDialog;

            return progressor;
        }


        

        private IFeatureClass MakeOutputFeatureClass(string fcBaseName, string folderPath, ref IFields fields, out IFields fixedFields)
        {
            IFeatureClass outputFC = null;
            try
            {
                var wsType = DBUtilities.GetCurrentWorkspaceType();
                // The workspace path is the folder plus the base name plus the extension of the
                // current workspace type; fixedFields receives the field set as created.
                var fullFCName = System.IO.Path.Combine(folderPath, fcBaseName + wsType.folderExtension());
                var ws = DBUtilities.CreateWorkspace(fullFCName, wsType);
                outputFC = DBUtilities.CreateFeatureClass(ws as IFeatureWorkspace, fcBaseName, fields, out fixedFields);
            }
            catch (Exception e2)
            {
                throw new Exception(String.Format(res.localization.IDS_EXCEPTION_WHEN_CREATING_OUTPUT_FEATURE_CLASS, e2.ToString()));
            }
            // A creation call that returns null without throwing is still reported as an error.
            if (outputFC == null)
            {
                throw new Exception(res.localization.IDS_ERR_CANNOT_CREATE_OUTPUT_FC);
            }
            return outputFC;
        }

        private IFeatureLayer MakeFeatureLayer(IFeatureClass featureClass, string layerName)
        {
            IFeatureLayer featureLayer = new FeatureLayerClass
            {
                Name = layerName,
                FeatureClass = featureClass
            };
            // Fresh GUID bytes stored under BAAttachedLayerId give each exported layer a distinct
            // id.
            var uniqueId = Guid.NewGuid();

            featureLayer.SetValue("BAAttachedLayerId", uniqueId.ToByteArray());

            featureClass.CreateSpatialIndex();

            ILayerFile layerFile = new LayerFileClass();
            // The .lyr file goes in the active project's custom data folder, named after the
            // layer, matching the name shown in the progress title.
            var fullFCName = Path.Combine(dalraRa.Common.Utilities.GetActiveProject(UtilitiesDesktop.GetApplication()).CustomDataFolder.Path, layerName + ".lyr");
            layerFile.New(fullFCName);
            layerFile.ReplaceContents(featureLayer);
            layerFile.Save();
            layerFile.Close();
            return featureLayer;
        }

        /// <summary>
        /// Errors are only traced, so cleanup never throws and never replaces the exception or the
        /// cancel result being handled.
        /// </summary>
        private void TryDeleteOutput(string repositoryItemName)
        {
            try
            {
                var folder = (IBAFolder)dalraRa.Common.Utilities.GetActiveProject(UtilitiesDesktop.GetApplication()).CustomDataFolder;
                MultiLayerItemUtilities.DeleteItem(repositoryItemName, folder, UtilitiesDesktop.GetApplication());
            }
            catch (Exception ex)
            {
                Logger.Trace(ex.ToString());
            }
        }

        #region Other stuff
        /// <summary>
        /// Maps a field name to the position shared by fieldIndexToValuesObj_ and fieldInfosObjs_.
        /// </summary>
        private IDictionary<string, int> fieldNameToIndex_;
        private IList<OnlineABLFieldValues> fieldIndexToValuesObj_;
        private IList<FieldWrapper> fieldInfosObjs_;
        /// <summary>
        /// Row arrays indexed by storage index.
        /// </summary>
        private List<object[]> rowsIndexInStorageOrderToRowValues_;
        private int count_;
        /// <summary>
        /// Position of the sort field; 0 until SortByField sets it.
        /// </summary>
        private int sortingFieldIndex_;
        /// <summary>
        /// Position of the detected OID field, or -1 when none matched.
        /// </summary>
        private int oidFieldIndex_;
        private bool isSortingInDescendingOrder_;
        private string dataProviderName_;
        /// <summary>
        /// Position of the ADDR field, or -1 when absent.
        /// </summary>
        private int addrFieldIndex_;
        private OnlineABLFields fieldsObj_;
        /// <summary>
        /// Set by MakeProgressor and read back by CreateFeatureLayer to hide the dialog.
        /// </summary>
        private IProgressDialog2 progressDialog_;
        #endregion
    }
}
