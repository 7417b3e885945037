/*
 * Builds drive-time areas around stores with a pluggable service-area solver. ParameterInfo
 * declares the inputs. ValidateValues parses the cut-offs and units and checks the solver before
 * anything runs. CreateAreas then converts distance cut-offs to miles, runs the solver over every
 * store location at once, and regroups the flat result array into one list of areas per store.
 * That list is reprojected to the store class where needed and handed back to the base class.
 * CreateSolver and ParseDriveTimeUnits are shared by validation and execution, so both stages read
 * the parameters the same way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

using BACommonInterfacesLib;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;

using dalraRa.Common;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Drive-time areas: the solver of the chosen algorithm (Solver_Id, see
	/// BAServiceAreaSolversFactory) builds one area per store and cut-off (Radius, "5;10;15;", in
	/// the drive-time unit MeasureUnits: minutes or a distance). Donut and RemoveOverlap are applied
	/// to the solver's areas like to rings.
	/// </summary>
	[Guid("E2AFB5E8-0DD0-4297-8B3F-CD573E6C8DA6")]
	[ClassInterface(ClassInterfaceType.None)]
	public class GPDriveTime : BaseTradeAreaFunction
	{
		public const string GPNAME = "DriveTime";
		public const string RADIUS = "Radius";
		public const string SHOW_TRAVERSED_STREETS = "ShowTraverceStreets";
		public const string JOIN_STREET_ATTRIBUTES = "JoinStreetAttr";
		public const string BORDER_SHAPE = "BorderShape";
		public const string SOLVER_ID = "Solver_Id";
		public const string BARRIER_FEATURE_CLASSES = "BarrierFeatureClasses";
		public const string OUT_TRAVERSED_FEATURE_CLASS = "OutTraveseFeatureClass";

		public GPDriveTime()
		{
			m_name = GPNAME;
			m_displayName = "Drive Time";
			m_description = "Creates drive-time areas around stores.";
			m_helpContext = 0;
		}

		/// <summary>
		/// The algorithm that the drive-time page selects first: the factory's default.
		/// </summary>
		public static string GetEnabledAlgorithmID()
		{
			return BAServiceAreaSolversFactory.DefaultAlgorithm;
		}

		/// <summary>
		/// Whether the algorithm's solver can output the traversed streets; when not, the message
		/// says so.
		/// </summary>
		public static bool IsTraversedStreetsSupportedBySolver(ServiceAreaAlgorithm algorithm, out string errorMessage)
		{
			errorMessage = null;
			// A null algorithm, or an ID the factory cannot build, ends in the generic wording
			// because there is no solver name to report.
			IServiceAreaSolver solver = algorithm == null ? null : BAServiceAreaSolversFactory.CreateSolver(algorithm.SolverID);
			if (solver != null && solver.SupportTraversedStreets)
				return true;
			errorMessage = string.Format("{0} doesn't create traversed streets.",
				solver == null ? "The drive-time method" : solver.Name);
			return false;
		}

		public override IArray ParameterInfo
		{
			get
			{
				// Clearing first lets the getter be read any number of times without duplicating
				// entries; subclasses call it and then append their own parameters to the same
				// support object.
				m_paramsSupport.Clear();
				AddStoreParameters();
				// The parameter name comes from the virtual property, so a subclass can store its
				// cut-offs under another key while reusing this declaration.
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(RadiiParameterName, "Drive Time Cut-offs", ""));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(MEASURE_UNITS, "Units", ""));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(DONUT,
					"Donut Areas", new GPBooleanTypeClass(), false));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(REMOVE_OVERLAP,
					"Remove Overlap", new GPBooleanTypeClass(), false));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(BORDER_SHAPE,
					"Detailed Border", new GPBooleanTypeClass(), false));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(SHOW_TRAVERSED_STREETS,
					"Create Traversed Streets", new GPBooleanTypeClass(), false));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(JOIN_STREET_ATTRIBUTES,
					"Join Street Attributes", new GPBooleanTypeClass(), false));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(SOLVER_ID, "Method", ""));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(BARRIER_FEATURE_CLASSES,
					"Barriers", new GPMultiValueTypeClass(), null, false));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(OUT_TRAVERSED_FEATURE_CLASS,
					"Traversed Streets", new GPStringTypeClass(), null, false));
				AddOutputParameter();
				return m_paramsSupport.Parameters;
			}
		}

		/// <summary>
		/// Name of the cut-offs parameter (text, "5;10;15;").
		/// </summary>
		protected virtual string RadiiParameterName
		{
			get { return RADIUS; }
		}

		protected List<double> CutOffs
		{
			get
			{
				// A missing value is read as empty text, so Split always gets a string; a trailing
				// ";" as in "5;10;15;" adds an empty item to what ParseRadii receives.
				string text = m_paramsSupport.GetStringValue(RadiiParameterName) ?? "";
				return TradeAreaFunctionUtilities.ParseRadii(text.Split(';').Cast<object>());
			}
		}

		protected override void ValidateValues()
		{
			// The cut-offs and units are read only to run their parsing now, so bad text fails at
			// validation instead of during execution.
			List<double> cutOffs = CutOffs;
			bool isTime;
			ParseDriveTimeUnits(m_paramsSupport.GetStringValue(MEASURE_UNITS), out isTime);
			IBAServiceAreaSolver3 solver = CreateSolver();
			// Requesting traversed streets from a solver that cannot produce them is rejected
			// here, before any solving starts.
			if (m_paramsSupport.GetBoolValue(SHOW_TRAVERSED_STREETS) && !solver.SupportTraversedStreets)
			{
				throw new BAException(string.Format("{0} doesn't create traversed streets.", solver.Name));
			}
		}

		protected override IList<IList<IGeometry>> CreateAreas(IGPMessages messages)
		{
			List<double> cutOffs = CutOffs;
			bool isTime;
			esriUnits units = ParseDriveTimeUnits(m_paramsSupport.GetStringValue(MEASURE_UNITS), out isTime);
			// Time cut-offs pass through unchanged, while distance cut-offs are converted to
			// miles; for example, 5 with kilometers becomes about 3.107.
			double[] radii = cutOffs.Select(c => isTime ? c : new UnitConverterClass().ConvertUnits(c, units, esriUnits.esriMiles)).ToArray();

			IBAServiceAreaSolver3 solver = CreateSolver();
			solver.CalcMethod = (int)(isTime
				? esriBAServiceAreaCalcMethod.esriBASACM_TimeBased
				: esriBAServiceAreaCalcMethod.esriBASACM_DistanceBased);
			// Donuts and overlap are cut here, for every solver alike.
			solver.Donut = false;
			// The facilities follow the order of m_sites, which is the order the result array is
			// indexed by below.
			solver.Facilities = m_sites.Select(s => (object)s.Location).ToArray();
			solver.Radii = radii;
			solver.Solve();

			IGeometry[] results = solver.ResultServiceAreas as IGeometry[];
			// The solver must return exactly one area per store and cut-off; for 3 stores and 2
			// cut-offs that is 6, and any other count stops the run.
			if (results == null || results.Length != m_sites.Count * radii.Length)
			{
				throw new BAException(string.Format("{0} returned {1} areas for {2} stores and {3} cut-offs.",
					solver.Name, results == null ? 0 : results.Length, m_sites.Count, radii.Length));
			}

			ISpatialReference spatialReference = ((IGeoDataset)m_storesClass).SpatialReference;
			IList<IList<IGeometry>> areas = new List<IList<IGeometry>>();
			for (int i = 0; i < m_sites.Count; i++)
			{
				List<IGeometry> storeAreas = new List<IGeometry>();
				for (int ring = 0; ring < radii.Length; ring++)
				{
					// Results are laid out store by store: with 2 cut-offs, store 1's first ring
					// is element 1*2+0 = 2.
					IGeometry area = results[i * radii.Length + ring];
					// An area is projected only when both spatial references are known and their
					// factory codes differ; an area with no reference is kept as returned.
					if (spatialReference != null && area.SpatialReference != null &&
						area.SpatialReference.FactoryCode != spatialReference.FactoryCode)
					{
						area.Project(spatialReference);
					}
					storeAreas.Add(area);
				}
				areas.Add(storeAreas);
			}
			return areas;
		}

		/// <summary>
		/// The solver of the algorithm named by Solver_Id (the default algorithm when empty).
		/// </summary>
		private IBAServiceAreaSolver3 CreateSolver()
		{
			string algorithmName = m_paramsSupport.GetStringValue(SOLVER_ID);
			// An empty Solver_Id falls back to the factory's default algorithm.
			if (string.IsNullOrEmpty(algorithmName))
			{
				algorithmName = GetEnabledAlgorithmID();
			}
			ServiceAreaAlgorithm algorithm = BAServiceAreaSolversFactory.FindAlgorithm(algorithmName);
			IBAServiceAreaSolver3 solver = algorithm == null ? null : BAServiceAreaSolversFactory.CreateSolver(algorithm.SolverID);
			// An unknown algorithm name and a solver the factory cannot create both end in the
			// same error.
			if (solver == null)
			{
				throw new BAException(string.Format("The drive-time method '{0}' is not available.", algorithmName));
			}
			return solver;
		}

		/// <summary>
		/// Reads a drive-time unit: minutes (isTime; also written as esriUnknownUnits or 0) or a
		/// distance unit as GetMeasureUnitValue reads it.
		/// </summary>
		internal static esriUnits ParseDriveTimeUnits(string text, out bool isTime)
		{
			isTime = false;
			string unit = (text ?? "").Trim();
			if (unit.Length == 0)
			{
				throw new BAException("The drive-time units are not set.");
			}
			// This time check runs first, so "0" is read as minutes and never reaches the integer
			// cast below.
			if (unit.IndexOf("minute", StringComparison.OrdinalIgnoreCase) >= 0 || unit == "0" ||
				string.Equals(unit, esriUnits.esriUnknownUnits.ToString(), StringComparison.OrdinalIgnoreCase))
			{
				isTime = true;
				return esriUnits.esriUnknownUnits;
			}
			int number;
			// Any other integer is cast straight to esriUnits, for example "3" to the member whose
			// value is 3.
			if (int.TryParse(unit, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
			{
				return (esriUnits)number;
			}
			// Names match case-insensitively, either as given or with the "esri" prefix added, so
			// "miles" and "esriMiles" both give esriMiles.
			foreach (string candidate in new string[] { unit, "esri" + unit })
			{
				foreach (string name in Enum.GetNames(typeof(esriUnits)))
				{
					if (string.Equals(name, candidate, StringComparison.OrdinalIgnoreCase))
						return (esriUnits)Enum.Parse(typeof(esriUnits), name);
				}
			}
			throw new BAException(string.Format("Unknown drive-time units '{0}'.", unit));
		}
	}
}
