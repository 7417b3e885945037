/*
 * Builds customer-derived trade areas around stores from a customers layer, driven by a chain of
 * wizard pages, and runs the analysis in one of three ways: in the foreground, as a saved deferred
 * task, or as a background script process. Execute picks the path: a deferred-creation flag turns
 * background geoprocessing off, and the reports component is built to match the path. Both paths
 * read the wizard's result property set by fixed keys and fill tool parameters by parameter name.
 * The inherited gpToolParameters field is shared across these steps and ends up holding whichever
 * parameter array was built last. PostExecutionActions runs at the end of every completed run and
 * deletes the trade area item whenever the job status is not success.
 */
namespace dalraRa.TradeArea
{
	using System;
	using System.Linq;
	using ESRI.ArcGIS.esriSystem;
	using ESRI.ArcGIS.Geoprocessing;
	using ESRI.ArcGIS.Framework;
	using ESRI.ArcGIS.Carto;
	using ESRI.ArcGIS.Geodatabase;
	using Common;
	using System.Runtime.InteropServices;
	using System.Windows.Controls;
	using System.Windows.Forms;
	using System.Windows;
	using dalraRa.Reports;
	using IComboBox = ESRI.ArcGIS.Carto.IComboBox;
	using System.Windows.Media;
	using BA9AlgorithmsLib;
    using CommonPages;
    using AssignCS;
    using GpFunctions;
    

	[ClassInterface(ClassInterfaceType.None)]
	[Guid("D1D8B77C-B4FF-4e85-A60B-0800BF44BDF6")]
	public class CustomerDerivedAreasComponent : BaseTAWithReportsComponent
	{
		/// <summary>
		/// Fixed identity values returned unchanged by Index, Category, Name, Subcategory and
		/// ParentGUID.
		/// </summary>
		private const uint INDEX       = 1;
		private const string CATEGORY  = "Trade Areas";
		private const string NAME      = "Customer Derived Areas";
		private const string SUBCATEGORY = "Popular Trade Areas";
		private const string PGUID     = "F0B0A9B3-BFD5-42a2-BEDD-D93ABAC7A0F6";
		/// <summary>
		/// Names the geoprocessing script tool twice over: SetScriptParameters reads its parameter
		/// list with FindGPTool, and ExecuteInBackground runs it. Both must therefore refer to the
		/// same tool.
		/// </summary>
		private const string SCRIPT_NAME = "CustomerDerivedAreasScript";

		/// <summary>
		/// These fields cache the loaded images, so Bitmap and LargeBitmap read each embedded
		/// resource at most once. A new HBITMAP handle is still created on every get.
		/// </summary>
		private System.Drawing.Bitmap bmp = null;
		private System.Drawing.Bitmap largeBmp = null;

		/// <summary>
		/// Defaults that the constructor replaces with localized strings looked up by resource id.
		/// </summary>
		private System.String HINT     = "";
		private System.String CAPTION  = "Customer Derived Areas";

		public CustomerDerivedAreasComponent()
		{
			HINT    = RMW.GetStr("IDS_CUSTOMERDERIVEDAREAS_HINT", this);
			CAPTION = RMW.GetStr("IDS_CUSTOMERDERIVEDAREAS_CAPTION", this);
		}

		public override int LoadBitmap
		{
			get
			{
				// The image is read from the assembly's manifest by its full resource name. If the
				// name does not match, the stream is null and the Bitmap constructor throws.
				// Unlike Bitmap and LargeBitmap, nothing is cached here, so each get loads the
				// image again.
				string resourceName = "dalraRa.TradeArea.res.CustomerDerivedAreaSmall.bmp";

				System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream(resourceName));
				// The GDI handle is handed to the host as an int, the type the overridden property
				// uses.
				return bmp.GetHbitmap().ToInt32();
			}
		}

		public override string DefaultItemName
		{
			get
			{
				// No default item name is supplied.
				return null;
			}
		}

		public override System.UInt32 Index
		{
			get
			{
				return INDEX;
			}
		}

		public override System.String Subcategory
		{
			get
			{
				return SUBCATEGORY;
			}
		}

		public override System.String Name
		{
			get
			{
				return NAME;
			}
		}

		public override System.String Category
		{
			get
			{
				return CATEGORY;
			}
		}

		public override System.String ParentGUID
		{
			get
			{
				return PGUID;
			}
		}

		public override System.String Caption
		{
			get
			{
				return CAPTION;
			}
		}

		public override System.String Hint
		{
			get
			{
				return HINT;
			}
		}

		public override int Bitmap
		{
			get
			{
				// Lazy load on first access, cached in the field for later calls.
				if (bmp == null)
				{
					bmp = LoadImage("dalraRa.TradeArea.res.BusinessTradeAreaCustomerDerived16.png");
				}
				return bmp.GetHbitmap().ToInt32();
			}
		}

