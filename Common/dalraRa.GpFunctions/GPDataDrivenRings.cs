/*
 * Builds one ring per store, with a radius taken from a store field. The parameter list puts the
 * radius field, the value per unit and the exponent between the store parameters and the ring
 * options. ValidateValues rejects an unset field or a value per unit of zero or less. CreateAreas
 * turns each store's value into a circle in map units and returns one list per site, in the order
 * of m_sites.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;

using dalraRa.Common;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Data-driven (weighted) rings: one ring per store whose radius comes from a store field:
	/// radius = (field value / ValuePerUnit) ^ ExpValue, in MeasureUnits (minutes when unknown). A store whose value is
	/// empty or not positive gets no ring.
	/// </summary>
	[Guid("B43773F8-D9DF-45ED-98CD-6BB17429D7DF")]
	[ClassInterface(ClassInterfaceType.None)]
	public class GPDataDrivenRings : BaseTradeAreaFunction
	{
		public const string GPNAME = "DataDrivenRings";
		public const string RADIUS_FIELD_NAME = "RadiusFieldName";
		public const string VALUE_PER_UNIT = "ValuePerUnit";
		public const string EXP_VALUE = "ExpValue";

		public GPDataDrivenRings()
		{
			m_name = GPNAME;
			m_displayName = "Data-Driven Rings";
			m_description = "Creates a ring around each store whose radius comes from a store field.";
			m_helpContext = 0;
		}

		public override IArray ParameterInfo
		{
			get
			{
				m_paramsSupport.Clear();
				AddStoreParameters();
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(RADIUS_FIELD_NAME,
					"Radius Field", new GPStringTypeClass(), null));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(VALUE_PER_UNIT,
					"Value Per Distance Unit", new GPDoubleTypeClass(), 1.0));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(EXP_VALUE,
					"Exponent", new GPDoubleTypeClass(), 1.0));
				AddRingOptionsAndOutputParameters();
				return m_paramsSupport.Parameters;
			}
		}

		protected override void ValidateValues()
		{
			if (string.IsNullOrEmpty(m_paramsSupport.GetFieldValue(RADIUS_FIELD_NAME)))
			{
				throw new BAException("The field of the ring radius is not set.");
			}
			// A zero value per unit would divide by zero in the radius formula; negative values
			// are refused as well.
			if (m_paramsSupport.GetDoubleValue(VALUE_PER_UNIT) <= 0)
			{
				throw new BAException("The value per distance unit must be greater than zero.");
			}
		}

		protected override IList<IList<IGeometry>> CreateAreas(IGPMessages messages)
		{
			string fieldName = m_paramsSupport.GetFieldValue(RADIUS_FIELD_NAME);
			int fieldIndex = m_storesClass.FindField(fieldName);
			if (fieldIndex < 0)
			{
				throw new BAException(string.Format("Field '{0}' is not found in the store layer.", fieldName));
			}
			double valuePerUnit = m_paramsSupport.GetDoubleValue(VALUE_PER_UNIT);
			double exponent = m_paramsSupport.GetDoubleValue(EXP_VALUE);
			// An exponent of 0 would make every radius 1, and NaN would make every radius NaN, so
			// both fall back to 1, which makes the radius proportional to the value.
			if (exponent == 0 || double.IsNaN(exponent))
			{
				exponent = 1;
			}
			esriUnits units = m_paramsSupport.GetMeasureUnitValue(MEASURE_UNITS);

			IList<IList<IGeometry>> areas = new List<IList<IGeometry>>();
			foreach (TradeAreaFunctionUtilities.Site site in m_sites)
			{
				List<IGeometry> rings = new List<IGeometry>();
				object value = site.Feature.get_Value(fieldIndex);
				double weight = (value == null || value is DBNull) ? 0 : Convert.ToDouble(value, CultureInfo.InvariantCulture);
				if (weight > 0)
				{
					// Example: a value of 400 with ValuePerUnit 100 and exponent 0.5 gives
					// (400/100)^0.5 = 2. With unknown units that means 2 minutes, that is 2 / 60 ×
					// DRIVING_SPEED_MPH miles before the conversion to map units.
					double radius = Math.Pow(weight / valuePerUnit, exponent);
					// Minutes of the drive-time units list are driven along straight lines.
					double distance = units == esriUnits.esriUnknownUnits
						? ToMapUnits(radius / 60.0 * BALocalServiceAreaSolver.DRIVING_SPEED_MPH, esriUnits.esriMiles)
						: ToMapUnits(radius, units);
					rings.Add(TradeAreaFunctionUtilities.Circle(site.Location, distance));
				}
				else
				{
					messages.AddWarning(string.Format("Store {0} has no positive value in field {1}; it gets no ring.", site.ID, fieldName));
				}
				// The list is added even when it is empty, so the areas stay aligned one-to-one
				// with m_sites.
				areas.Add(rings);
			}
			return areas;
		}
	}
}
