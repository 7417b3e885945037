/*
 * Assigns customers to stores in two steps, and InitFunction must run before ExecuteFunction
 * because it sets the fields ExecuteFunction reads. InitFunction checks both layers and reads
 * every store of the input class into m_sites. ExecuteFunction adds the link field if it is
 * missing, then walks an update cursor over the customers. Each located customer is passed to the
 * derived FindSite, and the store's ID is written back to the customer.
 */
using System;
using System.Collections.Generic;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;

using dalraRa.Common;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Body of the functions that assign customers to stores: each customer (all, or the selected
	/// ones) gets the ID of its store in LinkField, which is added to the customer layer when it
	/// is missing. Which store a customer gets is up to the function. OutputFeatureClass is set to
	/// the customers' feature class, the input of the tool that runs next.
	/// </summary>
	public abstract class BaseAssignCustomersFunction : BaseGPFunction
	{
		public const string INPUT_FEATURE_LAYER = "InputFeatureLayer";
		public const string ID_FIELD = "IDField";
		public const string CUSTOMER_LAYER = "CustomerLayer";
		public const string WAY_TO_DEFINE_LINK_FIELD = "WayToDefineLinkField";
		public const string LINK_FIELD = "LinkField";
		public const string USE_SELECTED_FEATURES = "UseSelectedFeatures";
		public const string OUTPUT_FEATURE_CLASS = "OutputFeatureClass";

		protected List<TradeAreaFunctionUtilities.Site> m_sites;
		protected IFeatureLayer m_customerLayer;
		protected string m_linkField;

		protected virtual string InputDisplayName
		{
			get { return "Store Layer"; }
		}

		public override IArray ParameterInfo
		{
			get
			{
				// Clears the list first so that each read builds the seven parameters afresh
				// rather than adding to the ones already there.
				m_paramsSupport.Clear();
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(INPUT_FEATURE_LAYER,
					InputDisplayName, new GPFeatureLayerTypeClass(), null));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(ID_FIELD, "ID Field", ""));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(CUSTOMER_LAYER,
					"Customer Layer", new GPFeatureLayerTypeClass(), null));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(WAY_TO_DEFINE_LINK_FIELD,
					"Create Link Field", new GPBooleanTypeClass(), true));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(LINK_FIELD, "Link Field", ""));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateInputParam(USE_SELECTED_FEATURES,
					"Use Selected Customers", new GPBooleanTypeClass(), false));
				m_paramsSupport.AddParameter(m_paramsSupport.CreateOutputParam(OUTPUT_FEATURE_CLASS,
					"Customers", new GPStringTypeClass()));
				return m_paramsSupport.Parameters;
			}
		}

		public override IGPMessages Validate(IArray paramvalues, bool updateValues, IGPEnvironmentManager envMgr)
		{
			base.Validate(paramvalues, updateValues, envMgr);
			// Validate only checks that the link field is named; a missing store or customer layer
			// is caught at run time, in InitFunction.
			if (string.IsNullOrEmpty(m_paramsSupport.GetFieldValue(LINK_FIELD)))
			{
				m_paramsSupport.ParamMessages.AddError(1, "The customers' store ID field is not set.");
			}
			return m_paramsSupport.ParamMessages;
		}

		protected override bool InitFunction(IGPMessages messages)
		{
			if (!base.InitFunction(messages))
				return false;

			IFeatureLayer input = m_paramsSupport.GetFeatureLayer(INPUT_FEATURE_LAYER);
			m_customerLayer = m_paramsSupport.GetFeatureLayer(CUSTOMER_LAYER);
			if (input == null || input.FeatureClass == null || m_customerLayer == null || m_customerLayer.FeatureClass == null)
			{
				throw new BAException("The store (or trade area) layer and the customer layer must be set.");
			}
			// Passes no selection and SITES_ALL, so every store of the class is a candidate
			// whatever is selected on the store layer.
			m_sites = TradeAreaFunctionUtilities.ReadSites(input.FeatureClass, null,
				m_paramsSupport.GetFieldValue(ID_FIELD), TradeAreaFunctionUtilities.SITES_ALL, "");
			m_linkField = m_paramsSupport.GetFieldValue(LINK_FIELD);
			if (string.IsNullOrEmpty(m_linkField))
			{
				throw new BAException("The customers' store ID field is not set.");
			}
			return true;
		}

		protected override void ExecuteFunction(IGPMessages messages)
		{
			base.ExecuteFunction(messages);

			IFeatureClass customers = m_customerLayer.FeatureClass;
			// FindField gives -1 for a missing field. AddField returns nothing, so a 64-character
			// string field is added and its index is looked up again.
			int linkIndex = customers.FindField(m_linkField);
			if (linkIndex < 0)
			{
				IFieldEdit field = new FieldClass();
				field.Name_2 = m_linkField;
				field.Type_2 = esriFieldType.esriFieldTypeString;
				field.Length_2 = 64;
				customers.AddField(field);
				linkIndex = customers.FindField(m_linkField);
			}

			// A null set means all customers. If selected customers are asked for but the layer
			// has no selection, the set stays empty and no customer is updated.
			HashSet<int> selected = null;
			if (m_paramsSupport.GetBoolValue(USE_SELECTED_FEATURES))
			{
				selected = new HashSet<int>();
				IFeatureSelection selection = m_customerLayer as IFeatureSelection;
				if (selection != null && selection.SelectionSet != null)
				{
					IEnumIDs ids = selection.SelectionSet.IDs;
					ids.Reset();
					// IEnumIDs.Next returns -1 once the IDs run out, which ends the loop.
					for (int oid = ids.Next(); oid >= 0; oid = ids.Next())
						selected.Add(oid);
				}
			}

			int assigned = 0;
			IFeatureCursor cursor = customers.Update(null, false);
			try
			{
				for (IFeature customer = cursor.NextFeature(); customer != null; customer = cursor.NextFeature())
				{
					TradeAreaFunctionUtilities.CheckCancel(m_trackCancel);
					if (selected != null && !selected.Contains(customer.OID))
						continue;
					IGeometry shape = customer.ShapeCopy;
					// A customer with no shape or an empty shape is skipped and keeps whatever
					// link value it had.
					if (shape == null || shape.IsEmpty)
						continue;
					// A point is used as it is; any other shape is cast to IArea and its centroid
					// is used.
					IPoint location = shape as IPoint ?? ((IArea)shape).Centroid;
					TradeAreaFunctionUtilities.Site site = FindSite(location);
					// Writes DBNull when FindSite finds no store, which clears an earlier
					// assignment; only customers given a store add to the count.
					customer.set_Value(linkIndex, site == null ? (object)DBNull.Value : site.ID);
					cursor.UpdateFeature(customer);
					if (site != null)
						assigned++;
				}
				cursor.Flush();
			}
			finally
			{
				// The COM cursor is released even when CheckCancel throws partway through the
				// loop.
				Marshal.ReleaseComObject(cursor);
			}

			IDataset dataset = customers as IDataset;
			if (dataset != null && m_paramsSupport.Name2Parameter(OUTPUT_FEATURE_CLASS) != null)
			{
				// The output is the workspace path joined with the dataset name. For example,
				// workspace W and dataset Customers give W\Customers.
				m_paramsSupport.SetValueAsText(OUTPUT_FEATURE_CLASS, System.IO.Path.Combine(dataset.Workspace.PathName, dataset.Name));
			}
			messages.AddMessage(string.Format("{0}: {1} customers assigned.", m_displayName, assigned));
		}

		/// <summary>
		/// The store (or trade area) the customer at the location goes to; null for none.
		/// </summary>
		protected abstract TradeAreaFunctionUtilities.Site FindSite(IPoint location);
	}
}
