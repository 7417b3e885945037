/*
 * Keeps an ordered list of extra tables or layers to join to a main layer, each paired with an ID
 * field name, plus a subset marked for summarizing. OnLoad fills the lists in one of two ways:
 * from the wizard result properties when an existing BDS is being edited, or from the lists that
 * the three WizardParamProperty setters built from XML. WriteResults stores the lists back under
 * the same keys. The add, remove and move buttons change m_additionalLayers and m_addIDFieldsNames
 * in step, and UpdateList then rebuilds the list box, whose item values are indexes into those
 * lists. An added dataset that has no ObjectID, or that shares a non-system field name with the
 * main layer or an earlier layer, is first copied into a new workspace of type Access with its
 * fields renamed.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using dalraRa.Common;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Geodatabase;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using dalraRa.Repository;
using dalraRa.CommonPages;
using ixviRia.BADesktopControls;
using System.Linq;
using ESRI.ArcGIS.Carto;

namespace dalraRa.BDSWizard
{

	public class SelectAdditionalLayersPage : BaseStaticTextImagePage
	{
		/// <summary>
		/// Settings for one layer to summarize, as taken from the add dialog: the dataset, whether
		/// only selected features are used, and a SQL query.
		/// </summary>
		public class LayerInfo
		{
			public bool UseSelected { get; set; }
			public IDataset Dataset { get; set; }
			public string SQLQuery { get; set; }
		}

		/// <summary>
		/// XML-serializable form of LayerInfo, used by AdditionalLayersToSummarize. The dataset is
		/// held through AODatasetWrapper because XmlSerializer cannot write an interface-typed
		/// property such as IDataset.
		/// </summary>
		public class LayerInfoWrapper
		{
			public bool UseSelected { get; set; }
			public AODatasetWrapper DatasetWrapper { get; set; }
			public string SQLQuery { get; set; }
		}

		/// <summary>
		/// ITable objects in display order. Index i here pairs with index i of m_addIDFieldsNames,
		/// so every insert, removal and swap must change both lists.
		/// </summary>
		private ArrayList m_additionalLayers;
		/// <summary>
		/// One entry per additional layer: its ID field name, or the marker "(SUMM)" for a layer
		/// added for summarizing.
		/// </summary>
		private ArrayList m_addIDFieldsNames = new ArrayList();

		/// <summary>
		/// Subset of the additional layers to summarize. When a layer is removed, its entry here is
		/// found by dataset reference.
		/// </summary>
		private List<LayerInfo> m_additionalLayersToSummarize;
		/// <summary>
		/// Filled by the AdditionalLayersToSummarize setter. OnLoad uses these wizard-param lists
		/// only when the edit flag is not true.
		/// </summary>
		private List<LayerInfo> m_additionalLayersToSummarizeFromWizardParams = new List<LayerInfo>();
		private IDataset _mainLayer;
		/// <summary>
		/// Stays null unless the AdditionalLayers setter received a non-empty string; OnLoad then
		/// replaces null with an empty list.
		/// </summary>
		private ArrayList m_additionalLayersFromWizardParams = null;
		private ArrayList m_idFieldNamesFromWizardParams = new ArrayList();

		public SelectAdditionalLayersPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Picks the data source before the list is built. With the edit flag true, the lists come
		/// from result properties. Otherwise the page takes the very list instances filled by the
		/// wizard-param setters, so later edits change those instances too.
		/// </summary>
		public override bool OnLoad()
		{
			bool result = base.OnLoad ();

			Hint = Common.RMW.GetStr ("IDS_ADD_ADDITIONAL_TABLE_HINT", this);

			bool? editExistingBDSFlag = GetResultProperty("BDS.EditExistingBDSFlag") as bool?;

			try
			{
				// A missing value or one of another type leaves no main layer. The polygon check
				// in AddLayerButton_Click then fails, so summarizing is not offered.
				_mainLayer = GetResultProperty("BDS.MainLayer") as IDataset;
			}
			catch
			{
				_mainLayer = null;
			}

			if (editExistingBDSFlag == true)
			{
				try
				{
					m_additionalLayers = GetResultProperty ("BDS.Additional") as ArrayList;
					m_additionalLayersToSummarize = GetResultProperty ("BDS.AdditionalToSummarize") as List<LayerInfo>;
				}
				catch { 
					// If either lookup throws, both lists are dropped and replaced by empty ones
					// below, so the two are loaded together or not at all.
					m_additionalLayers = null;
					m_additionalLayersToSummarize = null;
				}

				try 
				{
					m_addIDFieldsNames = (ArrayList)GetResultProperty ("BDS.AdditionalIDFieldNames");
				}
				catch {
					m_addIDFieldsNames = new ArrayList();
				}
			}
			else
			{
				m_additionalLayers = m_additionalLayersFromWizardParams;
				m_additionalLayersToSummarize = m_additionalLayersToSummarizeFromWizardParams;
				m_addIDFieldsNames = m_idFieldNamesFromWizardParams;
			}

			// Null means nothing was stored or passed in. An empty list keeps the handlers and
			// UpdateList working.
			if (m_additionalLayers == null)
			{
				m_additionalLayers = new ArrayList();
			}

			if (m_additionalLayersToSummarize == null)
			{
				m_additionalLayersToSummarize = new List<LayerInfo>();
			}

			// UpdateList runs first because UpdateEnableStatus reads the rebuilt list box's
			// selection.
			UpdateList();
			UpdateEnableStatus();

			return result;
		}

		/// <summary>
		/// Stores the three lists under the keys OnLoad reads back in edit mode. A null property
		/// set writes nothing.
		/// </summary>
		protected override void WriteResults(ESRI.ArcGIS.esriSystem.IPropertySet propertySet)
		{
			if (propertySet == null)
			{
				return;
			}

			propertySet.SetProperty ("BDS.AdditionalToSummarize", m_additionalLayersToSummarize);
			propertySet.SetProperty ("BDS.Additional", m_additionalLayers);
			propertySet.SetProperty ("BDS.AdditionalIDFieldNames", m_addIDFieldsNames);
		}
		#region private
		#region Wizard parameters
		/// <summary>
		/// Converts the additional layers to an XML list of AODatasetWrapper with XmlSerializer,
		/// and back again. The getter reads m_additionalLayers, which OnLoad creates.
		/// </summary>
		[WizardParamProperty]
		public string AdditionalLayers
		{
			get
			{
				List<AODatasetWrapper> wrappers = new List<AODatasetWrapper>();
				foreach (ITable ds in m_additionalLayers)
				{
					var wrapper = new AODatasetWrapper();
					wrapper.SetDataset(ds as IDataset);
					wrappers.Add(wrapper);
				}

				var serializer = new XmlSerializer(wrappers.GetType());
				MemoryStream memory = new MemoryStream();

				serializer.Serialize(memory, wrappers);

				// The XML is turned into text with UTF-8 and read back the same way, so both
				// directions must keep the same encoding.
				string result = System.Text.Encoding.UTF8.GetString(memory.ToArray());

				return result;
			}

			set
			{
				var str = value;
				// Null or empty input leaves the previous wizard-param list as it was.
				if (!string.IsNullOrEmpty(str))
				{
					MemoryStream stream = new MemoryStream();
					stream.Write(System.Text.Encoding.UTF8.GetBytes(str), 0, System.Text.Encoding.UTF8.GetByteCount(str));
					stream.Position = 0;
					XmlSerializer deserializer = new XmlSerializer(typeof(List<AODatasetWrapper>));
					// While the XML is read, DTDs are refused and no external resource is
					// resolved.
					var wrappers = deserializer.Deserialize(XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })) as List<AODatasetWrapper>;
					m_additionalLayersFromWizardParams = new ArrayList();
					
					foreach (var wrapper in wrappers)
					{
						// Each wrapper gives back its dataset, stored as ITable, the type the rest
						// of the page casts entries to.
						var dataset = wrapper.GetDataset() as ITable;
						m_additionalLayersFromWizardParams.Add((object)dataset);
					}
				}
			}
		}

		/// <summary>
		/// Same round trip for the summarize list. Each LayerInfo becomes a LayerInfoWrapper, so
		/// the query and the selected-only flag travel next to the wrapped dataset.
		/// </summary>
		[WizardParamProperty]
		public string AdditionalLayersToSummarize
		{
			get
			{
				List<LayerInfoWrapper> wrappers = new List<LayerInfoWrapper>();
				foreach (var info in m_additionalLayersToSummarize)
				{
					var wrapper = new AODatasetWrapper();
					wrapper.SetDataset(info.Dataset);
					var infoWrapper = new LayerInfoWrapper() { SQLQuery = info.SQLQuery, UseSelected = info.UseSelected, DatasetWrapper = wrapper };
					wrappers.Add(infoWrapper);
				}

				var serializer = new XmlSerializer(wrappers.GetType());
				MemoryStream memory = new MemoryStream();

				serializer.Serialize(memory, wrappers);

				string result = System.Text.Encoding.UTF8.GetString(memory.ToArray());

				return result;
			}

			set
			{
				var str = value;
				if (!string.IsNullOrEmpty(str))
				{
					MemoryStream stream = new MemoryStream();
					stream.Write(System.Text.Encoding.UTF8.GetBytes(str), 0, System.Text.Encoding.UTF8.GetByteCount(str));
					stream.Position = 0;
					XmlSerializer deserializer = new XmlSerializer(typeof(List<LayerInfoWrapper>));
					var wrappers = deserializer.Deserialize(XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })) as List<LayerInfoWrapper>;
					m_additionalLayersToSummarizeFromWizardParams = new List<LayerInfo>();
					foreach (var wrapper in wrappers)
					{
						var dataset = wrapper.DatasetWrapper.GetDataset() as IDataset;
						var info = new LayerInfo(){ Dataset = dataset, UseSelected = wrapper.UseSelected, SQLQuery = wrapper.SQLQuery };
						m_additionalLayersToSummarizeFromWizardParams.Add(info);
					}
				}
			}
		}

		/// <summary>
		/// The ID field names travel as a plain list of strings in list order, as AdditionalLayers
		/// does, so the index pairing survives the round trip.
		/// </summary>
		[WizardParamProperty]
		public string IDFieldNames
		{
			get
			{
				List<string> wrappers = new List<string>();

                foreach (var name in m_addIDFieldsNames)
                {
                    wrappers.Add((string)name);
                }

				var serializer = new XmlSerializer(wrappers.GetType());
				MemoryStream memory = new MemoryStream();

				serializer.Serialize(memory, wrappers);

				string result = System.Text.Encoding.UTF8.GetString(memory.ToArray());

				return result;
			}

			set
			{
				var str = value;
				if (!string.IsNullOrEmpty(str))
				{
					MemoryStream stream = new MemoryStream();
					stream.Write(System.Text.Encoding.UTF8.GetBytes(str), 0, System.Text.Encoding.UTF8.GetByteCount(str));
					stream.Position = 0;
					XmlSerializer deserializer = new XmlSerializer(typeof(List<string>));
					var wrappers = deserializer.Deserialize(XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })) as List<string>;
					m_idFieldNamesFromWizardParams = new ArrayList();
					foreach (string wrapper in wrappers)
					{
						m_idFieldNamesFromWizardParams.Add(wrapper);
					}
				}
			}
		}
		#endregion

		#region controls event handlers

		/// <summary>
		/// Each selected entry with an index above 0 swaps with the entry above it in both parallel
		/// lists; entry 0 stays. Example: selecting index 2 swaps entries 1 and 2 and records 1,
		/// and after UpdateList the item whose value is 1 is selected again.
		/// </summary>
		private void MoveUpButton_Click(object sender, System.EventArgs e)
		{
			int i = 0;
			ArrayList newSelections = new ArrayList();
			for (i = 0; i < lbxAdditionalLayers.SelectedItems.Count; i++)
			{
				int theValue = ((ListItem)lbxAdditionalLayers.SelectedItems[i]).Value;
				if (theValue > 0)
				{
					newSelections.Add(theValue - 1);
					object tmp = m_additionalLayers[theValue - 1];
					m_additionalLayers[theValue - 1] = m_additionalLayers[theValue];
					m_additionalLayers[theValue] = tmp;

					object tmpID = m_addIDFieldsNames[theValue - 1];
					m_addIDFieldsNames[theValue - 1] = m_addIDFieldsNames[theValue];
					m_addIDFieldsNames[theValue] = tmpID;
				}
				else
				{
					newSelections.Add(theValue);
				}
			}
			// UpdateList clears the list box and its selection, so the indexes saved in
			// newSelections are used to restore it.
			UpdateList();
			for (i = 0; i < newSelections.Count; i++)
			{
				int theValue = (int)newSelections[i];
				for (int k = 0; k < lbxAdditionalLayers.Items.Count; k++)
				{
					ListItem li = (ListItem)lbxAdditionalLayers.Items[k];
					if (li.Value == theValue)
					{
						lbxAdditionalLayers.SetSelected(k, true);
					}
				}
			}
		}

		private void MoveDownButton_Click(object sender, System.EventArgs e)
		{
			// Mirror of MoveUpButton_Click, bottom up. The last entry, and selected entries directly
			// above it, stay where they are; every other selected entry swaps with the one below it.
			int i = 0;
			ArrayList newSelections = new ArrayList();
			// limit is the first index a selected entry may not move into. Example with four
			// entries and indexes 1 and 3 selected: 3 + 1 is not below 4, so entry 3 stays and
			// limit becomes 3; then 1 + 1 is below 3, so entries 1 and 2 swap.
			int limit = m_additionalLayers.Count;
			for (i = lbxAdditionalLayers.SelectedItems.Count - 1; i >= 0; i--)
			{
				int theValue = ((ListItem)lbxAdditionalLayers.SelectedItems[i]).Value;
				if (theValue + 1 < limit)
				{
					newSelections.Add(theValue + 1);
					object tmp = m_additionalLayers[theValue + 1];
					m_additionalLayers[theValue + 1] = m_additionalLayers[theValue];
					m_additionalLayers[theValue] = tmp;

                    object tmpID = m_addIDFieldsNames[theValue + 1];
                    m_addIDFieldsNames[theValue + 1] = m_addIDFieldsNames[theValue];
                    m_addIDFieldsNames[theValue] = tmpID;
				}
				else
				{
					newSelections.Add(theValue);
					limit = theValue;
				}
			}
			UpdateList();
			for (i = 0; i < newSelections.Count; i++)
			{
				int theValue = (int)newSelections[i];
				for (int k = 0; k < lbxAdditionalLayers.Items.Count; k++)
				{
					ListItem li = (ListItem)lbxAdditionalLayers.Items[k];
					if (li.Value == theValue)
					{
						lbxAdditionalLayers.SetSelected(k, true);
					}
				}
			}
		}

		/// <summary>
		/// Selected items come in ascending index order, and each earlier removal shifts later
		/// entries down by one, so j - removedCount is the entry's current index. Example: with 1
		/// and 3 selected, index 1 is removed first, then index 3 - 1 = 2.
		/// </summary>
		private void RemoveButton_Click(object sender, System.EventArgs e)
		{
			int i = 0;
			int removedCount = 0;
			for (i = 0; i < lbxAdditionalLayers.SelectedItems.Count; i++)
			{
                int j = ((ListItem)lbxAdditionalLayers.SelectedItems[i]).Value;

                // The matching summarize entry, if there is one, is found by reference equality
                // with the dataset, before the layer itself leaves the list.
                int removeIndex = m_additionalLayersToSummarize.FindIndex(x => x.Dataset == m_additionalLayers[j - removedCount]);
                if (removeIndex >= 0)
                {
                    m_additionalLayersToSummarize.RemoveAt(removeIndex);
                }

				m_additionalLayers.RemoveAt(j - removedCount);
                m_addIDFieldsNames.RemoveAt(j - removedCount);

				removedCount++;
			}
			UpdateList();
		}

		/// <summary>
		/// Keeps the Up, Down and Remove buttons in line with the current selection.
		/// </summary>
		private void lbxAdditionalLayers_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateEnableStatus();
		}

		/// <summary>
		/// Copies every row of sourceTable into a new table or feature class in a fresh folder
		/// under the custom BDS folder, renaming fields that clash with existingFields.
		/// outIDFieldName receives the new name of origIDFieldName, or null if that field is not
		/// among the copied fields.
		/// </summary>
		private ITable CloneTableOrFeatureLayer(ITable sourceTable, string origIDFieldName, HashSet<string> existingFields, out string outIDFieldName)
		{
			outIDFieldName = string.Empty;

			var application = UtilitiesDesktop.GetApplication();

			var repository = (Repository.BARepository)Repository.BARepository.Default;
			var tempFolder = repository.BDSBaseFolder.CustomBDSFolder;

			string layerName = ((IDataset)sourceTable).Name;
			string tempPath = "";
			string suffix = "";
			int index = 0;
			string name = null;
			// Looks for a folder that is missing or empty, trying "<name>_" first, then
			// "<name>_0", "<name>_1" and so on. Example: for layer Roads, with Roads_ and Roads_0
			// in use, Roads_1 is chosen.
			while (true)
			{
				name = layerName + "_" + suffix;
				tempPath = Path.Combine(tempFolder.FullPath, name);
				if (!Directory.Exists(tempPath) || (Directory.GetFiles(tempPath).Length == 0 && Directory.GetDirectories(tempPath).Length == 0))
				{
					break;
				}
				suffix = index.ToString();
				index++;
			}

			IOUtilities.CreateFoldersChain(tempPath);

			string privateWorkspacePath = Path.Combine(tempPath, "workspace");
			var fWorkspace = DBUtilities.CreateWorkspace(privateWorkspacePath, DBUtilities.WorkspaceType.Access) as IFeatureWorkspace;

			IFeatureClass sourceFC = null;
			List<IField> sourceFields = new List<IField>();

			// Feature sources keep all their fields, so the feature class can be created with the
			// source's shape field name.
			if (sourceTable is IFeatureLayer || sourceTable is IFeatureClass)
			{
				sourceFields.AddRange(sourceTable.Fields.AsEnumerable());

				sourceFC = sourceTable is IFeatureLayer ? (sourceTable as IFeatureLayer).FeatureClass : sourceTable as IFeatureClass;
			}
			else
			{
				// A plain table gets a new ObjectID field in front of its non-system fields, which
				// gives the copy an OID even when the source has none.
				var oidField = new FieldClass();
				var oidField_ = oidField as IFieldEdit;
				oidField_.Name = "ObjectID";
				oidField_.Type_2 = esriFieldType.esriFieldTypeOID;
				oidField_.AliasName_2 = "ObjectID";
				oidField_.IsNullable_2 = false;
				sourceFields.Add((IField)oidField_);

				sourceFields.AddRange(sourceTable.Fields.AsEnumerable().Where(f => DBUtilities.IsFieldNonSystem(f)));
			}

			// validatedFields[i] is the checked version of sourceFields[i], which is why one index
			// serves both lists below.
			IField[] validatedFields = ValidateFields((IWorkspace)fWorkspace, existingFields, sourceFields);

			Dictionary<string, string> origToClonedFieldNamesMap = new Dictionary<string, string>();

			IFieldsEdit validatedFC_Fields = new FieldsClass();
			for (int i = 0; i < sourceFields.Count; i++)
			{
				validatedFC_Fields.AddField(validatedFields[i]);
				origToClonedFieldNamesMap[sourceFields[i].Name] = validatedFields[i].Name;
			}

			origToClonedFieldNamesMap.TryGetValue(origIDFieldName, out outIDFieldName);

			IFieldChecker fieldChecker = new FieldCheckerClass();
			fieldChecker.ValidateWorkspace = (IWorkspace)fWorkspace;
			// The table name is also checked against the new workspace, so the created dataset may
			// be named differently from the source.
			fieldChecker.ValidateTableName(layerName, out layerName);

			ITable ret = null;

			IFeatureClass newFC = null;

			if (sourceTable is IFeatureLayer || sourceTable is IFeatureClass)
			{
				ESRI.ArcGIS.esriSystem.UID UID = new ESRI.ArcGIS.esriSystem.UIDClass();
				UID.Value = "esriGeoDatabase.Feature";

				newFC = fWorkspace.CreateFeatureClass(layerName, (IFields)validatedFC_Fields, UID, null, esriFeatureType.esriFTSimple, sourceFC.ShapeFieldName, "");
				// For a layer source, the caller gets a new feature layer over the copy, so the
				// result is still a layer like the input.
				if (sourceTable is IFeatureLayer)
				{
					var sourceFL = new FeatureLayerClass();
					sourceFL.Name = layerName;
					sourceFL.FeatureClass = newFC;
					ret = sourceFL;
				}
				else
				{
					ret = (ITable)newFC;
				}
			}
			else
			{
				ret = fWorkspace.CreateTable(layerName, (IFields)validatedFC_Fields, null, null, "");
			}

			// toFCMap[k] is the target field index for source field k, or -1 when the field was
			// not copied, such as fields filtered out by IsFieldNonSystem.
			int count = sourceTable.Fields.FieldCount;
			int[] toFCMap = new int[count];

			for (int k = 0; k < count; k++)
			{
				string targetName;
				if (origToClonedFieldNamesMap.TryGetValue(sourceTable.Fields.get_Field(k).Name, out targetName))
				{
					toFCMap[k] = ret.Fields.FindField(targetName);
				}
				else
				{
					toFCMap[k] = -1;//Should never happen!
				}
			}

			if (sourceTable is IFeatureLayer || sourceTable is IFeatureClass)
			{
				int fcOIDIndex = newFC.FindField(newFC.OIDFieldName);
				int fcShapeFieldIndex = newFC.FindField(newFC.ShapeFieldName);

				IFeatureBuffer sourceBuffer = newFC.CreateFeatureBuffer() as IFeatureBuffer;

				// Buffered insert cursor. Rows are flushed every 100 inserts and once more after
				// the loop, and then the COM cursor is released.
				IFeatureCursor cursor = newFC.Insert(true);

				IFeatureCursor searchCursor = sourceFC.Search(new QueryFilterClass(), false);

				int insertCounter = 0;

				IFeature row = null;
				while ((row = searchCursor.NextFeature()) != null)
				{
					for (int k = 0; k < row.Fields.FieldCount; k++)
					{
						// The target OID is skipped because the feature class assigns it. The
						// shape goes through ShapeCopy, other geometry fields are cloned, and
						// other values are written only into editable fields.
						if (toFCMap[k] >= 0 && toFCMap[k] != fcOIDIndex)
						{
							if (toFCMap[k] == fcShapeFieldIndex)
							{
								sourceBuffer.Shape = row.ShapeCopy;
							}
							else if (sourceBuffer.Fields.get_Field(toFCMap[k]).Type == esriFieldType.esriFieldTypeGeometry)
							{
								IGeometry orig = (IGeometry)row.get_Value(k);
								IGeometry cloned = (IGeometry)((ICloneable)orig).Clone();
								sourceBuffer.set_Value(toFCMap[k], cloned);
							}
							else if (sourceBuffer.Fields.get_Field(toFCMap[k]).Editable)
							{
								sourceBuffer.set_Value(toFCMap[k], row.get_Value(k));
							}
						}
					}
					cursor.InsertFeature(sourceBuffer);
					insertCounter++;
					if (insertCounter % 100 == 0)
					{
						cursor.Flush();
					}
				}
				cursor.Flush();
				Marshal.ReleaseComObject(cursor);
				cursor = null;
			}
			else
			{
				// Only mapped fields are copied; the new ObjectID is filled in by the table
				// itself.
				IRowBuffer sourceBuffer = ret.CreateRowBuffer();

				ICursor cursor = ret.Insert(true);

				ICursor searchCursor = sourceTable.Search(new QueryFilterClass(), false);

				int insertCounter = 0;

				IRow row = searchCursor.NextRow();
				while (row != null)
				{
					for (int k = 0; k < row.Fields.FieldCount; k++)
					{
						if (toFCMap[k] >= 0)
						{
							sourceBuffer.set_Value(toFCMap[k], row.get_Value(k));
						}
					}
					cursor.InsertRow(sourceBuffer);
					insertCounter++;
					if (insertCounter % 100 == 0)
					{
						cursor.Flush();
					}
					row = searchCursor.NextRow();
				}

				cursor.Flush();
				Marshal.ReleaseComObject(cursor);
				cursor = null;
			}

			return ret;
		}

		/// <summary>
		/// Checks the source fields against the target workspace while treating existingFields as
		/// names already taken. Placeholder fields with the existing names go in first, then clones
		/// of the source fields. IFieldChecker.Validate renames any clashes, and only the entries
		/// past the placeholders are returned, one per source field, in order.
		/// </summary>
		private IField[] ValidateFields(IWorkspace workspace, IEnumerable<string> existingFields, IEnumerable<IField> sourceFields)
		{
			IFieldsEdit existingFC_Fields = new FieldsClass();
			foreach (string existingFieldName in existingFields)
			{
				IFieldEdit dummyField = new FieldClass();
				dummyField.Name = existingFieldName;
				existingFC_Fields.AddField((IField)dummyField);
			}

			int count = existingFC_Fields.FieldCount;

			foreach (IField f in sourceFields)
			{
				existingFC_Fields.AddField(f.Clone());
			}

			IFieldChecker fieldChecker = new FieldCheckerClass();
			fieldChecker.ValidateWorkspace = workspace;

			IEnumFieldError enumFieldError;
			IFields validatedFields;

			fieldChecker.Validate((IFields)existingFC_Fields, out enumFieldError, out validatedFields);

			int count2 = validatedFields.FieldCount;

			// Example: 5 existing names and 3 source fields give 8 validated fields, and entries 5
			// to 7 become ret[0] to ret[2].
			IField[] ret = new IField[count2 - count];
			for (int i = count; i < count2; i++)
			{
				ret[i - count] = validatedFields.get_Field(i);
			}

			return ret;
		}

		/// <summary>
		/// Returns true at the first non-system field whose name is in existingFields. The set's
		/// own comparer decides the match, and AddLayerButton_Click makes that comparer ignore
		/// case.
		/// </summary>
		private bool FieldNameConflictsPresent(ITable additionalTable, HashSet<string> existingFields)
		{
			foreach (var f in additionalTable.Fields.AsEnumerable())
			{
				if (DBUtilities.IsFieldNonSystem(f) && existingFields.Contains(f.Name) == true)
				{
					return true;
				}
			}

			return false;
		}

		private void AddLayerButton_Click(object sender, System.EventArgs e)
		{
            Boolean summarizeEnabled = false;
            // Summarizing is offered only when the main layer is a feature layer with polygon
            // geometry.
            if ((_mainLayer is IFeatureLayer) && (_mainLayer as IFeatureLayer).FeatureClass.ShapeType == esriGeometryType.esriGeometryPolygon)
            {
                summarizeEnabled = true;
            }

            AddAdditionalTableForm2 addForm = new AddAdditionalTableForm2();
            addForm.Boundary = UtilitiesDesktop.GetMapExtent(m_application);
            addForm.Init(m_application);
            addForm.SummarizeEnabled = summarizeEnabled;
            addForm.ShowDialog(this);
            if (addForm.OKPressed)
            {

                // Collects the non-system field names of the main layer and of every added layer,
                // ignoring case, so the new dataset can be checked against all of them.
                HashSet<string> existingFields = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                var allTables = new ITable[] { _mainLayer as ITable }.Concat(m_additionalLayers.Cast<ITable>());
                foreach (var ds in allTables)
                {
                    foreach (IField f in ds.Fields.AsEnumerable().Where(f => DBUtilities.IsFieldNonSystem(f)))
                    {
                        existingFields.Add(f.Name);
                    }
                }

                ITable addDS = addForm.SelectedDataset as ITable;

                string validatedIDFieldName = addForm.IDFieldName;

                // A dataset without an ObjectID, or with a clashing field name, is replaced by a
                // renamed copy, and the ID field name is then taken from that copy.
                if (!addDS.HasOID || FieldNameConflictsPresent(addDS, existingFields))
                {
                    addDS = CloneTableOrFeatureLayer(addDS, addForm.IDFieldName, existingFields, out validatedIDFieldName);
                }

                m_additionalLayers.Add(addDS);
                if (addForm.ShouldBeSummarized)
                {
                    m_additionalLayersToSummarize.Add(new LayerInfo() { Dataset = (IDataset)addDS, UseSelected = addForm.UseSelectedFeaturesOnly, SQLQuery = addForm.Query });
                    // A summarized layer stores the "(SUMM)" marker instead of an ID field, and
                    // the list shows this marker after the layer name.
                    m_addIDFieldsNames.Add("(SUMM)");
                }
                else
                {
                    m_addIDFieldsNames.Add(validatedIDFieldName);
                }
                UpdateList(); 
                UpdateEnableStatus();
            }

            var resultProperties = this.ResultProperties;
		}

		/// <summary>
		/// Rebuilds the list box from the two parallel lists. Each ListItem keeps its index i,
		/// which the move and remove handlers use. Entries that are not an IDataset are removed
		/// from both lists, and i steps back so the next entry is not skipped. Each item's text is
		/// the UT.GetName value, then " : ", then the ID field name or marker.
		/// </summary>
		private void UpdateList()
		{
			try
			{
				lbxAdditionalLayers.Items.Clear();
				for (int i = 0; i < m_additionalLayers.Count; i++)
				{
                    var pDataset = m_additionalLayers[i] as IDataset;
                    if (pDataset == null)
                    {
                        m_additionalLayers.RemoveAt(i);
                        m_addIDFieldsNames.RemoveAt(i);
                        i--;
                        continue;
                    }

					string strFields = UT.GetName(pDataset) + " : " + m_addIDFieldsNames[i];
					lbxAdditionalLayers.Items.Add(new ListItem(strFields, i));
				}
				lbxAdditionalLayers.DisplayMember = "Name";
				lbxAdditionalLayers.ValueMember = "Value";
			}
			catch
			{
			}
		}

		/// <summary>
		/// Up is enabled if any selected index is above 0, Down if any selected index is below the
		/// last one, and Remove if anything is selected. With no selection, all three are disabled.
		/// </summary>
		private void UpdateEnableStatus()
		{
			bool exchUp, exchDown, removeEnable;
			exchUp = exchDown = removeEnable = false;
			for (int i = 0; i < lbxAdditionalLayers.SelectedItems.Count; i++)
			{
				int theValue = ((ListItem)lbxAdditionalLayers.SelectedItems[i]).Value;
				removeEnable = true;
				if (theValue > 0)
				{
					exchUp = true;
				}
				if (theValue < m_additionalLayers.Count - 1)
				{
					exchDown = true;
				}
			}
			MoveUpButton.Enabled = exchUp;
			MoveDownButton.Enabled = exchDown;
			RemoveButton.Enabled = removeEnable;
		}
		#endregion		
		#region designer gen code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.Button RemoveButton;
		private System.Windows.Forms.Button AddLayerButton;
		private System.Windows.Forms.GroupBox AdditionalLayersGroupBox;
		private System.Windows.Forms.Button MoveUpButton;
		private System.Windows.Forms.Button MoveDownButton;
		/// <summary>
		/// Uses multi-extended selection, which is why the handlers loop over several selected
		/// items.
		/// </summary>
		private System.Windows.Forms.ListBox lbxAdditionalLayers;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Child components are disposed only on an explicit Dispose call, not when called from
			// the finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{			
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectAdditionalLayersPage));
			this.RemoveButton = new System.Windows.Forms.Button();
			this.AddLayerButton = new System.Windows.Forms.Button();
			this.AdditionalLayersGroupBox = new System.Windows.Forms.GroupBox();
			this.MoveUpButton = new System.Windows.Forms.Button();
			this.MoveDownButton = new System.Windows.Forms.Button();
			this.lbxAdditionalLayers = new System.Windows.Forms.ListBox();
			((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
			this.AdditionalLayersGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// RemoveButton
			// 
			resources.ApplyResources(this.RemoveButton, "RemoveButton");
			this.RemoveButton.Name = "RemoveButton";
			this.RemoveButton.Click += new System.EventHandler(this.RemoveButton_Click);
			// 
			// AddLayerButton
			// 
			resources.ApplyResources(this.AddLayerButton, "AddLayerButton");
			this.AddLayerButton.Name = "AddLayerButton";
			this.AddLayerButton.Click += new System.EventHandler(this.AddLayerButton_Click);
			// 
			// AdditionalLayersGroupBox
			// 
			this.AdditionalLayersGroupBox.Controls.Add(this.RemoveButton);
			this.AdditionalLayersGroupBox.Controls.Add(this.AddLayerButton);
			this.AdditionalLayersGroupBox.Controls.Add(this.MoveUpButton);
			this.AdditionalLayersGroupBox.Controls.Add(this.MoveDownButton);
			this.AdditionalLayersGroupBox.Controls.Add(this.lbxAdditionalLayers);
			resources.ApplyResources(this.AdditionalLayersGroupBox, "AdditionalLayersGroupBox");
			this.AdditionalLayersGroupBox.Name = "AdditionalLayersGroupBox";
			this.AdditionalLayersGroupBox.TabStop = false;
			// 
			// MoveUpButton
			// 
			resources.ApplyResources(this.MoveUpButton, "MoveUpButton");
			this.MoveUpButton.Name = "MoveUpButton";
			this.MoveUpButton.Click += new System.EventHandler(this.MoveUpButton_Click);
			// 
			// MoveDownButton
			// 
			resources.ApplyResources(this.MoveDownButton, "MoveDownButton");
			this.MoveDownButton.Name = "MoveDownButton";
			this.MoveDownButton.Click += new System.EventHandler(this.MoveDownButton_Click);
			// 
			// lbxAdditionalLayers
			// 
			resources.ApplyResources(this.lbxAdditionalLayers, "lbxAdditionalLayers");
			this.lbxAdditionalLayers.Name = "lbxAdditionalLayers";
			this.lbxAdditionalLayers.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.lbxAdditionalLayers.SelectedIndexChanged += new System.EventHandler(this.lbxAdditionalLayers_SelectedIndexChanged);
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.AdditionalLayersGroupBox);
			this.Name = "SelectAdditionalLayersPage";
			this.Controls.SetChildIndex(this.AdditionalLayersGroupBox, 0);
			((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
			this.AdditionalLayersGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
		#endregion
	}
}
