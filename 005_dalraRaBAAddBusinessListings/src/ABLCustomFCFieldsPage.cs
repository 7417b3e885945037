/*
 * Defines a wizard page that lets the user map each field of the standard business feature class
 * to a field of a custom feature class, plus the record type that carries each mapping. The static
 * members read the current dataset's extract task and standard business feature class on first
 * use. From them they build a cached name-to-category lookup and a cached, ordered list of mapping
 * records. OnLoad turns each record into one selection control, preselecting from the managed
 * item, the previous run or a same-named field of matching type. fieldControl_ValidityChanged
 * tracks invalid fields and enables Next. OnNext and the XML wizard parameter read the choices
 * back from the controls into those same shared records.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.Geodatabase;

using BACommonInterfacesLib;
using ESRI.ArcGIS.Carto;
using dalraRa.Repository;

using BACommonLib = dalraRa.Common;
using Common = dalraRa.Common;
using BABusinessObjectsLib;
using dalraRa.Common;

namespace dalraRa.BAAddBusinessListings
{
    /// <summary>
    /// Data structure of business category information for custom feature class
    /// </summary>
    [Serializable]
    public class ABLCustomFieldInfoOfClassificator
    {
        /// <summary>
        /// Field has been selected by user for business category from custom feature class
        /// </summary>
        public string CustomField;
        /// <summary>
        /// Standard field name for the given business classificator category - ie ZIP/PostalCode, Street etc
        /// </summary>
        public string StandardField;
        /// <summary>
        /// Readable description of the current business classificator category - ie ZIP/PostalCode, Street etc
        /// </summary>
        public string CategoryCaption;
        /// <summary>
        /// Business classificator category - ie ZIP/PostalCode, Street etc
        /// </summary>
        public ablCategoryType CategoryType;

        /// <summary>
        /// Constructs empty ABLCustomFieldInfoOfClassificator
        /// </summary>
        public ABLCustomFieldInfoOfClassificator()
        {
        }
        /// <summary>
        /// Constructs ABLCustomFieldInfoOfClassificator based on given category type and standard field name
        /// </summary>
        /// <param name="customField">Field has been selected by user for business category from custom feature class</param>
        /// <param name="categoryType">Business classificator category</param>
        /// <param name="categoryCaption">Readable description of the business classificator category</param>
        /// <param name="standardField">Standard field name for the business classificator category</param>
        public ABLCustomFieldInfoOfClassificator(string customField, ablCategoryType categoryType, string categoryCaption, string standardField)
        {
            // The user's choice starts as whatever the caller passes;
            // ABLCusomFieldInfoOfClassificator passes an empty string, so no field is preselected
            // at creation.
            CustomField = customField;
            StandardField = standardField;
            CategoryCaption = categoryCaption;
            CategoryType = categoryType;
        }
    }

    /// <summary>
    /// COM-visible wizard page with no generated class interface and a fixed GUID; it shows one
    /// field selector per mapping record and publishes the choices as a wizard result.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("9B5297E6-4703-4256-929B-63687F17ECF2")]
    public class ABLCustomFCFieldsPage : CommonPages.BaseStaticTextImagePage, IDisposable
    {
        #region Class data members
        /// <summary>
        /// Field list of a feature layer built over the custom feature class in OnLoad; every
        /// selection control is given this same object, and OnUnload releases it and clears the
        /// reference.
        /// </summary>
        private ITableFields m_fieldsOfCustomFcOrTable;
        /// <summary>
        /// Collection of names of invalid fields (fields which must be selected, but which don't selected yet)
        /// </summary>
        private HashSet<string> m_invalidFieldNames;

        /// <summary>
        /// Dataset read before from wizard parameters "ABLCustomData_CustomFieldsOfClassificator"
        /// </summary>
        private IDataset m_datasetFromPreviousRun;

        /// <summary>
        /// Custom fields of classificator (ie ZIP/PostalCode, Street etc) read before from wizard parameters "ABLCustomData_CustomFieldsOfClassificator"
        /// </summary>
        private List<ABLCustomFieldInfoOfClassificator> m_customFieldsOfClassificatorFromPreviousRun;

        /// <summary>
        /// Designer container that owns errorProvider1; Dispose(true) disposes it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Holds one LabeledFieldSelectionControl per mapping record; OnLoad clears and refills it,
        /// and CustomFieldsOfClassificator walks it in display order.
        /// </summary>
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.ErrorProvider errorProvider1;

        #endregion Class data members

        #region Constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public ABLCustomFCFieldsPage()
        {
            InitializeComponent();

            // Starts empty; entries are added only when fieldControl_ValidityChanged reports an
            // invalid control.
            m_invalidFieldNames = new HashSet<string>();
            Hint = BACommonLib.RMW.GetStr("IDS_ASSIGN_THE_FIELDS_HINT", this);
        }
        #endregion Constructor

        #region ResultProperties and WizardParams
        /// <summary>
        /// Custom fields of classificator (ie ZIP/PostalCode, Street etc) selected by user
        /// </summary>  
        [BACommonLib.ResultProperty(LinkedTo = "ABLCustomData_CustomFieldsOfClassificator")]
        public List<ABLCustomFieldInfoOfClassificator> CustomFieldsOfClassificator
        {
            // Reads the choices back from the controls, so before OnLoad has built them the list
            // is empty. Each entry is the record stored in a control's Tag, which is one of the
            // shared static records, so reading this property also writes CustomField into those
            // records.
            get
            {
                //
                // Get fields of classificator entered by user
                //
                List<ABLCustomFieldInfoOfClassificator> result = new List<ABLCustomFieldInfoOfClassificator>();
                // Only LabeledFieldSelectionControl children count; any other control in the panel
                // is skipped.
                foreach (Control _control in flowLayoutPanel1.Controls)
                    if (_control is LabeledFieldSelectionControl)
                    { 
                        LabeledFieldSelectionControl _labeledFieldSelectionControl = ((LabeledFieldSelectionControl)_control);
                        // Tag holds the record set by OnLoad; a null Tag passes through the cast,
                        // while a Tag of another type throws.
                        ABLCustomFieldInfoOfClassificator _standardFieldInfo = ((ABLCustomFieldInfoOfClassificator)_labeledFieldSelectionControl.Tag);
                        if (_standardFieldInfo != null)
                        {
                            // The control's NoneTitle is stored when no field is selected
                            _standardFieldInfo.CustomField = (String.IsNullOrEmpty(_labeledFieldSelectionControl.SelectedFieldName) ? _labeledFieldSelectionControl.NoneTitle : _labeledFieldSelectionControl.SelectedFieldName);
                        }
                        // A control whose Tag is null still adds a null entry, so the result keeps
                        // one entry per selection control.
                        result.Add(_standardFieldInfo);
                    }

                return result;
            }
        }

        /// <summary>
        /// Custom fields of classificator packed to XML for wizard params
        /// </summary>
        [BACommonLib.WizardParamProperty]
        public String PackedCustomFieldsOfClassificatorFromPreviousRun
        {
            // Serializes the current choices for the wizard's saved parameters; any exception
            // during serialization yields null.
            get
            {
                try
                {
                    return (XMLUtilities.SerializeToXml<List<ABLCustomFieldInfoOfClassificator>>(this.CustomFieldsOfClassificator));
                }
                catch
                {
                    return (null);
                }
            }

            // Restores the previous run's choices for OnLoad; null input leaves the earlier value
            // in place, and a deserialization failure is swallowed with the same effect.
            set
            {
                try
                {
                    if (value != null)
                        m_customFieldsOfClassificatorFromPreviousRun = XMLUtilities.DeserializeFromXml<List<ABLCustomFieldInfoOfClassificator>>(value);
                }
                catch
                {
                }
            }
        }
        #endregion ResultProperties and WizardParams

        #region Wizard properties and methods
        /// <summary>
        /// Rebuilds the selection controls each time the page is shown. For each record the initial
        /// field is chosen in order: empty when the dataset changed, else the shared record's
        /// value; the managed item's metadata in manage mode; the previous run's choice when the
        /// dataset is the same; and, if still empty, a custom field with the standard field's exact
        /// name and a matching type. No exception is caught here, and the finally block releases
        /// the feature class.
        /// </summary>
        public override bool OnLoad()
        {
            // Declared outside the try so the finally block can release it even when a later step
            // throws.
            IFeatureClass _customFeatureClass = null;
            bool result = true;
            try
            {
                // The base result is what the method returns; nothing below changes it.
                result = base.OnLoad();

                // Read feature class
                _customFeatureClass = ABLCustomDataComponent.GetFeatureClass(m_resultProperties); // IFeatureClass

                // Optimization - to avoid flickering - check if we are showing already existing page again
                if (_customFeatureClass.Equals(m_datasetFromPreviousRun) == false)
                    m_invalidFieldNames.Clear();

                 
                // Extract fields from table_or_feature_class
                IFeatureClass _featureClass = _customFeatureClass;

                // Wrapping the feature class in a FeatureLayerClass exposes its field list through
                // ITableFields, the form the selection controls take.
                FeatureLayerClass _featureLayer = new FeatureLayerClass() { FeatureClass = _featureClass };
                m_fieldsOfCustomFcOrTable = _featureLayer as ITableFields;

                // Prepare to creating controls
                ABLCustomBusinessDataInfo _customFCInfo = new ABLCustomBusinessDataInfo();

                // Controls from an earlier showing are dropped first, so the panel never holds two
                // controls for one record.
                flowLayoutPanel1.Controls.Clear();

                List<ABLCustomFieldInfoOfClassificator> _standardFieldInfos = null;
                // These are the shared static records, so values written to CustomField here
                // persist across loads and are what the result property later reads back.
                _standardFieldInfos = ABLCusomFieldInfoOfClassificator;

                // Selections kept in the shared objects belong to the previous dataset only.
                bool _isSameDatasetAsPreviousRun = _featureClass.Equals(m_datasetFromPreviousRun);
                // Only a change of dataset clears the stored choices; loading a different custom
                // class leaves every CustomField empty until metadata or automatic matching fills
                // it.
                if (!_isSameDatasetAsPreviousRun)
                    foreach (ABLCustomFieldInfoOfClassificator _standardFieldInfo in _standardFieldInfos)
                        _standardFieldInfo.CustomField = "";

                //
                // Prepare to filtering custom data fields in the flowLayoutPanel1
                //

                BABLDataUpdateItem _customDataItemToManage = null;
                // In the manage branch the metadata of the item being managed supplies each
                // record's custom field by its standard field name.
                if (ManageBranch)
                {
                    // Any exception while reading the property leaves the item null, and the
                    // metadata step below is skipped.
                    try
                    {
                        _customDataItemToManage = ((BABLDataUpdateItem)m_resultProperties.GetProperty("ABLCustomData_CustomDataItemToManage"));
                    }
                    catch
                    {
                    }

                    if (_customDataItemToManage != null && _customDataItemToManage.Metadata != null)
                        foreach (ABLCustomFieldInfoOfClassificator _standardFieldInfo in _standardFieldInfos)
                            _standardFieldInfo.CustomField = _customDataItemToManage.Metadata.StandardFieldToCustomField(_standardFieldInfo.StandardField);
                }

                //
                // Filtering
                //

                // Workspace types
                WorkspaceTypeEx _customWorkspaceType = DBUtilities.GetWorkspaceType(_featureClass as IDataset);

                // Starts unknown so the standard workspace type is read on the first record that
                // has a standard field and reused after that; it is read again only if that read
                // returned unknown.
                WorkspaceTypeEx _standardWorkspaceType = WorkspaceTypeEx.WorkspaceTypeEx_Unknown;

                foreach (ABLCustomFieldInfoOfClassificator _standardFieldInfo in _standardFieldInfos)
                {
                    LabeledFieldSelectionControl _fieldControl = new LabeledFieldSelectionControl();

                    // Every control shares the one field list built above.
                    _fieldControl.Fields = m_fieldsOfCustomFcOrTable;
                    _fieldControl.SelectedFieldName = _standardFieldInfo.CustomField;
                    // Only the name category is required; only its controls are subscribed to
                    // validity changes, which drive the Next button.
                    _fieldControl.IsFieldRequired = (_standardFieldInfo.CategoryType == ablCategoryType.ablCTName);
                    if (_fieldControl.IsFieldRequired)
                        _fieldControl.ValidityChanged += this.fieldControl_ValidityChanged;
                    // The caption gets a star only for the required record, e.g. a name category
                    // captioned "Company" shows "Company*:", while the others show "Caption:".
                    _fieldControl.FieldCaption = _standardFieldInfo.CategoryCaption + (_fieldControl.IsFieldRequired ? "*" : "") + ":";

                    string _standardDataset = DBUtilities.GetDatasetFilePath(_featureClass as IDataset);
                    string _selectedFieldName = _standardFieldInfo.CustomField;
                    // On the same dataset, the previous run's choice wins over the preset. The
                    // dataset is compared once per load, before any pass stores the new one.
                    if (_isSameDatasetAsPreviousRun)
                    {
                        // Looks up the saved record by standard field name; if none matches, the
                        // shared record's value stays selected.
                        ABLCustomFieldInfoOfClassificator _customFieldInfoFromPreviousRun = ABLCustomDataComponent.GetCustomFieldInfoByStandardField(m_customFieldsOfClassificatorFromPreviousRun, _standardFieldInfo.StandardField);
                        if (_customFieldInfoFromPreviousRun != null)
                            _selectedFieldName = _customFieldInfoFromPreviousRun.CustomField;
                    }
                    else
                        m_datasetFromPreviousRun = _featureClass as IDataset; // Update when moving to new dataset

                    #region Error handling for "value type is incorrect" field
                    // A saved value equal to the localized none string counts as no selection,
                    // which also lets automatic matching run below.
                    if (_selectedFieldName == Common.Utilities.NONE_STRING_LOCALIZED)
                        _selectedFieldName = "";
                    #endregion

                    // Records without a standard field name get no type filter and no automatic
                    // matching.
                    if (!String.IsNullOrEmpty(_standardFieldInfo.StandardField))
                    {
                        // Cached statically, so every record and every load use the same standard
                        // class.
                        IFeatureClass _standardFeatureClass = ABLCustomFCFieldsPage.StandardBusinessFeatureClass;

                        // Read feature workspace type if not yet read
                        if (_standardWorkspaceType == WorkspaceTypeEx.WorkspaceTypeEx_Unknown)
                            _standardWorkspaceType = DBUtilities.GetWorkspaceType(_standardFeatureClass as IDataset);

                        // If the standard class lacks the field, no type filter is applied and no
                        // automatic selection happens.
                        int _standardFieldIndex = _standardFeatureClass.FindField(_standardFieldInfo.StandardField);
                        if (_standardFieldIndex >= 0)
                        {
                            IField _standardField = _standardFeatureClass.Fields.get_Field(_standardFieldIndex);
                            // Limits the selectable custom fields to the standard field's type.
                            _fieldControl.FilterFieldsByType(_standardField.Type);

                            // Only a custom field with exactly the standard field's name can be
                            // selected automatically.
                            int _customFieldIndex = _featureClass.FindField(_standardFieldInfo.StandardField);
                            if (_customFieldIndex >= 0)
                            {
                                IField _customField = _featureClass.Fields.get_Field(_customFieldIndex);
                                // Auto-selection needs an empty choice and DBUtilities judging
                                // both field types equal given their workspace types, e.g. a text
                                // CITY field in both classes.
                                if (String.IsNullOrEmpty(_selectedFieldName) && DBUtilities.IsFieldTypesEqual(_customField, _customWorkspaceType, _standardField, _standardWorkspaceType))
                                    // Automatically select field with CustomField = StandardField name if has the same name, type and workspace type as the standard field
                                    _selectedFieldName = _standardFieldInfo.StandardField;
                            }
                        }
                    }

                    // The final choice is applied after FilterFieldsByType has run for this
                    // control.
                    _fieldControl.SelectedFieldName = _selectedFieldName;
                    // Tag links the control to its shared record; the result property and the
                    // validity handler read it back.
                    _fieldControl.Tag = _standardFieldInfo;

                    flowLayoutPanel1.Controls.Add(_fieldControl);

                    // Validate
                    fieldControl_ValidityChanged(_fieldControl, isValid: _fieldControl.IsValid);
                }
            }
            finally
            {
                // Free resources for _customFeatureClass
                if (_customFeatureClass != null)
                    Marshal.FinalReleaseComObject(_customFeatureClass);

                _customFeatureClass = null;
            }

            return result;
        }

        /// <summary>
        /// Keeps m_invalidFieldNames as the set of standard field names whose control is currently
        /// invalid, so repeated reports for one field count once. Next is enabled only while the
        /// set is empty; e.g. one invalid name field gives a count of 1 and disables it. A control
        /// with no record in Tag leaves the set unchanged but still refreshes the button.
        /// </summary>
        private void fieldControl_ValidityChanged(Control fieldControl, bool isValid)
        {
            ABLCustomFieldInfoOfClassificator standardFieldInfo = fieldControl.Tag as ABLCustomFieldInfoOfClassificator;
            if (!isValid)
            {
                // Remember field names which does not selected by user
                if ((standardFieldInfo != null) && (!m_invalidFieldNames.Contains(standardFieldInfo.StandardField)))
                    m_invalidFieldNames.Add(standardFieldInfo.StandardField);
            }
            else if ((standardFieldInfo != null) && (m_invalidFieldNames.Contains(standardFieldInfo.StandardField)))
                m_invalidFieldNames.Remove(standardFieldInfo.StandardField);

            // Enable "Next page" button, if all required (*) fields are fields selected, otherwise block it
            if (Wizard != null)
                Wizard.EnableNext(m_invalidFieldNames.Count == 0);
        }

        /// <summary>
        /// Releases the field list built in OnLoad before the base unload; clearing the reference
        /// keeps a second unload from releasing it again.
        /// </summary>
        public override void OnUnload()
        {
            // Unload COM object references
            if (m_fieldsOfCustomFcOrTable != null)
                Marshal.FinalReleaseComObject(m_fieldsOfCustomFcOrTable);
            m_fieldsOfCustomFcOrTable = null;

            base.OnUnload();
        }

        /// <summary>
        /// Publishes the choices under the same result key that CustomFieldsOfClassificator is
        /// linked to, after the base step has run; the base result is returned as is.
        /// </summary>
        public override bool OnNext()
        {
            bool result = base.OnNext();

            // Write data into ResultsProperties
            m_resultProperties.SetProperty("ABLCustomData_CustomFieldsOfClassificator", this.CustomFieldsOfClassificator);

            return result;
        }
        #endregion Wizard properties and methods

        #region Extract classificator for custom fields
        /// <summary>
        /// Gets the tasks object of the standard BA\LC\AB dataset for current dataset ("ExtractCDData 2\Businesses").
        /// </summary>
        public static IDSTask ExtractDCData2Task
        {
            // Found on first use from the current dataset's tasks and cached statically, so all
            // later calls and page instances reuse the same task object.
            get
            {
                if (m_extractDCData2Task == null)
                {
                    IDSTask _extractCDData2Task = DatasetUtilities.CurrentDataset.Tasks.FindTaskByID("ExtractCDData2");
                    // The businesses extract is the subtask of that type under the top-level
                    // extract task.
                    m_extractDCData2Task = _extractCDData2Task.SubTasks.FindTaskByType("ExtractData.Businesses");
                }

                return m_extractDCData2Task;
            }
        }
        private static IDSTask m_extractDCData2Task = null;

        /// <summary>
        /// Gets the standard BA\LC\AB feature class for current dataset.
        /// </summary>
        public static IFeatureClass StandardBusinessFeatureClass
        {
            // The main layer name comes from the extract task's MainLayer property, and the class
            // is opened through the BA data query for the current dataset ID, then cached like the
            // task.
            get
            {
                if (m_standardBusinessFC == null)
                {
                    IDSTask _extractCDData2Task = ExtractDCData2Task;
                    string mainLayerName = _extractCDData2Task.SimpleProperties.GetValueByName("MainLayer");
                    m_standardBusinessFC = DatasetUtilities.GetBADataQuery().get_FeatureClass(mainLayerName, DatasetUtilities.CurrentDatasetID) as IFeatureClass;
                }

                return m_standardBusinessFC;
            }
        }
        private static IFeatureClass m_standardBusinessFC = null;

        /// <summary>
        /// Gets standard field's name and business classificator category based on custom feature class fields.
        /// </summary>
        /// <param name="field">Field of the custom feature class</param>
        /// <param name="categoryType">Output parameter - type of business classificator category - ie ZIP/PostalCode, Street etc</param>
        /// <param name="categoryAlias">Output parameter - description(caption) of business classificator category - ie ZIP/PostalCode, Street etc</param>
        public static void GetCategoryInfoByFieldName(IField field, out ablCategoryType categoryType, out string categoryAlias)
        {
            // On the first call it builds two static lookups from the extract task: the ID field
            // from the task's own properties, and for each subtask the fields named according to
            // its QueryType. A field missing from the lookups gets the none category and its own
            // alias. That name is then added to both lookups, so later calls for it give the same
            // answer.
            string fieldName = field.Name;

            // Both dictionaries are created together, so checking one tells whether both exist.
            if (s_name2CategoryType == null)
            {
                //
                // Loads category info based on standard  BA/AB/LC fc extract fields
                //

                s_name2CategoryType = new Dictionary<string, ablCategoryType>();
                s_name2CategoryAlias = new Dictionary<string, string>();

                IDSTask extractTask = ABLCustomFCFieldsPage.ExtractDCData2Task;
                string standardField;

                // The ID field and its caption come from the parent task; if IDCaption cannot be
                // read, the standard field's alias is used.
                standardField = extractTask.SimpleProperties.GetValueByName("IDField");
                s_name2CategoryType[standardField] = ablCategoryType.ablCTID;
                try
                {
                    s_name2CategoryAlias[standardField] = extractTask.SimpleProperties.GetValueByName("IDCaption");
                }
                catch // No ID caption available, so use extract field alias instead
                {
                    s_name2CategoryAlias[standardField] = ABLCustomFCFieldsPage.StandardBusinessFeatureClass.Fields.get_Field(ABLCustomFCFieldsPage.StandardBusinessFeatureClass.Fields.FindField(standardField)).AliasName;
                }

                IDSTasks subTasks = extractTask.SubTasks;
                // Each subtask contributes by its QueryType, and unknown types add nothing; a
                // later write for the same field name overwrites an earlier one.
                for (int i = 0; i < subTasks.Count; i++)
                {
                    IDSTask task = subTasks.get_Task(i);
                    string queryType = task.SimpleProperties.GetValueByName("QueryType");
                    // Location maps three fields (zip, city, state), while Size and CorporateInfo
                    // map two each; Name and Type use the subtask's caption rather than a caption
                    // property.
                    switch (queryType)
                    {
                        case "Name":
                            standardField = task.SimpleProperties.GetValueByName("NameField");
                            s_name2CategoryType[standardField] = ablCategoryType.ablCTName;
                            s_name2CategoryAlias[standardField] = task.Caption;
                            break;
                        case "Location":
                            standardField = task.SimpleProperties.GetValueByName("ZipField");
                            s_name2CategoryType[standardField] = ablCategoryType.ablCTZip;
                            s_name2CategoryAlias[standardField] = task.SimpleProperties.GetValueByName("ZipCaption");
                            standardField = task.SimpleProperties.GetValueByName("CityField");
                            s_name2CategoryType[standardField] = ablCategoryType.ablCTCity;
                            s_name2CategoryAlias[standardField] = task.SimpleProperties.GetValueByName("CityCaption");
                            standardField = task.SimpleProperties.GetValueByName("StateField");
                            s_name2CategoryType[standardField] = ablCategoryType.ablCTState;
                            s_name2CategoryAlias[standardField] = task.SimpleProperties.GetValueByName("StateCaption");
                            break;
                        case "Type":
                            standardField = task.SimpleProperties.GetValueByName("TypeField");
                            s_name2CategoryType[standardField] = ablCategoryType.ablCTType;
                            s_name2CategoryAlias[standardField] = task.Caption;
                            break;
                        case "Size":
                            standardField = task.SimpleProperties.GetValueByName("EmployeeField");
                            s_name2CategoryType[standardField] = ablCategoryType.ablCTNumberOfEmployees;
                            s_name2CategoryAlias[standardField] = task.SimpleProperties.GetValueByName("EmployeeCaption");
                            standardField = task.SimpleProperties.GetValueByName("SalesField");
                            s_name2CategoryType[standardField] = ablCategoryType.ablCTSales;
                            s_name2CategoryAlias[standardField] = task.SimpleProperties.GetValueByName("SalesCaption");
                            break;
                        case "CorporateInfo":
                            standardField = task.SimpleProperties.GetValueByName("FranchiseField");
                            s_name2CategoryType[standardField] = ablCategoryType.ablCTFranchise;
                            s_name2CategoryAlias[standardField] = task.SimpleProperties.GetValueByName("FranchiseCaption");
                            standardField = task.SimpleProperties.GetValueByName("PlaceTypeField");
                            s_name2CategoryType[standardField] = ablCategoryType.ablCTPlaceType;
                            s_name2CategoryAlias[standardField] = task.SimpleProperties.GetValueByName("PlaceTypeCaption");
                            break;
                    }
                }
            }

            // An unmapped name is cached as none with the field's alias; e.g. a field OWNER with
            // alias "Owner" yields none and "Owner", now and on later calls.
            if (!s_name2CategoryType.TryGetValue(fieldName, out categoryType))
            {
                categoryType = ablCategoryType.ablCTNone;
                s_name2CategoryType[fieldName] = categoryType;
                s_name2CategoryAlias[fieldName] = field.AliasName;
            }

            categoryAlias = s_name2CategoryAlias[fieldName];
        }
        /// <summary>
        /// Static lookups shared by every caller and filled once.
        /// </summary>
        static Dictionary<string, ablCategoryType> s_name2CategoryType = null;
        static Dictionary<string, string> s_name2CategoryAlias = null;

        /// <summary>
        /// Gets classificator(ie ZIP/PostalCode, Street etc) info based on custom feature class fields.
        /// </summary>
        public static List<ABLCustomFieldInfoOfClassificator> ABLCusomFieldInfoOfClassificator
        {
            // Builds the mapping records once from the fields of StandardBusinessFeatureClass and
            // caches them. Records are made for every field except blob, date, geometry, global
            // ID, GUID, object ID, raster and XML types. The order is name, then ID, then other
            // categorised fields in field order, then uncategorised ones in field order.
            get
            {
                if (s_categories == null)
                {
                    //
                    // Loads classificator(ie ZIP/PostalCode, Street etc) info based on custom feature class fields
                    //

                    IFeatureClass customFc = StandardBusinessFeatureClass;
					// If several fields share the name or ID category, only the last one found is
					// kept.
					ABLCustomFieldInfoOfClassificator nameFieldInfo = null;
					ABLCustomFieldInfoOfClassificator idFieldInfo = null;

                    s_categories = new List<ABLCustomFieldInfoOfClassificator>();
                    List<ABLCustomFieldInfoOfClassificator> noneCategories = new List<ABLCustomFieldInfoOfClassificator>();

                    for (int fieldIndex = 0; fieldIndex < customFc.Fields.FieldCount; ++fieldIndex)
                    {
                        IField customField = customFc.Fields.get_Field(fieldIndex);
						if (customField.Type != esriFieldType.esriFieldTypeBlob &&
                            customField.Type != esriFieldType.esriFieldTypeDate &&
                            customField.Type != esriFieldType.esriFieldTypeGeometry &&
                            customField.Type != esriFieldType.esriFieldTypeGlobalID &&
                            customField.Type != esriFieldType.esriFieldTypeGUID &&
                            customField.Type != esriFieldType.esriFieldTypeOID &&
                            customField.Type != esriFieldType.esriFieldTypeRaster &&
                            customField.Type != esriFieldType.esriFieldTypeXML
                            )
                        {
                            ablCategoryType customCategoryType;
                            string customCategoryAlias;
                            GetCategoryInfoByFieldName(customField, out customCategoryType, out customCategoryAlias);

                            // The standard field is the field's own name, and CustomField starts
                            // empty.
                            ABLCustomFieldInfoOfClassificator standardFieldInfo = new ABLCustomFieldInfoOfClassificator("", customCategoryType, customCategoryAlias, customField.Name);
                            if (standardFieldInfo.CategoryType == ablCategoryType.ablCTName)
                                nameFieldInfo = standardFieldInfo;
                            else if (standardFieldInfo.CategoryType == ablCategoryType.ablCTID)
                                idFieldInfo = standardFieldInfo;
                            else if (standardFieldInfo.CategoryType == ablCategoryType.ablCTNone)
                                noneCategories.Add(standardFieldInfo);
                            else
                                s_categories.Add(standardFieldInfo);
                        }
                    }

                    // The ID record is placed second only when a name record exists; with no name
                    // record it is not added. E.g. fields NAME(name), CITY, ZIP, ID(id), OWNER
                    // give NAME, ID, CITY, ZIP, OWNER.
                    if (nameFieldInfo != null)
                        s_categories.InsertRange(0, idFieldInfo != null ? new ABLCustomFieldInfoOfClassificator[] { nameFieldInfo, idFieldInfo } : new ABLCustomFieldInfoOfClassificator[] { nameFieldInfo });

                    s_categories.AddRange(noneCategories);
                }

                // The same list instance is returned every time, so all callers share and change
                // its records.
                return s_categories;
            }
        }

        //
        // The output classificators (ie ZIP/PostalCode, Street etc) info based on custom feature class fields
        //
        static List<ABLCustomFieldInfoOfClassificator> s_categories = null;
        #endregion Extract classificator for custom fields

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on an explicit Dispose, then the base class
            // releases its own resources.
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: label1 and flowLayoutPanel1 take resource-based settings, the page is
        /// fixed at 534 by 336, and SetChildIndex puts both in front of the base page's controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ABLCustomFCFieldsPage));
            this.label1 = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.MaximumSize = new System.Drawing.Size(325, 0);
            this.label1.Name = "label1";
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // ABLCustomFCFieldsPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.MaximumSize = new System.Drawing.Size(534, 336);
            this.MinimumSize = new System.Drawing.Size(534, 336);
            this.Name = "ABLCustomFCFieldsPage";
            this.Controls.SetChildIndex(this.flowLayoutPanel1, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
