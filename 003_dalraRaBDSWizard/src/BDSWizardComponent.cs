/*
 * Turns the completed wizard's property set into one of three results, chosen in this order: a
 * statistical data collection published to the portal, a saved geography hierarchy, or a new BDS
 * file on disk. The BDS path has four stages. Point layers are optionally summarized into
 * shapefiles first. Then BDS tables are configured from the main and additional datasets, and
 * every result field and its summarizations are appended. Finally the BDS, its alias XML files and
 * an optional BDR file are written, and data collections are registered. Init builds the tree of
 * wizard pages whose answers Execute later reads. GetGridRows and the statistical data collection
 * helpers turn layer fields and BDS summarizations into variable rows for publishing.
 */
#region Using

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using BAInterfaces;
using BDSLib;
using dalraRa.BDSWizard.BDSHierarchy;
using dalraRa.Common;
using dalraRa.Common.GEClient;
using dalraRa.GpFunctions;
using dalraRa.Shared;
using dalraRa.SharedControls;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;

using BACommonInterfacesLib;

using IFieldsEdit = ESRI.ArcGIS.Geodatabase.IFieldsEdit;
using Path = System.IO.Path;
using System.Xml;
using ESRI.ArcGIS.ArcMapUI;
using System.Windows.Forms;
using BABusinessObjectsLib;
using dalraRa.Reports.ReportTemplates.PortalReports;
using dalraRa.ReportTemplates;
using LayerInfo = dalraRa.BDSWizard.SelectAdditionalLayersPage.LayerInfo;
#endregion Using

namespace dalraRa.BDSWizard
{
	/// <summary>
	/// COM-visible wizard component. Init registers the page tree once, and Execute reads the
	/// result properties by fixed string keys such as "BDS.FileName" and "BDS.MainLayer".
	/// </summary>
	[ComVisible(true), Guid("D3457628-6ED4-4164-948C-3106B14331B0")]
	public class BDSWizardComponent : dalraRa.Common.BaseComponent
	{
		#region Public Consts
		/// <summary>
		/// Key in the name-to-fields table map. Result fields whose Table.Name equals this text are
		/// appended to bds.CalculatedFields.
		/// </summary>
		public const string CALCULATED_FIELDS_TABLE_NAME = "Calculated Fields";
		/// <summary>
		/// Property key that Execute checks for a HierarchyInfoViewModel. When one is present, only
		/// the hierarchy is saved and no BDS file is built.
		/// </summary>
		public const string ModelParameter = "GLvlsModel";
		public const string EditingBDSHierarchyFlagParameter = "EditingBDSHierarchyFlag";

		#endregion

		#region Private Consts
		private const string LoggerCategory = "dalraRa.BDSWizard";
		/// <summary>
		/// Style and result codes for MsgUtilities.ShowMessage: 64 and 4 are passed as the message
		/// style, and 6 is compared with the return value to detect a Yes answer.
		/// </summary>
		private const int MessageIconInformation = 64;
		private const int MessageYesNo = 4;
		private const int MessageResultYes = 6;
		#endregion

