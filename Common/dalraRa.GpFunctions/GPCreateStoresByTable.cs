using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Creates a store layer by geocoding a table of addresses with a locator: one feature per
	/// row, the table's fields copied, the locator's Status, Score and Match_addr added, and a new
	/// store ID field numbered from 1 when asked for.
	/// </summary>
	public class GPCreateStoresByTable : CSSSetupFunction
	{
		public GPCreateStoresByTable()
		{
			m_name = "GPCreateStoresByTable";
			m_displayName = "Store Setup By Table";
		}

		protected override IEnumerable<IGPParameter> CreateParameters()
		{
			return new[]
				{
					TableParameter("Table", "Input Table"),
					InputParameter("Locator", "Address Locator", new GPStringTypeClass()),
					InputParameter("MatchFields", "Address Fields", new GPStringTypeClass()),
					InputParameter("NameField", "Store Name Field", new GPStringTypeClass(), CSSUtilities.NONE_FIELD, false),
					OutputParameter("OutputFeatureClass", "Output Feature Class")
				}
				.Concat(StoreParameters())
				.Concat(PictureSymbolParameters());
		}

		protected override void ValidateParameters(IGPMessages messages)
		{
			ValidateGeocoding(messages);
			ITable table = InputTable("Table");
			IFields fields = table == null ? null : table.Fields;
			ValidateStoreID(messages, fields);
			CheckField(messages, fields, "NameField", "The store name field", false);
			ValidatePictureSymbol(messages);
			CheckOutput(messages);
		}

		protected override void Run(IGPMessages messages)
		{
			WriteGeocoded(NewStoreIDField(), messages);
		}
	}
}