		public override int LargeBitmap
		{
			get
			{
				if (largeBmp == null)
				{
					largeBmp = LoadImage("dalraRa.TradeArea.res.BusinessTradeAreaCustomerDerived32.png");
				}
				return largeBmp.GetHbitmap().ToInt32();
			}
		}

		[ComRegisterFunction]
		[ComVisible(false)]
		public static void RegisterFunction(Type t)
		{
			// Runs during COM registration and adds a component-category subkey under this class's
			// Implemented Categories key in HKCR. If that key does not exist yet, nothing is
			// written.
			string keyName = @"CLSID\{" + t.GUID.ToString() + @"}\Implemented Categories";
			Microsoft.Win32.RegistryKey parentKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(keyName, true);
			if (parentKey != null)
			{
				parentKey.CreateSubKey("{71CDAEFC-90FA-44e5-A16F-129921B32E74}"); // BACategories.BusinessAnalystTools
			}
		}

		[ComUnregisterFunction]
		[ComVisible(false)]
		public static void UnregisterFunction(Type t)
		{
			// Runs during COM unregistration and removes the same category subkey that
			// RegisterFunction adds. RegistryKey.DeleteSubKey throws when the subkey is absent.
			string keyName = @"CLSID\{" + t.GUID.ToString() + @"}\Implemented Categories";
			Microsoft.Win32.RegistryKey parentKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(keyName, true);
			if (parentKey != null)
			{
				parentKey.DeleteSubKey("{71CDAEFC-90FA-44e5-A16F-129921B32E74}"); // BACategories.BusinessAnalystTools
			}
		}


		public override bool Enabled
		{
			get
			{
				// The command is enabled unconditionally.
				return true;
			}
		}
		public override object GetFunction(IPropertySet resultProperties, IPropertySet wizardParams, out IArray functionParameters)
		{
			// No function object is exposed through this member. Execution goes through Execute,
			// which builds its own tool and parameters.
			functionParameters = null;
			return null;
		}

		public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
		{
			// ReportCreationActions is a bit set. When the deferred-creation bit is present,
			// background geoprocessing is switched off, so the job takes the foreground path that
			// holds the deferred-task branch.
			int reportProcAction = (int)GetProperty("ReportCreationActions", resultProperties);
			if ((reportProcAction & (int)CreationAction.ActionCreateDeferred) > 0 )
			{
				IsGeoprocessingBackgroundAllowed = false;
			}

			// The flag passed to TAReportsComponent is false for background runs and true for
			// foreground runs.
			if( EnableBackgroundExecution() )
			{
				this.ReportsComponent = new TAReportsComponent(false);
				ExecuteInBackground(resultProperties, wizardParams);
			}
			else
			{
				this.ReportsComponent = new TAReportsComponent(true);
				ExecuteInForeground(resultProperties, wizardParams);
			}
			return;
		}

		protected override void PostExecutionActions(IPropertySet resultProperties, IPropertySet wizardParams, IArray parameters, esriJobStatus jobStatus)
		{
			// Any status other than esriJobSucceeded deletes, by name, the trade area item created
			// for this run from the current project. The base post-processing runs afterwards in
			// every case.
			IApplication app = Utilities.GetApplicationObject() as IApplication;

			if (jobStatus != esriJobStatus.esriJobSucceeded)
			{
				TAUtilities.DeleteTAs(new string[] { item.Name }, project.ProjectName, app);
			}

			base.PostExecutionActions(resultProperties, wizardParams, parameters, jobStatus);
		}