		#region Public Methods
		/// <summary>
		/// Dispatch order matters. A true "SDC.CreateNewSDC" wins first, then a hierarchy model,
		/// and only then is a BDS built. Any failure while building the BDS is logged, partial
		/// output is deleted when the run is new, and a BAUserInfoException naming the file is
		/// thrown.
		/// </summary>
		public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
		{
			Logger.Trace("BDSWizardComponent: Entering Execute", LoggerCategory, TraceLevel.Verbose);
			// Lets pending window messages run before the long, blocking work below starts.
			Application.DoEvents();

			bool createSDC;
			// TryGetProperty returns false for a missing key, so only an explicit true value
			// diverts to the statistical data collection path.
			if (resultProperties.TryGetProperty("SDC.CreateNewSDC", out createSDC))
			{
				if (createSDC)
				{
					CreateStatisticalDC(resultProperties);
					return;
				}
			}

			HierarchyInfoViewModel bdsHierarchyBuilder = null;

			// GetProperty may throw for an absent key. The empty catch turns that into "no
			// hierarchy model", so control falls through to BDS creation.
			try
			{
				var o = resultProperties.GetProperty(ModelParameter);
				bdsHierarchyBuilder = o as HierarchyInfoViewModel;
			}
			catch { }
			if (bdsHierarchyBuilder != null)
			{
				bdsHierarchyBuilder.SaveHierarchy();
				return;
			}

			// Required key: the target .bds path that all other file names are derived from.
			string bdsFileName = (string)resultProperties.GetProperty("BDS.FileName");
			// Captured before anything writes the file. At the end a true value triggers the
			// restart notice, because an existing BDS was overwritten.
			bool bdsFileExists = File.Exists(bdsFileName);
			// Same folder and base name with a .bdr extension, e.g. C:\data\stores.bds gives
			// C:\data\stores.bdr. The catch block deletes this file too.
			string bdrFile = Path.Combine(Path.GetDirectoryName(bdsFileName), Path.GetFileNameWithoutExtension(bdsFileName)) + ".bdr";
			Logger.Trace("BDSWizardComponent: BDSFileName\n" + bdsFileName, LoggerCategory, TraceLevel.Verbose);
			try
			{
				IBDSReader bds = new BDSReaderClass();

				// Maps each table name to its IBDSFields so every result field can be routed to
				// its table. Hashtable.Add throws on a duplicate name, which lands in the outer
				// catch.
				var tables = new System.Collections.Hashtable();
				IDataset mainLayer = resultProperties.GetProperty("BDS.MainLayer") as IDataset;
				System.Collections.ArrayList additionalLayers = resultProperties.GetProperty("BDS.Additional") as System.Collections.ArrayList;
				System.Collections.ArrayList resultFields = resultProperties.GetProperty("BDS.ResultFields") as System.Collections.ArrayList;
				System.Collections.ArrayList additionalIDFieldNames = resultProperties.GetProperty("BDS.AdditionalIDFieldNames") as System.Collections.ArrayList;
				string MainLayerIDField = (string)resultProperties.GetProperty("BDS.MainLayerIDField");

				// A missing property makes the read throw, and the empty list then makes the
				// summarize loop below a no-op.
				List<LayerInfo> additionalLayersToSummarize = null;
				try
				{
					additionalLayersToSummarize = resultProperties.GetProperty("BDS.AdditionalToSummarize") as List<LayerInfo>;
				}
				catch
				{
					additionalLayersToSummarize = new List<LayerInfo>();
				}

				// Each point layer chosen for summarizing is aggregated onto the main layer's
				// boundaries. The output shapefile then replaces the original dataset in every
				// list that is used later.
				foreach (var additionalInfo in additionalLayersToSummarize)
				{
					var gpFunction = new GPSummarizePoints();

					var repo = dalraRa.Repository.BARepository.Default;
					var rootFolder = ((dalraRa.Repository.BARepository)repo).BDSBaseFolder.CustomBDSFolder;
					string path = "";
					string suffix = "";
					int i = 0;
					// Picks the first folder that is absent or empty. For BrowseName "Stores" it
					// tries Stores, then Stores0, Stores1 and so on, because the suffix is empty
					// on the first pass and "0" on the second.
					while (true)
					{
						path = Path.Combine(rootFolder.FullPath, additionalInfo.Dataset.BrowseName + suffix);
						if (!Directory.Exists(path) || ((Directory.GetFiles(path).Length == 0) && (Directory.GetDirectories(path).Length == 0)))
						{
							break;
						}
						suffix = i.ToString();
						++i;
					}
					IOUtilities.CreateFoldersChain(path);

					string outFilePath = Path.Combine(path, "dataset.shp");

					var gpParameters = gpFunction.ParameterInfo;
					var pspt = gpFunction.ParamsSupport;

					// Parameters are matched by name. Any parameter not listed below keeps its
					// default value.
					for (int j = 0; j < gpParameters.Count; j++)
					{
						var param = (IGPParameter)gpParameters.Element[j];
						switch (param.Name)
						{
							case "InputPointLayer":
								// SetFeatureLayer needs a layer, so a bare feature class is
								// wrapped in a temporary FeatureLayerClass.
								var featureLayer = additionalInfo.Dataset as IFeatureLayer;
								if ((featureLayer == null) && (additionalInfo.Dataset is IFeatureClass))
								{
									var tempFeatureLayer = new FeatureLayerClass();
									tempFeatureLayer.Name = additionalInfo.Dataset.Name;
									tempFeatureLayer.FeatureClass = (IFeatureClass)additionalInfo.Dataset;
									featureLayer = tempFeatureLayer;
								}
								pspt.SetFeatureLayer("InputPointLayer", featureLayer);
								break;
							case "UseSelectedFeatures":
								pspt.SetBoolValue("UseSelectedFeatures", additionalInfo.UseSelected);
								break;
							case "InputBoundaryLayer":
								pspt.SetFeatureLayer("InputBoundaryLayer", mainLayer as IFeatureLayer);
								break;
							// Both ID and name use the main layer's ID field, so the output is
							// keyed like the main layer. That is why additionalIDFieldNames is
							// switched to MainLayerIDField below.
							case "IDField":
								param.Value.SetAsText(MainLayerIDField);
								break;
							case "NameField":
								param.Value.SetAsText(MainLayerIDField);
								break;
							// Only result fields that belong to this dataset, matched by
							// BrowseName, are summarized. They are passed as one ";"-joined
							// string, e.g. "SALES;EMP".
							case "SummarizePointsFields":
								var variables = new List<string>();
								foreach (FieldRecord field in resultFields)
								{
									if (field.Table.Name == additionalInfo.Dataset.BrowseName)
									{
										variables.Add(field.Name);
									}
								}
								pspt.SetStringValue("SummarizePointsFields", string.Join(";", variables.ToArray()));
								break;
							case "CreateReport":
								pspt.SetBoolValue("CreateReport", false);
								break;
							case "CreateFeatureClass":
								pspt.SetBoolValue("CreateFeatureClass", true);
								break;
							case "OutputFeatureClass":
								param.Value.SetAsText(outFilePath);
								break;
						}
					}
					// The parameters are validated before the function runs, using the values set
					// above.
					gpFunction.Validate(gpParameters, false, null);
					ExecuteGPFunction(null, gpFunction, gpParameters);
					// The summarized shapefile takes the original's position in additionalLayers,
					// so additionalLayers and additionalIDFieldNames stay aligned by index.
					int index = additionalLayers.IndexOf(additionalInfo.Dataset);
					var outDataset = DBUtilities.OpenDataset(outFilePath);
					additionalLayers[index] = outDataset;
					additionalIDFieldNames[index] = MainLayerIDField;

					// Field records still pointing at the original dataset name are retargeted to
					// the new dataset's BrowseName, so the table lookup further down finds them.
					foreach (FieldRecord field in resultFields)
					{
						if (field.Table.Name == additionalInfo.Dataset.BrowseName)
						{
							field.Table.Name = outDataset.BrowseName;
						}
					}
				}
				// Always true here. It is passed to InitBDSTable as storeRelativePaths, so data
				// sources are stored relative to the BDS folder.
				bool isNew = true;
				Logger.Trace("BDSWizardComponent: Extracted all params", LoggerCategory, TraceLevel.Verbose);
				// Creates the empty BDS in memory. Every table, field and summarization below is
				// appended to it before Save.
				bds.Create();
				// Non-null only when the main layer is itself a BDS. It then supplies the dataset
				// ID, the script language and the per-summarization defaults.
				var reader = Utilities.GetBDSReader(mainLayer as ILayer) as IBDSReader3;
				if (reader != null)
				{
					// copy <bds_dataset_id> from current layer/shp used for creation of BDS
					//
					((IBDSReader3)bds).DSDatasetID = reader.DSDatasetID;
				}
				else
				{
					// There is no current BDS layer/shp used for current BDS creation
					//
					((IBDSReader3)bds).DSDatasetID = DatasetUtilities.CurrentDatasetID;
				}

				// The script language is inherited only when both objects support IBDSReader4.
				// Otherwise the default language is used.
				var bds4 = bds as IBDSReader4;
				if (bds4 != null)
				{
					var reader4 = reader as IBDSReader4;
					if (reader4 != null)
					{
						bds4.ScriptLanguage = reader4.ScriptLanguage;
					}
					else
					{
						bds4.ScriptLanguage = Utilities.DefaultScriptLanguage;
					}
				}
				// The main table is initialized and its fields registered first. The additional
				// tables follow in list order.
				IBDSTable mainTable = bds.MainLayer;
				Logger.Trace("BDSWizardComponent: Before Init MainLayer", LoggerCategory, TraceLevel.Verbose);
				InitBDSTable(mainTable, mainLayer, MainLayerIDField, isNew, bdsFileName);
				Logger.Trace("BDSWizardComponent: After Init MainLayer", LoggerCategory, TraceLevel.Verbose);
				IBDSFields fields = mainTable.Fields;

				var mainTableRecord = new TableRecord(mainLayer);
				tables.Add(mainTableRecord.Name, fields);
				var tablesCollection = bds.AdditionalTables;
				// Walks additionalLayers and additionalIDFieldNames in parallel through ind. A BDS
				// table is appended for each entry before it is initialized.
				var lEnm = additionalLayers.GetEnumerator();
				int ind = 0;
				var tableNames = new HashSet<string>();
				while (lEnm.MoveNext())
				{
					string tableIdFieldName = (string)additionalIDFieldNames[ind++];
					IDataset ad = lEnm.Current as IDataset;
					int tableIndex = tablesCollection.AppendTable(); ;
					var table = tablesCollection.GetTable(tableIndex);
					Logger.Trace("BDSWizardComponent: Before Init AdditionalTable", LoggerCategory, TraceLevel.Verbose);
					InitBDSTable(table, ad, tableIdFieldName, isNew, bdsFileName);
					Logger.Trace("BDSWizardComponent: After Init AdditionalTable", LoggerCategory, TraceLevel.Verbose);
					fields = table.Fields;
					// The same tableNames set is passed on every iteration while the records are
					// built.
					var tableRecord = new TableRecord(ad, tableNames);
					tables.Add(tableRecord.Name, fields);
				}
				//calculated fields
				fields = bds.CalculatedFields;
				//empty "Calculated Fields" table should be there as well
				tables.Add(CALCULATED_FIELDS_TABLE_NAME, fields);

				// For each result field this loop records any alternative alias, appends a BDS
				// field to that field's table, and appends one summarization per grid row.
				var sums = bds.Summarizations;
				var fieldName2AltAlias = new Dictionary<string, string>();
				var sumName2AltAlias = new Dictionary<string, string>();
				foreach (FieldRecord record in resultFields)
				{
					if (!string.IsNullOrEmpty(record.AlternativeDescription))
					{
						// Dictionary.Add throws if two result fields share a name. The exception
						// lands in the outer catch.
						fieldName2AltAlias.Add(record.Name, record.AlternativeDescription);
					}

					// The record's table name must be one of the keys added above: the main table,
					// an additional table, or "Calculated Fields".
					fields = tables[record.Table.Name] as IBDSFields;
					var field = (IBDSField5)fields.GetField(fields.AppendField());
					field.Alias = record.Alias;
					field.Name = record.Name;
					field.Script = record.Script;
					field.ScriptLanguage = record.ScriptLanguage;
					field.Category = record.Category;
					field.UsedFields = record.UsedFields;
					field.LongDescription = record.LongDescription;

					// FB-4698 Performance issue when crating the BDS from the independent report's wizard
					//
					IBDSSummarizationDefaults2 sumDef = null;
					// Defaults are looked up once per field, by field name, in the source BDS. A
					// lookup index below zero leaves sumDef null and no defaults are copied.
					if (reader != null && reader.Summarizations != null)
					{
						int preparedIndex = ((IBDSSummarizations)reader.Summarizations).FindSummarization(record.Name);
						if (preparedIndex >= 0)
						{
							sumDef = (IBDSSummarizationDefaults2)((IBDSSummarizations)reader.Summarizations).GetSum(preparedIndex);
						}
					}

					var el = record.Sums.GetEnumerator();
					while (el.MoveNext())
					{
						var gridRow = el.Current;
						if (!string.IsNullOrEmpty(gridRow.AlternativeDescription))
						{
							sumName2AltAlias.Add(gridRow.Name, gridRow.AlternativeDescription);
						}

						// Each grid row gets a fresh summarization. QuerySummarization fills it
						// through the BDSVariableSummarization wrapper.
						var sum = sums.GetSum(sums.AppendSum());
						Logger.Trace("BDSWizardComponent: Processing Summarization Name: " + gridRow.Name, LoggerCategory, TraceLevel.Verbose);
						IBDSVariable variable = new BDSVariableSummarization(sum);
						gridRow.QuerySummarization(ref variable);
						if (sumDef != null && sum is IBDSSummarizationDefaults2)
						{
							((IBDSSummarizationDefaults2)(sum)).DefaultDecimalPlaces = sumDef.DefaultDecimalPlaces;
							((IBDSSummarizationDefaults2)(sum)).DefaultPercentageSummName = sumDef.DefaultPercentageSummName;
							((IBDSSummarizationDefaults2)(sum)).DefaultValueType = sumDef.DefaultValueType;
							((IBDSSummarizationDefaults2)(sum)).IsIndexable = sumDef.IsIndexable;
						}

						var sum2 = sum as IBDSSummarization2;
						if (sum2 != null)
						{
							// For a percentage summarization without a script, a script is built
							// from the first two used fields. With UsedFields "POP_M,POP" the
							// VBScript form is ReturnValue(([POP_M] / [POP]) * 100); fewer than
							// two names makes the index access throw.
							if (sum2.SummaryType == "PCT")
							{
								if (string.IsNullOrEmpty(field.Script))
								{
									string mbName = sum2.UsedFields.Split(new char[] { ',' })[0];
									string baseName = sum2.UsedFields.Split(new char[] { ',' })[1];
									esriBAScriptLanguage language = Utilities.DefaultScriptLanguage;
									if (language == esriBAScriptLanguage.esriBAScriptLanguageVBScript)
									{
										field.Script = string.Format("ReturnValue(([{0}] / [{1}]) * 100)", mbName, baseName);
									}
									else
									{
										field.Script = string.Format("returnValue((!{0}! / !{1}!) * 100)", mbName, baseName);
									}
									field.ScriptLanguage = language;
									field.UsedFields = sum2.UsedFields;
								}
							}
							else if (sum2.SummaryType == "INDEX")
							{
								if (string.IsNullOrEmpty(field.Script))
								{
									string mbName = string.Empty;
									if (sum2.UsedFields != null && sum2.UsedFields.Length > 0)
									{
										mbName = sum2.UsedFields.Split(new char[] { ',' })[0];
									}
									else
									{
										mbName = sum2.FieldName;
									}
									string percentageField = gridRow.PercentageField;
									double indexBaseValue = gridRow.IndexBaseValue;
									// A base value of 0 means none was given. The name is taken
									// from IndexBaseValueName, else from the second used field,
									// else the first. With "HH_INC,US_HH_INC" it becomes
									// US_HH_INC, and with no name at all the value is -1.
									if (indexBaseValue == 0)
									{
										IIndexBaseValueProvider iifp = new IndexBaseValueProviderClass();
										string ibName = gridRow.IndexBaseValueName;
										if (string.IsNullOrEmpty(ibName))
										{
											string usedFields = sum2.UsedFields;
											if (!string.IsNullOrEmpty(usedFields))
											{
												var words = usedFields.Split(new char[] { ',' });
												if (words != null && words.Length >= 1)
												{
													if (words.Length >= 2)
													{
														ibName = words[1];
													}
													else
													{
														ibName = words[0];
													}
												}
											}
										}
										if (!string.IsNullOrEmpty(ibName))
										{
											indexBaseValue = iifp.GetBaseValue(ibName);
										}
										else
										{
											indexBaseValue = -1;
										}
									}
									// A non-positive base value is only logged, and script
									// generation still goes ahead.
									if (indexBaseValue <= 0)
									{
										Logger.Trace("BDSWizardComponent: IndexBaseValue == 0 for summarization" + sum2.Name, LoggerCategory, TraceLevel.Error);
									}
									var language = Utilities.DefaultScriptLanguage;
									string script = string.Empty;
									string usedFields2 = string.Empty;
									UT.GetIndexScript(mbName, percentageField, indexBaseValue, language, out script, out usedFields2);
									// An empty script leaves the field's existing script, language
									// and used fields unchanged.
									if (!string.IsNullOrEmpty(script))
									{
										field.Script = script;
										// do not care about scripting language on client - it uses only VBScript
										field.ScriptLanguage = esriBAScriptLanguage.esriBAScriptLanguageVBScript;
										field.UsedFields = usedFields2;
									}
								}
								// The percentage field is appended to UsedFields after a comma
								// separator, unless it is the summarization's own field. With
								// UsedFields "A" and field "B" the result is "A,B".
								string pf = gridRow.PercentageField;
								if (pf != null && pf.Length > 0)
								{
									sum2.PercentageField = pf;
									if (sum2.UsedFields != null && sum2.UsedFields.Length > 0)
									{
										sum2.UsedFields = sum2.UsedFields + "\x002C";
									}
									if (sum2.FieldName != sum2.PercentageField)
									{
										sum2.UsedFields = sum2.UsedFields + sum2.PercentageField;
									}
								}
								pf = gridRow.IndexBaseValueName;
								if (pf != null && pf.Length > 0)
								{
									sum2.IndexBaseValueName = pf;
								}
							}
						}
					}
				}
				// Runs before Save, so the alternative alias set registered on the BDS is written
				// into the file.
				ProcessAlternativeAliases(bdsFileName, bds, fieldName2AltAlias, sumName2AltAlias);
				Logger.Trace("BDSWizardComponent: Before SaveBDSFile", LoggerCategory, TraceLevel.Verbose);
				bds.Save(bdsFileName);
				Logger.Trace("BDSWizardComponent: After SaveBDSFile", LoggerCategory, TraceLevel.Verbose);

				// A BDR is built only when at least one additional table exists. The main layer
				// must then be a feature layer.
				if (tablesCollection.Count > 0)
				{
					IBDRBuilder bdrBuilder = new BDRBuilderClass();
					IFeatureClass mainClass = (mainLayer as IFeatureLayer).FeatureClass;
					bdrBuilder.SetMainLayer(mainClass, MainLayerIDField);
					// Each entry is resolved to an ITable: a feature layer gives its feature
					// class, a standalone table gives its table, and otherwise the entry itself is
					// used when it is already a table.
					for (int i = 0; i < additionalLayers.Count; ++i)
					{
						var featureLayer = additionalLayers[i] as IFeatureLayer;
						var table = additionalLayers[i] as IStandaloneTable;
						var itable = additionalLayers[i] as ITable;
						if (featureLayer != null)
						{
							itable = featureLayer.FeatureClass as ITable;
						}
						else if (table != null)
						{
							itable = table.Table;
						}
						bdrBuilder.AddAdditionalTable(itable, (string)additionalIDFieldNames[i]);
					}
					var pdFactory = new ProgressDialogFactoryClass();
					var trackCancel = new CancelTrackerClass();
					// The progress dialog is bound to trackCancel and parented to the application
					// window while BuildBDR runs.
					var progressor = pdFactory.Create(trackCancel, m_application.hWnd) as IProgressDialog2;

					progressor.Title = RMW.GetStr("IDS_WORKING", typeof(GPSimpleRing));

					Logger.Trace("BDSWizardComponent: Before BuildBDR", LoggerCategory, TraceLevel.Verbose);
					IBDRFile bdr = bdrBuilder.BuildBDR(trackCancel);
					Logger.Trace("BDSWizardComponent: After BuildBDR", LoggerCategory, TraceLevel.Verbose);
					bdr.WriteFile(bdrFile);

					// The progressor is completed and hidden, then the COM objects are released
					// explicitly so no handles stay open.
					ProgressorUtilities.CompleteProgressor(trackCancel);
					ProgressorUtilities.HideProgressor(trackCancel);
					Marshal.ReleaseComObject(trackCancel);
					Marshal.ReleaseComObject(bdr);
					Marshal.ReleaseComObject(bdrBuilder);

				}
				// Data collections for the new file are registered first, and the extension then
				// refreshes its list.
				DataCollectionHelper.CreateDataCollectionsForCustomBDS(bdsFileName);

				((IBAExtension4)Utilities.GetBAExtension()).UpdateDataCollections();
				// Opens the saved BDS as a feature class, used both for the optional index and for
				// the layer offered below.
				IFeatureClass fc = DBUtilitiesDesktop.OpenFeatureClass(bdsFileName);
				// The text after the last backslash: C:\data\stores.bds gives stores.bds. With no
				// backslash, LastIndexOf returns -1 and the whole string is kept.
				string name = bdsFileName.Substring(bdsFileName.LastIndexOf('\\') + 1, (bdsFileName.Length - bdsFileName.LastIndexOf('\\')) - 1);
				// The property's string form must parse as a boolean ("True"/"False"). Any other
				// text throws and ends up in the catch.
				bool isChecked = Boolean.Parse(resultProperties.GetProperty("BDS.CreateINdex").ToString());
				if(isChecked)
				{
					BuildIndex(fc);
				}
				string sMsgs = RMW.GetStr("IDS_SUCCESS_MSG", this);
				sMsgs = string.Format(sMsgs, Path.GetFileName(bdsFileName));
				// With a map document open, the user is asked Yes/No about adding the BDS as a
				// layer. Otherwise only an information message is shown.
				var m_mxDocument = m_application.Document as IMxDocument;
				if (m_mxDocument == null)
				{
					MsgUtilities.ShowMessage(m_application, sMsgs, MessageIconInformation);
				}
				else
				{
					if (MsgUtilities.ShowMessage(m_application, sMsgs, MessageYesNo) == MessageResultYes)
					{
						try
						{
							var fLayer = new FeatureLayerClass();
							fLayer.Name = name;
							fLayer.FeatureClass = fc;
							UtilitiesDesktop.AddLayerToDocument(fLayer, m_mxDocument, false);
						}
						catch
						{
							MsgUtilities.ShowMessage("Adding map to layer failed");
						}
					}
				}

				// Shown only when the target file existed before this run.
				if (bdsFileExists)
				{
					string message = RMW.GetStr("IDS_RESTART_ARCMAP", this);
					MsgUtilities.ShowMessage(m_application, message, MessageIconInformation);
				}
			}
			catch (Exception e)
			{
				Logger.Trace("BDSWizardComponent: Exception in Execute:\n" + e.ToString(), LoggerCategory, TraceLevel.Verbose);
				// Defaults to true when "isNew" is missing, so partial output is deleted unless
				// the property explicitly says false.
				bool isNew = true;
				try
				{
					isNew = (bool)resultProperties.GetProperty("isNew");
				}
				catch { }
				if (isNew)
				{
					try
					{
						File.Delete(bdsFileName);
					}
					catch { }
					try
					{
						File.Delete(bdrFile);
					}
					catch { }
				}
				// The original exception is only logged. Callers receive this user-facing message
				// with the file path appended.
				throw new BAUserInfoException(RMW.GetStr("IDS_ERR_CANT_SAVE_BDS", this) + " " + bdsFileName);
			}
			finally
			{
				// Make sure that all references to external files are released.
				GC.Collect();
				// A collect, then a wait for finalizers, then a second collect. Objects whose
				// finalizers ran in the first pass are reclaimed in the second, which releases
				// their hold on the written files.
				GC.WaitForPendingFinalizers();
				GC.Collect();
			}
		}

