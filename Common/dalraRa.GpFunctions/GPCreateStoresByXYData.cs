using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Creates a store layer from a table with latitude and longitude fields: one point per row
	/// (WGS 1984), the table's fields copied, and a new store ID field numbered from 1 when asked
	/// for.
	/// </summary>
	public class GPCreateStoresByXYData : CSSSetupFunction
	{
		public GPCreateStoresByXYData()
		{
			m_name = "GPCreateStoresByXYData";
			m_displayName = "Store Setup By XY Data";
		}

		protected override IEnumerable<IGPParameter> CreateParameters()
		{
			return new[] { TableParameter("Table", "Input Table") }
				.Concat(StoreParameters())
				.Concat(new[]
				{
					InputParameter("NameField", "Store Name Field", new GPStringTypeClass(), CSSUtilities.NONE_FIELD, false),
					InputParameter("LatitudeField", "Latitude Field", new GPStringTypeClass()),
					InputParameter("LongitudeField", "Longitude Field", new GPStringTypeClass()),
					OutputParameter("OutputFeatureClass", "Output Feature Class")
				})
				.Concat(PictureSymbolParameters());
		}

		protected override void ValidateParameters(IGPMessages messages)
		{
			ValidateXY(messages);
			ITable table = InputTable("Table");
			IFields fields = table == null ? null : table.Fields;
			ValidateStoreID(messages, fields);
			CheckField(messages, fields, "NameField", "The store name field", false);
			ValidatePictureSymbol(messages);
			CheckOutput(messages);
		}

		protected override void Run(IGPMessages messages)
		{
			WriteXY(NewStoreIDField(), messages);
		}
	}
}
