using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Creates a store layer from a point layer: a new feature class with one feature per input
	/// feature, its point and fields copied, and a new store ID field numbered from 1 when asked
	/// for.
	/// </summary>
	public class GPCreateStoresByLayer : CSSSetupFunction
	{
		public GPCreateStoresByLayer()
		{
			m_name = "GPCreateStoresByLayer";
			m_displayName = "Store Setup By Layer";
		}

		protected override IEnumerable<IGPParameter> CreateParameters()
		{
			return new[] { TableParameter("InputFeatureLayer", "Input Layer") }
				.Concat(StoreParameters())
				.Concat(new[]
				{
					InputParameter("NameField", "Store Name Field", new GPStringTypeClass(), CSSUtilities.NONE_FIELD, false),
					InputParameter("CreateNewFeatureClass", "Create New Feature Class", new GPBooleanTypeClass(), "true", false),
					OutputParameter("OutputFeatureClass", "Output Feature Class")
				})
				.Concat(PictureSymbolParameters());
		}

		protected override void ValidateParameters(IGPMessages messages)
		{
			ValidateLayer(messages);
			IFeatureClass input = InputFeatureClass();
			IFields fields = input == null ? null : input.Fields;
			ValidateStoreID(messages, fields);
			CheckField(messages, fields, "NameField", "The store name field", false);
			ValidatePictureSymbol(messages);
			CheckOutput(messages);
		}

		protected override void Run(IGPMessages messages)
		{
			WriteLayer(NewStoreIDField(), messages);
		}
	}
}
