using System;
using System.Runtime.InteropServices;

using BAInterfaces;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;

using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.GpFunctions;
using dalraRa.TradeArea;

namespace dalraRa.Analysis
{
	/// <summary>
	/// Spatial overlay (BASpatialOverlayCommand): a trade-area layer with its ID field and a
	/// polygon layer with numeric fields; for each trade area, those fields apportioned by the
	/// share of each polygon's area inside it (GPSpatialOverlay), as a new item of the active
	/// project's Analyses folder.
	/// </summary>
	[ComVisible(true)]
	[Guid("3C8F1A62-E4B7-4D09-8A5C-9F2E6B1D4A38")]
	[ClassInterface(ClassInterfaceType.None)]
	public class BA9SpatialOverlayComponent : BaseAnalysisComponent
	{
		private const string NAME = "Spatial Overlay";
		private const string SUBCATEGORY = "Site Analysis";

		public override string Name
		{
			get { return NAME; }
		}

		public override string Subcategory
		{
			get { return SUBCATEGORY; }
		}

		public override string DefaultItemName
		{
			get
			{
				string name = GetProperty("DefaultName") as string;
				return string.IsNullOrEmpty(name) ? NAME : name;
			}
		}

		public override int Init(object Application, IPropertySet propertySet)
		{
			base.Init(Application, propertySet);

			string caption = RMW.GetStr("IDS_ANALYSISWIZARD", typeof(BaseAnalysisComponent));
			IBA9WizardPage areasPage = AddPage(new TradeAreaAssignPage(), null, caption);
			IBA9WizardPage fieldsPage = AddPage(new NumericFieldsPage() { MultipleFields = true }, areasPage, caption);
			AddNamePage(fieldsPage, false, true, false, caption);
			return 0;
		}

		public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
		{
			string name, comments;
			GetBaseParams(resultProperties, out name, out comments);

			IBAProject project = Utilities.GetActiveProject(m_application);
			IBAFolder folder = project.AnalysesFolder;
			IBAFolderItem item = Repository.BA9RepositoryUtilities.CreateItem(m_application, name, folder);
			string fcPath = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(((IBAMultiLayerItem)item).MainLayerPath);

			GPSpatialOverlay function = new GPSpatialOverlay();
			IArray parameters = function.ParameterInfo;
			BaseGPFunction.GPParametersSupport gp = function.ParamsSupport;
			gp.SetFeatureLayer(GPSpatialOverlay.INPUT_TRADE_AREA_LAYER, (IFeatureLayer)GetProperty("TradeAreaLayer", resultProperties));
			gp.SetStringValue(GPSpatialOverlay.ID_FIELD, (string)GetProperty("TradeAreaLayerIDField", resultProperties));
			gp.SetFeatureLayer(GPSpatialOverlay.INPUT_OVERLAY_LAYER, (IFeatureLayer)GetProperty("FieldsLayer", resultProperties));
			gp.SetStringValue(GPSpatialOverlay.OVERLAY_FIELDS, string.Join(";", (string[])GetProperty("FieldNames", resultProperties)));
			gp.SetDEFeatureClassValue(GPSpatialOverlay.OUTPUT_FEATURE_CLASS, fcPath);
			try
			{
				ExecuteGPFunction(function, parameters);
			}
			catch
			{
				MultiLayerItemUtilities.DeleteItem(name, folder, m_application);
				throw;
			}

			SaveItem(item, folder, wizardParams, comments, "Failed to create the spatial overlay");
		}
	}
}