		/// <summary>
		/// Any base type not found in baseTypes is replaced by "POP". The same item is changed in
		/// place and returned.
		/// </summary>
		private static AdvancedPropertiesGridRow FixBaseType(AdvancedPropertiesGridRow item, IEnumerable<string> baseTypes)
		{
			if (!baseTypes.Contains(item.BaseType))
			{
				item.BaseType = "POP";
			}
			return item;
		}

		/// <summary>
		/// Builds rows for each numeric field of the feature layer. For a BDS layer, summarization
		/// rows replace field rows with the same variable name, and base types are normalized. The
		/// LINQ chain is deferred, so each enumeration builds fresh row objects.
		/// </summary>
		public static IEnumerable<AdvancedPropertiesGridRow> GetGridRows(ILayer layer)
		{
			// Query all numeric fields
			var fl = layer as IFeatureLayer;

			var fields = fl.FeatureClass.Fields;
			var enfields = fields.AsEnumerable().Where((field) => Utilities.FieldTypeIsNumeric(field.Type));

			IEnumerable<AdvancedPropertiesGridRow> result = enfields.Select((f) => new AdvancedPropertiesGridRow(f.Name, f.AliasName, string.Empty, string.Empty, string.Empty, true));

			// Query summarizations
			if (Utilities.IsLayerBDS(layer as ILayer))
			{
				var bdsr = Utilities.GetBDSReader(layer);
				var sums = bdsr.Summarizations;

				// Transfer values from BDS file
				var gridRowsFromSumms = Utilities.MakeSequence<BDSSummarization>(sums.GetSum, ((IBDSSummarizations)sums).Count).Select((s) => { return new AdvancedPropertiesGridRow((IBDSSummarization7)s, true); });

				// Remove fields that are present in the BDS file but not in the featureclass
				var frltrd = result.Where((gr) => !gridRowsFromSumms.Any((grs) => grs.VariableName == gr.VariableName));

				// Merge results
				result = Utilities.Concat(new[] { frltrd, gridRowsFromSumms });
				IDataset dataset = layer as IDataset;
				var defHierarchy = Utilities.GetDefaultBDSHierarchy(dataset);

				var valuableBaseTypes = VariablesAdvancedPropertiesPage.BaseTypes;
				// Normalization is skipped when the page's BaseTypes list is null or empty.
				if (valuableBaseTypes != null && valuableBaseTypes.Any())
				{
					return result.Select((item) => FixBaseType(item, valuableBaseTypes));
				}
			}
			return result;
		}

