/*
 * Apportions numeric values of overlay polygons to each trade area polygon and writes the results
 * to a new feature class. ExecuteFunction resolves the two layers and the ID field, splits the
 * field list, and reads each field's polygon values once through ReadCounts. The output schema
 * comes from the trade area layer's spatial reference, a copy of its ID field and one double field
 * per name. It then walks every trade area, passes the area's shape and each field's values to
 * CountWithin, and inserts one feature per non-empty area through a buffered insert cursor that is
 * flushed at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;

using dalraRa.Common;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Spatial overlay: for each trade area of InputTradeAreaLayer, the numeric fields of
	/// InputOverlayLayer (OverlayFields, names joined by ';') apportioned by the share of each
	/// polygon's area that falls inside the trade area. OutputFeatureClass gets one feature per
	/// trade area with its shape, its IDField and each field's apportioned sum under its own name.
	/// </summary>
	[Guid("9D3B6F21-7C4E-4A85-B0D2-6E1F8A3C5B47")]
	[ClassInterface(ClassInterfaceType.None)]
	public class GPSpatialOverlay : BaseGPFunction
	{
		public const string GPNAME = "SpatialOverlay";
		public const string INPUT_TRADE_AREA_LAYER = "InputTradeAreaLayer";
		public const string ID_FIELD = "IDField";
		public const string INPUT_OVERLAY_LAYER = "InputOverlayLayer";
		public const string OVERLAY_FIELDS = "OverlayFields";
		public const string OUTPUT_FEATURE_CLASS = "OutputFeatureClass";

		public GPSpatialOverlay()
		{
			m_name = GPNAME;
			m_displayName = "Spatial Overlay";
			m_description = "Apportions the fields of polygons to the trade areas by the share of their area inside each.";
			m_helpContext = 0;
		}

		public override IArray ParameterInfo
		{
			get
			{
				m_paramsSupport.Clear();
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(INPUT_TRADE_AREA_LAYER,
					"Input Trade Area Layer", new GPFeatureLayerTypeClass(), null));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(ID_FIELD, "ID Field", ""));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(INPUT_OVERLAY_LAYER,
					"Input Overlay Layer", new GPFeatureLayerTypeClass(), null));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(OVERLAY_FIELDS, "Fields to Apportion", ""));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateOutputParam(OUTPUT_FEATURE_CLASS,
					"Output Feature Class", new DEFeatureClassTypeClass()));
				return m_paramsSupport.Parameters;
			}
		}

		protected override void ExecuteFunction(IGPMessages messages)
		{
			base.ExecuteFunction(messages);

			IFeatureClass areas = m_paramsSupport.GetFeatureClass(INPUT_TRADE_AREA_LAYER);
			IFeatureClass polygons = m_paramsSupport.GetFeatureClass(INPUT_OVERLAY_LAYER);
			if (areas == null || polygons == null)
				throw new BAException("The trade area layer and the overlay layer must be set.");
			string idField = m_paramsSupport.GetStringValue(ID_FIELD);
			int idIndex = areas.FindField(idField);
			if (idIndex < 0)
				throw new BAException(string.Format("Field '{0}' is not found in the trade area layer.", idField));
			// A null field list is treated as empty. Entries are split on ';' and trimmed, so
			// "POP; HH" yields POP and HH.
			string[] fieldNames = (m_paramsSupport.GetStringValue(OVERLAY_FIELDS) ?? "")
				.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(f => f.Trim()).ToArray();
			if (fieldNames.Length == 0)
				throw new BAException("No field to apportion is given.");
			// One list of geometry-value pairs per field, in fieldNames order, so values[i] pairs
			// with fieldNames[i]. The lists are read once here and reused for every trade area.
			List<List<KeyValuePair<IGeometry, double>>> values = fieldNames
				.Select(f => TradeAreaFunctionUtilities.ReadCounts(polygons, f)).ToList();

			IFieldsEdit fields = (IFieldsEdit)TradeAreaFunctionUtilities.OutputFields(null, ((IGeoDataset)areas).SpatialReference, false);
			// The ID field is cloned from the trade area layer so the output keeps its definition;
			// Required is cleared on the copy before it is added.
			IFieldEdit id = (IFieldEdit)((IClone)areas.Fields.get_Field(idIndex)).Clone();
			id.Required_2 = false;
			fields.AddField(id);
			foreach (string name in fieldNames)
			{
				IFieldEdit field = new FieldClass();
				field.Name_2 = name;
				field.Type_2 = esriFieldType.esriFieldTypeDouble;
				fields.AddField(field);
			}
			string outputPath = m_paramsSupport.GetGPValueAsText(OUTPUT_FEATURE_CLASS);
			IFeatureClass output = TradeAreaFunctionUtilities.CreateOutputFeatureClass(outputPath, (IFields)fields);

			// Insert(true) gives a buffered cursor; the Flush after the loop writes any features
			// it still holds.
			IFeatureCursor insert = output.Insert(true);
			IFeatureCursor cursor = areas.Search(null, false);
			int written = 0;
			for (IFeature area = cursor.NextFeature(); area != null; area = cursor.NextFeature())
			{
				TradeAreaFunctionUtilities.CheckCancel(m_trackCancel);
				IGeometry shape = area.ShapeCopy;
				// Areas without a shape get no output feature and aren't counted in written.
				if (shape == null || shape.IsEmpty)
					continue;
				IFeatureBuffer buffer = output.CreateFeatureBuffer();
				buffer.Shape = shape;
				// Output columns are looked up by name because the output's field order differs
				// from the trade area layer's.
				buffer.set_Value(output.FindField(idField), area.get_Value(idIndex));
				for (int i = 0; i < fieldNames.Length; i++)
					buffer.set_Value(output.FindField(fieldNames[i]), TradeAreaFunctionUtilities.CountWithin(shape, values[i]));
				insert.InsertFeature(buffer);
				written++;
			}
			insert.Flush();
			Marshal.ReleaseComObject(cursor);
			messages.AddMessage(string.Format("{0}: {1} fields apportioned to {2} trade areas written to {3}.",
				m_displayName, fieldNames.Length, written, outputPath));
		}
	}
}
