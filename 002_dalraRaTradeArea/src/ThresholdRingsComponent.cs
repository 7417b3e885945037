/*
 * Adds a "Threshold Rings" entry to the trade-area wizard and runs the GPThresholdRing
 * geoprocessing function for it. Init chains the wizard pages in this order: store layer,
 * threshold layer, radii, then trade-area name. Execute reads the values those pages left in
 * resultProperties and copies them into the function's named parameters. It then validates them
 * and either runs the function at once or saves it as a deferred task, optionally followed by a
 * report. COM registration lists the class under a component category for its CLSID, and embedded
 * images supply the icons as GDI bitmap handles.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;

using BAInterfaces;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using dalraRa.GpFunctions;
using dalraRa.Common;
using ESRI.ArcGIS.Geometry;
using dalraRa.Reports;
using dalraRa.CustomerMarketCategory;
using dalraRa.ModelledTACategory;

namespace dalraRa.TradeArea
{

	/// <summary>
	/// Values start at 1, so a zero value matches no member.
	/// </summary>
	enum AnalysisType
	{
		SimpleRing = 1,
		DriveTime = 2,
		ThresholdRing = 3
	}

	
	/// <summary>
	/// The Guid attribute fixes the CLSID that RegisterFunction and UnregisterFunction use to build
	/// their registry paths.
	/// </summary>
	[Guid("5CF8CAE6-6E61-41e3-9CE5-5D61DA0B56C7")]
	[ClassInterface(ClassInterfaceType.None)]	
	public class ThresholdRingsComponent : BaseTAComponent
	{
		#region Constructors

		private const string CATEGORY    = "Trade areas";
		const string NAME		 = "Threshold Rings";
		const string SUBCATEGORY = "Popular Trade Areas";
		const string PGUID		 = "F0B0A9B3-BFD5-42a2-BEDD-D93ABAC7A0F6";
		private System.Drawing.Bitmap bmp;
		private System.Drawing.Bitmap largeBmp;
		/// <summary>
		/// Returned unchanged by Index; nothing in this class assigns it again.
		/// </summary>
		private uint INDEX = 4;
		private string	HINT		= "";
		private string	CAPTION		= "Threshold Rings";


		/// <summary>
		/// Replaces the HINT and CAPTION defaults with strings looked up by resource ID through
		/// RMW.GetStr.
		/// </summary>
		public ThresholdRingsComponent()
		{
			HINT	= RMW.GetStr("IDS_THRESHOLDRINGS_HINT", this);
			CAPTION = RMW.GetStr("IDS_THRESHOLDRINGS_CAPTION", this);
		}


		#endregion

		#region Registry support

		[ComVisible(false)]
		[ComRegisterFunction()]
		public static void RegisterFunction(Type t)
		{
			// Guid.ToString() yields the bare lowercase form without braces, so they are added
			// here, e.g. "CLSID\{5cf8cae6-6e61-41e3-9ce5-5d61da0b56c7}\Implemented Categories".
			String keyPath = "CLSID\\{" + t.GUID.ToString() + "}\\Implemented Categories";

			// The key is opened writable; if it does not exist, nothing is registered and no error
			// is raised.
			RegistryKey rk = Registry.ClassesRoot.OpenSubKey(keyPath, true);
			if(rk != null) 
				rk.CreateSubKey("{71CDAEFC-90FA-44e5-A16F-129921B32E74}");
		}

		[ComUnregisterFunction()]
		[ComVisible(false)]
		public static void UnregisterFunction(Type t)
		{
			String keyPath = "CLSID\\{" + t.GUID.ToString() + "}\\Implemented Categories";

			// Mirrors RegisterFunction; DeleteSubKey throws if the category subkey is not present.
			RegistryKey rk = Registry.ClassesRoot.OpenSubKey(keyPath, true);
			if(rk != null) 
				rk.DeleteSubKey("{71CDAEFC-90FA-44e5-A16F-129921B32E74}");
		}

		#endregion

		public override int LoadBitmap
		{
			get
			{
				// Unlike Bitmap and LargeBitmap, this getter does not cache: every read decodes
				// the embedded resource again and returns a new GDI handle.
				string path = "dalraRa.TradeArea.res.ThresholdRingsWiz.bmp";
				System.Drawing.Bitmap bmp = new System.Drawing.Bitmap( GetType().Assembly.GetManifestResourceStream( path ) );
				return bmp.GetHbitmap().ToInt32();
			}
		}

		public override string DefaultItemName
		{
			get { return null;}
		}

		public override uint Index
		{
			get{ return this.INDEX;}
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
			get	{	return CATEGORY;	}
		}

		public override string ParentGUID
		{
			get { return PGUID; }
		}

		public override string Caption
		{
			get{ return CAPTION; }
		}

		public override string Hint
		{
			get{ return HINT; }
		}

		public override int Bitmap
		{
			get 
			{ 
				// The image is decoded once and kept, but GetHbitmap still creates a new handle on
				// every read.
				if( this.bmp == null )
				{
					bmp = LoadImage("dalraRa.TradeArea.res.BusinessTradeAreaThresholdArea16.png");
				}
				return bmp.GetHbitmap().ToInt32(); 
			}
		}

		public override int LargeBitmap
		{
			get 
			{ 
				if( this.largeBmp == null )
				{
					largeBmp = LoadImage("dalraRa.TradeArea.res.BusinessTradeAreaThresholdArea32.png");
				}
				return largeBmp.GetHbitmap().ToInt32(); 
			}
		}

		public override bool Enabled
		{
			get { return true; }

		}

		/// <summary>
		/// Each AddPage call receives the previous page as its predecessor, which produces the
		/// chain store layer, threshold layer, radii, name.
		/// </summary>
		public override int Init(object Application, ESRI.ArcGIS.esriSystem.IPropertySet propertySet)
		{
			base.Init (Application, propertySet);

			string compCaption = RMW.GetStr("IDS_TRADE_AREA_WIZARD", this);
			
			IBA9WizardPage chPage = AddPage( new BaseWizardPage.LightWeightPageDelegate(typeof(dalraRa.CommonPages.StoreLayerPage)), 
				null, compCaption);

			IBA9WizardPage tlPage = AddPage( new BaseWizardPage.LightWeightPageDelegate(typeof(ThresholdLayerPage)), 
				chPage, compCaption);

			//////////////////////////////////////////////////////////////////////////
			//Check which radio buttons should be enabled in the threshold layer page
			BaseWizardPage.LightWeightPageDelegate lwtp = tlPage as BaseWizardPage.LightWeightPageDelegate;
			// The real page is reached through the delegate; if either cast fails, the filter
			// keeps the page's own value.
			if(lwtp != null)
			{
				ThresholdLayerPage thlPage = lwtp.RealPageInstance as ThresholdLayerPage;
				if(thlPage != null)
				{
					thlPage.ThresholdLayersFilter = 4097;
				}
			}
			
			IBA9WizardPage trPage = AddPage( new BaseWizardPage.LightWeightPageDelegate(typeof(ThresholdRadiiPage)), tlPage, compCaption);

			// Closes the chain with the name page, which follows the radii page.
			AddTANamePage( trPage, true, true, compCaption );

			return 0;
		}


		public override void Execute(
			ESRI.ArcGIS.esriSystem.IPropertySet resultProperties, 
			ESRI.ArcGIS.esriSystem.IPropertySet wizardParams)
		{
		
			// cursor object	
			ESRI.ArcGIS.Framework.IMouseCursor curs = new ESRI.ArcGIS.Framework.MouseCursorClass();
			//' Indicate that we're busy
			curs.SetCursor(2);  //' 2= Hourglass
			try
			{
				String taName;
				String taDesc;
				bool defer;
				String taskDesc;
				bool createReport;
				// Reads the name-page values: trade-area name, description, defer flag, task
				// description and report flag.
				base.GetBaseTAParams(resultProperties, out taName, out taDesc, out defer, out taskDesc, out createReport);
				IBAProject project = Utilities.GetActiveProject(m_application);
				IBAFolder folder = project.TradeAreasFolder;
				
				// The item is created before the function runs because its MainLayerPath gives the
				// output feature class path used further down.
				IBAFolderItem item = CreateTAItem(taName, folder);
			
				IGPFunction func = null;
				ESRI.ArcGIS.esriSystem.IArray parameters = null;
				func	   = new GPThresholdRing();
				parameters = func.ParameterInfo;

				//not defered parameters
			
				//get basic parameters
				BaseGPFunction.GPParametersSupport p = ((BaseGPFunction)func).ParamsSupport;
				// The casts on GetProperty results throw if a value is missing or has another
				// type; the outer catch rewraps that as a BAException.
				ESRI.ArcGIS.Carto.IFeatureLayer layer = (ESRI.ArcGIS.Carto.IFeatureLayer)base.GetProperty("StoresLayer", resultProperties);
				p.SetFeatureLayer("InputFeatureLayer", layer);
				
				string chIDField = (string)base.GetProperty("StoresIDField", resultProperties);
				p.SetFieldValue("IDField", chIDField);

				string chWay   = (string)base.GetProperty("StoresWay", resultProperties);
				string idValue = (string)base.GetProperty("StoresIDValue", resultProperties);
				p.SetSitesFilterValue(chWay, idValue);

				bool useOnline = (bool) base.GetProperty("UseOnlineData", resultProperties);
				p.SetBoolValue("UseOnlineData", useOnline);

				// With online data no threshold layer is set, but the population field below is
				// still passed.
				if(!useOnline)
				{
					ESRI.ArcGIS.Carto.IFeatureLayer layerPCH = (ESRI.ArcGIS.Carto.IFeatureLayer)base.GetProperty("ThresholdLayer", resultProperties);					
					p.SetFeatureLayer("ThresholdFeatureLayer", layerPCH);
				}
				//we still need this, also in case of 'use online data'
				string fieldPCH = (string)base.GetProperty("ThresholdLayerPopulationField", resultProperties);
				p.SetFieldValue("ThresholdPopulationField", fieldPCH);
				
				ThresholdRings rings = (ThresholdRings) base.GetProperty("RingsDefinition", resultProperties);
				// When StaticRings is null, RingsCollection is not set here at all.
				if(rings.StaticRings!=null){
					p.SetMultiValue( "RingsCollection",	
						new ESRI.ArcGIS.Geoprocessing.GPDoubleTypeClass(), 
						rings.StaticRings.Rings );
				}
				p.SetBoolValue("Donut", (bool) base.GetProperty("DONUT", resultProperties));

				// Any exception while reading or applying the method is swallowed, so a missing
				// ThresholdLayerMethod leaves UsedAlghoritm unset. Method values other than the
				// two listed cases also set nothing.
				try
				{
					int method = (int) base.GetProperty("ThresholdLayerMethod", resultProperties);
					switch( method )
					{
						case (int)ThresholdLayerPage.Methods.TL_UseCircularArea:
							p.SetStringValue("UsedAlghoritm", @"Use Standard Threshold Rings");
							break;

						case (int)ThresholdLayerPage.Methods.TL_SimpleNetworks:

							// Only the drive-time method also passes distance units and the
							// barrier feature classes.
							p.SetStringValue("UsedAlghoritm", @"Use Threshold Drive Times");
							p.SetMeasureUnitValue( "MeasureUnits", (ESRI.ArcGIS.esriSystem.esriUnits) base.GetProperty("ThresholdDistanceUnit", resultProperties) );
							p.PackFeatureClassArrayToMultiValue( "BarrierFeatureClasses", UtilitiesDesktop.GetAllBarrierFeatureClasses() );					
							break;
					}
				}
				catch
				{
				}
				
				string layerPath = ((IBAMultiLayerItem) item).MainLayerPath;
				string fcPath = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(layerPath);
				p.SetDEFeatureClassValue( "OutputFeatureClass", fcPath);

				// Validation and the message check come before both branches, so invalid
				// parameters stop execution before anything is deferred or run.
				ESRI.ArcGIS.Geodatabase.IGPMessages gpMessages = func.Validate(parameters, false, null);
				GPFunctionUtilities.CheckMessages(gpMessages);
				
				//execute
				if(defer)
				{
					// The task stores the GUID of the type registered under this ProgID; if the
					// lookup returns null, the dereference fails and is reported through the outer
					// catch.
					System.Type classType = System.Type.GetTypeFromProgID("dalraRa.TradeArea.ThresholdRingsComponent");
					IBADeferredTaskItem deferItem = DeferTask(Utilities.GetActiveProject(m_application), taskDesc, 
						taName, TaskTypes.TradeArea, classType.GUID.ToString(), func, parameters, false);

					deferItem.AddOutputToDisplay( "CommonFunctionTool", "OutputFeatureClass" );

					if(createReport)
					{
						// In deferred mode the report has no layer yet, so InPath is set to the
						// future output path and the dependency below feeds the output to the
						// report.
						TAReportsComponent repComp = new TAReportsComponent(false);
						repComp.Application		= m_application;
						repComp.TAParams		= parameters;
						repComp.InPath			= fcPath;
						repComp.AreaIDTag		= "AREA_ID";
						repComp.StoreIDTag      = (string)base.GetProperty("StoresIDField", resultProperties);
						repComp.RingIDTag       = "RING";
						this.SetSummarizationOptionToTAReportsComponent(repComp, resultProperties);
				
						repComp.ValidateParameters(resultProperties);

						deferItem.AddTool( repComp.OutFunction, repComp.OutParameters, "ReportsTool" );
						this.SetReportValuesForDeferExecution(deferItem.Name, resultProperties, true);

						// Links the threshold tool's OutputFeatureClass to the report tool's
						// InputFeatureLayer, so the report reads the generated features.
						deferItem.AddDependencyToParam( 
							"CommonFunctionTool", "OutputFeatureClass",
							"ReportsTool", "InputFeatureLayer" );
					}

					// associate parameters with the item
					try{
						// A failure to attach the wizard parameters is ignored; the item is still
						// categorised and saved.
						item.Parameters = wizardParams;
					}
					catch{ }

					((IBACategorizedItem)item).ItemTypeCategory = SUBCATEGORY;
					((IBACategorizedItem)item).ItemTypeName = NAME;
					item.Comments = taDesc;
					((IBAPersistentItem)item).Save();

					// FORCE DEFER is optional; when it is absent the cast throws, and forceDefer
					// stays false, which picks the plain deferred message.
					bool forceDefer = false;
					try{
						forceDefer = (bool)base.GetProperty("FORCE DEFER", resultProperties);
					}
					catch{}

					if (!forceDefer){
						Utilities.ShowMessage(GPFunctionUtilities.MSG_SUCCESSEFULL_DEFERED);
					}
					else{
						Utilities.ShowMessage(GPFunctionUtilities.MSG_SUCCESSEFULL_MODIFIED_DEFERED);
					}

				}
				else
				{
					// change back to non busy cursor
					curs.SetCursor(0); // 0 = Default Cursor
					ExecuteGPFunction(func, parameters);
					// change back busy cursor
					curs.SetCursor(2); // 2 = Busy Cursor


					// associate parameters with the item
					try{
						item.Parameters = wizardParams;
					}
					catch{ }

					((IBACategorizedItem)item).ItemTypeCategory = SUBCATEGORY;
					((IBACategorizedItem)item).ItemTypeName = NAME;
					item.Comments = taDesc;					
					((IBAPersistentItem)item).Save();
					// If the item cannot be added to the map, it is deleted before the exception,
					// which the outer catch then wraps as "Failed to execute Threshold Rings".
					if ( ! MultiLayerItemUtilities.AddItemToMap(item, m_application) )
					{
						MultiLayerItemUtilities.DeleteItem(taName, folder, m_application);
						throw new BAException("Failed to create Trade Area");
					}

					// Here the report runs immediately; unlike the deferred path, no InPath is set
					// on it.
					if(createReport)
					{
						TAReportsComponent repComp = new TAReportsComponent(false);
						repComp.Application		= m_application;
						repComp.TAParams		= parameters;
						repComp.AreaIDTag		= "AREA_ID";
						repComp.StoreIDTag      = (string)base.GetProperty("StoresIDField", resultProperties);
						repComp.RingIDTag       = "RING";
						this.SetSummarizationOptionToTAReportsComponent(repComp, resultProperties);
						repComp.Execute(resultProperties, wizardParams);
					}
				}
			}
			catch (CancelException)
			{
				// Cancellation is rethrown unchanged so that it is not reported as a failure.
				throw;
			}
			catch (System.Exception ex)
			{
				// Every other exception is wrapped with the component name and keeps the original
				// as its inner exception.
				throw new BAException("Failed to execute " + Name, ex);
			}
			finally
			{
				// restore normal cursor
				curs.SetCursor(0);
			}
		}
	}
}
