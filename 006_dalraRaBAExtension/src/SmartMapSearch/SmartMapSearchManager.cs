/*
 * Keeps the state of a map search over one layer: the layer, the current extent, the chosen
 * numeric fields, and one summarization manager per field. Selecting a layer picks its fields.
 * Picking fields rebuilds the managers and reads each field's values for the features that
 * intersect the extent. A new extent only re-reads the values. When a manager reports new filtered
 * values, the object IDs that pass every manager's filter are intersected into MatchedFeatures.
 * CurrentExtent must be set before a layer is selected, because reading values clones it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BDSLib;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using System.Collections.ObjectModel;
using dalraRa.BAExtension.res;
using dalraRa.Common;
using BACommonInterfacesLib;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;


namespace dalraRa.BAExtension.SmartMapSearch
{
    /// <summary>
    /// Raises PropertyChanged for SelectedLayer and MatchedFeatures through SetPropertyValue; the
    /// extent and field setters start recalculation instead of notifying.
    /// </summary>
    public class SmartMapSearchManager : System.ComponentModel.INotifyPropertyChanged
    {
        #region Constants
        /// <summary>
        /// Number of fields picked for a new layer when the dataset defines no default fields.
        /// </summary>
        private const int CONST_INITIAL_FIELDS_NUMBER = 3;  
        private const string CONST_FEATURE_LAYER_UID = "{40A9E885-5533-11d0-98BE-00805F7CED21}";
        #endregion


        #region Fields
        private IEnvelope __extent;
        private Variable[] __selectedFields;
        /// <summary>
        /// Rebuilt from SelectedFields each time the fields change; never replaced, so bindings to
        /// the collection stay valid.
        /// </summary>
        private ObservableCollection<global::SmartMapSearchControl.SmartMapSummarizationManager> __summarizations = new ObservableCollection<global::SmartMapSearchControl.SmartMapSummarizationManager>();
        private ILayer __selectedLayer;
        private int __featuresNumber;
        /// <summary>
        /// Object IDs that pass every manager's filter; reset to an empty array when the layer is
        /// cleared or any manager has no filter.
        /// </summary>
        private int[] __selectedFeatures;

        /// <summary>
        /// Cached on first read of DefaultFields and never reloaded for this instance.
        /// </summary>
        private List<string> __defaultFields;
        #endregion


        #region Constructor
        public SmartMapSearchManager()
        {            
        }
        #endregion


        #region Public properties
        public ESRI.ArcGIS.Carto.Map FocusMap { get; set; }

        /// <summary>
        /// Gets the current map extent.
        /// </summary>
        public ESRI.ArcGIS.Geometry.IEnvelope CurrentExtent
        {
            get { return __extent; }
            // Every assignment re-reads the field values, even when the same envelope is set
            // again.
            set 
            {
                __extent = value;
                OnExtentChanged();
            }
        }

        /// <summary>
        /// Gets or selects fields.
        /// </summary>
        public Variable[] SelectedFields
        {
            get
            {
                return __selectedFields;
            }
            set
            {
                // Assigning rebuilds all summarization managers, which discards any filters they
                // held.
                __selectedFields = value;
                OnSelectedFieldsChanged();
            }
        }
        
        
        /// <summary>
        /// Returns null unless a layer is selected, it is a BDS layer, and it has a feature class;
        /// the reader comes from the workspace path plus the dataset name.
        /// </summary>
        public IBDSReader GetBDSReader()
        {
            IBDSReader bdsReader = null;
            if (SelectedLayer != null)
            {
                var isBDSLayer = Utilities.IsLayerBDS(SelectedLayer);
                if (isBDSLayer)
                {
                    var bdsLayer = SelectedLayer as IFeatureLayer;
                    var bdsFC = bdsLayer.FeatureClass;
                    if (bdsFC != null)
                    {
                        bdsReader = ReadBDSLayer(bdsFC);
                    }
                }
            }
            return bdsReader;
        }
        #endregion


        #region Private Methods
        #region OnSelectedFieldsChanged, RecalculateManagersValues, OnExtentChanged
        /// <summary>
        /// Managers are cleared first, so each call starts from an empty collection. SelectedFields
        /// must not be null here. With no layer, the managers are still created but get no values.
        /// </summary>
        private void OnSelectedFieldsChanged()
        {
            SummarizationsManagers.Clear();
            if (SelectedLayer != null)
            {
                var isBDSLayer = Utilities.IsLayerBDS(SelectedLayer);
                var featureLayer = SelectedLayer as IFeatureLayer;
                var featureClass =  featureLayer.FeatureClass;    
                if (featureClass != null)
                {
                    IBDSReader reader = ReadBDSLayer(featureClass);
                    var fields = featureClass.Fields;                    
                }
            }


            for (int i = 0; i < SelectedFields.Length; i++)
            {
                Variable item = SelectedFields[i];
                var manager = new global::SmartMapSearchControl.SmartMapSummarizationManager(item.Name, item.Alias, item.Percentage);
                // The manager variable is declared inside the loop, so each handler recalculates
                // with its own manager.
                manager.PropertyChanged += (sender, e) =>
                {
                    switch (e.PropertyName)
                    {
                        case "FilteredValues":
                            RecalculateSelectedFeatures(manager);
                            break;                        
                        default:
                            break;
                    }
                };
                SummarizationsManagers.Add(manager);                                
            }
            // Values are filled before the boundaries are set, since the boundaries come from
            // those values.
            RecalculateManagersValues();
                        
            foreach (var manager in SummarizationsManagers)
            {
                // Empty or unset values are skipped, since Enumerable.Min and Max throw on an empty
                // sequence.
                if (manager.Values == null || !manager.Values.Any())
                {
                    continue;
                }
                double min = manager.Values.Min(item => item.Value);
                double max = manager.Values.Max(item => item.Value);
                manager.SetBoundaries(min, max);
            }
        }

        /// <summary>
        /// Reads, for every feature that intersects CurrentExtent, the object ID and each selected
        /// field and percentage base. It then hands each manager its column, the matching object
        /// IDs and, for BDS layers, percentages. Managers are updated only after the whole cursor
        /// is read, so a cancel keeps their previous values.
        /// </summary>
        private void RecalculateManagersValues()
        {
            ITrackCancel trackCancel = null;
            try
            {
                if (this.SelectedLayer == null)
                {
                    return;
                }

                var progressorFactory = new ESRI.ArcGIS.Framework.ProgressDialogFactory();
                trackCancel = new CancelTracker();
                // The progress dialog is tied to trackCancel, so its progressor and cancel state
                // are reached through trackCancel from here on.
                IProgressDialog2 progress = progressorFactory.Create(trackCancel, 0) as IProgressDialog2;
                progress.Title = RMW.GetStr("IDS_WORKING", typeof(dalraRa.GpFunctions.GPSimpleRing));

                //
                // calculating total feature count
                //
                var spatialFilterForTotalCount = new ESRI.ArcGIS.Geodatabase.SpatialFilter();
                spatialFilterForTotalCount.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
                // A clone is used as the filter geometry, so the filter does not share the
                // CurrentExtent object.
                spatialFilterForTotalCount.Geometry = (this.CurrentExtent as IClone).Clone() as IGeometry;

                var featuresNumber = 0;
                try
                {
                    // If counting fails, the error is shown and the count stays 0; reading still
                    // goes ahead with a range of 0 to 1.
                    featuresNumber = (SelectedLayer as IFeatureLayer).FeatureClass.FeatureCount(spatialFilterForTotalCount);
                }
                catch (Exception countEx)
                {
                    MsgUtilities.ShowErrorDlg(countEx);
                }

                IStepProgressor progressor = (trackCancel.Progressor as IStepProgressor);
                progressor.MinRange = 0;
                // The +1 keeps the range non-empty when no feature intersects the extent.
                progressor.MaxRange = featuresNumber + 1;
                // A step of 100 matches the loop below, which steps once per 100 features read.
                progressor.StepValue = 100;
                progressor.Message = localization.IDS_SMS_RECALCULATING_FEATURES;

                //
                // main calculation
                //
                var filter = new ESRI.ArcGIS.Geodatabase.SpatialFilter();
                filter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
                filter.Geometry = (this.CurrentExtent as IClone).Clone() as IGeometry;
                var featureClass = (SelectedLayer as IFeatureLayer).FeatureClass;
                filter.SubFields = featureClass.OIDFieldName;
                // A recycling cursor; each row's values are copied into the lists before moving
                // on.
                IFeatureCursor featuresCursor = featureClass.Search(filter, true);

                IBDSReader bdsReader = null;
                if (SelectedLayer != null)
                {
                    var result = Utilities.IsFeatureClassBDS(featureClass);
                    bdsReader = ReadBDSLayer(featureClass);
                }

                List<string> names = new List<string>();
                Dictionary<string, List<double>> fieldValues = new Dictionary<string, List<double>>();
                // Adds a field to both the read list and the value table once. A field shared by
                // two variables, such as one percentage base, is therefore read a single time.
                Action<string> fieldNameAddAction = fldName =>
                {
                    if (!fieldValues.ContainsKey(fldName))
                    {
                        names.Add(fldName);
                        fieldValues.Add(fldName, new List<double>());
                    }
                };
                // The OID column is keyed in the table but kept out of names, so it is filled from
                // GetOID rather than GetValue. A selected field with the OID field's name is then
                // not read on its own, and its manager gets the object IDs.
                fieldValues.Add(featureClass.OIDFieldName, new List<double>());
                for (int i = 0; i < SelectedFields.Length; i++)
                {
                    Variable item = SelectedFields[i];
                    fieldNameAddAction(item.Name);
                    if (!String.IsNullOrEmpty(item.Percentage))
                    {
                        fieldNameAddAction(item.Percentage);
                    }
                }

                DataReader reader = DataReader.Create(featureClass, featuresCursor, names);
                int counter = 0;
                while (reader.MoveNext())
                {
                    // Every list gets exactly one entry per feature, so index i refers to the same
                    // feature in all lists.
                    fieldValues[featureClass.OIDFieldName].Add(Convert.ToDouble(reader.GetOID()));

                    foreach (string str in names)
                    {
                        object value = reader.GetValue(str);
                        double valueDoube;
                        // Null values are stored as 0, so they count toward the minimum and
                        // maximum like real zeros.
                        if(value != DBNull.Value)
                        {
                            valueDoube = Convert.ToDouble(value);
                        } 
                        else 
                        {
                            valueDoube = 0;
                        }
                        fieldValues[str].Add(valueDoube);
                    }

                    counter++;
                    if (counter % 100 == 0)
                    {
                        // A cancel raises CancelException, which is caught silently; the finally
                        // block still hides the dialog.
                        ProgressorUtilities.CheckCancel(trackCancel);
                        ProgressorUtilities.DoStep(trackCancel);
                    }
                }
                foreach (global::SmartMapSearchControl.SmartMapSummarizationManager manager in SummarizationsManagers)
                {
                    // Object IDs were stored as doubles to share the table and are cast back to
                    // int for the manager.
                    var doubleValuesList = Array.ConvertAll<double, int>(fieldValues[featureClass.OIDFieldName].ToArray(), new Converter<double, int>((x) => { return (int)x; }));
                    // Stays all zeros unless the layer is BDS and the field's default percentage
                    // base was among the fields read.
                    var percentageValues = new double[fieldValues[manager.FieldName].Count];
                    
                    if (bdsReader != null)
                    {
                        int idx = bdsReader.Summarizations.FindSummarization(manager.FieldName);
                        if (idx >= 0)
                        {
                            var sum = bdsReader.Summarizations.GetSum(idx);
                            var percSummName = ((IBDSSummarizationDefaults)sum).DefaultPercentageSummName;
                            // The base must already be in fieldValues, meaning some selected
                            // variable named it as a field or as a percentage; otherwise no
                            // percentage is computed.
                            if ((percSummName != null) && (fieldValues.ContainsKey(percSummName)))
                            {
                                for (int i = 0; i < fieldValues[manager.FieldName].Count; i++)
                                {
                                    if (fieldValues[percSummName][i] == 0)
                                    {
                                        percentageValues[i] = 0;
                                    } else {
                                        // Percent of the base for the same feature, e.g. value 25
                                        // with base 200 gives 12.5; a base of 0 yields 0 instead
                                        // of dividing.
                                        percentageValues[i] = (100 * fieldValues[manager.FieldName][i]) / fieldValues[percSummName][i];
                                    }
                                }
                            }
                        }                        
                    }

                    manager.SetValues(fieldValues[manager.FieldName].ToArray(), doubleValuesList, percentageValues);
                }

            }
            catch (CancelException)
            {
            }
            catch (Exception ex)
            {
                MsgUtilities.ShowErrorDlg(ex);
            }
            finally
            {
                // Runs on every path, including the early return when no layer is selected, where
                // trackCancel is still null.
                ProgressorUtilities.HideProgressor(trackCancel);
            }
        }

        /// <summary>
        /// Only the values are re-read here; the managers, and so their filters, are kept.
        /// </summary>
        private void OnExtentChanged()
        {
            RecalculateManagersValues();
        }
        #endregion
        #region SelectedLayer and Summarizations properties
        public ILayer SelectedLayer
        {
            get { return __selectedLayer; }
            set 
            {
                // The change is announced before the fields are rebuilt. A null layer still runs
                // the rebuild, leaving no fields and no matches.
                SetPropertyValue<ILayer>("SelectedLayer", ref __selectedLayer, value);
                OnSlelectedLayerChanged();                
            }
        }

        /// <summary>
        /// The BDS is located by combining the workspace path with the dataset name, e.g. a folder
        /// plus a dataset name gives the file path passed to the provider.
        /// </summary>
        private static IBDSReader ReadBDSLayer(IFeatureClass bdsFC)
        {
            if (bdsFC != null)
            {
                IBDSReaderProvider bdsReaderProvider = new BDSReaderProvider();
                string bdsName = System.IO.Path.Combine(((IDataset)bdsFC).Workspace.PathName, ((IDataset)bdsFC).Name);
                return bdsReaderProvider.GetBDSReader(bdsName);
            }
            return null;
        }

        /// <summary>
        /// Lazy iterator: each enumeration reads the layer again. A BDS layer yields one Variable
        /// per summarization; any other layer yields its short, long, float and double fields. No
        /// layer yields nothing.
        /// </summary>
        public IEnumerable<Variable> AppropriateFields()
        {            
            if (SelectedLayer != null)
            {
                var fcl = (IFeatureLayer)SelectedLayer;
                IFeatureClass layerFC = fcl.FeatureClass;
                var isBDSLayer = Utilities.IsFeatureClassBDS(layerFC);
                if( isBDSLayer )
                {
                    IBDSReader bdsReader = GetBDSReader();
                    IBDSSummarizations bdsSums = bdsReader.Summarizations;
                    int count = bdsSums.Count;
                    for (int i = 0; i < count; i++)
                    {
                        IBDSSummarization bdsSum = bdsSums.GetSum(i);
                        Variable fld = new Variable(bdsSum);                        
                        yield return fld;
                    }
                }
                else
                {
                    var fields = layerFC.Fields;
                    var fc = fields.FieldCount;
                    // The layer's field info is read at the same index as the feature class field,
                    // giving the alias the layer shows.
                    var tbf = (ITableFields)SelectedLayer;
                    for(int i =0; i < fc; i ++)
                    {
                        var field = fields.get_Field(i);
                        if (IsFieldTypeSupported(field.Type))
                        {
                            yield return new Variable() { Name = field.Name, Alias = tbf.get_FieldInfo(i).Alias };
                        }                        
                    }
                }
            }                                  
        }

        private bool IsFieldTypeSupported(esriFieldType type)
        {
            switch (type)
            {
                case esriFieldType.esriFieldTypeSmallInteger:
                case esriFieldType.esriFieldTypeInteger:
                case esriFieldType.esriFieldTypeSingle:
                case esriFieldType.esriFieldTypeDouble:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Names of default fields defined for the smart map search task of the current dataset.
        /// </summary>
        private List<string> DefaultFields
        {
            get
            {
                // Any failure while reading the task leaves the list as it stands, empty or partly
                // filled, and that list stays cached.
                if (__defaultFields == null)
                {
                    __defaultFields = new List<string>();
                    try
                    {
                        IDSTask task = DatasetUtilities.CurrentDataset.Tasks.FindTaskByType("SmartMapSearch");
                        if (task != null)
                        {
                            // Each simple property's name is taken as a field name; the property
                            // values are not used.
                            IDSSimpleProperties fieldProp = task.ComplexProperties.GetPropertyByName("DefaultFields").SimpleProperties;
                            for (int i = 0; i < fieldProp.Count; i++)
                            {
                                __defaultFields.Add(fieldProp.get_PropertyName(i));
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                return __defaultFields;
            }
        }

        /// <summary>
        /// Picks the default fields that the layer has, then fills up to the target count with
        /// other fields in layer order. With five defaults of which four exist, one other field is
        /// added. With no defaults, the first three numeric fields are picked.
        /// </summary>
        private void OnSlelectedLayerChanged()
        {
            List<Variable> lst = new List<Variable>();
            List<string> default_fields = DefaultFields;
            int count = default_fields.Count > 0 ? default_fields.Count : CONST_INITIAL_FIELDS_NUMBER;

            List<Variable> defs = AppropriateFields().Where(fld => default_fields.Contains(fld.Name)).ToList();
            // If the defaults found already reach the count, Take gets zero and adds nothing.
            IEnumerable<Variable> others = AppropriateFields().Where(fld => !default_fields.Contains(fld.Name)).Take(count-defs.Count);

            foreach (var variable in defs.Union(others))
            {
                lst.Add(variable);
            }

            // Assigning through the property rebuilds the managers and reads their values.
            SelectedFields = lst.ToArray();
            if (SelectedLayer == null)
            {
                this.MatchedFeatures = new int[0];
            }
        }

        public ObservableCollection<global::SmartMapSearchControl.SmartMapSummarizationManager> SummarizationsManagers
        {
            get { return __summarizations; }
        }        
        #endregion
        #endregion

        #region INotifyPropertyChanged Members
        
        /// <summary>
        /// Assigns and raises PropertyChanged every time, even when the new value equals the old
        /// one.
        /// </summary>
        private void SetPropertyValue<T>( string propertyName, ref T oldValue, T newValue ) 
        {
            oldValue = newValue;
            if( PropertyChanged != null ) {
                PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs( propertyName ) );
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Runs only when the reporting manager has a filter. That filter is intersected with every
        /// manager's filter, its own included. For example, {1,2,3} and {2,3,4} give {2,3}. If any
        /// manager has no filter, no feature matches.
        /// </summary>
        private void RecalculateSelectedFeatures(global::SmartMapSearchControl.SmartMapSummarizationManager manager)
        {
            if ( manager.FilteredValues != null )
            {
                IEnumerable<int> intersectionList = null;
                intersectionList = manager.FilteredValues;
                foreach (var item in SummarizationsManagers)
                {
                    if (item.FilteredValues == null)
                    {
                        intersectionList = null;
                        break;
                    }                    

                    // Intersect is lazy and drops duplicate IDs; the chain is evaluated by ToArray
                    // below.
                    intersectionList = intersectionList.Intersect(item.FilteredValues);
                }
                if (intersectionList != null)
                {
                    this.MatchedFeatures = intersectionList.ToArray();
                }
                else
                {
                    this.MatchedFeatures = new int[0];
                }
            }
        }

        /// <summary>
        /// Number of features whose summations are in min/max range
        /// </summary>
        public int MatchedFeaturesNumber
        {
            get { return __featuresNumber; }
            protected set { SetPropertyValue<int>("MatchedFeaturesNumber", ref __featuresNumber, value); }
        }

        public int[] MatchedFeatures
        {
            get { return __selectedFeatures; }
            set {
                // Listeners are notified on every assignment, including an equal or empty array.
                SetPropertyValue<int[]>("MatchedFeatures", ref __selectedFeatures, value);                
            }
        }

        /// <summary>
        /// Property names in current class
        /// </summary>
        public static class MembersNames
        {
            /// <summary>
            /// Each constant equals the name passed to SetPropertyValue, so listeners can compare
            /// e.PropertyName against it.
            /// </summary>
            public const string SelectedLayer = "SelectedLayer";
            public const string MatchedFeaturesNumber = "MatchedFeaturesNumber";
            public const string MatchedFeatures = "MatchedFeatures";
        }
    }
}
