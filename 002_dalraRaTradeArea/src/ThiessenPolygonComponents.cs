/*
 * Shared base for trade-area components whose Execute creates the output item, asks the subclass
 * for a filled geoprocessing function through CreateGPFunction, validates it, and then either
 * queues it as a deferred task or runs it at once. When run at once, it also adds the item to the
 * map and can run a reports component directly. Subclasses set the protected identity fields in
 * their constructors, and the overridden properties return them unchanged.
 * EqualProbabilityContoursComponent is one subclass: its two wizard pages collect the store layer
 * and the Huff predictor variables, which it copies into a GPEqualProbabilityContours function.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;

using Microsoft.Win32;

using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;

using BAInterfaces;
using dalraRa.Common.RepositoryResources;
using dalraRa.GpFunctions;
using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.Reports;

namespace dalraRa.TradeArea
{
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("0BC95E30-13A0-434e-9DBE-C1EC601109F5")]
	public abstract class BaseThiessenPolygonsComponent : BaseTAComponent
	{
		/// <summary>
		/// These fields are not set here; each subclass constructor must assign them, because
		/// Index, Name, Caption and the other properties return them as they are.
		/// </summary>
		protected uint INDEX;
		protected string SUBCATEGORY;
		protected string NAME;
		protected string CATEGORY;
		protected string PGUID;

		protected string CAPTION;
		protected string HINT;
		protected string BITMAP_ID;

        protected Bitmap bmp;
        protected Bitmap largeBmp;

        /// <summary>
        /// Implementations must return the function with its parameters filled and set parameters
        /// to that function's ParameterInfo array, since Validate, DeferTask and ExecuteGPFunction
        /// all use that array.
        /// </summary>
        protected abstract IGPFunction CreateGPFunction(IBAProject activeProj,
            IBAFolderItem item, IPropertySet resultProperties, out IArray parameters);

		public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
		{
			IMouseCursor mouseCursor = new MouseCursorClass();
			mouseCursor.SetCursor(2);
			// base.Execute runs before the try block, so any exception it raises propagates
			// without the BAException wrapping below.
			base.Execute(resultProperties, wizardParams);

			try
			{
				string destName, comments, newName;
				bool addToMap, createReport;
				// Destination name, comments, new name, and the add-to-map and report flags all
				// come from the common trade area pages' results.
				this.GetBaseTAParams(resultProperties, out destName, 
					out comments, out addToMap,	out newName, out createReport);

				IBAProject activeProj = Utilities.GetActiveProject(m_application);
				IBAFolder tradeAreasFolder = activeProj.TradeAreasFolder;

				// The item is created before the function is built because CreateGPFunction
				// derives the output feature class path from it.
				IBAFolderItem item = CreateTAItem(destName, tradeAreasFolder);

				// CREATE AND POPULATE GP FUNCTION
				IGPFunction gpFunction = null;
				IArray parameters = null;
				gpFunction = CreateGPFunction(Utilities.GetActiveProject(m_application), item, resultProperties, out parameters);

				IGPMessages validationMsgs = gpFunction.Validate(parameters, false, null);
				GPFunctionUtilities.CheckMessages(validationMsgs);

				// A true addToMap sends the function to a deferred task; a false one runs it
				// immediately and then adds the item to the map.
				if (addToMap)
				{
					// The deferred task is registered under TradeAreaMainComponent's GUID, not the
					// subclass's own.
					Type className = Type.GetTypeFromProgID("dalraRa.TradeArea.TradeAreaMainComponent");
                    bool forceDefer = false;
                    try
                    {
                        // FORCE DEFER is optional: a missing or non-bool value leaves it false.
                        // Its negation goes to DeferTask, and when it is true a message is shown
                        // after saving.
                        forceDefer = (bool)this.GetProperty("FORCE DEFER", resultProperties);
                    }
                    catch { }

                    IBADeferredTaskItem deferred =
                        base.DeferTask(Utilities.GetActiveProject(m_application), 
						newName, destName, TaskTypes.BAExecuteFunction, className.GUID.ToString(),
						gpFunction, parameters, !forceDefer);

					deferred.AddOutputToDisplay("CommonFunctionTool", "OutputFeatureClass");

					TAReportsComponent repComponent;
					// The reports tool takes AREA_ID and the store id field; the dependency routes
					// the task's OutputFeatureClass into ReportsTool's InputFeatureLayer.
					if (createReport)
					{
						// ADD REPORT TOOL
						repComponent = new TAReportsComponent(false);

						repComponent.Application = m_application;
						repComponent.TAParams = parameters;
						repComponent.AreaIDTag = "AREA_ID";
						repComponent.StoreIDTag = (string)GetProperty("StoresIDField", resultProperties);
						this.SetSummarizationOptionToTAReportsComponent(repComponent, resultProperties);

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
                        item.Parameters = wizardParams;
                    }
                    catch { }

					// Set Categorization Fields
                    ((IBACategorizedItem)item).ItemTypeCategory = SUBCATEGORY;
					((IBACategorizedItem)item).ItemTypeName = NAME;
					item.Comments = comments;
					// Save IBACategorizedItem
					((IBAPersistentItem)item).Save();
                    if (forceDefer)
                    {
                        Utilities.ShowMessage(GPFunctionUtilities.MSG_SUCCESSEFULL_MODIFIED_DEFERED);
                    }
				} 
				else
				{
					// The cursor is set to 0 while the function runs, then back to 2 for saving
					// and map work.
					mouseCursor.SetCursor(0); 
					this.ExecuteGPFunction(gpFunction, parameters);
					mouseCursor.SetCursor(2);

					// The item is categorized and saved before it is added to the map, so the map
					// add works with the saved item.
					try
                    {
                        item.Parameters = wizardParams;
                    }
                    catch { }

                    ((IBACategorizedItem)item).ItemTypeCategory = SUBCATEGORY;
                    ((IBACategorizedItem)item).ItemTypeName = NAME;
                    item.Comments = comments;
					// Save IBACategorizedItem
					((IBAPersistentItem)item).Save();

                    // If the item cannot be added to the map, it is deleted from the trade areas
                    // folder and a BAException is thrown, which the outer catch wraps again.
                    if (!MultiLayerItemUtilities.AddItemToMap(
						item, m_application)) 
					{
						// if we can't add component to the map, it probably wasn't created on disk.
						MultiLayerItemUtilities.DeleteItem(destName, tradeAreasFolder, m_application);
						
						throw new BAException("Failed to create Trade Area");
					}
					// On the immediate path the reports component runs directly through
					// BaseComponent.Execute instead of being added as a deferred tool.
					if (createReport)
					{
						TAReportsComponent repComponent = new TAReportsComponent(false);
						repComponent.Application = m_application;
						repComponent.TAParams = parameters;
						repComponent.AreaIDTag = "AREA_ID"; 
						repComponent.StoreIDTag = (string)GetProperty("StoresIDField", resultProperties);
						this.SetSummarizationOptionToTAReportsComponent(repComponent, resultProperties);
						((BaseComponent)repComponent).Execute(resultProperties, wizardParams);
					}
				}
			} 
			catch(CancelException)
			{
				throw;
			}
			catch(Exception e)
			{
				throw new BAException("Failed to execute " + Name, e);
			}
			finally 
			{
				mouseCursor.SetCursor(0);
			}
		}

		public override uint Index
		{
			get { return this.INDEX; }
		}

		public override string Subcategory
		{
			get { return this.SUBCATEGORY; }
		}

		public override string Name
		{
			get { return this.NAME; }
		}

		public override string Category
		{
			get { return this.CATEGORY; }
		}
		
		public override string ParentGUID
		{
			get	{	return this.PGUID; }
		}
		

		public override string Caption
		{
			get { return this.CAPTION; }
		}

		public override string Hint
		{
			get { return this.HINT; }
		}

		public override int Bitmap
        {
            get
            {
                // The image is loaded once and cached, but each get returns a new GDI handle
                // created from it.
                if (bmp == null)
                {
                    bmp = base.LoadImage("dalraRa.TradeArea.res.BusinessTradeAreaThiessen16.png");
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
                    largeBmp = base.LoadImage("dalraRa.TradeArea.res.BusinessTradeAreaThiessen32.png");
                }
                return largeBmp.GetHbitmap().ToInt32();
            }
        }

		
		[ComVisible(false)]
		[ComRegisterFunction()]
		static public void RegisterFunction(Type t)
		{
			// Adds the category subkey under the CLSID's Implemented Categories key only when that
			// key already exists.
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
			string keyName = @"CLSID\{" + t.GUID.ToString() + @"}\Implemented Categories";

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

    [ClassInterface(ClassInterfaceType.None)]
    [Guid("5F456464-8563-4b14-B71F-47E4C67A15C2")]
    public class EqualProbabilityContoursComponent : BaseThiessenPolygonsComponent
    {
        /// <summary>
        /// Assigns every identity field the base class expects. Index is 8, and the caption and
        /// hint come from resource strings.
        /// </summary>
        public EqualProbabilityContoursComponent()
        {
            this.INDEX = (uint)8;
            this.CATEGORY = "Trade areas";
            this.NAME = "Huff Equal Probability Trade Areas";
            this.SUBCATEGORY = "Other Trade Areas";
            this.BITMAP_ID = "dalraRa.TradeArea.res.EqualProbabilityContoursSmall.bmp";
            this.PGUID = "6F2C7648-D40A-40df-A5FE-0C055B9A0305";

            this.HINT      = RMW.GetStr("IDS_HUFF_EQUAL_PROBABILITY_HINT", this);
            this.CAPTION   = RMW.GetStr("IDS_HUFF_EQUAL_PROBABILITY_CAPTION", this);
        }

        public override bool Enabled
        {
            get 
            {
                return true;
            }
        }
        /// <summary>
        /// Only two wizard pages are chained here, the store layer page and then the predictor
        /// variables page under it; no name page is added.
        /// </summary>
        public override int Init(object Application, ESRI.ArcGIS.esriSystem.IPropertySet propertySet)
        {
            base.Init(Application, propertySet);

			string wizardCaption = RMW.GetStr("IDS_TRADE_AREA_WIZARD", this);


			// Add first wizard page where selecting Store layer;
			IBA9WizardPage p1 = this.AddPage(new BaseWizardPage.LightWeightPageDelegate(
				typeof(StoreLayerPage)), null, wizardCaption);

            // Add page to edit Huff parameters
            this.AddPage(new BaseWizardPage.LightWeightPageDelegate(
				typeof(PredictorVariablesPage)), p1, wizardCaption);

            return 0;
        }

        /// <summary>
        /// Builds a new Bitmap from the embedded resource stream on each read.
        /// </summary>
        public override int LoadBitmap
        {
            get 
            { 
	            string fname = "dalraRa.TradeArea.res.EqualProbabilityContoursWiz.bmp";
	            Stream s = this.GetType().Assembly.GetManifestResourceStream(fname);

	            Bitmap bm = new Bitmap(s);

	            return bm.GetHbitmap().ToInt32(); 
            }
        }		

        /// <summary>
        /// A null default name means this component supplies no suggested name for the new item.
        /// </summary>
        public override string DefaultItemName
        {
            get { return null; }
        }

        /// <summary>
        /// Reads the store, site-filter, Huff selector and predictor variable answers from the
        /// result property set and writes them into GPEqualProbabilityContours by parameter name.
        /// </summary>
        protected override IGPFunction CreateGPFunction(IBAProject activeProj, 
            IBAFolderItem item, IPropertySet resultProperties, out IArray parameters)
        {
            IGPFunction gpFunction = new GPEqualProbabilityContours();
            parameters = gpFunction.ParameterInfo;
            // fill the parameter array
            BaseGPFunction.GPParametersSupport paramsSupport = ((BaseGPFunction)gpFunction).ParamsSupport;

			// StoreLayer
            IFeatureLayer storeLayer = (IFeatureLayer)this.GetProperty("StoresLayer", resultProperties);
            paramsSupport.SetFeatureLayer("StoreLayer", storeLayer);
            
			// Store ID field
            string storeIdFieldName = (string)this.GetProperty("StoresIDField", resultProperties);
            paramsSupport.SetFieldValue("StoreIDField", storeIdFieldName);

			// ListingSites and SiteID fields
            string mode = (string)this.GetProperty("StoresWay", resultProperties);
            string id = (string)this.GetProperty("StoresIDValue", resultProperties);
            paramsSupport.SetSitesFilterValue(mode, id);

			// WAY_TO_DEFINE_PARAMS
			HMParamsSelectorModel hmParamsSelectorModel = (HMParamsSelectorModel)GetProperty("IN_HUFF_PARAMETERS_SELECTOR", resultProperties);
            // With a calibrated model, the path is the project's ModelsParametersFolder path
            // combined with the model name: folder Models and model M1 give Models\M1. In manual
            // mode only the mode string is set.
            if (hmParamsSelectorModel.UseParamsFromCalibratedModel)
            {
                paramsSupport.SetStringValue("WayToDefineParams", "USE_CALIBRATED_RESULT");
                string calibratedResultPath = activeProj.ModelsParametersFolder.Path;
                calibratedResultPath = System.IO.Path.Combine(calibratedResultPath, hmParamsSelectorModel.CalibratedHuffModel);
                paramsSupport.SetDEFolderValue("PathToCalibratedResult", calibratedResultPath);
            }
            else
            {
                paramsSupport.SetStringValue("WayToDefineParams", "MANUALLY");
            }

			HuffModelVariables huffVars = (HuffModelVariables)GetProperty("PredictorVariables", resultProperties);

			// DistanceCoefficient
			paramsSupport.SetDoubleValue("DistanceCoefficient", huffVars.Distance.Exponent);

			// AttractionVariables
			IGPValueTable table = (IGPValueTable)paramsSupport.UnpackGPValue("AttractionVariables");

			foreach(HuffModelVariables.AttractionVariable attraction in huffVars.Attractions)
			{
				IArray array = new ArrayClass();

				IGPValue variableName = new FieldClass();
				variableName.SetAsText(attraction.Name);
				array.Add(variableName);

				IGPDouble exponent = new GPDouble();
				exponent.Value = attraction.Exponent;
				array.Add(exponent);

				table.AddRecord(array);
			}

			// OutputFeatureClass
			string mainLayerPath = ((IBAMultiLayerItem)item).MainLayerPath;
            // The output path comes from the item's main layer path, as in the other trade area
            // components.
            string outPutFC = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(mainLayerPath);
            paramsSupport.SetDEFeatureClassValue("OutputFeatureClass", outPutFC);

            return gpFunction;
        }
    }
}