		/// <summary>Logic used in case when tools is executed from UI.</summary>
		/// <param name="resultProperties">parameters' values retreived from UI</param>
		/// <param name="wizardParams">Pararemeters of wizard page</param>
		public override void ExecuteInForeground(IPropertySet resultProperties, IPropertySet wizardParams)
		{
			// The hourglass cursor is shown during parameter setup; the finally block always
			// restores the default cursor.
			IMouseCursor mc = new ESRI.ArcGIS.Framework.MouseCursorClass();
			mc.SetCursor((int)esriControlsMousePointer.esriPointerHourglass);

			try
			{
				// Base preparation runs before any wizard property is read or any tool is built.
				PreExecutionActions(resultProperties, wizardParams);

				AssignTypes assignType = (AssignTypes)GetProperty("AssignPageSelected", resultProperties);
				string assignFieldValue = (string)GetProperty("AssignField", resultProperties);
				// AssignField holds XML for a FieldNameWithCreationFlagParameter. Its FieldName is
				// the customer field that links customers to stores. If deserialization yields
				// null, the FieldName access throws, and the outer catch wraps that in
				// BAException.
				FieldNameWithCreationFlagParameter resParams = XMLUtilities.DeserializeFromXml(assignFieldValue, typeof(FieldNameWithCreationFlagParameter)) as FieldNameWithCreationFlagParameter;
				string storeIDField = (string)GetProperty("StoresIDField", resultProperties);

				// Besides returning the function, CreateFunctionObject replaces
				// this.gpToolParameters. Validate on the next line checks exactly that array.
				IGPFunction gpFunc = CreateFunctionObject(resultProperties, resParams.FieldName, storeIDField);

				IGPMessages messages = gpFunc.Validate(gpToolParameters, false, null);
				// Validation messages are checked before the tool is either deferred or executed.
				GPFunctionUtilities.CheckMessages(messages);

				if (defer == true)
				{
					// The ProgID lookup supplies this component's class GUID, which is stored with
					// the deferred task.
					Type processT = Type.GetTypeFromProgID("dalraRa.TradeArea.CustomerDerivedAreasComponent");
					
					BAInterfaces.IBADeferredTaskItem defTaskItem = DeferTask( Utilities.GetActiveProject(m_application),
						deferredTaskName, itemName, TaskTypes.DeferredGPTask, processT.GUID.ToString(), 
						gpFunc, gpToolParameters, false);

					// The analysis tool is registered under the name "CommonFunctionTool"; its
					// OutputFeatureClass is marked for display.
					defTaskItem.AddOutputToDisplay("CommonFunctionTool", "OutputFeatureClass");

					#region assign tool
					// Only ByClosestLocation and ByTradeAreas add an assign tool. ByExistingField
					// uses the link field as it already exists on the customers layer.
					if (assignType == AssignTypes.ByClosestLocation || assignType == AssignTypes.ByTradeAreas)
					{
						switch (assignType)
						{
							case AssignTypes.ByClosestLocation:
								gpFunc = new GPAssignStoresByLocation();
								break;
							case AssignTypes.ByTradeAreas:
								gpFunc = new GPTradeAreaAssign();
								break;
						}
						// From here on, gpToolParameters holds the assign tool's parameters and no
						// longer the analysis parameters. The reports setup below receives this
						// array whenever this branch ran.
						gpToolParameters = gpFunc.ParameterInfo;

						for (int i = 0; i < gpToolParameters.Count; i++)
						{
							IGPParameter param = (IGPParameter)gpToolParameters.get_Element(i);
							switch (param.Name)
							{
								// The input layer is the stores layer for ByClosestLocation and
								// the trade area layer for ByTradeAreas. The ByExistingField label
								// cannot be reached here because of the outer check.
								case "InputFeatureLayer":
									IFeatureLayer ftInput = null;
									switch (assignType)
									{
										case AssignTypes.ByClosestLocation:
										case AssignTypes.ByExistingField:
											ftInput = (IFeatureLayer)GetProperty("StoresLayer", resultProperties);
											break;
										case AssignTypes.ByTradeAreas:
											ftInput = (IFeatureLayer)GetProperty("TradeAreaLayer", resultProperties);
											break;
									}

									GPFunctionUtilities.SetFeatureLayer(ftInput, param);
									break;

								// The ID field follows the same split as the input layer: the
								// stores ID field for location assignment, and the trade area
								// layer's ID field for trade-area assignment.
								case "IDField":
									string idField = "";
									switch (assignType)
									{
										case AssignTypes.ByClosestLocation:
										case AssignTypes.ByExistingField:
											idField = (string)GetProperty("StoresIDField", resultProperties);
											break;
										case AssignTypes.ByTradeAreas:
											idField = (string)GetProperty("TradeAreaLayerIDField", resultProperties);
											break;
									}

									param.Value.SetAsText(idField);
									break;

								case "CustomerLayer":
									IFeatureLayer customerLayer = (IFeatureLayer)GetProperty("CustomersLayer", resultProperties);
									GPFunctionUtilities.SetFeatureLayer(customerLayer, param);
									break;

								// The value is true for every assign type except ByExistingField,
								// so inside this branch it is always true.
								case "WayToDefineLinkField":
									AssignTypes curAssignType = (AssignTypes)GetProperty("AssignPageSelected", resultProperties);
									IGPBoolean boolParam = new GPBooleanClass();
									boolParam.Value = curAssignType != AssignTypes.ByExistingField;

									IGPParameterEdit paramEdit = (IGPParameterEdit)param;
									paramEdit.Value = boolParam;
									break;

								case "LinkField":
									// The link field written by the assign tool is the same field
									// the analysis reads as LinkField.
									param.Value.SetAsText(resParams.FieldName);
									break;

								case "UseSelectedFeatures":
									bool isUseSelCustomers = (bool)GetProperty("UseSelectedCustomers", resultProperties);
									GPFunctionUtilities.SetUseSelectedCustomers(isUseSelCustomers, param);
									break;
							}
						}

						// The assign tool is added as "AssignTool" and tied to the
						// OutputFeatureClass of "CommonFunctionTool" through a dependency.
						defTaskItem.AddTool(gpFunc, gpToolParameters, "AssignTool");

						defTaskItem.AddDependency("AssignTool", "OutputFeatureClass", "CommonFunctionTool");
					}
					#endregion

					#region reports
					// The reports tool takes its InputFeatureLayer from the analysis tool's
					// OutputFeatureClass, wired as a parameter dependency.
					if (createRep)
					{
						SetupReportsComponent(ref ReportsComponent, resultProperties, gpToolParameters, m_application);
						base.SetSummarizationOptionToTAReportsComponent(ReportsComponent, resultProperties);
						ReportsComponent.ValidateParameters(resultProperties);

						defTaskItem.AddTool(ReportsComponent.OutFunction, ReportsComponent.OutParameters, "ReportsTool");
						//mesaage processing
						SetReportValuesForDeferExecution(defTaskItem.Name, resultProperties, true);

						//dependencies
						defTaskItem.AddDependencyToParam("CommonFunctionTool", "OutputFeatureClass", "ReportsTool", "InputFeatureLayer");
					}
					#endregion

					//stores wizardParams into item
					try
					{
						// A failure to store the wizard parameters is swallowed, so the item is
						// still typed and saved.
						item.Parameters = wizardParams;
					}
					catch
					{
					}	

					//explicitly sets fields of an item because of it may be changed because of different features
					item.ItemTypeCategory = SUBCATEGORY;
					// Type name, category and comments are written just before Save so the saved
					// item carries this tool's identity.
					item.ItemTypeName = NAME;
					item.Comments = comments;

					// save item after project attached!!!
					item.Save();

					bool isForcedDefer = false;
					try
					{
						// FORCE DEFER is optional. If it is missing or not a bool, the exception
						// is swallowed and false is kept; the value only chooses which
						// confirmation message is shown.
						isForcedDefer = (bool)GetProperty("FORCE DEFER", resultProperties);
					}
					catch { }
					if (isForcedDefer == false)
					{
						Utilities.ShowMessage(GPFunctionUtilities.MSG_SUCCESSEFULL_DEFERED);
					}
					else
					{
						Utilities.ShowMessage(GPFunctionUtilities.MSG_SUCCESSEFULL_MODIFIED_DEFERED);
					}
				}//defer
				else
				{
					#region assign tool execution
					// When not deferring, the assign step runs synchronously through
					// AssignCSComponent before the analysis. The component is disposed and a
					// collection is forced right after it finishes.
					if (assignType == AssignTypes.ByClosestLocation || assignType == AssignTypes.ByTradeAreas)
					{
						//execute tool(s)
						BAInterfaces.IBA9Component assignCSComponent = new AssignCSComponent();
						assignCSComponent.Init(m_application, wizardParams);
						assignCSComponent.Execute(resultProperties, wizardParams);
						(assignCSComponent as IDisposable).Dispose();
						assignCSComponent = null;
						System.GC.Collect();
					}
					#endregion
					// The default cursor is shown while the analysis runs, then the hourglass
					// returns for post-processing.
					mc.SetCursor((int)esriControlsMousePointer.esriPointerDefault);
					ExecuteGPFunction(gpFunc, gpToolParameters);
					mc.SetCursor((int)esriControlsMousePointer.esriPointerHourglass);
					// Success is reported directly, so the item is kept. A failure inside
					// ExecuteGPFunction skips this call and goes to the catch blocks instead.
					PostExecutionActions(resultProperties, wizardParams, gpToolParameters, esriJobStatus.esriJobSucceeded);
				}
			}
			catch (CancelException)
			{
				// Cancellation propagates as is. Every other exception is wrapped in BAException,
				// with the tool name in its message.
				throw;
			}
			catch (Exception ex)
			{
				throw new BAException("Failed to execute " + this.Name, ex);
			}
			finally
			{
				mc.SetCursor((int)esriControlsMousePointer.esriPointerDefault);
			}
			return;
		}

