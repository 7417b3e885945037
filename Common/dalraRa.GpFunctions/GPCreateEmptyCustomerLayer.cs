/*
 * Sets up a geoprocessing tool that writes a customer layer with no features. Its parameters are
 * the wizard's field collection, three optional field names that default to
 * CSSUtilities.NONE_FIELD, and the output feature class. Validation hands the three field
 * parameters to ValidateEmpty, then checks the output.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Creates an empty customer layer (WGS 1984 points) with the fields chosen in the wizard.
	/// </summary>
	public class GPCreateEmptyCustomerLayer : CSSSetupFunction
	{
		public GPCreateEmptyCustomerLayer()
		{
			m_name = "GPCreateEmptyCustomerLayer";
			m_displayName = "Create Empty Customer Layer";
		}

		protected override IEnumerable<IGPParameter> CreateParameters()
		{
			yield return InputParameter("FldsCollection", "Fields", new GPStringTypeClass());
			yield return InputParameter("NameField", "Customer Name Field", new GPStringTypeClass(), CSSUtilities.NONE_FIELD, false);
			yield return InputParameter("StoreIDField", "Customer ID Field", new GPStringTypeClass(), CSSUtilities.NONE_FIELD, false);
			yield return InputParameter("LinkField", "Store ID Field", new GPStringTypeClass(), CSSUtilities.NONE_FIELD, false);
			yield return OutputParameter("OutputFeatureClass", "Output Feature Class");
		}

		protected override void ValidateParameters(IGPMessages messages)
		{
			ValidateEmpty(messages, "NameField", "StoreIDField", "LinkField");
			CheckOutput(messages);
		}

		protected override void Run(IGPMessages messages)
		{
			// No input table is among this tool's parameters, so the layer's schema comes from
			// EmptyLayerFields alone, with a geographic spatial reference.
			WriteEmpty(EmptyLayerFields(), CSSUtilities.CreateGeographicSpatialReference());
		}
	}
}
