using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;

using dalraRa.Common;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Body of the functions that build trade areas around stores: the store parameters (layer, ID
	/// field, sites filter), the output feature class, and the run itself: read the chosen stores,
	/// let the function build each store's areas (innermost first), then write them, cut to the
	/// nearest store and into donuts when asked.
	/// </summary>
	public abstract class BaseTradeAreaFunction : BaseGPFunction
	{
		public const string INPUT_FEATURE_LAYER = "InputFeatureLayer";
		public const string ID_FIELD = "IDField";
		public const string SITES_FILTER = "All_Or_Single_Or_Selected";
		public const string SITE_ID = "SiteID";
		public const string MEASURE_UNITS = "MeasureUnits";
		public const string REMOVE_OVERLAP = "RemoveOverlap";
		public const string DONUT = "Donut";
		public const string OUTPUT_FEATURE_CLASS = "OutputFeatureClass";

		protected IFeatureClass m_storesClass;
		protected string m_storeIdFieldName;
		protected List<TradeAreaFunctionUtilities.Site> m_sites;
		protected string m_outputPath;
		/// <summary>
		/// The areas written by ExecuteFunction.
		/// </summary>
		protected IFeatureClass m_areas;

		/// <summary>
		/// Name of the store layer parameter (the Thiessen functions call it StoreLayer).
		/// </summary>
		protected virtual string StoreLayerParameterName
		{
			get { return INPUT_FEATURE_LAYER; }
		}

		protected virtual string StoreIDFieldParameterName
		{
			get { return ID_FIELD; }
		}

		/// <summary>
		/// Declares the store layer, its ID field and the sites filter.
		/// </summary>
		protected void AddStoreParameters()
		{
			m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(StoreLayerParameterName,
				"Store Layer", new GPFeatureLayerTypeClass(), null));
			m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(StoreIDFieldParameterName,
				"Store ID Field", new GPStringTypeClass(), null));
			m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(SITES_FILTER,
				"Stores To Use", TradeAreaFunctionUtilities.SITES_ALL));
			m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(SITE_ID,
				"Store ID", ""));
		}

		/// <summary>
		/// Declares the options of rings around the stores (distance units, overlap removal, donut
		/// rings), then the output.
		/// </summary>
		protected void AddRingOptionsAndOutputParameters()
		{
			m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(MEASURE_UNITS,
				"Distance Units", new GPStringTypeClass(), null));
			m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(REMOVE_OVERLAP,
				"Remove Overlap", new GPBooleanTypeClass(), false));
			m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(DONUT,
				"Donut Rings", new GPBooleanTypeClass(), false));
			AddOutputParameter();
		}

		protected void AddOutputParameter()
		{
			m_paramsSupport.AddParameter(m_paramsSupport.CreateOutputParam(OUTPUT_FEATURE_CLASS,
				"Output Feature Class", new GPStringTypeClass()));
		}

		public override IGPMessages Validate(IArray paramvalues, bool updateValues, IGPEnvironmentManager envMgr)
		{
			base.Validate(paramvalues, updateValues, envMgr);
			try
			{
				ValidateValues();
			}
			catch (BAException e)
			{
				m_paramsSupport.ParamMessages.AddError(1, e.Message);
			}
			return m_paramsSupport.ParamMessages;
		}

		/// <summary>
		/// Checks the function's own values (radii, thresholds ...); throws BAException with the
		/// message to show.
		/// </summary>
		protected virtual void ValidateValues()
		{
		}

		protected override bool InitFunction(IGPMessages messages)
		{
			if (!base.InitFunction(messages))
				return false;

			ValidateValues();

			IFeatureLayer storeLayer = m_paramsSupport.GetFeatureLayer(StoreLayerParameterName);
			m_storesClass = storeLayer != null
				? storeLayer.FeatureClass
				: m_paramsSupport.GetFeatureClass(StoreLayerParameterName);
			if (m_storesClass == null)
			{
				throw new BAException("The store layer is not set.");
			}
			m_storeIdFieldName = m_paramsSupport.GetFieldValue(StoreIDFieldParameterName);

			string way;
			string siteId;
			m_paramsSupport.GetSitesFilterValue(out way, out siteId);
			ISelectionSet selection = null;
			IFeatureSelection featureSelection = storeLayer as IFeatureSelection;
			if (featureSelection != null)
			{
				selection = featureSelection.SelectionSet;
			}
			m_sites = TradeAreaFunctionUtilities.ReadSites(m_storesClass, selection, m_storeIdFieldName, way, siteId);

			m_outputPath = m_paramsSupport.GetGPValueAsText(OUTPUT_FEATURE_CLASS);
			if (string.IsNullOrEmpty(m_outputPath))
			{
				throw new BAException("The output feature class is not set.");
			}
			return true;
		}

		protected override void ExecuteFunction(IGPMessages messages)
		{
			base.ExecuteFunction(messages);

			IList<IList<IGeometry>> areas = CreateAreas(messages);

			IFeatureClass output = TradeAreaFunctionUtilities.CreateOutputFeatureClass(AreasPath, GetOutputFields(m_storesClass));
			TradeAreaFunctionUtilities.WriteAreas(m_sites, areas, RemoveOverlap, Donut,
				output, m_storeIdFieldName, m_trackCancel);
			m_areas = output;

			messages.AddMessage(string.Format("{0}: {1} areas written to {2}.",
				m_displayName, output.FeatureCount(null), AreasPath));
		}

		/// <summary>
		/// Where the areas go: the output feature class, unless the function makes something more
		/// of them.
		/// </summary>
		protected virtual string AreasPath
		{
			get { return m_outputPath; }
		}

		/// <summary>
		/// The output's fields: AREA_ID, the stores' fields and RING.
		/// </summary>
		public override IFields GetOutputFields(IFeatureClass inputFeatureClass)
		{
			if (inputFeatureClass == null)
				return null;
			return TradeAreaFunctionUtilities.OutputFields(inputFeatureClass.Fields, ((IGeoDataset)inputFeatureClass).SpatialReference);
		}

		/// <summary>
		/// The areas of each store of m_sites, innermost first.
		/// </summary>
		protected abstract IList<IList<IGeometry>> CreateAreas(IGPMessages messages);

		/// <summary>
		/// Whether each point of overlapping areas goes to its nearest store.
		/// </summary>
		protected virtual bool RemoveOverlap
		{
			get { return m_paramsSupport.GetBoolValue(REMOVE_OVERLAP); }
		}

		/// <summary>
		/// Whether each ring leaves out the rings inside it.
		/// </summary>
		protected virtual bool Donut
		{
			get { return m_paramsSupport.GetBoolValue(DONUT); }
		}

		/// <summary>
		/// The values of a multivalue parameter (radii, thresholds, percentages) as positive
		/// numbers, smallest first; none, or one that isn't a positive number, is an error.
		/// </summary>
		protected List<double> GetRadii(string parameterName)
		{
			ArrayList values = m_paramsSupport.GetMultiValue(parameterName);
			return TradeAreaFunctionUtilities.ParseRadii(values == null ? new object[0] : values.Cast<object>());
		}

		/// <summary>
		/// Converts a distance in the given units to the map units of the store layer.
		/// </summary>
		protected double ToMapUnits(double distance, esriUnits units)
		{
			return TradeAreaFunctionUtilities.ToMapUnits(distance, units, ((IGeoDataset)m_storesClass).SpatialReference);
		}
	}
}