		#region Helpers
		/// <summary>
		/// Builds a GPSimpleAnalysis, stores its parameter array in this.gpToolParameters, and
		/// fills each known parameter by name from the wizard's properties through the function's
		/// ParamsSupport helper. Parameters whose names are not listed keep their defaults.
		/// </summary>
		private IGPFunction CreateFunctionObject(
			IPropertySet resultProperties,
			string fieldDescrFieldName, string storeIDFieldName)
		{
			this.gpToolParameters = null;

			GPSimpleAnalysis gpFunc = new GPSimpleAnalysis();
            gpFunc.SkipValidateParam = true;
			this.gpToolParameters = (IArray)gpFunc.ParameterInfo;
            var paramsSupport = gpFunc.ParamsSupport;
			IFeatureLayer customers = (IFeatureLayer)GetProperty("CustomersLayer", resultProperties);
			string analysisExtentPath = "";
			for (int i = 0; i < this.gpToolParameters.Count; i++)
			{
				IGPParameter gpParam = (IGPParameter)this.gpToolParameters.get_Element(i);
				IGPParameterEdit paramEdit = (IGPParameterEdit)gpParam;
				switch (gpParam.Name)
				{
					case "InputFeatureLayer":
						IFeatureLayer stores = (IFeatureLayer)GetProperty("StoresLayer", resultProperties);
                        paramsSupport.SetFeatureLayer(gpParam.Name, stores);
						break;
					case "IDField":
                        paramsSupport.SetFieldValue(gpParam.Name, storeIDFieldName);
						break;

					case "All_Or_Single_Or_Selected":
						string storesWay = (string)GetProperty("StoresWay", resultProperties);
						string storesIDVal = (string)GetProperty("StoresIDValue", resultProperties);
                        paramsSupport.SetSitesFilterValue(storesWay, storesIDVal);
						break;

					case "CustomerLayer":
                        paramsSupport.SetFeatureLayer(gpParam.Name, customers);
						break;

					case "LinkField":
                        paramsSupport.SetFieldValue(gpParam.Name, fieldDescrFieldName);
						break;

					case "CustomerWeightField":
						if ( (bool)GetProperty("UseCustomerWeight", resultProperties) )
						{
							string custWeightField = (string)GetProperty("CustomerWeightField", resultProperties);
                            paramsSupport.SetFieldValue(gpParam.Name, custWeightField);
						}
						else
						{
                            paramsSupport.SetFieldValue(gpParam.Name, "<none>");
						}
						break;

					case "UseSelectedFeatures":
						bool isUseSelCustomers = (bool)GetProperty("UseSelectedCustomers", resultProperties);
                        paramsSupport.SetBoolValue(gpParam.Name, isUseSelCustomers);
						break;

					case "CutoffDistance":
						// One case sets three parameters. A missing, null or wrongly typed
						// CutoffDistance property falls back to a new CutoffDistance, and its
						// Cutoff, Distance and MeasureUnit values are used.
						CutoffDistance cutoffDistObj = null;
						try
						{
							cutoffDistObj = (CutoffDistance)GetProperty("CutoffDistance", resultProperties);
							if (cutoffDistObj == null)
							{
								throw new Exception();
							}
						}
						catch
						{
							cutoffDistObj = new CutoffDistance();
						}

                        paramsSupport.SetBoolValue("ExcludeOutlyingCustomers", cutoffDistObj.Cutoff);
                        paramsSupport.SetDoubleValue("CutoffDistance", cutoffDistObj.Distance);
                        paramsSupport.SetMeasureUnitValue("MeasureUnits", cutoffDistObj.MeasureUnit);
						break;

					case "RingsCollection":
						RingsDefinition rings = (RingsDefinition)GetProperty("RingsDefinition", resultProperties);
						XMLUtilities.SerializeToXml(rings, typeof(RingsDefinition));
                        // The ring radii from StaticRings.Rings are written as a multivalue of
                        // doubles.
                        paramsSupport.SetMultiValue(gpParam.Name, new GPDoubleTypeClass(), rings.StaticRings.Rings);
						break;

					case "AnalysisType":
						ba9AnalysisType analysisType = (ba9AnalysisType)GetProperty("AnalysisType", resultProperties);
						// An analysis type not listed below keeps the value "SIMPLE".
						string analysisValue = "SIMPLE";
						switch (analysisType)
						{
							case ba9AnalysisType.ba9anSimple:
								analysisValue = "SIMPLE";
								break;
							case ba9AnalysisType.ba9anAmoeba:
								analysisValue = "AMOEBA";
								break;
							case ba9AnalysisType.ba9anDetailed:
								analysisValue = "DETAILED";
								break;
							case ba9AnalysisType.ba9anDetailedWithSmoothing:
								analysisValue = "DETAILED WITH SMOOTHING";
								break;
						}
                        paramsSupport.SetStringValue(gpParam.Name, analysisValue);
						break;

					case "UseCentroids":
						bool isUseCentroids = (bool)GetProperty("UseCentroids", resultProperties);
                        paramsSupport.SetBoolValue(gpParam.Name, isUseCentroids);
						break;

					case "Donut":
						int ringTypeIndex = (int)GetProperty("RingTypeIndex", resultProperties);  // see UIControlsSupport::AttachToControlsRingOptions for constatnts ringType...
						// Only the low bit of RingTypeIndex matters. For example, 3 & 1 = 1 gives
						// a donut, while 2 & 1 = 0 does not.
						bool isDonut = ((ringTypeIndex & 1) == 0) ? false : true;
                        paramsSupport.SetBoolValue(gpParam.Name, isDonut);
						break;

					case "OutputFeatureClass":
						//output of this function will be passed into another function and this another one needs a feature class
						string filePath = ((BAInterfaces.IBAMultiLayerItem)item).MainLayerPath;
						analysisExtentPath = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(filePath);
                        paramsSupport.SetValueAsText(gpParam.Name, analysisExtentPath);
						break;
				}
			}
            // The customers layer and link field are set again after the loop, so they hold these
            // values whatever order the loop visited them in.
            paramsSupport.SetFeatureLayer("CustomerLayer", customers);
            paramsSupport.SetFieldValue("LinkField", fieldDescrFieldName);

            return gpFunc;
		}
		#endregion