		/// <summary>
		/// Either publishes the local BDS as a hosted feature service and then creates the data
		/// collection once publishing completes, or creates it straight away against an already
		/// published layer URL. Failures are reported through a message instead of being thrown.
		/// </summary>
		private static void CreateStatisticalDC(IPropertySet resultProperties)
		{
			bool Organization = (bool)resultProperties.GetProperty("BDS.ShareOrganization");

			string bdsFile = (string)resultProperties.GetProperty("BDS.FileName");
			string bdsFileName = Path.GetFileName(bdsFile);
			// Dots and spaces become underscores: "My Stores.bds" gives "My_Stores_bds".
			// GetFeatureService later matches this exact title.
			string serviceName = bdsFileName.Replace(".", "_").Replace(" ", "_");
			IEnumerable<AdvancedPropertiesGridRow> gridRows;
			// When result fields are absent or null, the variable rows are rebuilt from the main
			// layer.
			if (!resultProperties.TryGetProperty("BDS.ResultFields", out gridRows) || gridRows == null)
			{
				gridRows = GetGridRows(resultProperties.GetProperty("BDS.MainLayer") as ILayer);
			}
			var shareGroupsList = (List<GroupItem>)resultProperties.GetProperty("BDS.ShareGroupsList");

			string message = RMW.GetStr("IDS_SDC_NEW_FS_SUCCESS_MSG", typeof(BDSWizardComponent));
			try
			{
				var mainLayer = resultProperties.GetProperty("BDS.MainLayer") as IFeatureLayer;
				IFeatureClass featureClass = mainLayer.FeatureClass;
				bool useLocalLayer = false;
				string layerUrl = string.Empty;
				var share = new ShareParameters(false, Organization, shareGroupsList.Select(x => x.ID));
				// Publishing runs as a component process. The ComponentExecuted handler does the
				// follow-up and then disposes the temporary folder that holds the map document.
				if (resultProperties.TryGetProperty("SDC.UseLocalLayer", out useLocalLayer) && useLocalLayer)
				{
					var td = new TempDirectory(false);
					var publishProcess = GetPublishingFeatureServiceProcess(Path.GetFileNameWithoutExtension(bdsFile), featureClass, serviceName, td.Path);
					publishProcess.ComponentExecuted += (sender, args) =>
					{
						if (args.GPResult.Status == esriJobStatus.esriJobSucceeded)
						{
							var featureService = GetFeatureService(serviceName);
							if (featureService == null)
							{
								message = RMW.GetStr("IDS_FAIL_INFO_MSG", typeof(BDSWizardComponent));
							}
							else
							{
								// "/0" addresses the first layer of the found service.
								layerUrl = featureService.url + "/0";
								// Result blocks until sharing of the published service finishes,
								// then the data collection is created and shared.
								var shared = new PortalSharingService(td.Path, null).SharePublishedFeatureService(featureService.id, share).Result;
								CreateAndShareStatisticalDC(bdsFileName, gridRows, layerUrl, share);
							}
						}
						else
						{
							string errorsFormat = RMW.GetStr("IDS_SDC_ERRORS_MSG", typeof(BDSWizardComponent));
							var gpMessages = args.GPResult.GetResultMessages();
							var errors = Utilities.MakeSequence<IGPMessage>(gpMessages.GetMessage, gpMessages.Count)
								.Where(m => m.IsError())
								.Select(e => e.ErrorCode.ToString() + ": " + e.Description);
							// Failed jobs list each error as "code: description", one per line.
							message = string.Format(errorsFormat, string.Join(Environment.NewLine, errors));
						}
						// The message text takes the BDS path as its {0} placeholder.
						MsgUtilities.ShowMessage(string.Format(message, bdsFile));
						td.Dispose();
					};
					var componentProcessor = ((IBAComponentManager)Utilities.GetBAExtension()).ComponentProcessor;
					componentProcessor.Execute(publishProcess);
				}
				else
				{
					// Without a local layer, the URL entered in the wizard is used directly, and
					// the success message is shown right away.
					layerUrl = (string)resultProperties.GetProperty("SDC.PublishedLayerUrl");
					CreateAndShareStatisticalDC(bdsFileName, gridRows, layerUrl, share);
					message = RMW.GetStr("IDS_SDC_PUBLISHED_FS_SUCCESS_MSG", typeof(BDSWizardComponent));
					MsgUtilities.ShowMessage(string.Format(message, bdsFile));
				}
			} catch {
				message = RMW.GetStr("IDS_FAIL_INFO_MSG", typeof(BDSWizardComponent));
				MsgUtilities.ShowMessage(string.Format(message, bdsFile));
			}
		}

