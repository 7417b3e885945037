/*
 * Builds fixed-radius ring trade areas around store features from the answers of a three-page
 * wizard: store layer, ring radii, then output name. Both execute methods read those answers from
 * the result property set by key and fill the parameters of a GPSimpleRing geoprocessing function
 * by name. ExecuteInForeground either queues the function as a deferred task, with an optional
 * reports tool, or runs it at once. ExecuteInBackground also builds a positional argument list for
 * a script process and hands it to the extension's component processor. Both methods call
 * PreExecutionActions first, reach PostExecutionActions only after the function has run, and set
 * the cursor back to 0 in finally.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Runtime.InteropServices;
using Microsoft.Win32;

using dalraRa.Common.RepositoryResources;
using BAInterfaces;

using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;

using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.Reports;
using dalraRa.GpFunctions;


namespace dalraRa.TradeArea
{
	/// <summary>
	/// The Guid is this class's COM identity; RegisterFunction and UnregisterFunction add and
	/// remove a component category under that CLSID.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("42153DEA-DDE6-4c42-B511-35CDF527FFE8")]
	public class SimpleRingsComponent : BaseTAWithReportsComponent
	{
		private const string CATEGORY = "Trade areas";
		private const string NAME = "Simple Rings";
		private const string SUBCATEGORY = "Popular Trade Areas";
		private const string PGUID = "F0B0A9B3-BFD5-42a2-BEDD-D93ABAC7A0F6";
		/// <summary>
		/// SCRIPT_NAME is used twice by the background path: to look up the geoprocessing tool and
		/// to name the script process it runs.
		/// </summary>
		public const string SCRIPT_NAME = "StaticRingsScript";

		/// <summary>
		/// Images for the Bitmap and LargeBitmap properties, loaded from embedded resources on
		/// first request and then reused.
		/// </summary>
		protected Bitmap bmp;
		protected Bitmap largeBmp;

		/// <summary>
		/// INDEX is fixed at 2 and returned by Index; CAPTION and HINT hold defaults until the
		/// constructor replaces them.
		/// </summary>
		private uint INDEX = (uint)2;
		private string CAPTION   = "Simple Rings";
		private string HINT      = "";


		public SimpleRingsComponent()
		{
			// Caption and hint are looked up by resource key, so the text shown to the user comes
			// from resources rather than from the defaults above.
			HINT = RMW.GetStr("IDS_SIMPLERINGSCOMPONENT_HINT", this);
			CAPTION   = RMW.GetStr("IDS_SIMPLERINGSCOMPONENT_CAPTION", this);
		}

		/// <summary>
		/// The PNG is cached after the first read, but each get creates a new GDI handle from it
		/// and returns that handle as an int.
		/// </summary>
		public override int Bitmap
		{
			get 
			{
				if (this.bmp == null)
				{
                    bmp = base.LoadImage("dalraRa.TradeArea.res.BusinessTradeAreaSimpleRing16.png");
				}
				return bmp.GetHbitmap().ToInt32();
			}
		}

		public override int LargeBitmap
		{
			get 
			{
				if (this.largeBmp == null)
				{
                    largeBmp = base.LoadImage("dalraRa.TradeArea.res.BusinessTradeAreaSimpleRing32.png");
				}
				return largeBmp.GetHbitmap().ToInt32();
			}
		}

		/// <summary>
		/// Unlike Bitmap and LargeBitmap, nothing is cached here: each read opens the embedded
		/// resource stream and builds a new Bitmap.
		/// </summary>
		public override int LoadBitmap
		{
			get 
			{ 
				string fname = "dalraRa.TradeArea.res.SimpleRingsWiz.bmp";
				Stream s = this.GetType().Assembly.GetManifestResourceStream(fname);

				Bitmap bm = new Bitmap(s);

				return bm.GetHbitmap().ToInt32(); 
			}
		}

		public override uint Index
		{
			get { return this.INDEX; }
		}

		public override string Subcategory
		{
			get { return SUBCATEGORY; }
		}

		public override string Name
		{
			get { return NAME; }
		}

		public override string Category
		{
			get { return CATEGORY; }
		}

		public override string DefaultItemName
		{
			get { return CAPTION; }
		}

		public override string ParentGUID
		{
			get { return PGUID; }
		}

		public override bool Enabled
		{
			get 
			{
				return true;
			}
		}

		public override string Caption
		{
			get { return this.CAPTION; }
		}

		public override string Hint
		{
			get { return this.HINT; }
		}

		/// <summary>
		/// Each AddPage call receives the previous page as its parent, which fixes the wizard
		/// order: store layer page, then radius page, then the name page chained after p2. Returns
		/// 0 once base.Init has run.
		/// </summary>
		public override int Init(object Application, ESRI.ArcGIS.esriSystem.IPropertySet propertySet)
		{
			base.Init(Application, propertySet);

            string wizardCaption = RMW.GetStr("IDS_TRADE_AREA_WIZARD", this);

			// add the first page.
            IBA9WizardPage p1 = this.AddPage(new BaseWizardPage.LightWeightPageDelegate(typeof(StoreLayerPage)),
                null, wizardCaption);

            IBA9WizardPage p2 = this.AddPage(new BaseWizardPage.LightWeightPageDelegate(
				typeof(SimpleRingRadiusPage)), p1, wizardCaption);

			// Add page where we set the name of TA output layer
			//
			this.AddTANamePage(p2, false, true, wizardCaption);

			return 0;
		}

		public override void ExecuteInForeground(IPropertySet resultProperties,
			IPropertySet wizardParams)
		{
			IMouseCursor mouseCursor = new MouseCursorClass();
			// The cursor is set to 2 for the whole operation; finally sets it back to 0 on every
			// exit path.
			mouseCursor.SetCursor(2);
			try
			{
				this.PreExecutionActions(resultProperties, wizardParams);

				IGPFunction gpFunction = null;
				IArray parameters = null;

				// Parameters are filled by the names GPSimpleRing declares in ParameterInfo, and
				// each value comes from a result property key written by the wizard pages.
				gpFunction = new GPSimpleRing();
				parameters = gpFunction.ParameterInfo;

				// fill the parameter array
				BaseGPFunction.GPParametersSupport paramsSupport = ((BaseGPFunction)gpFunction).ParamsSupport;
				// InputFeatureLayer
				IFeatureLayer storeLayer = (IFeatureLayer)this.GetProperty("StoresLayer", resultProperties);
				paramsSupport.SetFeatureLayer("InputFeatureLayer", storeLayer);

				// IDField
				string storeIdFieldName = (string)this.GetProperty("StoresIDField", resultProperties);
				paramsSupport.SetFieldValue("IDField", storeIdFieldName);

				// ListingSites and SiteID
				string mode = (string)this.GetProperty("StoresWay", resultProperties);
				string id = (string)this.GetProperty("StoresIDValue", resultProperties);
				// The site-selection mode and the single-site id are passed together, so one call
				// sets both the listing mode and the site id.
				paramsSupport.SetSitesFilterValue(mode, id);

				// RingsCollection
				RingsDefinition dn = (RingsDefinition)this.GetProperty("RingsDefinition", resultProperties);
				// When no static rings are defined, RingsCollection is left as ParameterInfo
				// created it, and the validation below sees it in that state.
				if (dn.StaticRings != null)
				{
					paramsSupport.SetMultiValue(
						"RingsCollection",
						new GPDoubleTypeClass(),
						dn.StaticRings.Rings);
				}
				paramsSupport.SetMeasureUnitValue("MeasureUnits", 
					(esriUnits)this.GetProperty("MeasureUnits", resultProperties));

				// RemoveOverLap
				paramsSupport.SetBoolValue("RemoveOverlap", 
					(bool)this.GetProperty("REMOVE_OVERLAP", resultProperties));

				// Donut
				paramsSupport.SetBoolValue("Donut", 
					(bool)this.GetProperty("DONUT", resultProperties));
                
				// OutputFeatureClass
				string mainLayerPath = ((IBAMultiLayerItem)item).MainLayerPath;
				// The output feature class path is derived from the item's main layer path, which
				// ties the function's output to the item being saved.
				string outPutFC = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(mainLayerPath);
				paramsSupport.SetDEFeatureClassValue("OutputFeatureClass", outPutFC);

				// Validation runs before the defer branch, so both the queued task and the
				// immediate run use the same checked parameter array.
				IGPMessages validationMsgs = gpFunction.Validate(parameters, false, null);
				GPFunctionUtilities.CheckMessages(validationMsgs);

                if (this.defer)
                {
                    // The deferred task identifies this component by the GUID resolved from its
                    // ProgID, passed on as a string.
                    Type className = Type.GetTypeFromProgID("dalraRa.TradeArea.SimpleRingsComponent");

                    IBADeferredTaskItem deferred = DeferTask(Utilities.GetActiveProject(m_application),
                        deferredTaskName, this.itemName, TaskTypes.BAExecuteFunction, className.GUID.ToString(), gpFunction, parameters, false);

                    deferred.AddOutputToDisplay("CommonFunctionTool", "OutputFeatureClass");

                    TAReportsComponent repComponent;
                    // The reports tool reads AREA_ID, the store id field and RING from the ring
                    // output. AddDependencyToParam feeds CommonFunctionTool's OutputFeatureClass
                    // into ReportsTool's InputFeatureLayer, so the reports run on the rings
                    // produced by the same task.
                    if (createRep)
                    {
                        // ADD REPORT TOOL
                        repComponent = new TAReportsComponent(false);
                        repComponent.Application = m_application;
                        repComponent.TAParams = parameters;
                        repComponent.InPath = outPutFC;
                        repComponent.AreaIDTag = "AREA_ID"; 
                        repComponent.StoreIDTag = storeIdFieldName;
                        repComponent.RingIDTag = "RING";
                       
                        this.SetSummarizationOptionToTAReportsComponent(repComponent, resultProperties);

                        // Report parameters are validated before the tool is added, so the task
                        // never receives an unchecked reports tool.
                        repComponent.ValidateParameters(resultProperties);

                        deferred.AddTool(repComponent.OutFunction, repComponent.OutParameters, "ReportsTool");

                        this.SetReportValuesForDeferExecution(deferred.Name, resultProperties, true);

                        deferred.AddDependencyToParam(
                            "CommonFunctionTool", "OutputFeatureClass", 
                            "ReportsTool", "InputFeatureLayer");
                    }

					// set and save IBAFolderItem parameters and store parameter sets
                    try
                    {
                        // Setting Parameters can throw; the empty catch lets categorization and
                        // Save go ahead anyway.
                        item.Parameters = wizardParams;
                    }
                    catch { }

					// Set Categorization Fields
                    ((IBACategorizedItem)item).ItemTypeCategory = SUBCATEGORY;
                    ((IBACategorizedItem)item).ItemTypeName = NAME;
                    item.Comments = comments;
					// Save IBACategorizedItem
                    ((IBAPersistentItem)item).Save();

                    // FORCE DEFER is optional: when it is missing or not a bool, the empty catch
                    // leaves it false. It only chooses which success message is shown.
                    bool forceDefer = false;
                    try
                    {
                        forceDefer = (bool)this.GetProperty("FORCE DEFER", resultProperties);
                    }
                    catch { }
                    if (!forceDefer)
                    {
                        Utilities.ShowMessage(GPFunctionUtilities.MSG_SUCCESSEFULL_DEFERED);
                    }
                    else
                    {
                        Utilities.ShowMessage(GPFunctionUtilities.MSG_SUCCESSEFULL_MODIFIED_DEFERED);
                    }
				} 
				else
				{
					// The cursor is set to 0 while ExecuteGPFunction runs and back to 2
					// afterwards. Reaching PostExecutionActions means the call returned without
					// throwing, so esriJobSucceeded is passed.
					mouseCursor.SetCursor(0); 
					this.ExecuteGPFunction(gpFunction, parameters);
					mouseCursor.SetCursor(2);

					this.PostExecutionActions(resultProperties, 
						wizardParams, parameters, esriJobStatus.esriJobSucceeded);
				}
			}
			catch(CancelException) 
			{
				throw;
			}
			catch(Exception e) 
			{
				throw new BAException("Failed to execute " + this.Name, e);
			}
			finally 
			{ 
				mouseCursor.SetCursor(0);
			}
		}

		public override void ExecuteInBackground(IPropertySet resultProperties,
			IPropertySet wizardParams)
		{
			IMouseCursor mouseCursor = new MouseCursorClass();
			mouseCursor.SetCursor(2);
			try
			{
				this.PreExecutionActions(resultProperties, wizardParams);

				// The order of the Add calls is the script's positional argument order: store
				// layer, ID field, three site-filter values, radii, units id, output path,
				// overlap, donut, and the analysis extent path.
				IVariantArray dotNetNameParms = new VarArrayClass();						

				// InputFeatureLayer
				IFeatureLayer storeLayer = (IFeatureLayer)this.GetProperty("StoresLayer", resultProperties);
				dotNetNameParms.Add(storeLayer);

				// IDField
				string storeIdFieldName = (string)this.GetProperty("StoresIDField", resultProperties);
				dotNetNameParms.Add(storeIdFieldName);

				// ListingSites and SiteID
				string mode = (string)this.GetProperty("StoresWay", resultProperties);
				string id = (string)this.GetProperty("StoresIDValue", resultProperties);

				// Each mode adds exactly three values, with "#" where no site id applies.
				// Single_Site with id "17" adds SINGLE, ID, 17. Any other mode throws before
				// anything is saved.
				switch (mode)
				{
					case "All_Sites":
						dotNetNameParms.Add("ALL");
						dotNetNameParms.Add("ID");
						dotNetNameParms.Add("#");
						break;
					case "Selected_Sites":
						dotNetNameParms.Add("SELECTED");
						dotNetNameParms.Add("ID");
						dotNetNameParms.Add("#");
						break;
					case "Single_Site":
						dotNetNameParms.Add("SINGLE");
						dotNetNameParms.Add("ID");
						dotNetNameParms.Add(id);
						break;
					default:
						throw new BAException(this.Name + ": Unsupported value of 'Sites To Use' parameter");
				}

				// RingsCollection
				RingsDefinition dn = (RingsDefinition)this.GetProperty("RingsDefinition", resultProperties);
				// Radii are joined with ";" and no trailing separator: rings 1, 3 and 5 become
				// "1;3;5". A missing ring definition throws here, whereas the foreground path
				// skips the parameter.
				if (dn.StaticRings != null)
				{
					StringBuilder radiusVals = new StringBuilder();
					for(int i = 0; i < dn.StaticRings.Rings.Count; ++i)
					{
						if (i > 0)
						{
							radiusVals.Append(";");
						}
						radiusVals.Append(dn.StaticRings.Rings[i].ToString());
					}
					dotNetNameParms.Add(radiusVals.ToString());
				}
				else
				{
					throw new BAException(this.Name + ": Radii of rings are not provided");
				}
				// Measure Units
				dotNetNameParms.Add(Utilities.GetMeasureUnitsId((esriUnits)this.GetProperty("MeasureUnits", resultProperties)));

				// OutputFeatureClass
				string mainLayerPath = ((IBAMultiLayerItem)item).MainLayerPath;
				string outPutFC = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(mainLayerPath);
				dotNetNameParms.Add(outPutFC);

				// RemoveOverLap
				bool removeOverlap = (bool)this.GetProperty("REMOVE_OVERLAP", resultProperties);
				// The script receives booleans as the text "True" or "False".
				dotNetNameParms.Add((removeOverlap == true)? "True" : "False");

				// Donut
				bool donut = (bool)this.GetProperty("DONUT", resultProperties);
				dotNetNameParms.Add((donut == true)? "True" : "False");
				
				// AnalysisExtentFeatureClass
				IFeatureClass contFC = BaseComponent.CreateAnalysisExtentFeatureClass(item as IBAMultiLayerItem);
				dotNetNameParms.Add(DBUtilities.GetDatasetFilePath(contFC as ESRI.ArcGIS.Geodatabase.IDataset));

				// IGPTool to execute geoprocessing
				IGPTool gpTool = UtilitiesDesktop.FindGPTool(SCRIPT_NAME);
				UID uid = new UIDClass();
				uid.Value = "esriGeoprocessingUI.ArcToolboxExtension";

				IArray parameters = gpTool.ParameterInfo;
				GPSimpleRing gpFunction = new GPSimpleRing();
				parameters = gpFunction.ParameterInfo;
				// fill the parameter array
				BaseGPFunction.GPParametersSupport paramsSupport = gpFunction.ParamsSupport;
				paramsSupport.SetFeatureLayer("InputFeatureLayer", storeLayer);
				paramsSupport.SetFieldValue("IDField", storeIdFieldName);
				paramsSupport.SetSitesFilterValue(mode, id);
				paramsSupport.SetMultiValue(
					"RingsCollection",
					new GPDoubleTypeClass(),
					dn.StaticRings.Rings);
				paramsSupport.SetMeasureUnitValue("MeasureUnits", 
					(esriUnits)this.GetProperty("MeasureUnits", resultProperties));
				paramsSupport.SetDEFeatureClassValue("OutputFeatureClass", outPutFC);

				// RemoveOverLap
				paramsSupport.SetBoolValue("RemoveOverlap", removeOverlap);
				// Donut
				paramsSupport.SetBoolValue("Donut", donut);

                // Set and save IBAFolderItem parameters and store parameter sets
                try
                {
                    // As in the foreground path, a failure to store the wizard parameters is
                    // ignored so the item is still categorized and saved.
                    item.Parameters = wizardParams;
                }
                catch { }

				// Set Categorization Fields
                ((IBACategorizedItem)item).ItemTypeCategory = SUBCATEGORY;
                ((IBACategorizedItem)item).ItemTypeName = NAME;
                item.Comments = comments;

				// Save IBACategorizedItem
                ((IBAPersistentItem)item).Save();

				// PostExecutionActions runs from the ComponentExecuted handler with the status
				// reported in the result, so it happens only when the processor raises that event,
				// not when Execute returns.
				BAComponentProcess scriptProc =
					new BAComponentProcess(
					SCRIPT_NAME, dotNetNameParms);

				scriptProc.ComponentExecuted += delegate(object self, BAComponentExecutedEventArgs e)
				{
					this.PostExecutionActions(resultProperties, 
						wizardParams, parameters, e.GPResult.Status);
				};

				IBAComponentProcessor processor = ((IBAComponentManager)Utilities.GetBAExtension()).ComponentProcessor;
				processor.Execute(scriptProc);
			}
			catch(CancelException) 
			{
				throw;
			}
			catch(Exception e) 
			{
				throw new BAException("Failed to execute " + this.Name, e);
			}
			finally 
			{ 
				mouseCursor.SetCursor(0);
			}
		}

		/// <summary>
		/// Adds the category subkey under this class's CLSID Implemented Categories key; when that
		/// key does not exist, nothing is written.
		/// </summary>
		[ComRegisterFunction()]
		[ComVisible(false)]
		static public void RegisterFunction(Type t)
		{
			string keyName = @"CLSID\{" + t.GUID.ToString() + @"}\Implemented Categories";

			RegistryKey regKey = Registry.ClassesRoot.OpenSubKey(keyName, true);
			if(regKey != null) 
			{
				regKey.CreateSubKey("{71CDAEFC-90FA-44e5-A16F-129921B32E74}");
			}
		}
		
		[ComUnregisterFunction()]
		[ComVisible(false)]
		static public void UnregisterFunction(Type t)
		{
			const string category = @"{71CDAEFC-90FA-44e5-A16F-129921B32E74}";
			string keyName = @"CLSID\{" + t.GUID.ToString() + "}\\Implemented Categories";

			// This may appear as though its deleting the requested entry, when in
			// fact it will only delete the entry if the subkeyname it finds beneath
			// the Implemented Categories key actually matches the name of the category
			// that we're asking to have deleted
			RegistryKey regKey = Registry.ClassesRoot.OpenSubKey(keyName, true);
			if(regKey != null) 
			{
				regKey.DeleteSubKey(category);
			}
		}
	}
}