		public override void ExecuteInBackground(IPropertySet resultProperties, IPropertySet wizardParams)
		{
			IMouseCursor mc = new ESRI.ArcGIS.Framework.MouseCursorClass();
			mc.SetCursor((int)esriControlsMousePointer.esriPointerHourglass);
			try
			{
				PreExecutionActions(resultProperties, wizardParams);
				// Prepare data for running in backgroud
				BGLayerReference lRef = PrepareCustomersLayerToBG(resultProperties);
                this.gpToolParameters = SetScriptParameters(item as BAInterfaces.IBAMultiLayerItem, resultProperties);
				// Script parameters are flattened to text. The packed layer reference takes the
				// place of CustomerLayer.
				scriptParameters = NormalizeScriptParameters(lRef.ToBGParameter(), gpToolParameters);
				// Create executor and run it
				BAComponentProcess scriptProcess = new BAComponentProcess(SCRIPT_NAME, scriptParameters);
				// The handler runs when the process finishes. It restores the customers layer
				// first and then runs post-processing with the real job status, so a failed run
				// deletes the item.
				scriptProcess.ComponentExecuted += (self, e) => {
                    lRef.RestoreLayerOnTheMap();
					PostExecutionActions(resultProperties, wizardParams, gpToolParameters, e.GPResult.Status );
				};
				var processor = Utilities.GetBAExtension().ComponentProcessor;
				processor.Execute(scriptProcess);
			}
			catch (CancelException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new BAException("Failed to execute " + this.Name, ex);
			}
			finally
			{
				mc.SetCursor((int)esriControlsMousePointer.esriPointerDefault);
			}
			return;
		}

