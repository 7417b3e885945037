/*
 * Builds custom business-listing data from a user's feature class or layer through a wizard, and
 * can rename existing items. There are two kinds of output: a custom business dataset with its own
 * business index, or a data-update item that supplements the standard business search. Init wires
 * the wizard pages into a tree keyed on earlier page choices. Execute then reads the result
 * property set and dispatches to Create or Manage. Create copies the source rows into a new
 * workspace under the repository folder, saves item metadata and builds the search indexes. The
 * property sets and the current progressor are kept in fields between these calls, so Execute must
 * run before the private create and rename steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Globalization;

using BAInterfaces;
using BACommon;
using dalraRa.Repository;
using dalraRa.BAAddBusinessListings;
using dalraRa.BAAddBusinessListings.BusinessIndexBuilder;
using dalraRa.Common;
using BABusinessObjectsLib;
using BACommonInterfacesLib;
using System.IO;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using Lucene.Net.Documents;
using Lucene.Net.Index;

namespace dalraRa.BAAddBusinessListings
{
    /// <summary>
    /// Exposed to COM under this class ID. The metadata properties below describe the component to
    /// the host, and the bitmap properties return GDI handles that are created lazily from embedded
    /// resources.
    /// </summary>
    [ComVisible(true), Guid("6817701C-78A4-44cd-86AB-CC424B737F3E")]
    public class ABLCustomDataComponent : Common.BaseComponent
    {
        #region / Members /

        private const string CATEGORY = "Analysis";
        private const string NAME = "ABL Custom Data";
        private const string SUBCATEGORY = "Analysis";

        private uint INDEX = 1234;
        private string CAPTION = "ABL Custom Data";
        /// <summary>
        /// Filled from localized resources in the constructor, like CAPTION.
        /// </summary>
        private string HINT;
        /// <summary>
        /// Set by Execute and read afterwards by Create, Rename, CreateMetadata and
        /// CreateCustomDataset, so those steps depend on Execute having stored it first.
        /// </summary>
        private IPropertySet m_resultProperties;
        /// <summary>
        /// Set by Execute; Create reads the selected custom data type from it.
        /// </summary>
        private IPropertySet m_wizardParams;

        /// <summary>
        /// Progressor shared by Create, CreateCustomDataset and DisplayProgress.
        /// CreateCustomDataset replaces it with a partial progressor, and both steps set it back to
        /// null when they finish.
        /// </summary>
        private ITrackCancel m_trackCancel;

        /// <summary>
        /// Read only in Init, where it picks the wizard caption instead of the component caption
        /// for every page.
        /// </summary>
        protected bool m_fromWizard = true;

        /// <summary>
        /// Cached GDI bitmap handles. -1 means not created yet; any value of zero or below makes
        /// the matching property load the resource again.
        /// </summary>
        private int m_wizardBitmap = -1;
        private int m_smallIconHandle = -1;
        private int m_largeIconHandle = -1;

        #endregion /// Members ///

        #region / Class CTors and DTor /

        /// <summary>
        /// The initializer of CAPTION is replaced here by the localized caption. HINT has no other
        /// source.
        /// </summary>
        public ABLCustomDataComponent()
        {
            HINT = RMW.GetStr("IDS_ABL_CUSTOM_DATA_COMPONENT_HINT", this);
            CAPTION = RMW.GetStr("IDS_ABL_CUSTOM_DATA_COMPONENT_CAPTION", this);
        }

        #endregion / Class CTors and DTor /

        #region / Properties /

        /// <summary>
        /// Write-only. It affects only the captions chosen in Init, so it has to be set before Init
        /// runs.
        /// </summary>
        public bool FromWizard
        {
            set 
            { 
                m_fromWizard = value;
            }
        }

        #endregion / Properties /

        #region / Overrides /

        /// <summary>
        /// Builds the manifest resource name from the class namespace, ".res." and the file name,
        /// so "ABLCustomDataIcon16.png" is looked up as
        /// "&lt;namespace&gt;.res.ABLCustomDataIcon16.png". It returns the new HBITMAP narrowed to
        /// an int, which callers cache.
        /// </summary>
        public static int GetBitmapHandle(string embeddedBitmapResourceName)
        {
            string resName = typeof(ABLCustomDataComponent).Namespace + ".res." + embeddedBitmapResourceName;
            var bitmap = new System.Drawing.Bitmap(typeof(ABLCustomDataComponent).Assembly.GetManifestResourceStream(resName));
            return bitmap.GetHbitmap().ToInt32();
        }

        /// <summary>
        /// Created on first access and then returned from m_wizardBitmap, so repeated reads don't
        /// allocate new GDI handles.
        /// </summary>
        public override int LoadBitmap
        {
            get
            {
                if (m_wizardBitmap <= 0)
                {
                    m_wizardBitmap = GetBitmapHandle("ABLCustomDataWizardBitmap.bmp");
                }
                return m_wizardBitmap;
            }
        }

        public override uint Index
        {
            get { return INDEX; }
        }

        public override string Subcategory
        {
            get 
            {
                return SUBCATEGORY;
            }
        }

        public override string Name
        {
            get 
            {
                return NAME;
            }
        }

        public override string Category
        {
            get
            {
                return CATEGORY;
            }
        }

        /// <summary>
        /// An empty string: the component reports no parent.
        /// </summary>
        public override string ParentGUID
        {
            get
            {
                return "";
            }
        }

        public override string Caption
        {
            get
            {
                return CAPTION;
            }
        }

        public override string Hint
        {
            get
            {
                return HINT;
            }
        }

        /// <summary>
        /// Small 16-pixel icon, cached the same way as LoadBitmap.
        /// </summary>
        public override int Bitmap
        {
            get 
            {
                if (m_smallIconHandle <= 0)
                {
                    m_smallIconHandle = GetBitmapHandle("ABLCustomDataIcon16.png"); 
                }
                return m_smallIconHandle;
            }
        }

        /// <summary>
        /// Large 32-pixel icon, cached the same way as LoadBitmap.
        /// </summary>
        public override int LargeBitmap
        {
            get 
            { 
                if (m_largeIconHandle <= 0)
                {
                    m_largeIconHandle = GetBitmapHandle("ABLCustomDataIcon32.png"); 
                }
                return m_largeIconHandle;
            }
        }

        public override bool HideFromUI
        {
            get 
            { 
                return false;
            }
        }

        public override string DefaultItemName
        {
            get 
            {
                // No default item name is offered to the host.
                return null;
            }
        }

        #endregion

        #region Execute() methods

        /// <summary>
        /// Stores both property sets for the later steps, then branches on the "MainWay" value that
        /// the main wizard page chose.
        /// </summary>
        public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
        {
            m_resultProperties = resultProperties;
            m_wizardParams = wizardParams;

            // The stored value is unboxed to ItemActions. Any action other than manage or create
            // falls through and does nothing.
            switch ((ItemActions)resultProperties.GetProperty("MainWay"))
            {
                case ItemActions.SelectManageDatasets:
                    Manage();
                    break;
                case ItemActions.SelectCreateDataset:
                    Create();
                    break;
            }
        }

        /// <summary>
        /// Creates the item chosen in the wizard. The progressor's range is 0 to 1000, and the
        /// custom-dataset path later maps index building onto part of that range.
        /// </summary>
        private void Create()
        {
            IFeatureClass sourceTable = null;
            string customDatasetName = (string)m_resultProperties.GetProperty("ItemName");
            m_trackCancel = ProgressorUtilitiesDesktop.CreateStepProgressor(m_application, BAAddBusinessListings.res.localization.IDS_ABL_CUSTOM_DATA_CREATING_ITEM, 0, 1000);
            ProgressorUtilities.ShowProgressor(m_trackCancel);
            try
            {

                sourceTable = GetFeatureClass(m_resultProperties);

                // If the data type property is missing or can't be cast, the exception is
                // swallowed and the flag stays false, so the data-update path runs.
                bool addCustomBusinessDataset = false;
                try
                {
                    addCustomBusinessDataset = (ABLCustomDataType)m_wizardParams.GetProperty("ABLCustomData_SelectedCustomDataType") == ABLCustomDataType.CustomBusinessListings;
                }
                catch
                { 
                }
                if (addCustomBusinessDataset)
                {
                    // Copies the source, writes the item and builds its business index; see the
                    // static CreateCustomDataset.
                    CreateCustomDataset(sourceTable, customDatasetName);

                    // The newly built dataset becomes the selected search, keyed by its item name.
                    SearchFactory.SelectedSearch = new SearchProvider(customDatasetName);
                }
                else
                {
                    var customDataInfo = new ABLCustomBusinessDataInfoClass();
                    // A fresh info object is passed in, so CreateOrRecreateDataUpdateItem treats
                    // this as a new item.
                    CreateOrRecreateDataUpdateItem(m_resultProperties, customDataInfo);
                }

            }
            finally
            {
                ProgressorUtilities.HideProgressor(m_trackCancel);
                m_trackCancel = null;
            }

            // Reached only when no exception escaped the try block, after the progressor has been
            // hidden.
            MessageBox.Show(ArcGIS.Window,
                RMW.GetStr("IDS_ABL_CUSTOM_DATA_ITEM_WAS_CREATED", this),
                RMW.GetStr("IDS_ABL_CUSTOM_DATA_COMPONENT_CAPTION", this),
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
        }

        /// <summary>
        /// Of the manage actions, only Rename is handled here. Any other value returns without
        /// changes.
        /// </summary>
        private void Manage()
        {
            switch ((DatasetActions)m_resultProperties.GetProperty("ManageAction"))
            {
                case DatasetActions.Rename:
                    Rename();
                    break;
            }
        }

        /// <summary>
        /// Renames only the first selected item, using the new name entered on the name page. An
        /// empty selection returns without changes.
        /// </summary>
        private void Rename()
        {
            string[] manageItems = (string[])m_resultProperties.GetProperty("ManageItems");
            if (manageItems.Length == 0)
            {
                return;
            }
            // The folder that holds the items comes from this component's own property set, not
            // from the wizard results.
            var folder = (BAFolder)GetProperty("Folder");
            IBAFolderItem item = folder.GetItem(manageItems[0]);
            item.Name = (string)m_resultProperties.GetProperty("ItemName");
            // Renamed custom listings are described, and searched, under the new name.
            var listings = item as BABLCustomBusinessDataItem;
            if (listings != null)
            {
                // Custom listings also keep their name and title in metadata, so both are set to
                // the new name and saved.
                listings.Metadata.Name = listings.Metadata.Title = item.Name;
                listings.Save();
                // The selected search is switched only when it was the provider built on the old
                // item name.
                if (SearchFactory.SelectedSearch == new SearchProvider(manageItems[0]))
                    SearchFactory.SelectedSearch = new SearchProvider(item.Name);
            }
        }

        #endregion

        /// <summary>
        /// Removes at most one leading separator of either kind. The check ignores surrounding
        /// whitespace, but Substring(1) works on the untrimmed string. For example, "\data\shops"
        /// becomes "data\shops", a path with no leading separator is returned as is, and null gives
        /// null.
        /// </summary>
        public static string RemoveLeadingSlash(string relativePath)
        {
            if (relativePath == null)
            {
                return null;
            }
            if (relativePath.Trim().StartsWith(Path.DirectorySeparatorChar.ToString()) 
                || relativePath.Trim().StartsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                return relativePath.Substring(1);
            }

            return relativePath;

        }

        #region Copy featue class methods

        /// <summary>
        /// Creates a workspace at workspacePath and a feature class with a copy of the source's
        /// full field schema, then copies every row. Each target field is matched to the source
        /// field of the same name.
        /// </summary>
        public IFeatureClass CopyTableOfFeatureClass(
            IFeatureClass sorceTable,
            string workspacePath,
            DBUtilities.WorkspaceType wsType,
            string tableOrFCName,
            ITrackCancel trackCancel)
        {
            var ws = DBUtilities.CreateWorkspace(workspacePath, wsType);

            // get fields to clone, e.g. OID
            IFields fields = (IFields)((IClone)sorceTable.Fields).Clone();

            IFeatureClass clonedTable = null;
            if (sorceTable != null) // create a new table or fc using the cloned schema
            {
                IFields newClonedFields;
                clonedTable = DBUtilities.CreateFeatureClass((IFeatureWorkspace)ws, tableOrFCName, fields, out newClonedFields);
            }
            // Target-to-source index map built by field name. A target field missing from the
            // source gets -1, and CopyRows skips it.
            var fieldIndex = new int[clonedTable.Fields.FieldCount];
            for (int i = 0; i < clonedTable.Fields.FieldCount; i++)
            {
                string fieldName = clonedTable.Fields.get_Field(i).Name;
                fieldIndex[i] = sorceTable.FindField(fieldName);
            }
            CopyRows(sorceTable, clonedTable, fieldIndex, trackCancel);

            return clonedTable;
        }

        /// <summary>
        /// Like the overload above, but it drops the source fields that the user turned off. A
        /// source field is kept if the field list doesn't mention it at all, or if an entry with
        /// its name has Import set.
        /// </summary>
        public static IFeatureClass CopyTableOfFeatureClass(
            IFeatureClass sorceTable,
            string workspacePath,
            DBUtilities.WorkspaceType wsType,
            string tableOrFCName,
            IList<ICustomDatasetFieldInfo> fields,
            ITrackCancel trackCancel)
        {
            var ws = DBUtilities.CreateWorkspace(workspacePath, wsType);

            IFields sorceFields = sorceTable.Fields;
            IFeatureClass clonedTable = null;

            var fieldsEdit = new FieldsClass() as IFieldsEdit;
            for (int i = 0; i < sorceFields.FieldCount; i++)
            {
                IField field = sorceFields.get_Field(i);
                // For example, with entries {NAME: Import=true, SALES: Import=false}, the fields
                // NAME and OBJECTID (not listed) are kept and SALES is dropped.
                if (!fields.Any(row => row.Name == field.Name) || 
                    fields.Any(row => row.Name == field.Name 
                    && row.Import))
                {
                    fieldsEdit.AddField(field);
                }
            }

            IFields clonedFields = null;
            clonedTable = DBUtilities.CreateFeatureClass((IFeatureWorkspace)ws, tableOrFCName, (IFields)fieldsEdit, out clonedFields);

            // If CreateFeatureClass returns no field set, the map stays null, and CopyRows then
            // copies field i from source position i.
            int[] fieldIndex = null;
            if (clonedFields != null)
            {
                fieldIndex = new int[clonedTable.Fields.FieldCount];
                for (int i = 0; i < clonedTable.Fields.FieldCount; i++)
                {
                    string fieldName = clonedTable.Fields.get_Field(i).Name;
                    fieldIndex[i] = sorceTable.FindField(fieldName);
                }
            }

            CopyRows(sorceTable, clonedTable, fieldIndex, trackCancel);

            return clonedTable;
        }
        #endregion

        #region Create items

        /// <summary>
        /// The wizard property may hold a feature class directly or a feature layer. For a layer,
        /// its underlying feature class is returned.
        /// </summary>
        public static IFeatureClass GetFeatureClass(IPropertySet resultProperties)
        {
            object fc = resultProperties.GetProperty("ABLCustomData_FeatureClassOrTable");
            if (fc is IFeatureClass)
            {
                return fc as IFeatureClass;
            }
            else
            {
                return (fc as IFeatureLayer).FeatureClass;
            }
        }

        /// <summary>
        /// Builds the workspace path as &lt;custom listings folder&gt;\&lt;name&gt;\&lt;name&gt;,
        /// plus an extension for file or personal geodatabases. For example, the name "Shops" in
        /// gdb format gives &lt;folder&gt;\Shops\Shops.gdb.
        /// </summary>
        private static void PrepareWorkspaceInfo(
            IFeatureClass sourceTable,
            string customDatasetName,
            out string wsPath,
            out DBUtilities.WorkspaceType wsType)
        {
            var standardSearchFolder = BARepository.Default.ABLCustomDataFolder.CustomBusinessListings;
            string relativePath = customDatasetName;
            string customDataItemFolderPath = Path.Combine(standardSearchFolder.Path, customDatasetName);
            string wsDir = Path.Combine(standardSearchFolder.Path, customDatasetName);
            wsPath = Path.Combine(wsDir, relativePath);
            // The workspace type follows the current output format setting. Types other than gdb
            // and mdb get no extension added here.
            wsType = BAOutputFormatTypes.GetCurrentFormat().Workspace;
            if (wsType == DBUtilities.WorkspaceType.gdb)
            {
                wsPath += ".gdb";
            }
            else if (wsType == DBUtilities.WorkspaceType.mdb)
            {
                wsPath += ".mdb";
            }
        }

        /// <summary>
        /// Fills the item's metadata with the copied feature class and one field-info entry for
        /// each imported field, then saves the item.
        /// </summary>
        private static void CreateNewItem(IList<ICustomDatasetFieldInfo> customDataset, 
            BABLCustomBusinessDataItem item, 
            IFeatureClass copiedFeatureClass)
        {
            IABLMainDatasetInfo metadata = item.Metadata;
            metadata.Name = item.Name;
            metadata.FeatureClass = copiedFeatureClass;
            foreach (var customDataRow in customDataset)
            {
                if (customDataRow.Import)
                {
                    IABLMainDataFieldInfo field;
                    // Ranged and dictionary-backed fields get their own info classes. Dictionary
                    // fields also record the lookup table and its name and value columns.
                    switch (customDataRow.KindOfFieldForIndex)
                    {
                        case KindOfFieldInABLIndex.ValueInRange:
                            field = new ABLMainDataRangedFieldInfoClass();
                            break;
                        case KindOfFieldInABLIndex.ValueInDictionary:
                            var typeField = new ABLMainDataTypeFieldInfoClass();
                            typeField.TypeTable = customDataRow.TypeTable;
                            typeField.NameField = customDataRow.NameFieldInTypeTable;
                            typeField.ValueField = customDataRow.ValueFieldInTypeTable;
                            field = typeField;
                            break;
                        default:
                            field = new ABLMainDataFieldInfoClass();
                            break;
                    }
                    field.Init(customDataRow.Name, customDataRow.Description, copiedFeatureClass);
                    field.Searchable = customDataRow.AllowSearch;
                    field.AllowFilter = customDataRow.AllowFilter;
                    // The object ID field is never marked as indexed. Every other imported field
                    // is.
                    if (customDataRow.Type != esriFieldType.esriFieldTypeOID)
                        field.IsIndexed = true;
                    ((IABLMainDataFieldInfos)metadata.FieldInfos).Add(field);
                }
            }
            // The business index is stored at the item's own path.
            metadata.BusinessIndexPath = item.FullPath;
            metadata.Title = item.Name;
            item.Save();
        }

        /// <summary>
        /// Stamps the current dataset ID and adds a name and description for each grid row. It then
        /// closes the info and writes it as metadata.xml in the item folder, so DataItemFolder must
        /// already be set.
        /// </summary>
        private void CreateMetadata(IABLCustomBusinessDataInfo customDataInfo)
        {
            customDataInfo.DatasetID = DatasetUtilities.CurrentDatasetID;
            IList<CustomDatasetGridRow> customFields = (IList<CustomDatasetGridRow>)m_resultProperties.GetProperty("CustomDatasetGridRows");
            foreach (CustomDatasetGridRow row in customFields)
            {
                customDataInfo.AddCustomField(row.Name, row.Description);
            }
            customDataInfo.Close();
            customDataInfo.Save(Path.Combine(customDataInfo.DataItemFolder, "metadata.xml"));
        }

        /// <summary>
        /// Wraps the shared progressor for index building and calls the static overload with
        /// copying turned on. The grid rows are cast to the field-info interface.
        /// </summary>
        private void CreateCustomDataset(IFeatureClass sourceTable, string itemName)
        {
            IList<CustomDatasetGridRow> customFields = (IList<CustomDatasetGridRow>)m_resultProperties.GetProperty("CustomDatasetGridRows");
            TaskProgress progressOfBuilingIndex = new TaskProgress(this.DisplayProgress);
            try
            {
                IPartialProgressor progress = null;
                // When a progressor exists, a partial progressor with master range 100 to 1000
                // replaces it. This makes the steps that DisplayProgress reports during index
                // building advance that partial progressor.
                if (m_trackCancel != null)
                {
                    progress = new PartialProgressorClass();
                    progress.Init(m_trackCancel);
                    progress.MasterMinRange = 100;
                    progress.MasterMaxRange = 1000;
                    m_trackCancel = (ITrackCancel)progress;
                }

                string outputItemFullPath;
                CreateCustomDataset(sourceTable,
                    true,
                    itemName, 
                    (IList<ICustomDatasetFieldInfo>)customFields.Cast<ICustomDatasetFieldInfo>().ToList(),
                    progressOfBuilingIndex,
                    m_trackCancel,
                    out outputItemFullPath);

            }
            finally
            {
                // Hides the partial progressor and clears the field, so Create's own finally block
                // finds m_trackCancel already null.
                if (m_trackCancel != null)
                {
                    ProgressorUtilities.HideProgressor(m_trackCancel);
                    m_trackCancel = null;
                }
            }

            

        }

        /// <summary>
        /// The order is: work out the workspace path, copy the source (or use it directly when
        /// copyFeatureClass is false), create the item in the custom listings folder, fill and save
        /// its metadata, then build the business index from that metadata. The index builder
        /// therefore sees the final feature class and field list.
        /// </summary>
        public static void CreateCustomDataset(IFeatureClass sourceTable, 
            bool copyFeatureClass,
            string itemName,
            IList<ICustomDatasetFieldInfo> customDataset,
            TaskProgress progressOfBuilingIndex,
            ITrackCancel trackCancelForFeatureClassCopying,
            out string outputItemFullPath)
        {
            string wsPath;
            DBUtilities.WorkspaceType wsType;
            PrepareWorkspaceInfo(sourceTable, itemName, out wsPath, out wsType);
            IFeatureClass fc = null;

            if (copyFeatureClass)
            {
                fc = CopyTableOfFeatureClass(sourceTable, wsPath, wsType,
                               itemName, customDataset, trackCancelForFeatureClassCopying);
            }
            else
            {
                fc = sourceTable;
            }

            var standardSearchFolder = BARepository.Default.ABLCustomDataFolder.CustomBusinessListings;
            // CreateItem is expected to return a custom business data item; the cast throws if it
            // returns another kind.
            var item = (BABLCustomBusinessDataItem)standardSearchFolder.CreateItem(itemName);

            CreateNewItem(customDataset, item, fc);

            item.Save();
            // The path is read after the save and handed back to the caller through the out
            // parameter.
            outputItemFullPath = item.FullPath;

            var busIndexBuilder = new BusinessIndexBuilder.BusinessIndexBuilder(item.Metadata);
            busIndexBuilder.MakeIndex(progressOfBuilingIndex);
        }

        /// <summary>
        /// Ignores the percentage and message. Each callback advances the shared progressor by one
        /// step, and does nothing once it has been cleared.
        /// </summary>
        private void DisplayProgress(double numberOfPercents, string message)
        {
            if (m_trackCancel != null)
            {
                ProgressorUtilities.DoStep(m_trackCancel);
            }
        }
        #endregion

        #region Exc geocoder

        /// <summary>
        /// Creates a data-update item, or rebuilds one from an existing info object. It copies the
        /// source into the item's workspace and maps the custom fields to standard fields. It then
        /// builds Lucene name and type indexes, optionally builds an exclude list, and writes
        /// metadata.xml. If an edit renamed the item, the old item is deleted.
        /// </summary>
        public void CreateOrRecreateDataUpdateItem(IPropertySet resultProperties, IABLCustomBusinessDataInfo customDataInfo)
        {
            IFeatureClass sourceTable = null;
            try
            {
                if (customDataInfo == null)
                {
                    customDataInfo = new ABLCustomBusinessDataInfoClass();
                }
                // The business dataset name is read from the standard search's metadata file,
                // which links this update to the standard dataset.
                string initPath = SearchFactory.StandardSearchMetadata;
                var businessDataset = new ABLMainDatasetInfoClass();
                businessDataset.Load(initPath);
                customDataInfo.BusinessDatasetName = businessDataset.Name;

                var repository = BARepository.Default;
                var standardIndexFolder = repository.ABLCustomDataFolder.StandardDataUpdatesFolder;

                // For an existing item, this is the name of its current folder. It is compared
                // with the new name to detect a rename.
                string oldItemName = Path.GetFileName(customDataInfo.DataItemFolder);
                string itemName = (string)resultProperties.GetProperty("ItemName");
                string relativePath = itemName;

                ItemActions mainWay = (ItemActions)resultProperties.GetProperty("MainWay");

                // The overwrite prompt appears only when creating or renaming. If the user answers
                // No, the method returns before any data is copied or written.
                if (mainWay == ItemActions.SelectCreateDataset || oldItemName != itemName)
                {
                    if (standardIndexFolder.ItemExists(itemName))
                    {
                        DialogResult dialogRes = MessageBox.Show(ArcGIS.Window,
                            RMW.GetStr("IDS_ABL_CUSTOM_DATA_ASK_TO_OVERWRITE_ITEM", typeof(ABLCustomDataComponent)),
                            RMW.GetStr("IDS_ABL_CUSTOM_DATA_COMPONENT_CAPTION", typeof(ABLCustomDataComponent)),
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (dialogRes == DialogResult.No)
                        {
                            return;
                        }
                    }
                }

                bool overwriteStandardFeatures;
                resultProperties.TryGetProperty("ABLCustomData_OverwriteStandardFeatures", out overwriteStandardFeatures);

                sourceTable = GetFeatureClass(resultProperties);
                // The item folder is <data updates folder>\<item name>. The workspace inside it
                // uses the item name again, so the layout is the same as PrepareWorkspaceInfo.
                string wsDir = Path.Combine(standardIndexFolder.Path, itemName);
                customDataInfo.DataItemFolder = wsDir;

                string wsPath = Path.Combine(wsDir, relativePath);
                var wsType = BAOutputFormatTypes.GetCurrentFormat().Workspace;
                if (wsType == DBUtilities.WorkspaceType.gdb)
                {
                    wsPath += ".gdb";
                }
                else if (wsType == DBUtilities.WorkspaceType.mdb)
                {
                    wsPath += ".mdb";
                }

                // Only shapefile workspaces need a file extension in the stored path: ".shp" for a
                // feature class, ".dbf" when there is no source table.
                string ext = wsType == DBUtilities.WorkspaceType.shp ? (sourceTable != null ? ".shp" : ".dbf") : "";

                // make copy
                var outputFC = CopyTableOfFeatureClass(sourceTable, wsPath, wsType, itemName, m_trackCancel);

                // Stored relative to the item folder. For example, the gdb item "Shops" with an
                // output dataset named Shops gives "Shops.gdb\Shops".
                customDataInfo.FeatureClassOrTableRelativePath = Path.Combine(Path.GetFileName(wsPath), ((IDataset)outputFC).Name) + ext;

                List<ABLCustomFieldInfoOfClassificator> customFieldsOfClassificator = null;
                resultProperties.TryGetProperty("ABLCustomData_CustomFieldsOfClassificator", out customFieldsOfClassificator) ;

                List<string> typeFields = null;
                // When the wizard supplied a field classification, each standard role (ID, name,
                // state, city, ZIP, sales, employees, franchise, place type) gets the first custom
                // field classified under it. A role with no classified field gets an empty string.
                if (customFieldsOfClassificator != null)
                {
                    customDataInfo.DatasetID = DatasetUtilities.CurrentDatasetID;
                    customDataInfo.IdField = GetCustomFieldNameOfCategory(customFieldsOfClassificator, ablCategoryType.idCategoryType);
                    customDataInfo.NameField = GetCustomFieldNameOfCategory(customFieldsOfClassificator, ablCategoryType.nameCategoryType);
                    customDataInfo.StateField = GetCustomFieldNameOfCategory(customFieldsOfClassificator, ablCategoryType.stateCategoryType);
                    customDataInfo.CityField = GetCustomFieldNameOfCategory(customFieldsOfClassificator, ablCategoryType.cityCategoryType);
                    customDataInfo.ZipField = GetCustomFieldNameOfCategory(customFieldsOfClassificator, ablCategoryType.zipCategoryType);
                    customDataInfo.SalesField = GetCustomFieldNameOfCategory(customFieldsOfClassificator, ablCategoryType.salesCategoryType);
                    customDataInfo.EmployeeField = GetCustomFieldNameOfCategory(customFieldsOfClassificator, ablCategoryType.employeeCategoryType);
                    customDataInfo.FranchiseField = GetCustomFieldNameOfCategory(customFieldsOfClassificator, ablCategoryType.franchiseCategoryType);
                    customDataInfo.PlaceTypeField = GetCustomFieldNameOfCategory(customFieldsOfClassificator, ablCategoryType.placeTypeCategoryType);

                    typeFields = new List<string>();
                    // Every custom field classified as a business type is indexed later and is
                    // also registered as a custom-to-standard field pair. Fields classified as
                    // "other" are only registered.
                    var typeFieldsInfo = GetCustomFieldsInfoOfCategory(customFieldsOfClassificator, ablCategoryType.typeCategoryType);
                    foreach (var info in typeFieldsInfo)
                    {
                        typeFields.Add(info.CustomField);
                        customDataInfo.AddCustomField(info.CustomField, info.StandardField);
                    }
                    var otherFieldsInfo = GetCustomFieldsInfoOfCategory(customFieldsOfClassificator, ablCategoryType.otherCategoryType);
                    foreach (var info in otherFieldsInfo)
                    {
                        customDataInfo.AddCustomField(info.CustomField, info.StandardField);
                    }
                }
                else
                {
                    // Without a new classification, the type fields come from the mappings the
                    // info object already holds. Only standard type fields whose custom
                    // counterpart exists in the source table are kept.
                    if (typeFields == null)
                    {
                        typeFields = new List<string>();
                        var fieldInfos = ABLCustomFCFieldsPage.ABLCusomFieldInfoOfClassificator;
                        foreach (var info in fieldInfos)
                        {
                            if (info.CategoryType == ablCategoryType.typeCategoryType)
                            {
                                string standardFieldName = info.StandardField;
                                string customFieldName = customDataInfo.StandardFieldToCustomField(standardFieldName);
                                if (!string.IsNullOrEmpty(customFieldName) && sourceTable.FindField(customFieldName) >= 0)
                                {
                                    typeFields.Add(customFieldName);
                                }
                            }
                        }
                    }
                }

                // The Lucene indexes live in a LuceneIndex folder inside the item folder, with one
                // subfolder per indexed field.
                customDataInfo.LuceneIndexPath = Path.Combine(customDataInfo.DataItemFolder, "LuceneIndex");
                CreateLuceneIndex(customDataInfo, typeFields);
                // The exclude list is built only when the user chose to overwrite standard
                // features. It is keyed by the mapped ID field.
                if (overwriteStandardFeatures)
                {
                    customDataInfo.ExcludeListPath = Path.Combine(customDataInfo.DataItemFolder, "excludelist.bin");
                    CreateExludeListIndex((ITable)sourceTable, customDataInfo.IdField, customDataInfo.ExcludeListPath);
                   
                }
                // The cast throws if the folder returns a different item kind. A null result skips
                // saving the metadata.
                var item = (BABLDataUpdateItem)standardIndexFolder.CreateItem(itemName);

                if (item != null)
                {
                    if (sourceTable != null)
                    {
                        try
                        {
                            // The source COM object is released here with any error ignored. The
                            // finally block below releases it again whenever the variable is still
                            // set.
                            Marshal.FinalReleaseComObject(sourceTable);
                        }
                        catch { }
                    }
                    customDataInfo.Close();
                    var businessDataInfo = item.Metadata;

                    if (businessDataInfo != null)
                    {
                        businessDataInfo.Close();
                    }
                    string fileName = Path.Combine(customDataInfo.DataItemFolder, "metadata.xml");

                    customDataInfo.Save(fileName);
                    // After a rename, the item saved under the old name is deleted once the new
                    // item's metadata has been written.
                    if (!string.IsNullOrEmpty(oldItemName) && oldItemName != itemName && standardIndexFolder.ItemExists(oldItemName))
                    {
                        var standardFolder = (BAFolder)BARepository.Default.ABLCustomDataFolder.StandardDataUpdatesFolder;
                        standardFolder.DeleteItem(oldItemName);
                    }
                }
            }
            finally
            {
                if (sourceTable != null)
                {
                    Marshal.FinalReleaseComObject(sourceTable);
                }
                sourceTable = null;
            }
        }


        /// <summary>
        /// Builds a Lucene index of distinct company names, each linked to the object IDs that
        /// carry that name. It also builds one index per business type field, reusing the standard
        /// search's category labels and codes. Nothing is built when the name field is unset or
        /// missing from the feature class.
        /// </summary>
        private static void CreateLuceneIndex(
            IABLCustomBusinessDataInfo businessDataInfo,
            IEnumerable<string> businessTypeFields)
        {
            if (string.IsNullOrEmpty(businessDataInfo.NameField) ||
                businessDataInfo.FeatureClass.FindField(businessDataInfo.NameField) < 0)
            {
                return;
            }
            // The standard search's own Lucene indexes sit in a LuceneIndex folder next to its
            // metadata file.
            string luceneIndexMainPath = Path.GetDirectoryName(SearchFactory.StandardSearchMetadata);
            string luceneIndexPath = Path.Combine(luceneIndexMainPath, "LuceneIndex");

            // When the registry flag is set, useStandard becomes false. With useStandard true and
            // no stemmer language configured, English is used.
            bool useStandard = !RegistryUtilities.GetRegistryFlagValue(RegistryUtilities.CurrentDatasetsKeyPath, "ABLUseStandardAnalyzer");
            string stemmerLanguage = RegistryUtilities.GetRegistryValue(RegistryUtilities.CurrentDatasetsKeyPath, "ABLStemmerLanguage") as string;

            if (useStandard && string.IsNullOrEmpty(stemmerLanguage))
            {
                stemmerLanguage = "English";
            }

            // Duplicate names are merged into one key. For example, rows 1 and 3 both named "Cafe"
            // become one entry with IDs [1, 3], so the name list and the ID arrays line up
            // position by position.
            var companyName2IDs = GetValueToOIDs<string>((ITable)businessDataInfo.FeatureClass, businessDataInfo.NameField);
            IEnumerable<object> companyNames = companyName2IDs.Keys.Cast<object>();
            var companyID2IDs1 = new ArrayOfArrays<int>();
            foreach (var keyValue in companyName2IDs)
            {
                companyID2IDs1.AddArray(keyValue.Value);
            }

            var luceneIndexBuilder = new LuceneIndexBuilder();

            // The name index is written to <item Lucene folder>\<name field>, with part files
            // named from the "IndexPart_{0}" template.
            luceneIndexBuilder.BuildIndex(companyNames, companyID2IDs1, 
                null,
                Path.Combine(businessDataInfo.LuceneIndexPath, businessDataInfo.NameField),
                useStandard,
                stemmerLanguage,
                businessDataInfo.NameField, 0, "IndexPart_{0}", LuceneIndexBuilder.DefaultRAMBufferSizeMB);

            const string partFileNameTemplate = "IndexPart_{0}";

            if (businessTypeFields != null)
            {
                foreach (string typeField in businessTypeFields)
                {
                    if (!string.IsNullOrEmpty(typeField) 
                        && businessDataInfo.FeatureClass.Fields.FindField(typeField) >= 0)
                    {
                        string typeFieldIndexPath = Path.Combine(businessDataInfo.LuceneIndexPath, typeField);

                        // The standard field name locates the matching category index of the
                        // standard search. A type field whose standard counterpart has no index
                        // there is skipped.
                        string standardFieldName = businessDataInfo.CustomFieldToStandardField(typeField);

                        string businessCategoryIndexPath2 = Path.Combine(luceneIndexPath, standardFieldName);
                        if (DirectoryReader.IndexExists(Lucene.Net.Store.FSDirectory.Open(new DirectoryInfo(businessCategoryIndexPath2))))
                        {
                            // Raw values are grouped by their invariant-culture string form, so
                            // different raw values that convert to the same text share one ID
                            // list. For example, the integer 42 becomes the key "42".
                            var typeToIDs = new Dictionary<string, List<int>>();
                            foreach (var rawPair in GetValueToOIDs<object>((ITable)businessDataInfo.FeatureClass, typeField))
                            {
                                string typeKey = Convert.ToString(rawPair.Key, CultureInfo.InvariantCulture);
                                List<int> existingIds;
                                if (typeToIDs.TryGetValue(typeKey, out existingIds))
                                {
                                    existingIds.AddRange(rawPair.Value);
                                }
                                else
                                {
                                    typeToIDs.Add(typeKey, new List<int>(rawPair.Value));
                                }
                            }
                            var type2IDs = new ArrayOfArrays<int>();
                            var typeLabels = new List<string>();
                            var typeValues = new List<string>();
                            IndexReader reader = DirectoryReader.Open(Lucene.Net.Store.FSDirectory.Open(new DirectoryInfo(businessCategoryIndexPath2)));
                            // Walks every standard category document in order. Each document
                            // contributes its description label, its code and the custom object
                            // IDs with that code.
                            for (int i = 0; i < reader.NumDocs; i++)
                            {
                                Document luceneDoc = reader.Document(i);
                                string descriptionField = luceneDoc.Get("DESCRIPTION");
                                string typeKeyField = luceneDoc.Get("DIGITAL_CODE");
                                List<int> ids;
                                // The lookup keys are the custom field values converted to
                                // strings, so numeric type fields match by their text form.
                                if (!typeToIDs.TryGetValue(typeKeyField, out ids))
                                {
                                    ids = new List<int>();
                                }
                                // Categories that no custom row uses still get an empty ID list,
                                // so the custom type index lists the same categories as the
                                // standard one.
                                type2IDs.AddArray(ids);
                                typeLabels.Add(descriptionField);
                                typeValues.Add(typeKeyField);
                            }

                            luceneIndexBuilder.BuildIndex(typeLabels,
                                type2IDs,
                                typeValues,
                                typeFieldIndexPath,
                                useStandard,
                                stemmerLanguage,
                                typeField, 0,
                                partFileNameTemplate, LuceneIndexBuilder.DefaultRAMBufferSizeMB);

                            // If the standard category index has a Categories folder, it is copied
                            // into the custom type index as well.
                            string categoriesFolderPath = Path.Combine(businessCategoryIndexPath2, "Categories");
                            if (Directory.Exists(categoriesFolderPath))
                            {
                                IOUtilities.CopyDirectory(categoriesFolderPath, Path.Combine(typeFieldIndexPath, "Categories"), null);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets dictionary of pairs: <T> value - list of row ids with such value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="table"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public static Dictionary<T, List<int>> GetValueToOIDs<T>(ITable table, string fieldName)
        {
            // Null values are skipped. Every other value is cast to T, so T must match the stored
            // type, or be object. For example, rows (1,"A"), (2,"B"), (3,"A") give {A:[1,3],
            // B:[2]}. A missing field gives an empty dictionary.
            var id2OIDs = new Dictionary<T, List<int>>();
            int fieldIndex = table.FindField(fieldName);
            if (fieldIndex >= 0)
            {
                IQueryFilter queryFilter = new QueryFilterClass();
                // Only the object ID and the requested field are fetched from the table.
                queryFilter.SubFields = table.OIDFieldName + "," + fieldName;
                // This is a recycling cursor: the row object is reused, so only the OID and value
                // are read inside the loop and nothing keeps the row itself.
                ICursor cursor = table.Search(queryFilter, true);
                IRow row;
                while ((row = cursor.NextRow()) != null)
                {
                    object rawValue = row.get_Value(fieldIndex);
                    if (rawValue != (object)System.DBNull.Value)
                    {
                        var value = (T)rawValue;
                        List<int> oidsWithTheSameValue = null;
                        if (id2OIDs.TryGetValue(value, out oidsWithTheSameValue))
                        {
                            oidsWithTheSameValue.Add(row.OID);
                        }
                        else
                        {
                            oidsWithTheSameValue = new List<int>();
                            oidsWithTheSameValue.Add(row.OID);
                            id2OIDs.Add(value, oidsWithTheSameValue);
                        }
                    }
                }
            }

            return id2OIDs;
        }


        /// <summary>
        /// Builds the exclude list that ties custom IDs to the standard search's records for the
        /// current dataset. It does nothing when the ID field is missing or holds only nulls.
        /// </summary>
        private static void CreateExludeListIndex(ITable table,
            string customIDField,
            string excludeListFilePath)
        {
            var id2OIDs = GetValueToOIDs<object>(table, customIDField);

            if (id2OIDs.Count == 0)
            {
                return;
            }

            IABLExcludeListIndexBuilder builder = new ABLExcludeListIndexBuilderClass();
            builder.BuildIndex(table, customIDField,
                SearchFactory.StandardSearchMetadata, DatasetUtilities.CurrentDatasetID, excludeListFilePath);
        }

        /// <summary>
        /// Copies rows in specified order. Source row fields order will be ignored.
        /// </summary>
        /// <param name="sourceTable"></param>
        /// <param name="targetTable"></param>
        /// <param name="targetFieldIndexToSourceFieldIndex"></param>
        /// <param name="trackCancel"></param>
        public static void CopyRows(IFeatureClass sourceTable, IFeatureClass targetTable,
            int[] targetFieldIndexToSourceFieldIndex, ITrackCancel trackCancel)
        {
            // One progress step is taken per 1000 rows, so the range is the row count divided by
            // 1000. For example, 2500 rows give a range of 0 to 2, steps after rows 1000 and 2000,
            // and a final flush of the last 500.
            int addedFeatures = sourceTable.FeatureCount(null);

            ProgressorUtilities.SetMessage(trackCancel, BAAddBusinessListings.res.localization.IDS_COPYING);
            var partialProgress = new PartialProgressorClass();
            partialProgress.Init(trackCancel);
            partialProgress.MasterMinRange = 0;
            partialProgress.MasterMaxRange = 100;
            ProgressorUtilities.SetRange(partialProgress, 0, addedFeatures/1000);

            IFeatureCursor sourceCursor = sourceTable.Search(null, true);
            // The target is wrapped for the whole copy and disposed in the finally block, even if
            // inserting a row throws.
            FeatureClassLoadMode loader = new FeatureClassLoadMode(targetTable);
            try
            {
                // A buffered insert cursor with one reused feature buffer. Inserted rows are
                // written when the cursor is flushed.
                IFeatureCursor cursor = targetTable.Insert(true);
                IFeatureBuffer featBuf = targetTable.CreateFeatureBuffer();
               
                int feauresWasAdded = 0;

                int numberOfFields = targetTable.Fields.FieldCount;
                IFeature sourceFeature;
                while ((sourceFeature = sourceCursor.NextFeature()) != null)
                {
                    for (int i = 0; i < numberOfFields; i++)
                    {
                        // With a null map, field i is copied from source position i. A mapped
                        // index of -1 leaves that target field unset.
                        int sourceFieldIndex = targetFieldIndexToSourceFieldIndex != null ? targetFieldIndexToSourceFieldIndex[i] : i;
                        if (sourceFieldIndex >= 0)
                        {
                            object value = sourceFeature.get_Value(sourceFieldIndex);
                            var field = featBuf.Fields.get_Field(i);
                            // Non-editable target fields are never written. A null value is
                            // written only into a nullable field.
                            if (field.Editable)
                            {
                                if (field.IsNullable || !(value is System.DBNull))
                                {
                                    featBuf.set_Value(i, value);
                                }
                            }
                        }
                    }
                    cursor.InsertFeature(featBuf);
                    feauresWasAdded++;

                    // Flushing every 1000 inserts limits how much the cursor holds. The counter is
                    // reset so the final check knows whether rows remain to be flushed.
                    if (feauresWasAdded % 1000 == 0)
                    {
                        cursor.Flush();
                        feauresWasAdded = 0;
                        ProgressorUtilities.DoStep(partialProgress);
                    }
                }
                if (feauresWasAdded > 0)
                {
                    cursor.Flush();
                }
            }
            finally
            {
                if (loader != null)
                    loader.Dispose();
            }
        }
        #endregion

        #region / Overridden Methods and Properties /

        /// <summary>
        /// Builds the page tree. Each AddPage call names the parent page, and optionally a result
        /// key and value that the parent must have produced for the page to show. Create branch:
        /// main page, then addition page, then either the fields page (data update) or the custom
        /// dataset page (custom listings), then a name page. Manage branch: manage page, then
        /// either an addition, fields and name chain (EditV2) or a name page alone (Rename).
        /// </summary>
        public override int Init(object Application, IPropertySet propertySet)
        {
            base.Init(Application, propertySet);
            
            // add the pages for this component
            string caption = CAPTION;
            if (m_fromWizard)
            {
                caption = RMW.GetStr("IDS_ABL_CUSTOM_DATA_WIZARD_CAPTION", this);
            }
            var mainPage = new ABLCustomDataMainPage();
            AddPage(mainPage, null, caption); // main

            var FCAdditionPage = new ABLCustomFCAdditionPage();
            // Shown when the main page's Way choice is creating a dataset.
            AddPage(FCAdditionPage, mainPage, caption, mainPage.PageName + ".Way", ItemActions.SelectCreateDataset);

            var FCFieldsPage = new ABLCustomFCFieldsPage();
            // The two pages that can follow the addition page depend on the custom data type
            // chosen there.
            AddPage(FCFieldsPage, FCAdditionPage, caption,
                "ABLCustomData_SelectedCustomDataType", ABLCustomDataType.DataUpdate);
    
            var customDatasetPage = new ABLCustomBusinessDatasetPage();
            AddPage(customDatasetPage, FCAdditionPage, caption,
                "ABLCustomData_SelectedCustomDataType", ABLCustomDataType.CustomBusinessListings);

            var namePage1 = new ABLCustomDataNamePage();
            AddPage(namePage1, FCFieldsPage, caption);

            var namePage2 = new ABLCustomDataNamePage();
            AddPage(namePage2, customDatasetPage, caption);

            var managePage = new ABLCustomDataManagePage();
            // Shown when the main page's Way choice is managing datasets.
            AddPage(managePage, mainPage, caption, mainPage.PageName + ".Way", ItemActions.SelectManageDatasets);

            string actionKey = managePage.PageName + ".ManageAction";

            // The edit chain reuses the create pages with ManageBranch set. The pages read this
            // flag; their code decides what it changes.
            var FCAdditionPage1Clone = new ABLCustomFCAdditionPage() { ManageBranch = true };
            AddPage(FCAdditionPage1Clone, managePage, caption,
                actionKey, DatasetActions.EditV2);

            var FCFieldsPage1Clone = new ABLCustomFCFieldsPage() { ManageBranch = true };
            AddPage(FCFieldsPage1Clone, FCAdditionPage1Clone, caption);

            var namePage11 = new ABLCustomDataNamePage() { ManageBranch = true };
            AddPage(namePage11, FCFieldsPage1Clone, caption);

            // Rename needs only a name page. Its entry becomes the "ItemName" that Rename reads.
            var namePage2Clone = new ABLCustomDataNamePage() { ManageBranch = true };
            AddPage(namePage2Clone, managePage, caption,
                actionKey, DatasetActions.Rename);
            return HR_OK;
        }

        #endregion /// Overridden Methods and Properties ///

        #region Custom field info methods

        /// <summary>
        /// Returns the first entry whose standard field equals the given name, or null when none
        /// matches or the list is null.
        /// </summary>
        public static ABLCustomFieldInfoOfClassificator GetCustomFieldInfoByStandardField(
            List<ABLCustomFieldInfoOfClassificator> fieldInfos,
            string standardField)
        {
            if (fieldInfos == null)
            {
                return null;
            }
            foreach (var fieldInfo in fieldInfos)
            {
                if (fieldInfo.StandardField == standardField)
                {
                    return fieldInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns every entry of the given category in list order, possibly an empty list. A null
        /// input list gives null.
        /// </summary>
        public static List<ABLCustomFieldInfoOfClassificator> GetCustomFieldsInfoOfCategory(
            List<ABLCustomFieldInfoOfClassificator> fieldInfos,
            ablCategoryType categoryType)
        {
            if (fieldInfos == null)
            {
                return null;
            }

            var result = new List<ABLCustomFieldInfoOfClassificator>();
            foreach (var fieldInfo in fieldInfos)
            {
                if (fieldInfo.CategoryType == categoryType)
                {
                    result.Add(fieldInfo);
                }
            }
            return result;
        }

        /// <summary>
        /// The first entry of the category, or null when there is none or the list is null.
        /// </summary>
        public static ABLCustomFieldInfoOfClassificator GetCustomFieldInfoOfCategory(
           List<ABLCustomFieldInfoOfClassificator> fieldInfos,
            ablCategoryType categoryType)
        {
            if (fieldInfos == null)
            {
                return null;
            }

            return GetCustomFieldsInfoOfCategory(fieldInfos, categoryType).
                FirstOrDefault();
        }

        /// <summary>
        /// Three outcomes: a null list gives null, a category with no entry gives an empty string,
        /// and otherwise the first matching entry's custom field name is returned.
        /// CreateOrRecreateDataUpdateItem stores this value directly in each role.
        /// </summary>
        public static string GetCustomFieldNameOfCategory(
            List<ABLCustomFieldInfoOfClassificator> fieldInfos,
            ablCategoryType categoryType)
        {
            if (fieldInfos == null)
            {
                return null;
            }
            var field = GetCustomFieldInfoOfCategory(fieldInfos, categoryType);
            if (field == null)
            {
                return "";
            }

            return field.CustomField;
        }

        #endregion
    }
}