        /// <summary>
        /// Rows with summary type "CALC" become script fields and all other rows become plain field
        /// metadata. metadata.xml is written to a temporary folder and shared. The return value is
        /// true when the share call returns a non-empty result.
        /// </summary>
        private static bool CreateAndShareStatisticalDC(string bdsName, IEnumerable<AdvancedPropertiesGridRow> gridRows, string url, ShareParameters share)
        {
            var sGridRows = gridRows.Where(gr => gr.SummaryType != "CALC")
                .Select(r => new FieldMeta() { Name = r.VariableName, Alias = r.Alias, BaseType = r.BaseType, SummaryType = r.SummaryType, MapTo = r.VariableName });
            var sScriptFields = gridRows.Where(gr => gr.SummaryType == "CALC")
                .Select(r => new ScriptField() { Name = r.VariableName, Alias = r.Alias, BaseType = r.BaseType, SummaryType = r.SummaryType, MapTo = r.VariableName, Script = r.SummarizationScript, ScriptLanguage = r.ScriptLanguage.ToString() });
            string result = string.Empty;
            using (var td = new TempDirectory(false))
            {
                string xmlPath = Path.Combine(td.Path, "metadata.xml"); 
                DataCollectionHelper.CreateStatisticalDataCollection(xmlPath, bdsName, sGridRows, sScriptFields, url);
                result = new PortalSharingService(td.Path, null).ShareDataCollectionAsync(xmlPath, share: share).Result;
            }
            return !string.IsNullOrEmpty(result);
		}