		/// <summary>
		/// Returns a background reference to the customers layer. When an assign step is
		/// configured, the layer is also removed from the map and its data connections are closed.
		/// </summary>
		private BGLayerReference PrepareCustomersLayerToBG(IPropertySet resultProperties)
		{
			IFeatureLayer custLayer = (IFeatureLayer)GetProperty("CustomersLayer", resultProperties);
			AssignTypes selectedAssignType = (AssignTypes)GetProperty("AssignPageSelected", resultProperties);
			var isAssignConfigured = selectedAssignType == AssignTypes.ByClosestLocation || selectedAssignType == AssignTypes.ByTradeAreas;
			// The layer is packed before it is removed and disconnected, while its feature class
			// is still reachable.
			var result = BGLayerReference.PackMapLayerToBGParameter(custLayer, isAssignConfigured);
			if( isAssignConfigured )
			{
			    // AssignCS uses FieldCalculator2 which returns an error of version lock if Geodatabase layer is connected
			    // FieldCalculator's internals are unknown and disconnect is used to bypass the restriction.
			    var oldFC = custLayer.FeatureClass;
			    var removedMapLayers = UtilitiesDesktop.RemoveLayerFromMap(custLayer);
			    // Every removed map layer that supports IDataLayer2 is disconnected.
			    foreach(var dataLayer in removedMapLayers.OfType<IDataLayer2>())
			    {
			        dataLayer.Disconnect();
			    }
			    // Since we removed the layers from the map, they are lost. Have to disconnect explicitly.
			    if(custLayer.FeatureClass != null)
			    {
			        (custLayer as IDataLayer2).Disconnect();
			    }
			    // The feature class captured before the disconnects has its COM reference
			    // released.
			    Marshal.FinalReleaseComObject(oldFC);
			}
			return result;
		}

		/// <summary>
		/// Converts every GP parameter to its text value, in parameter order. CustomerLayer is
		/// replaced by the packed layer reference, and a null or empty value becomes "#". For
		/// example, an empty TradeAreaLayerIDField is passed as "#".
		/// </summary>
		private static IVariantArray NormalizeScriptParameters(object custFeatureLayer, IArray parameters)
		{
			int count = parameters.Count;
			IVariantArray scriptParams = new VarArrayClass();
			for (int i = 0; i < count; i++)
			{
				IGPParameter aParam = parameters.get_Element(i) as IGPParameter;
				object v = aParam.Value.GetAsText();
				if (aParam.Name == "CustomerLayer")
				{
					// Nice build-in reconnect feature. Should be here since Filterd table was disconnected
					v = custFeatureLayer;
				}
				if (v == null || (v is string && string.IsNullOrEmpty((string)v)))
				{
					v = "#";
				}
				scriptParams.Add(v);
			}
			return scriptParams;
		}

