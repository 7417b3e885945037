/*
 * Declares a setup function whose parameters, built once, drive both validation and the run:
 * validation reports every problem it finds, and the run writes an empty point feature class from
 * the chosen fields.
 */
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Creates an empty store layer (WGS 1984 points) with the fields chosen in the wizard; the
	/// store ID field must be one of them.
	/// </summary>
	public class GPCreateEmptyStoreLayer : CSSSetupFunction
	{
		public GPCreateEmptyStoreLayer()
		{
			m_name = "GPCreateEmptyStoreLayer";
			m_displayName = "Create Empty Store Layer";
		}

		protected override IEnumerable<IGPParameter> CreateParameters()
		{
			// The picture symbol parameters are appended after the output, so they follow it in
			// the parameter list.
			return new[]
				{
					InputParameter("FldsCollection", "Fields", new GPStringTypeClass()),
					InputParameter("NameField", "Store Name Field", new GPStringTypeClass(), CSSUtilities.NONE_FIELD, false),
					InputParameter("StoreIDField", "Store ID Field", new GPStringTypeClass()),
					OutputParameter("OutputFeatureClass", "Output Feature Class")
				}
				.Concat(PictureSymbolParameters());
		}

		protected override void ValidateParameters(IGPMessages messages)
		{
			// No early return here, so a missing store ID field still lets the later checks add
			// their own messages.
			if (FieldName("StoreIDField") == null)
				Error(messages, "The store ID field is not set.");
			ValidateEmpty(messages, "NameField", "StoreIDField");
			ValidatePictureSymbol(messages);
			CheckOutput(messages);
		}

		protected override void Run(IGPMessages messages)
		{
			// Only the schema is written; no features are added.
			WriteEmpty(EmptyLayerFields(), CSSUtilities.CreateGeographicSpatialReference());
		}
	}
}
