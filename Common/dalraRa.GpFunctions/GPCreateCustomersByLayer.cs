/*
 * Sets up customers from a point layer: it declares the input layer, the optional name and
 * store-ID fields, a create-new flag and the output. It validates them against the layer's fields
 * and passes the writing to WriteLayer.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Creates a customer layer from a point layer: a new feature class with one feature per
	/// input feature, its point and fields copied.
	/// </summary>
	public class GPCreateCustomersByLayer : CSSSetupFunction
	{
		public GPCreateCustomersByLayer()
		{
			m_name = "GPCreateCustomersByLayer";
			m_displayName = "Customer Setup By Layer";
		}

		protected override IEnumerable<IGPParameter> CreateParameters()
		{
			yield return TableParameter("InputFeatureLayer", "Input Layer");
			// The NONE_FIELD default makes an untouched name or link field count as not given
			// under IsFieldGiven.
			yield return InputParameter("NameField", "Customer Name Field", new GPStringTypeClass(), CSSUtilities.NONE_FIELD, false);
			yield return InputParameter("LinkField", "Store ID Field", new GPStringTypeClass(), CSSUtilities.NONE_FIELD, false);
			yield return InputParameter("CreateNewFeatureClass", "Create New Feature Class", new GPBooleanTypeClass(), "true", false);
			yield return OutputParameter("OutputFeatureClass", "Output Feature Class");
		}

		protected override void ValidateParameters(IGPMessages messages)
		{
			ValidateLayer(messages);
			IFeatureClass input = InputFeatureClass();
			// Without an input feature class, null fields are passed, so both field checks and the
			// output check still run.
			IFields fields = input == null ? null : input.Fields;
			CheckField(messages, fields, "NameField", "The customer name field", false);
			CheckField(messages, fields, "LinkField", "The store ID field", false);
			CheckOutput(messages);
		}

		protected override void Run(IGPMessages messages)
		{
			// The first argument is passed as null.
			WriteLayer(null, messages);
		}
	}
}
