using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Creates a customer layer from a table with latitude and longitude fields: one point per
	/// row (WGS 1984), the table's fields copied. A row whose coordinates are empty or out of range
	/// gets a feature without a shape.
	/// </summary>
	public class GPCreateCustomersByXYData : CSSSetupFunction
	{
		public GPCreateCustomersByXYData()
		{
			m_name = "GPCreateCustomersByXYData";
			m_displayName = "Customer Setup By XY Data";
		}

		protected override IEnumerable<IGPParameter> CreateParameters()
		{
			yield return TableParameter("Table", "Input Table");
			yield return InputParameter("NameField", "Customer Name Field", new GPStringTypeClass(), CSSUtilities.NONE_FIELD, false);
			yield return InputParameter("LinkField", "Store ID Field", new GPStringTypeClass(), CSSUtilities.NONE_FIELD, false);
			yield return InputParameter("LatitudeField", "Latitude Field", new GPStringTypeClass());
			yield return InputParameter("LongitudeField", "Longitude Field", new GPStringTypeClass());
			yield return OutputParameter("OutputFeatureClass", "Output Feature Class");
		}

		protected override void ValidateParameters(IGPMessages messages)
		{
			ValidateXY(messages);
			ITable table = InputTable("Table");
			IFields fields = table == null ? null : table.Fields;
			CheckField(messages, fields, "NameField", "The customer name field", false);
			CheckField(messages, fields, "LinkField", "The store ID field", false);
			CheckOutput(messages);
		}

		protected override void Run(IGPMessages messages)
		{
			WriteXY(null, messages);
		}
	}
}