	    /// <summary>
	    /// Blocks on the portal query and returns the first shared feature service whose title
	    /// equals serviceName exactly, or null when none matches.
	    /// </summary>
	    private static PortalConnection.UserItem GetFeatureService(string serviceName)
	    {
	        var portalConnection = new PortalConnection();
            var features = portalConnection.GetSharedFeatureServicesAsync(new SearchParameters(AGOUtilities.AGOUserName)).Result;
            var thisService = features.FirstOrDefault(x => x.title == serviceName);
	        return thisService;
	    }

	    /// <summary>
	    /// zipPath holds the .mxd path inside directoryPath. The process receives three parameters
	    /// in order: that path, the hosted maps folder name, and the service name.
	    /// </summary>
	    private static BAComponentProcess GetPublishingFeatureServiceProcess(string fileName, IFeatureClass fc, string serviceName, string directoryPath)
	    {
            string zipPath = Path.Combine(directoryPath, fileName + ".mxd");

			CreateBDSMxd(zipPath, fc);
			IVariantArray pParamArr = new VarArrayClass();
            pParamArr.Add(zipPath);
            pParamArr.Add(new GxMyHostedMapsFolderClass().Name);
			pParamArr.Add(serviceName);
            return new BAComponentProcess("BAPublishMXDAsFeatureServiceDC", pParamArr);
            
        }