		/// <summary>
		/// Chains the wizard pages into three branches after CLAssignFieldPage. ByTradeAreas goes
		/// through TradeAreaAssignPage and ByClosestLocation through NewFieldPage; both are
		/// selected by the ".AssignType" value of that page. Each branch ends with its own
		/// percentage, customers, hull type and name pages.
		/// </summary>
		public override int Init(object Application, IPropertySet propertySet)
		{
			base.Init(Application, propertySet);

			string pageName = RMW.GetStr("IDS_TRADE_AREA", this);
			IBA9WizardPage w1page = base.AddPage(new StoreLayerPage(), null, pageName);
			IBA9WizardPage w2page = base.AddPage(new CLAssignFieldPage(), w1page, pageName);
			IBA9WizardPage w3page = base.AddPage(new TradeAreaAssignPage(), w2page, pageName, w2page.PageName + ".AssignType", AssignTypes.ByTradeAreas);
			IBA9WizardPage tmpPage = base.AddPage(new PercentageWayPage(), w3page, pageName);
			IBA9WizardPage customersWaysPage = base.AddPage(new CustomersPercentagePage(), tmpPage, pageName);
			IBA9WizardPage lastWizPage = base.AddPage(new HullTypePage(), customersWaysPage, pageName);
			base.AddTANamePage(lastWizPage, false, true, pageName);

			IBA9WizardPage w2_2page = base.AddPage(new NewFieldPage(), w2page, pageName, w2page.PageName + ".AssignType", AssignTypes.ByClosestLocation);
			tmpPage = base.AddPage(new PercentageWayPage(), w2_2page, pageName);
			customersWaysPage = base.AddPage(new CustomersPercentagePage(), tmpPage, pageName);
			lastWizPage = base.AddPage(new HullTypePage(), customersWaysPage, pageName);
			base.AddTANamePage(lastWizPage, false, true, pageName);

			// This third branch hangs off CLAssignFieldPage with no AssignType condition and skips
			// both assignment pages.
			tmpPage = base.AddPage(new PercentageWayPage(), w2page, pageName);
			customersWaysPage = base.AddPage(new CustomersPercentagePage(), tmpPage, pageName);
			lastWizPage = base.AddPage(new HullTypePage(), customersWaysPage, pageName);
			base.AddTANamePage(lastWizPage, false, true, pageName);
			return 0;
		}


