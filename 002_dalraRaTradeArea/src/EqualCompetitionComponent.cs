/*
 * Defines a wizard component that builds Equal Competition (Thiessen polygon) trade areas on top
 * of BaseThiessenPolygonsComponent. The constructor sets display metadata, and Init adds a store
 * layer page followed by the trade area name page. CreateGPFunction copies the stored wizard
 * results into the parameters of a GPThiessenPolygons function. Bitmap and LargeBitmap load their
 * images on first use and keep them in the bmp and largeBmp fields.
 */
using System;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geoprocessing;

using BAInterfaces;

using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.GpFunctions;
using static dalraRa.Common.BaseWizardPage;
using System.Drawing;

namespace dalraRa.TradeArea
{
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("736421BC-9B9F-4161-86AA-C101C09F443B")]
	public class EqualCompetitionComponent : BaseThiessenPolygonsComponent
	{
		public EqualCompetitionComponent()
		{
			this.INDEX = 7;
			this.CATEGORY = "Trade areas";
			this.NAME = "Equal Competition (Thiessen)";
			this.SUBCATEGORY = "Other Trade Areas";
			this.BITMAP_ID = "dalraRa.TradeArea.res.EqualCompetitionSmall.bmp";
			this.PGUID = "6F2C7648-D40A-40df-A5FE-0C055B9A0305";
			// Hint and caption are read from resource strings once, at construction.
			this.HINT = RMW.GetStr("IDS_THIESSENPOLYGONS_HINT", this);
			this.CAPTION = RMW.GetStr("IDS_THIESSENPOLYGONS_CAPTION", this);
		}

		public override bool Enabled
		{
			get { return true; }
		}

		public override int Init(object Application, IPropertySet propertySet)
		{
			// base.Init runs before any page is added; its return value is discarded, and this
			// method returns 0.
			base.Init(Application, propertySet);

			// Add the wizard pages in the wizard order
			string name = RMW.GetStr("IDS_TRADE_AREA_WIZARD", this);
			IBA9WizardPage storePage = this.AddPage(new LightWeightPageDelegate(typeof(StoreLayerPage)), null, name);
			this.AddTANamePage(storePage, true, true, name);

			return 0;
		}

		// Wizard bitmap
		public override int LoadBitmap
		{
			get
			{
				// Each read builds a new Bitmap from the embedded resource and returns a new
				// HBITMAP handle as an int.
				Bitmap bmp = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.TradeArea.res.EqualCompetitionWiz.bmp"));
				return bmp.GetHbitmap().ToInt32();
			}
		}

		public override string DefaultItemName
		{
			get { return null; }
		}

		public override int Bitmap
		{
			get
			{
				// The image is loaded on first read and reused after that, but each read still
				// returns a fresh handle from GetHbitmap.
				if (bmp == null)
				{
					bmp = LoadImage("dalraRa.TradeArea.res.BusinessTradeAreaHuffProbability16.png");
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
					largeBmp = LoadImage("dalraRa.TradeArea.res.BusinessTradeAreaHuffProbability32.png");
				}

				return largeBmp.GetHbitmap().ToInt32();
			}
		}

		protected override IGPFunction CreateGPFunction(IBAProject activeProj, IBAFolderItem item, IPropertySet resultProperties, out IArray parameters)
		{
			// Create the GP Function
			IGPFunction gpFunc = new GPThiessenPolygons();

			// Get the parameters used to create this GP Function
			parameters = gpFunc.ParameterInfo;
			// ParamsSupport is reached through a cast to BaseGPFunction, so the created function
			// must derive from it.
			BaseGPFunction.GPParametersSupport paramSupport = ((BaseGPFunction)gpFunc).ParamsSupport;

			// Store related properties
			IFeatureLayer storeLayer = (IFeatureLayer)GetProperty("StoresLayer", resultProperties);
			paramSupport.SetFeatureLayer("StoreLayer", storeLayer);
			string storeIDFields = (string)GetProperty("StoresIDField", resultProperties);
			paramSupport.SetFieldValue("StoreIDField", storeIDFields);

			// StoresWay and StoresIDValue together set the sites filter.
			string way = (string)GetProperty("StoresWay", resultProperties);
			string val = (string)GetProperty("StoresIDValue", resultProperties);
			paramSupport.SetSitesFilterValue(way, val);

			// The output is the main feature class behind the item's main layer; item must be an
			// IBAMultiLayerItem, or the cast throws.
			string layerPath = ((IBAMultiLayerItem)item).MainLayerPath;
			string fcPath = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(layerPath);
			paramSupport.SetDEFeatureClassValue("OutputFeatureClass", fcPath);

			return gpFunc;
		}
	}
}
