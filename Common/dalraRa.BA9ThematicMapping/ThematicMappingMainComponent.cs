using System;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;

using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.GpFunctions;

namespace dalraRa.BA9ThematicMapping
{
	/// <summary>
	/// Thematic mapping (ThematicMappingCommand): a polygon layer of the map, its numeric field
	/// and a number of classes; the layer is then drawn by a class-breaks renderer of that field
	/// (GPThematicMapping). No item is made.
	/// </summary>
	[ComVisible(true)]
	[Guid("7B4E2C91-A8D3-4F5B-9C6E-0D1F3A5B7C83")]
	[ClassInterface(ClassInterfaceType.None)]
	public class ThematicMappingMainComponent : BaseComponent
	{
		private const string NAME = "Thematic Mapping";

		public override string Name
		{
			get { return NAME; }
		}

		public override int Init(object Application, IPropertySet propertySet)
		{
			base.Init(Application, propertySet);
			AddPage(new NumericFieldsPage() { AskClassCount = true }, null, NAME);
			return 0;
		}

		public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
		{
			IFeatureLayer layer = (IFeatureLayer)GetProperty("FieldsLayer", resultProperties);
			string[] fields = (string[])GetProperty("FieldNames", resultProperties);

			GPThematicMapping function = new GPThematicMapping();
			IArray parameters = function.ParameterInfo;
			BaseGPFunction.GPParametersSupport gp = function.ParamsSupport;
			gp.SetFeatureLayer(GPThematicMapping.INPUT_FEATURE_LAYER, layer);
			gp.SetStringValue(GPThematicMapping.CLASS_FIELD, fields[0]);
			gp.SetDoubleValue(GPThematicMapping.CLASS_COUNT, (int)GetProperty("ClassCount", resultProperties));
			ExecuteGPFunction(function, parameters);

			IMxDocument document = m_application.Document as IMxDocument;
			if (document != null)
			{
				document.UpdateContents();
				document.ActiveView.Refresh();
			}
		}
	}
}