        /// <summary>
        /// Writes a new map document containing one map with a single layer for the feature class,
        /// then saves and closes it.
        /// </summary>
        private static void CreateBDSMxd(string mapFile, IFeatureClass bds)
        {
            var mapDoc = new MapDocumentClass();
            mapDoc.New(mapFile);
            var map = mapDoc.Map[0];
            map.Name = "BDS";
            map.Description = "BA BDS";
            mapDoc.Comments = "BA BDS ";
            var fLayer = new FeatureLayerClass();
            fLayer.Name = bds.AliasName;
            fLayer.FeatureClass = bds;

            map.AddLayer(fLayer);
            mapDoc.Save(false, false);
            mapDoc.Close();
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Does nothing when both alias maps are empty. Otherwise it picks free file names next to
        /// the BDS, registers them as one alias set by bare file name, and writes both XML files,
        /// even if one of them has no entries.
        /// </summary>
        private void ProcessAlternativeAliases(string bdsFileName, IBDSReader bds, Dictionary<string, string> fieldName2AltAlias, Dictionary<string, string> sumName2AltAlias)
        {
            if ((fieldName2AltAlias.Count > 0) || (sumName2AltAlias.Count > 0))
            {
                string dir = Path.GetDirectoryName(bdsFileName);
                IAlternativeAliases alternativeAliases = bds as IAlternativeAliases;
                string altAliasSetAlias = RMW.GetStr("IDS_DEFAULT_ALT_ALIAS_SET", this);

                string fieldAltAliasFile = "fields_alt.xml";
                string fieldFilePath = Path.Combine(dir, fieldAltAliasFile);
                int i = 0;
                // Probes fields_alt.xml, then fields_alt_0.xml, fields_alt_1.xml and so on,
                // stopping at the first name not on disk. The summarizations file below follows
                // the same pattern.
                while (File.Exists(fieldFilePath))
                {
                    fieldAltAliasFile = "fields_alt_" + i.ToString() + ".xml";
                    fieldFilePath = Path.Combine(dir, fieldAltAliasFile);
                    ++i;
                }

                string sumAltAliasFile = "summarizations_alt.xml";
                string sumFilePath = Path.Combine(dir, sumAltAliasFile);
                i = 0;
                while (File.Exists(sumFilePath))
                {
                    sumAltAliasFile = "summarizations_alt_" + i.ToString() + ".xml";
                    sumFilePath = Path.Combine(dir, sumAltAliasFile);
                    ++i;
                }

                alternativeAliases.AddAlternativeAliasSet(altAliasSetAlias, fieldAltAliasFile, sumAltAliasFile);

                XmlDocument fFile = new XmlDocument();
                // Produces <FIELDS><FIELD name="..." aliasname="..."/>...</FIELDS>, one element
                // per field that has an alternative description.
                XmlNode fFileNode = fFile.CreateNode(XmlNodeType.Element, "FIELDS", "");
                fFile.AppendChild(fFileNode);
                foreach (KeyValuePair<string, string> f2alias in fieldName2AltAlias)
                {
                    XmlNode newNode = fFile.CreateNode(XmlNodeType.Element, "FIELD", "");
                    XmlElement newElement = newNode as XmlElement;
                    newElement.SetAttribute("name", f2alias.Key);
                    newElement.SetAttribute("aliasname", f2alias.Value);
                    fFileNode.AppendChild(newNode);
                }
                fFile.Save(Path.Combine(dir, fieldAltAliasFile));

                XmlDocument sFile = new XmlDocument();
                XmlNode sFileNode = sFile.CreateNode(XmlNodeType.Element, "Summarizations", "");
                sFile.AppendChild(sFileNode);
                foreach (KeyValuePair<string, string> s2alias in sumName2AltAlias)
                {
                    XmlNode newNode = sFile.CreateNode(XmlNodeType.Element, "Summarization", "");
                    XmlElement newElement = newNode as XmlElement;
                    newElement.SetAttribute("name", s2alias.Key);
                    newElement.SetAttribute("aliasname", s2alias.Value);
                    sFileNode.AppendChild(newNode);
                }
                sFile.Save(Path.Combine(dir, sumAltAliasFile));
            }
        }

        /// <summary>
        /// Builds the page tree under the first page. Each child is attached with a condition key,
        /// formed as the first page's name plus a property, together with the value paired with it.
        /// The standard branch and the additional-layers branch each get their own sums page and
        /// file page.
        /// </summary>
        public override int Init(object Application, IPropertySet propertySet)
        {
            base.Init(Application, propertySet);
            string sDir = RMW.GetStr("IDS_ALS_WIZARD", this);

            // First page of the wizard
            var firstPage = new BDSMainPage();
            firstPage.Name = "BDSWizard.MainPage";
            firstPage.Caption = sDir;
            firstPage.Owner = (IBA9Component)this;
            m_firstWizardPage = firstPage;

            // Second wizard page
            var mainPage = new SelectMainLayerPage();
            mainPage.Name = "BDSWizard.MainLayerPage";
            mainPage.Caption = sDir;
            mainPage.Owner = (IBA9Component)this;
            string firstCheck = "";
            object firstCheckStatus = "";
            firstPage.AddPage(mainPage, firstCheck, firstCheckStatus);

            // Third wizard page
            var addPage = new SelectAdditionalLayersPage();
            addPage.Name = "BDSWizard.AdditionalLayersPage";
            addPage.Caption = sDir;
            addPage.Owner = (IBA9Component)this;
            //Visibility condition
            firstCheck = m_firstWizardPage.PageName + ".CreateStandardChecked";
            firstCheckStatus = false;
            mainPage.AddPage(addPage, firstCheck, firstCheckStatus);

            // 4-th page
            IBA9WizardPage varsPage = new BDSSumsPage2();
            varsPage.Owner = this;
            firstCheck = "";
            firstCheckStatus = "";
            varsPage.Caption = sDir;
			varsPage.PageName = "BDSWizard.SumsPage";
            mainPage.AddPage(varsPage, firstCheck, firstCheckStatus);

			// BDSFileName page
			IBA9WizardPage bdsPage = new SelectBDSFilePage();
			bdsPage.Owner = this;
			firstCheck = "";
			firstCheckStatus = "";
			bdsPage.Caption = sDir;
			bdsPage.PageName = "BDSWizard.SelectBDSFilePage";
			varsPage.AddPage(bdsPage, firstCheck, firstCheckStatus);

            // 5th page
			varsPage = new BDSSumsPage2();
            varsPage.Owner = this;
            firstCheck = "";
            firstCheckStatus = "";
            varsPage.Caption = sDir;
			varsPage.PageName = "BDSWizard.SumsPage2";
            addPage.AddPage(varsPage, firstCheck, firstCheckStatus);

			// BDSFileName page
			bdsPage = new SelectBDSFilePage();
			bdsPage.Owner = this;
			firstCheck = "";
			firstCheckStatus = "";
			bdsPage.Caption = sDir;
			bdsPage.PageName = "BDSWizard.SelectBDSFilePage2";
			varsPage.AddPage(bdsPage, firstCheck, firstCheckStatus);

            // 6-th page
            var blocksPage = new BlocksLayerPage();
            blocksPage.Name = "BDSWizard.BlocksLayerPage";
            blocksPage.Caption = sDir;
            blocksPage.Owner = (IBA9Component)this;
            // The hierarchy branch is registered with the CreateHierarchyChecked key paired with
            // true. The statistical data collection branch below uses CreateStatisticalDCChecked
            // in the same way.
            firstCheck = m_firstWizardPage.PageName + ".CreateHierarchyChecked";
            firstCheckStatus = true;
            firstPage.AddPage(blocksPage, firstCheck, firstCheckStatus);

            var createStatisticalDCPage = new CreateStatisticalDCPage();
            createStatisticalDCPage.Name = "BDSWizard.CreateStatisticalDCPage";
            createStatisticalDCPage.Caption = sDir;
            createStatisticalDCPage.Owner = (IBA9Component)this;
            firstCheck = m_firstWizardPage.PageName + ".CreateStatisticalDCChecked";
            firstCheckStatus = true;
            firstPage.AddPage(createStatisticalDCPage, firstCheck, firstCheckStatus);

            var sdcNameForStatisticalDCPage = new StatisticalDataCollectionNamePage();
            sdcNameForStatisticalDCPage.Name = "BDSWizard.StatisticalDataCollectionNamePage";
            sdcNameForStatisticalDCPage.Caption = sDir;
            sdcNameForStatisticalDCPage.Owner = (IBA9Component)this;
            createStatisticalDCPage.AddPage(sdcNameForStatisticalDCPage, string.Empty, string.Empty);

            var variablesPageForStatisticalDC = new VariablesAdvancedPropertiesPage();
            varsPage = variablesPageForStatisticalDC;
            varsPage.Owner = this;
            firstCheck = m_firstWizardPage.PageName + ".SelectAdvancedOptionsChecked";
            firstCheckStatus = true;
            varsPage.Caption = sDir;
			varsPage.PageName = "BDSWizard.SumsPageForStatisticalDC";
            createStatisticalDCPage.AddPage(varsPage, firstCheck, firstCheckStatus);

            sdcNameForStatisticalDCPage = new StatisticalDataCollectionNamePage();
            sdcNameForStatisticalDCPage.Name = "BDSWizard.StatisticalDataCollectionNamePage";
            sdcNameForStatisticalDCPage.Caption = sDir;
            sdcNameForStatisticalDCPage.Owner = (IBA9Component)this;
            varsPage.AddPage(sdcNameForStatisticalDCPage, string.Empty, string.Empty);

            var geogrPage = new GeographyLevelsPage();
            geogrPage.Name = "BDSWizard.GeographyLevelsPage";
            geogrPage.Caption = sDir;
            geogrPage.Owner = (IBA9Component)this;
            // The hierarchy pages are chained one after another: blocks, geography levels, base
            // types, defaults, indexed levels, indexed block fields, then settings.
            AddPage(geogrPage, blocksPage, sDir);

            var baseTypesPage = new BaseTypesPage();
            AddPage(baseTypesPage, geogrPage, sDir);

            var defaultsPage = new DefaultsPage();
            AddPage(defaultsPage, baseTypesPage, sDir);

            var levelsPage = new IndexedLevelsPage();
            AddPage(levelsPage, defaultsPage, sDir);

            var blockFieldsPage = new IndexedBlockFieldsPage();
            AddPage(blockFieldsPage, levelsPage, sDir);

            var settingsPage = new HierarchySettingsPage();
            AddPage(settingsPage, blockFieldsPage, sDir);

            return 0;
        }

        /// <summary>
        /// Loads the embedded bitmap resource and returns a GDI bitmap handle as an int. A new
        /// handle is created on every read.
        /// </summary>
        public override int LoadBitmap
        {
			get
			{
				string resName = "dalraRa.BDSWizard.res.Analysis_Layer_Setup.bmp";

				System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(GetType().Assembly.GetManifestResourceStream(resName));
				return bmp.GetHbitmap().ToInt32();
			}
        }

        public override string DefaultItemName
        {
            get { return null; }
        }

        /// <summary>
        /// Fills the table's data source info: ID field, definition query, workspace path (relative
        /// to the BDS folder when requested), dataset name, workspace factory CLSID, feature
        /// dataset name for two factory types, and shape type. Exceptions are logged and rethrown.
        /// </summary>
        private void InitBDSTable(IBDSTable bdsTable, IDataset ds, string idFieldName, bool storeRelativePaths, string bdsFilePath)
        {
            try
            {
                Logger.Trace("BDSWizardComponent: Entering InitBDSTable", LoggerCategory, TraceLevel.Verbose);
                UID FeaureClassCLSID = new UIDClass();
                FeaureClassCLSID.Value = "{34DAE34F-DBE2-409C-8F85-DDBB46138011}";

                UID DBaseCLSID = new UIDClass();
                DBaseCLSID.Value = "{A06ADB96-D95C-11D1-AA81-00C04FA33A15}";

                UID PGDBCLSID = new UIDClass();
                PGDBCLSID.Value = "{DD48C96A-D92A-11D1-AA81-00C04FA33A15}";

                var dataSourceInfo = bdsTable.DataSourceInfo;
                dataSourceInfo.IDFieldName = idFieldName;

                var layer = ds as IFeatureLayer;
                IFeatureClass fc = null;
                // A feature layer is replaced by its feature class, so the name and workspace come
                // from the class rather than the layer.
                if (layer != null)
                {
                    fc = layer.FeatureClass;
                    if (fc != null)
                    {
                        ds = fc as IDataset;
                    }
                }
                var layerDef = layer as IFeatureLayerDefinition;
                if (layerDef != null)
                {
                    string def = layerDef.DefinitionExpression;
                    // A non-empty layer definition expression is copied as the table's DefQuery,
                    // but only when the table supports IBDSTable2.
                    if (def != null && def != string.Empty)
                    {
                        var bdsTableDef = bdsTable as IBDSTable2;
                        if (bdsTableDef != null)
                        {
                            bdsTableDef.DefQuery = def;
                        }
                    }
                }
                string bdsDirectory = Path.GetDirectoryName(bdsFilePath);
                Logger.Trace("BDSWizardComponent: InitBDSTable bdsDirectory:\n" + bdsDirectory, LoggerCategory, TraceLevel.Verbose);
                dataSourceInfo.PathName = ds.Workspace.PathName;
                if (storeRelativePaths)
                {
                    dataSourceInfo.ConvertPathToRelative(bdsDirectory);
                }
                dataSourceInfo.Dataset = ds.Name;
                var wsf = ds.Workspace.WorkspaceFactory;
                dataSourceInfo.CLSID = (wsf.GetClassID() as IUID).Value as string;

                // For the PGDBCLSID factory, a feature class records its feature dataset name, or
                // "" when it has none.
                if (ds is IFeatureClass && (wsf.GetClassID() as IUID).Compare(PGDBCLSID))
                {
                    Logger.Trace("BDSWizardComponent: InitBDSTable FC is PGDB", LoggerCategory, TraceLevel.Verbose);
                    var fds = (ds as IFeatureClass).FeatureDataset;
                    if (fds != null)
                    {
                        dataSourceInfo.FeatureDataset = fds.Name;
                    }
                    else
                    {
                        dataSourceInfo.FeatureDataset = "";
                    }
                }

                // For the FeaureClassCLSID factory, a class outside any feature dataset gets
                // ".sdc" appended to its dataset name, e.g. "blocks" becomes "blocks.sdc".
                if (((IUID)wsf.GetClassID()).Compare(FeaureClassCLSID))
                {
                    Logger.Trace("BDSWizardComponent: InitBDSTable FC is SDC", LoggerCategory, TraceLevel.Verbose);
                    var fds = (ds as IFeatureClass).FeatureDataset;
                    if (fds != null)
                    {
                        dataSourceInfo.FeatureDataset = fds.Name;
                    }
                    else
                    {
                        dataSourceInfo.FeatureDataset = "";
                        if (ds is IFeatureClass)
                        {
                            dataSourceInfo.Dataset += ".sdc";
                        }
                    }
                }

                if (((IUID)wsf.GetClassID()).Compare(DBaseCLSID))
                {
                    Logger.Trace("BDSWizardComponent: InitBDSTable FC is DBF", LoggerCategory, TraceLevel.Verbose);
                }
                // fc is set only when a feature layer was passed in. A bare dataset, such as a
                // summarized shapefile, leaves ShapeType unset.
                if (fc != null)
                {
                    dataSourceInfo.ShapeType = (int)fc.ShapeType;
                }
            }
            catch (Exception e)
            {
                Logger.Trace("BDSWizardComponent: Exception in InitBDSTable:\n" + e.ToString(), LoggerCategory, TraceLevel.Verbose);
                throw e;
            }
        }

        /// <summary>
        /// Builds the index with a progress dialog and always hides that dialog in finally. Any
        /// error is shown to the user instead of being thrown: BAUserInfoException gets the
        /// user-info message, and everything else gets the error dialog.
        /// </summary>
        private void BuildIndex(IFeatureClass fc)
        {
            ITrackCancel trackCancel = null;
            IProgressDialogFactory factory = null;
            Exception exception = null;
            try
            {
                factory = new ProgressDialogFactoryClass();
                trackCancel = new CancelTrackerClass();
                var progressDlg = factory.Create(trackCancel, m_application.hWnd) as IProgressDialog2;
                progressDlg.Title = RMW.GetStr("IDS_WORKING", typeof(GPSimpleRing));

                DemoCalcIndexManager.BuildIndexForCustomBDS(fc, trackCancel);
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            finally
            {
                if (trackCancel != null)
                {
                    var progressDlg = trackCancel.Progressor as IProgressDialog2;
                    if (progressDlg != null)
                    {
                        progressDlg.HideDialog();
                    }
                    else
                    {
                        trackCancel.Progressor.Hide();
                    }
                }
            }
            if (exception != null)
            {
                if (exception is BAUserInfoException)
                {
                    MsgUtilities.ShowUserInfoExceptionMessage(new System.IntPtr(m_application.hWnd), exception as BAUserInfoException);
                }
                else
                {
                    MsgUtilities.ShowErrorDlg(m_application.hWnd, exception);
                }
            }
        }

        #endregion Private Methods
    }
}
