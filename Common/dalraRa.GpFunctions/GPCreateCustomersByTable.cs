using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Creates a customer layer by geocoding a table of addresses with a locator: one feature per
	/// row, the table's fields copied and the locator's Status, Score and Match_addr added; an
	/// address the locator can't match gives a feature without a shape (Status "U").
	/// </summary>
	public class GPCreateCustomersByTable : CSSSetupFunction
	{
		public GPCreateCustomersByTable()
		{
			m_name = "GPCreateCustomersByTable";
			m_displayName = "Customer Setup By Table";
		}

		protected override IEnumerable<IGPParameter> CreateParameters()
		{
			yield return TableParameter("Table", "Input Table");
			yield return InputParameter("Locator", "Address Locator", new GPStringTypeClass());
			yield return InputParameter("MatchFields", "Address Fields", new GPStringTypeClass());
			yield return InputParameter("NameField", "Customer Name Field", new GPStringTypeClass(), CSSUtilities.NONE_FIELD, false);
			yield return InputParameter("LinkField", "Store ID Field", new GPStringTypeClass(), CSSUtilities.NONE_FIELD, false);
			yield return OutputParameter("OutputFeatureClass", "Output Feature Class");
		}

		protected override void ValidateParameters(IGPMessages messages)
		{
			ValidateGeocoding(messages);
			ITable table = InputTable("Table");
			IFields fields = table == null ? null : table.Fields;
			CheckField(messages, fields, "NameField", "The customer name field", false);
			CheckField(messages, fields, "LinkField", "The store ID field", false);
			CheckOutput(messages);
		}

		protected override void Run(IGPMessages messages)
		{
			WriteGeocoded(null, messages);
		}
	}
}
