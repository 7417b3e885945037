/*
 * Builds drive-time or drive-distance trade areas around store features as a wizard component, and
 * writes the result into the main feature class path of the item's main layer. Init chains the
 * wizard pages, whose answers reach the execute methods as resultProperties keys such as
 * "StoresLayer" and "RingsDefinition". ExecuteInForeground fills and validates a GPDriveTime
 * function, then either runs it directly or saves it as a deferred task with an optional chained
 * reports tool. ExecuteInBackground fills the DriveTimeScript tool's parameters through
 * SetScriptParameters and hands them to the extension's component processor as text. The static
 * register functions add or remove a component category key for the class's COM CLSID.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

using Microsoft.Win32;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Framework;

using dalraRa.Controls;
using dalraRa.Controls.GPControls;
using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.Reports;
using dalraRa.GpFunctions;
using BAInterfaces;

namespace dalraRa.TradeArea
{
	/// <summary>
	/// Summary description for DriveTimeComponent.
	/// </summary>
	[Guid("50393BF4-8795-4edb-A6C5-BBFD12333ADA")]
	[ClassInterface(ClassInterfaceType.None)]
	public class DriveTimeComponent : BaseTAWithReportsComponent
	{
		const string CATEGORY = "Trade areas";
		const string NAME = "Drivetime / Drive-distance";
		/// <summary>
		/// Returned unchanged by Index.
		/// </summary>
		private uint INDEX = 3;
		const string SUBCATEGORY = "Popular Trade Areas";
		/// <summary>
		/// Caches for Bitmap and LargeBitmap, so each PNG resource is read once per instance; a
		/// fresh GDI handle is still produced on every get.
		/// </summary>
		private System.Drawing.Bitmap bmp = null;
		private System.Drawing.Bitmap largeBmp = null;
		private string HINT = "";
		/// <summary>
		/// Default caption, replaced by a localized string in the constructor.
		/// </summary>
		private string CAPTION = "Drivetime / Drive-distance";		
		const string PGUID = "F0B0A9B3-BFD5-42a2-BEDD-D93ABAC7A0F6";

        const string SCRIPT_NAME = "DriveTimeScript";

		public DriveTimeComponent()
		{
			// Reads the localized hint and caption from string resources, overwriting the field
			// defaults before any property is read.
			HINT = RMW.GetStr("IDS_DRIVETIMEPOLYGONS_HINT",this); 
			CAPTION = RMW.GetStr("IDS_DRIVETIMEPOLYGONS_CAPTION",this);
		}
		public override int LoadBitmap
		{
			get
			{
				string bitmapResourceName = "dalraRa.TradeArea.res.DriveTimeWiz.bmp";
				// Each get reads the embedded wizard bitmap anew and returns its GDI handle as an
				// int, without caching.
				Bitmap custommportBmp= new Bitmap(this.GetType().Assembly.GetManifestResourceStream(bitmapResourceName));
				return custommportBmp.GetHbitmap().ToInt32();
			}
		}
		public override string DefaultItemName
		{
			get{return CAPTION;}
		}
		public override uint Index
		{
			get{return INDEX;}
		}
		public override string Subcategory
		{
			get {return SUBCATEGORY;}
		}
		public override string Name
		{
			get {return NAME;}
		}
		public override string Category
		{
			get{return CATEGORY;}
		}
		public override string ParentGUID
		{
			get {return PGUID;}
		}
		public override string Caption
		{
			get {return CAPTION;}
		}
		public override string Hint
		{
			get {return HINT;}
		}

		public override int Bitmap
		{
			get
			{
				// Loads the 16-pixel PNG only on the first get.
				if (bmp == null)
				{
					bmp = this.LoadImage("dalraRa.TradeArea.res.BusinessTradeAreaDriveTime16.png");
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
					// Loads the 32-pixel PNG only on the first get.
					largeBmp = this.LoadImage("dalraRa.TradeArea.res.BusinessTradeAreaDriveTime32.png");
				}
				return largeBmp.GetHbitmap().ToInt32();
			}
		}

		public override bool Enabled
		{
			// The command is available only when the service area solver factory reports that
			// drive times can be built.
			get { return dalraRa.Common.BAServiceAreaSolversFactory.CanBuildDriveTime(); }
		}

        public override void ExecuteInBackground(IPropertySet resultProperties, IPropertySet wizardParams)
        {
			ESRI.ArcGIS.Framework.IMouseCursor cursor = new ESRI.ArcGIS.Framework.MouseCursorClass();
			cursor.SetCursor(2);
			
			// CreditsWindow is created in Init, so this step is skipped on an instance that was
			// never initialized.
			if (this.CreditsWindow != null)
			{
				this.CreditsWindow.ShowLastResultsAsync();
			}
			try
			{
				// Runs before the parameters are built, so any setup it does is in place when the
				// wizard properties are read.
				PreExecutionActions(resultProperties, wizardParams);
				IArray parameters = this.SetScriptParameters(this.item as IBAMultiLayerItem, resultProperties);
				int numParams = parameters.Count;
				IVariantArray varParameters = new VarArrayClass();
				// Converts each geoprocessing parameter to text for the script call; an empty or
				// null value becomes "#", the geoprocessing marker for an unspecified argument.
				// For example, the traversed-streets output is left unset when "CreateTraversed"
				// is false and is passed as "#".
				for (int paramIndex = 0; paramIndex < numParams; paramIndex++ )
				{
					IGPParameter param = parameters.get_Element(paramIndex) as IGPParameter;
					string value = param.Value.GetAsText();
					varParameters.Add(string.IsNullOrEmpty(value) 
						? "#"
						: value);
				}
								
				var process = new dalraRa.Common.BAComponentProcess(SCRIPT_NAME, varParameters);
                // PostExecutionActions runs from the process's completion event with the reported
                // job status, not directly after Execute returns; the lambda captures the same
                // parameters array that was sent.
                process.ComponentExecuted += 
					(self, e) => this.PostExecutionActions(resultProperties, wizardParams, parameters, e.GPResult.Status);
				var processor = ((IBAComponentManager)dalraRa.Common.Utilities.GetBAExtension()).ComponentProcessor;
                processor.Execute(process);
			}
            catch (dalraRa.Common.CancelException)
            {
                // Cancellation is rethrown unwrapped so callers can tell it apart; any other
                // failure is wrapped in a BAException naming this component.
                throw;
            }
			catch (Exception ex)
			{
				throw new BAException("Failed to execute "+Name,ex);
			}
			finally
			{
				// Restores the cursor on every exit path, including exceptions.
				cursor.SetCursor(0);
			}
		}
		

		public override void ExecuteInForeground(IPropertySet resultProperties, IPropertySet wizardParams)
		{
			ESRI.ArcGIS.Framework.IMouseCursor cursor = new ESRI.ArcGIS.Framework.MouseCursorClass();
			cursor.SetCursor(2);
			
			string inputPath = string.Empty; 
			if (this.CreditsWindow != null)
			{
				this.CreditsWindow.ShowLastResultsAsync();
			}
			try
			{
				PreExecutionActions(resultProperties, wizardParams);

				IGPFunction driveTimeFunction = null; 
				IArray parameters = null;

				//boolean that determines whether the traverced streets will be output

				Boolean showTraverceStreets = (Boolean)this.GetProperty("CreateTraversed", resultProperties);


				//START OF DRIVE TIME FUNCTION
				
				//CreateInputParameters
				driveTimeFunction = new GPDriveTime();
				// The function's ParameterInfo array is filled in place by the support object,
				// which finds each parameter by name.
				parameters = driveTimeFunction.ParameterInfo;
				//Set Parameter values
				BaseGPFunction.GPParametersSupport support = ((BaseGPFunction)driveTimeFunction).ParamsSupport;
                
                //FclassInput
				ESRI.ArcGIS.Carto.IFeatureLayer input_fl = (ESRI.ArcGIS.Carto.IFeatureLayer)this.GetProperty("StoresLayer", resultProperties);				
				support.SetFeatureLayer("InputFeatureLayer",input_fl);

				//SiteIdField
				string storesIdField = (string)this.GetProperty("StoresIDField", resultProperties);
				support.SetFieldValue("IDField",storesIdField);

				//SiteCond - Sites Filter
				string filterWay = (string)this.GetProperty("StoresWay", resultProperties);
				string filterValue = (string)this.GetProperty("StoresIDValue", resultProperties);				
				// Passes the filter mode and the value it applies to together, both taken from the
				// stores page.
				support.SetSitesFilterValue(filterWay,filterValue);

				//ShowTraverceStreets
				support.SetBoolValue("ShowTraverceStreets",showTraverceStreets);

				//JoinStreetAttr
				support.SetBoolValue("JoinStreetAttr",(Boolean)this.GetProperty("JoinAttribute", resultProperties));
				
				//Rings
				DriveTimeInfo driveTimeInfo = (DriveTimeInfo)this.GetProperty("RingsDefinition", resultProperties);
				// Ring size and unit are set as text from the DriveTimeInfo gathered on the radius
				// page.
				support.Name2Parameter("Radius").Value.SetAsText(driveTimeInfo.RingSize);

				//Units
				support.Name2Parameter("MeasureUnits").Value.SetAsText(driveTimeInfo.SelectedUnit);

				//Construct donuts
				support.SetBoolValue("Donut",(bool) 
					this.GetProperty("DONUT", resultProperties));

				//Border shape
				support.SetBoolValue("BorderShape",(bool) 
					this.GetProperty("DriveTimeBorderShape", resultProperties));

				//Solver Parameters
				support.SetStringValue("Solver_Id",(string) 
					this.GetProperty("Solver_ID", resultProperties));

				//Remove Overlap
				support.SetBoolValue("RemoveOverlap",(bool) 
					this.GetProperty("REMOVE_OVERLAP", resultProperties));

				//Barriers
				support.PackFeatureClassArrayToMultiValue("BarrierFeatureClasses",dalraRa.Common.UtilitiesDesktop.GetAllBarrierFeatureClasses());

                string layerPath = ((BAInterfaces.IBAMultiLayerItem)item).MainLayerPath;
                // The trade-area output goes to the feature class behind the item's main layer, so
                // the item and its output share one path.
                string inPath = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(layerPath);           

                string outTraveseFC = "";
                // Derives the traversed-streets path from the output path: "ta.shp" becomes
                // "ta_net.shp", keeping the shapefile extension last, while a geodatabase name
                // "TA" becomes "TA_net".
                if (showTraverceStreets)
                {
                    outTraveseFC = inPath;
                    if (outTraveseFC.EndsWith(".shp"))
                    {
                        outTraveseFC = outTraveseFC.Substring(0, outTraveseFC.Length - ".shp".Length);
                        outTraveseFC += "_net.shp";
                    }
                    else
                    {
                        outTraveseFC += "_net";
                    }

                    support.SetDEFeatureClassValue("OutTraveseFeatureClass", outTraveseFC);
                }

                support.SetDEFeatureClassValue("OutputFeatureClass", inPath);
				
				//Validate Function
				IGPMessages	messages = driveTimeFunction.Validate(parameters, false, null);
				GPFunctionUtilities.CheckMessages(messages);

				/////////REAL execute OR create defer to wizard AND run it
				if (defer)
				{
					// The class's ProgID is resolved to its COM type so the deferred task stores
					// this component's GUID.
					Type baseType = Type.GetTypeFromProgID("dalraRa.TradeArea.DriveTimeComponent");
					IBADeferredTaskItem deferredItem = this.DeferTask(
						dalraRa.Common.Utilities.GetActiveProject(m_application), 
						deferredTaskName, 
						itemName,
						TaskTypes.BackgroundTask, 
						baseType.GUID.ToString(), 
						driveTimeFunction, parameters, false);
					// Registers the trade-area output, and the traversed-streets output when
					// requested, for display when the task finishes.
					deferredItem.AddOutputToDisplay("CommonFunctionTool","OutputFeatureClass");
					if (showTraverceStreets)
						deferredItem.AddOutputToDisplay("CommonFunctionTool","OutTraveseFeatureClass");

					TAReportsComponent tareports;
					// When reports are requested, a reports tool is added to the same deferred
					// task and reads the trade-area output.
					if (createRep)
					{
						tareports = new TAReportsComponent(false);
						tareports.Application = m_application;
						tareports.TAParams = parameters;
						tareports.InPath = inPath;

						// Tells the reports tool which output fields hold the area, store and ring
						// identifiers; the store field is the one chosen in the wizard.
						tareports.AreaIDTag = "AREA_ID";
						tareports.StoreIDTag = (string) this.GetProperty("StoresIDField", resultProperties);
						tareports.RingIDTag = "RING";
						base.SetSummarizationOptionToTAReportsComponent(tareports, resultProperties);

						tareports.ValidateParameters(resultProperties);
						deferredItem.AddTool(tareports.OutFunction, tareports.OutParameters, 
							"ReportsTool");
						SetReportValuesForDeferExecution(
							deferredItem.Name, resultProperties,true);
						
						// Links the drive-time tool's output feature class to the reports tool's
						// input layer, so the report runs on the trade areas this task creates.
						deferredItem.AddDependencyToParam("CommonFunctionTool","OutputFeatureClass",
							"ReportsTool","InputFeatureLayer");
					}					
					try
					{
						// A failure to store the wizard answers on the item is ignored, so the
						// item is still categorized and saved.
						this.item.Parameters = wizardParams;
					}
					catch{}

					((BAInterfaces.IBACategorizedItem)item).ItemTypeCategory = SUBCATEGORY;
					((BAInterfaces.IBACategorizedItem)item).ItemTypeName = NAME;
					item.Comments = comments;
					((IBAPersistentItem)item).Save();

					bool forceDefered = false;
					try
					{
						// A missing or non-boolean "FORCE DEFER" leaves the flag false, which
						// selects the plain deferred-task message instead of the modified one.
						forceDefered = (bool) this.GetProperty("FORCE DEFER", resultProperties);
					}
					catch{}
					if (!forceDefered)
					{
						dalraRa.Common.Utilities.ShowMessage(GPFunctionUtilities.MSG_SUCCESSEFULL_DEFERED);
					}
					else
					{
						dalraRa.Common.Utilities.ShowMessage(GPFunctionUtilities.MSG_SUCCESSEFULL_MODIFIED_DEFERED);
					}
				}
				else
				{
					// The cursor is reset while the function runs and set again for
					// PostExecutionActions; success is passed because ExecuteGPFunction returned
					// without throwing.
					cursor.SetCursor(0);
					this.ExecuteGPFunction(driveTimeFunction, parameters);
					cursor.SetCursor(2);					
					PostExecutionActions(resultProperties, wizardParams, parameters, 
						ESRI.ArcGIS.esriSystem.esriJobStatus.esriJobSucceeded) ;
				}
			}
			catch (dalraRa.Common.CancelException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new BAException("Failed to execute "+Name,ex);
			}
			finally
			{
				if (!string.IsNullOrEmpty(inputPath))
				{
					System.IO.File.Delete(inputPath);
				}
				cursor.SetCursor(0);
			}
		}

		public override int Init(object Application, IPropertySet propertySet)
		{
			// Base initialization runs before any pages are added.
			base.Init(Application, propertySet);

			string title = RMW.GetStr("IDS_TRADE_AREA_WIZARD",this);

			this.CreditsWindow = new CreditsWindow();

			// Pages are chained by passing the previous page as parent: store layer, then
			// drive-time radius, then the trade-area name page.
			IBA9WizardPage storeLayerPage = this.AddPage(
				new BaseWizardPage.LightWeightPageDelegate(typeof(StoreLayerPage)), null, title);
			
			IBA9WizardPage driveTimePage = this.AddPage(
				new BaseWizardPage.LightWeightPageDelegate(typeof(DriveTimeRadiusPage)), storeLayerPage, title);

			AddTANamePage(driveTimePage, false, true, title);

			return 0;
		}

		/// <summary>
		/// Register the component
		/// </summary>
		[ComRegisterFunction()]
		[ComVisible(false)]
		public static void RegisterFunction(Type t)
		{
			//	Get the CLSID
			string clsid = "CLSID\\{" + t.GUID.ToString() + "}\\Implemented Categories";
			// The key is opened writable; if the CLSID's Implemented Categories key is absent,
			// nothing is registered.
			RegistryKey rk = Registry.ClassesRoot.OpenSubKey(clsid,true);
			if (rk != null)
				rk.CreateSubKey("{71CDAEFC-90FA-44e5-A16F-129921B32E74}");
		}

		/// <summary>
		/// Unregister the component
		/// </summary>
		[ComUnregisterFunction()]
		[ComVisible(false)]
		public static void UnregisterFunction(Type t)
		{
			// Get the CLSID
			string clsid = "CLSID\\{" + t.GUID.ToString() + "}\\Implemented Categories";
			// Mirrors RegisterFunction, removing the same category subkey when the parent key
			// exists.
			RegistryKey rk = Registry.ClassesRoot.OpenSubKey(clsid,true);
			if (rk != null)
				rk.DeleteSubKey("{71CDAEFC-90FA-44e5-A16F-129921B32E74}");
		}

		/// <summary>
		/// Fills the DriveTimeScript tool's parameters from the same wizard properties as the
		/// foreground path, and also sets TravelMode and an analysis extent that the foreground
		/// function does not receive.
		/// </summary>
		private IArray SetScriptParameters(BAInterfaces.IBAMultiLayerItem item, ESRI.ArcGIS.esriSystem.IPropertySet resultProperties)
		{
            var scriptTool = dalraRa.Common.UtilitiesDesktop.FindGPTool(SCRIPT_NAME);
            IArray resParams = scriptTool.ParameterInfo;
            // The support object starts with no function, and the script's parameter list is added
            // to it so later calls can find parameters by name.
            var support = new dalraRa.Common.BaseGPFunction.GPParametersSupport(null);
            support.AddRangeParameters(resParams);

			ESRI.ArcGIS.Carto.IFeatureLayer input_fl = (ESRI.ArcGIS.Carto.IFeatureLayer)this.GetProperty("StoresLayer", resultProperties);				
            support.SetFeatureLayer("InputFeatureLayer", input_fl);

			//SiteIdField
			string storesIdField = (string)this.GetProperty("StoresIDField", resultProperties);
            support.SetFieldValue("IDField", storesIdField);			
			
			string filterWay = (string)this.GetProperty("StoresWay", resultProperties);
			string filterValue = (string)this.GetProperty("StoresIDValue", resultProperties);	
            support.SetSitesFilterValue(filterWay, filterValue);
			
			bool showTraverceStreets = (bool)this.GetProperty("CreateTraversed", resultProperties);
			support.SetBoolValue("ShowTraverceStreets", showTraverceStreets);

			support.SetBoolValue("JoinStreetAttr",
					(Boolean)this.GetProperty("JoinAttribute", resultProperties));


			//Rings
			DriveTimeInfo driveTimeInfo = (DriveTimeInfo)this.GetProperty("RingsDefinition", resultProperties);
            support.Name2Parameter("Radius").Value.SetAsText(driveTimeInfo.RingSize);
            support.Name2Parameter("MeasureUnits").Value.SetAsText(driveTimeInfo.SelectedUnit);

			//Construct donuts
            support.SetBoolValue("Donut", (bool)
					this.GetProperty("DONUT", resultProperties));

			//Border shape
            support.SetBoolValue("BorderShape", (bool)
					this.GetProperty("DriveTimeBorderShape", resultProperties));

			//Solver Parameters
            support.SetStringValue("Solver_Id", (string)
					this.GetProperty("Solver_ID", resultProperties));

			//Remove Overlap
			support.SetBoolValue("RemoveOverlap", (bool)
					this.GetProperty("REMOVE_OVERLAP", resultProperties));

			//Barriers
            support.PackFeatureClassArrayToMultiValue("BarrierFeatureClasses", dalraRa.Common.UtilitiesDesktop.GetAllBarrierFeatureClasses());

            string layerPath = item.MainLayerPath;
            string inPathDrive = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(layerPath);

            string outTraveseFCDrive = "";
            // Same output naming as the foreground path, so both modes write the traversed streets
            // to the same "_net" location.
            if (showTraverceStreets)
            {
                outTraveseFCDrive = inPathDrive;
                if (outTraveseFCDrive.EndsWith(".shp"))
                {
                    outTraveseFCDrive = outTraveseFCDrive.Substring(0, outTraveseFCDrive.Length - ".shp".Length);
                    outTraveseFCDrive += "_net.shp";
                }
                else
                {
                    outTraveseFCDrive += "_net";
                }

                support.SetDEFeatureClassValue("OutTraveseFeatureClass", outTraveseFCDrive);
            }

            support.SetDEFeatureClassValue("OutputFeatureClass", inPathDrive);
				
			string travelMode = (string)this.GetProperty("TravelMode", resultProperties);
			support.SetStringValue("TravelMode", travelMode);

			// Builds an analysis extent feature class from the item and passes its dataset file
			// path to the script as text.
			ESRI.ArcGIS.Geodatabase.IFeatureClass analysisExtentFc = dalraRa.Common.BaseComponent.CreateAnalysisExtentFeatureClass(item);
			support.SetValueAsText("in_analysis_extent", DBUtilities.GetDatasetFilePath(analysisExtentFc as ESRI.ArcGIS.Geodatabase.IDataset));
			
            // Returns the filled list that ExecuteInBackground converts to text arguments.
            return support.Parameters; 
		}
    }
}
