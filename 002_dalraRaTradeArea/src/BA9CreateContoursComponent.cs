using System;
using System.Runtime.InteropServices;

using BAInterfaces;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;

using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.GpFunctions;
using dalraRa.TradeArea;

namespace dalraRa.Modeling
{
	/// <summary>
	/// Create contours (ToolsCreateContoursCommand): the polygons of a layer put in classes of a
	/// numeric field's values and dissolved into one area per class (GPDissolveByAttribute), as
	/// a new trade-area layer of the active project.
	/// </summary>
	[ComVisible(true)]
	[Guid("E5A29D73-6B1F-4C84-B7D0-2C9E4F8A1B56")]
	[ClassInterface(ClassInterfaceType.None)]
	public class BA9CreateContoursComponent : BaseTAComponent
	{
		private const string NAME = "Create Contours";
		private const string SUBCATEGORY = "Contours";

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
				return string.IsNullOrEmpty(name) ? "Dissolve by attribute" : name;
			}
		}

		public override int Init(object Application, IPropertySet propertySet)
		{
			base.Init(Application, propertySet);

			IBA9WizardPage fieldPage = AddPage(new NumericFieldsPage() { AskClassCount = true }, null, NAME);
			AddTANamePage(fieldPage, false, false, NAME);
			return 0;
		}

		public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
		{
			ExecuteWithWaitCursor(delegate
			{
				string name, comments;
				GetBaseParams(resultProperties, out name, out comments);

				IBAProject project = Utilities.GetActiveProject(m_application);
				IBAFolder folder = project.TradeAreasFolder;
				IBAFolderItem item = CreateTAItem(name, folder);
				string fcPath = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(((IBAMultiLayerItem)item).MainLayerPath);

				GPDissolveByAttribute function = new GPDissolveByAttribute();
				IArray parameters = function.ParameterInfo;
				BaseGPFunction.GPParametersSupport gp = function.ParamsSupport;
				gp.SetFeatureLayer(GPThematicMapping.INPUT_FEATURE_LAYER, (IFeatureLayer)GetProperty("FieldsLayer", resultProperties));
				gp.SetStringValue(GPThematicMapping.CLASS_FIELD, ((string[])GetProperty("FieldNames", resultProperties))[0]);
				gp.SetDoubleValue(GPThematicMapping.CLASS_COUNT, (int)GetProperty("ClassCount", resultProperties));
				gp.SetDEFeatureClassValue(GPDissolveByAttribute.OUTPUT_FEATURE_CLASS, fcPath);
				try
				{
					ExecuteGPFunction(function, parameters);
				}
				catch
				{
					MultiLayerItemUtilities.DeleteItem(name, folder, m_application);
					throw;
				}

				SaveItem(item, folder, wizardParams, comments, "Failed to create the contours");
			});
		}
	}
}