        /// <summary>
        /// Fills the script tool's parameters much as CreateFunctionObject fills the analysis
        /// tool's, and adds the assign type, the trade area layer, its ID field and an analysis
        /// extent. Returns the helper's parameter array.
        /// </summary>
        private IArray SetScriptParameters(BAInterfaces.IBAMultiLayerItem item, IPropertySet resultProperties)
        {
            var parameters = UtilitiesDesktop.FindGPTool(SCRIPT_NAME).ParameterInfo;
            // The helper is given the script tool's parameters, and its Parameters array is what
            // this method returns.
            var paramsSupport = new BaseGPFunction.GPParametersSupport(null);
            paramsSupport.AddRangeParameters(parameters);

            string assignFieldValue = (string)GetProperty("AssignField", resultProperties);
            FieldNameWithCreationFlagParameter resParams = XMLUtilities.DeserializeFromXml(assignFieldValue, typeof(FieldNameWithCreationFlagParameter)) as FieldNameWithCreationFlagParameter;
            AssignTypes AssignTypes = (AssignTypes)GetProperty("AssignPageSelected", resultProperties);
            string idPath = "";
            for (int i = 0; i < parameters.Count; i++)
            {
                IGPParameter gpParam = (IGPParameter)parameters.get_Element(i);
                IGPParameterEdit paramEdit = (IGPParameterEdit)gpParam;
                switch (gpParam.Name)
                {
                    case "InputFeatureLayer":
                        IFeatureLayer stores = (IFeatureLayer)GetProperty("StoresLayer", resultProperties);
                        paramsSupport.SetFeatureLayer(gpParam.Name, stores);
                        break;
                    case "IDField":
                        string storesIDField = (string)GetProperty("StoresIDField", resultProperties);
                        paramsSupport.SetFieldValue(gpParam.Name, storesIDField);
                        break;

                    case "All_Or_Single_Or_Selected":
                        string storesWay = (string)GetProperty("StoresWay", resultProperties);
                        string storesIDVal = (string)GetProperty("StoresIDValue", resultProperties);
                        paramsSupport.SetSitesFilterValue(storesWay, storesIDVal);
                        break;

                    case "LinkField":
                        paramsSupport.SetFieldValue(gpParam.Name, resParams.FieldName);
                        break;


                    case "CustomerWeightField":
                        string cwfValue;
                        if ((bool)GetProperty("UseCustomerWeight", resultProperties) == true)
                        {
                            cwfValue = (string)GetProperty("CustomerWeightField", resultProperties);
                        }
                        else
                        {
                            cwfValue = "<none>";
                        }
                        paramsSupport.SetFieldValue(gpParam.Name, cwfValue);
                        break;

                    case "UseSelectedFeatures":
                        bool isUseSelCustomers = (bool)GetProperty("UseSelectedCustomers", resultProperties);
                        paramsSupport.SetBoolValue(gpParam.Name, isUseSelCustomers);
                        break;

                    case "CutoffDistance":
                        CutoffDistance cutoffDistObj = null;
                        try
                        {
                            cutoffDistObj = (CutoffDistance)GetProperty("CutoffDistance", resultProperties);
                            if (cutoffDistObj == null)
                            {
                                throw new Exception();
                            }
                        }
                        catch
                        {
                            cutoffDistObj = new CutoffDistance();
                        }

                        paramsSupport.SetBoolValue("ExcludeOutlyingCustomers", cutoffDistObj.Cutoff);
                        paramsSupport.SetDoubleValue("CutoffDistance", cutoffDistObj.Distance);
                        paramsSupport.SetMeasureUnitValue("MeasureUnits", cutoffDistObj.MeasureUnit);
                        break;

                    case "RingsCollection":
                        RingsDefinition rings = (RingsDefinition)GetProperty("RingsDefinition", resultProperties);
                        XMLUtilities.SerializeToXml(rings, typeof(RingsDefinition));
                        paramsSupport.SetMultiValue(gpParam.Name, new GPDoubleTypeClass(), rings.StaticRings.Rings);
                        break;

                    case "AnalysisType":
                        ba9AnalysisType analysisType = (ba9AnalysisType)GetProperty("AnalysisType", resultProperties);
                        string analysisValue = "SIMPLE";
                        switch (analysisType)
                        {
                            case ba9AnalysisType.ba9anSimple:
                                analysisValue = "SIMPLE";
                                break;
                            case ba9AnalysisType.ba9anAmoeba:
                                analysisValue = "AMOEBA";
                                break;
                            case ba9AnalysisType.ba9anDetailed:
                                analysisValue = "DETAILED";
                                break;
                            case ba9AnalysisType.ba9anDetailedWithSmoothing:
                                analysisValue = "DETAILED WITH SMOOTHING";
                                break;
                        }
                        paramsSupport.SetStringValue(gpParam.Name, analysisValue);
                        break;

                    case "UseCentroids":
                        bool isUseCentroids = (bool)GetProperty("UseCentroids", resultProperties);
                        paramsSupport.SetBoolValue(gpParam.Name, isUseCentroids);
                        break;

                    case "Donut":
                        int ringTypeIndex = (int)GetProperty("RingTypeIndex", resultProperties);  // see UIControlsSupport::AttachToControlsRingOptions for constatnts ringType...
                        bool isDonut = ((ringTypeIndex & 1) == 0) ? false : true;
                        paramsSupport.SetBoolValue(gpParam.Name, isDonut);
                        break;

                    case "OutputFeatureClass":
                        //output of this function will be passed into another function and this another one needs a feature class
                        string filePath = item.MainLayerPath;
                        idPath = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(filePath);
                        paramsSupport.SetValueAsText(gpParam.Name, idPath);
                        break;
                    case "in_analysis_extent":
                        // A new feature class is created for the analysis extent, and its dataset
                        // path is passed as text.
                        var newFeatureClass = CreateAnalysisExtentFeatureClass(item);
                        paramsSupport.SetValueAsText(gpParam.Name, DBUtilities.GetDatasetFilePath(newFeatureClass as IDataset));
                        break;

                    case "in_assign_type":
                        // Maps the assign type to the script keyword. Any other value leaves the
                        // parameter unset.
                        if (AssignTypes == AssignTypes.ByExistingField)
                        {
                            paramsSupport.SetValueAsText(gpParam.Name, "BY_EXISTING_FIELD");
                        }
                        else if (AssignTypes == AssignTypes.ByClosestLocation)
                        {
                            paramsSupport.SetValueAsText(gpParam.Name, "BY_CLOSEST_LOCATION");
                        }
                        else if (AssignTypes == AssignTypes.ByTradeAreas)
                        {
                            paramsSupport.SetValueAsText(gpParam.Name, "BY_TRADE_AREA");
                        }
                        break;

                    case "TradeAreaLayer":
                        // Trade area inputs are filled only for ByTradeAreas; otherwise they get
                        // "#".
                        if (AssignTypes == AssignTypes.ByTradeAreas)
                        {
                            var tradeAreaLayer = (IFeatureLayer)GetProperty("TradeAreaLayer", resultProperties);
                            var datasetName = tradeAreaLayer.FeatureClass as IDataset;
                            paramsSupport.SetValueAsText(gpParam.Name, DBUtilities.GetDatasetFilePath(datasetName));
                        }
                        else
                        {
                            paramsSupport.SetValueAsText(gpParam.Name, "#");
                        }
                        break;

                    case "TradeAreaLayerIDField":
                        // The ID field follows the same rule as the trade area layer: a real value
                        // only for ByTradeAreas, "#" otherwise.
                        if (AssignTypes == AssignTypes.ByTradeAreas)
                        {
                            var taLayerIDField = (string)GetProperty("TradeAreaLayerIDField", resultProperties);
                            paramsSupport.SetValueAsText(gpParam.Name, taLayerIDField);
                        }
                        else
                        {
                            paramsSupport.SetValueAsText(gpParam.Name, "#");
                        }
                        break;
                    case "WayToDefineLinkField":
                        IGPBoolean boolParam = new GPBooleanClass();
                        // The value is false only for ByExistingField, the same rule the deferred
                        // assign tool uses.
                        boolParam.Value = AssignTypes != AssignTypes.ByExistingField;
                        paramEdit = (IGPParameterEdit)gpParam;
                        paramEdit.Value = boolParam;
                        break;
                }
            }

            return paramsSupport.Parameters;
        }
	}

}
