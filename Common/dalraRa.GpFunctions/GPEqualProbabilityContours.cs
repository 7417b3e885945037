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
	/// Equal probability (Huff model): the study area is cut into a grid; at each cell a store's
	/// utility is the product of its attraction variables, each raised to its exponent, times the
	/// distance raised to the (negative) distance exponent, and its probability is its share of all
	/// stores' utilities. Each store's area is made of the cells where it is the most probable
	/// store, so the borders between areas follow the contours of equal probability.
	/// </summary>
	[Guid("AEE8610B-26CF-4092-8982-864689D574BA")]
	[ClassInterface(ClassInterfaceType.None)]
	public class GPEqualProbabilityContours : BaseTradeAreaFunction
	{
		public const string GPNAME = "EqualProbabilityContours";
		public const string STORE_LAYER = "StoreLayer";
		public const string STORE_ID_FIELD = "StoreIDField";
		public const string WAY_TO_DEFINE_PARAMS = "WayToDefineParams";
		public const string PATH_TO_CALIBRATED_RESULT = "PathToCalibratedResult";
		public const string DISTANCE_COEFFICIENT = "DistanceCoefficient";
		public const string ATTRACTION_VARIABLES = "AttractionVariables";

		/// <summary>
		/// Cells along each side of the study area.
		/// </summary>
		private const int GRID_SIZE = 100;

		public GPEqualProbabilityContours()
		{
			m_name = GPNAME;
			m_displayName = "Equal Probability";
			m_description = "Creates the areas where each store is the most probable choice by the Huff model.";
			m_helpContext = 0;
		}

		protected override string StoreLayerParameterName
		{
			get { return STORE_LAYER; }
		}

		protected override string StoreIDFieldParameterName
		{
			get { return STORE_ID_FIELD; }
		}

		public override IArray ParameterInfo
		{
			get
			{
				m_paramsSupport.Clear();
				AddStoreParameters();
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(WAY_TO_DEFINE_PARAMS,
					"Way To Define Parameters", "MANUALLY"));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(PATH_TO_CALIBRATED_RESULT,
					"Calibrated Model Folder", new GPStringTypeClass(), null));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(DISTANCE_COEFFICIENT,
					"Distance Exponent", new GPDoubleTypeClass(), -2.0));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(ATTRACTION_VARIABLES,
					"Attraction Variables", new GPValueTableTypeClass(), null));
				AddOutputParameter();
				return m_paramsSupport.Parameters;
			}
		}

		protected override bool RemoveOverlap
		{
			get { return false; }
		}

		protected override bool Donut
		{
			get { return false; }
		}

		protected override IList<IList<IGeometry>> CreateAreas(IGPMessages messages)
		{
			// The exponent of distance lowers the utility with distance, whatever its sign.
			double distanceExponent = -Math.Abs(m_paramsSupport.GetDoubleValue(DISTANCE_COEFFICIENT));

			// Attraction of each store: product of its variables raised to their exponents.
			double[] attraction = new double[m_sites.Count];
			for (int i = 0; i < attraction.Length; i++)
			{
				attraction[i] = 1;
			}
			IGPValueTable table = m_paramsSupport.UnpackGPValue(ATTRACTION_VARIABLES) as IGPValueTable;
			if (table != null)
			{
				for (int record = 0; record < table.RecordCount; record++)
				{
					IArray values = table.GetRecord(record);
					string fieldName = ((IGPValue)values.get_Element(0)).GetAsText();
					double exponent = double.Parse(((IGPValue)values.get_Element(1)).GetAsText(), CultureInfo.InvariantCulture);
					int fieldIndex = m_storesClass.FindField(fieldName);
					if (fieldIndex < 0)
					{
						throw new BAException(string.Format("Field '{0}' is not found in the store layer.", fieldName));
					}
					for (int i = 0; i < m_sites.Count; i++)
					{
						object value = m_sites[i].Feature.get_Value(fieldIndex);
						double variable = (value == null || value is DBNull) ? 0 : Convert.ToDouble(value, CultureInfo.InvariantCulture);
						if (variable <= 0)
						{
							throw new BAException(string.Format("Store {0} has no positive value in field {1}.", m_sites[i].ID, fieldName));
						}
						attraction[i] *= Math.Pow(variable, exponent);
					}
				}
			}

			IEnvelope extent = GPThiessenPolygons.StudyArea(m_sites).Envelope;
			int[,] winners = MostProbableStores(m_sites, attraction, distanceExponent, extent, GRID_SIZE);

			double cellWidth = extent.Width / GRID_SIZE;
			double cellHeight = extent.Height / GRID_SIZE;
			ISpatialReference spatialReference = m_sites[0].Location.SpatialReference;
			IGeometry[] shapes = new IGeometry[m_sites.Count];
			for (int row = 0; row < GRID_SIZE; row++)
			{
				TradeAreaFunctionUtilities.CheckCancel(m_trackCancel);
				double yMin = extent.YMin + row * cellHeight;
				// Neighbouring cells of one store in a row make one rectangle.
				int start = 0;
				for (int column = 1; column <= GRID_SIZE; column++)
				{
					if (column < GRID_SIZE && winners[row, column] == winners[row, start])
						continue;
					int store = winners[row, start];
					IGeometry run = TradeAreaFunctionUtilities.Rectangle(
						extent.XMin + start * cellWidth, yMin,
						extent.XMin + column * cellWidth, yMin + cellHeight, spatialReference);
					shapes[store] = shapes[store] == null ? run : ((ITopologicalOperator)shapes[store]).Union(run);
					start = column;
				}
			}

			IList<IList<IGeometry>> areas = new List<IList<IGeometry>>();
			for (int i = 0; i < m_sites.Count; i++)
			{
				List<IGeometry> area = new List<IGeometry>();
				if (shapes[i] != null)
				{
					area.Add(shapes[i]);
				}
				areas.Add(area);
			}
			return areas;
		}

		/// <summary>
		/// For each grid cell (row, column) the index of the store with the highest Huff
		/// probability at the cell's center.
		/// </summary>
		internal static int[,] MostProbableStores(IList<TradeAreaFunctionUtilities.Site> sites, double[] attraction,
			double distanceExponent, IEnvelope extent, int gridSize)
		{
			double cellWidth = extent.Width / gridSize;
			double cellHeight = extent.Height / gridSize;
			// Distances shorter than half a cell count as half a cell.
			double minDistance = Math.Max(Math.Min(cellWidth, cellHeight) / 2, 1e-9);
			int[,] winners = new int[gridSize, gridSize];
			for (int row = 0; row < gridSize; row++)
			{
				double y = extent.YMin + (row + 0.5) * cellHeight;
				for (int column = 0; column < gridSize; column++)
				{
					double x = extent.XMin + (column + 0.5) * cellWidth;
					int best = 0;
					double bestUtility = double.MinValue;
					for (int i = 0; i < sites.Count; i++)
					{
						double dx = sites[i].Location.X - x;
						double dy = sites[i].Location.Y - y;
						double distance = Math.Max(Math.Sqrt(dx * dx + dy * dy), minDistance);
						double utility = attraction[i] * Math.Pow(distance, distanceExponent);
						if (utility > bestUtility)
						{
							bestUtility = utility;
							best = i;
						}
					}
					winners[row, column] = best;
				}
			}
			return winners;
		}
	}
}
