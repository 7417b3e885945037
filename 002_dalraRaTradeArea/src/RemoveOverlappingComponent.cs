/*
 * Builds a new trade-area layer from an existing one. Init chains three pages: the store layer
 * page, the trade-area assignment page and the name page. Execute reads what those pages left in
 * the result properties and picks sites from the store layer by the chosen way. ReadAreas then
 * gathers each site's areas into one list per site, in the same order as the sites. Execute
 * creates the project item and an output feature class with the store fields and the area layer's
 * spatial reference, and hands sites and areas to WriteAreas.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

using BAInterfaces;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.GpFunctions;

namespace dalraRa.TradeArea
{
	/// <summary>
	/// Removes the overlap of existing trade areas (ToolsRemoveOverlappingCommand): every part
	/// of the areas that several stores share goes to the nearest of those stores. The stores come
	/// from the store layer page, the areas from a trade-area layer whose field names each area's
	/// store; the result is a new trade-area layer of the active project.
	/// </summary>
	[ComVisible(true)]
	[Guid("C8D0E2F4-A6B8-4C0D-9E1F-3A5B7C9D1E23")]
	[ClassInterface(ClassInterfaceType.None)]
	public class RemoveOverlappingComponent : BaseTAComponent
	{
		private const string NAME = "Remove Overlapping";
		private const string SUBCATEGORY = "Popular Trade Areas";

		public override string Name
		{
			get { return NAME; }
		}

		public override string Caption
		{
			get { return "Remove Overlapping"; }
		}

		public override string Subcategory
		{
			get { return SUBCATEGORY; }
		}

		public override string DefaultItemName
		{
			get
			{
				// A DefaultName property set on the component replaces the fixed name; a null or
				// empty value falls back to it.
				string name = GetProperty("DefaultName") as string;
				return string.IsNullOrEmpty(name) ? "Non-overlapping areas" : name;
			}
		}

		public override int Init(object Application, IPropertySet propertySet)
		{
			base.Init(Application, propertySet);

			string caption = RMW.GetStr("IDS_TRADE_AREA_WIZARD", this);
			// Each page is added after the page passed as its predecessor, so the wizard runs
			// store layer, then area layer, then the name page chained after the areas page.
			IBA9WizardPage storePage = AddPage(new StoreLayerPage(), null, caption);
			IBA9WizardPage areasPage = AddPage(new TradeAreaAssignPage(), storePage, caption);
			AddTANamePage(areasPage, false, false, caption);
			return 0;
		}

		public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
		{
			// The steps depend on this order: sites come before areas because ReadAreas needs
			// their IDs, and the item comes before the output class because the class path comes
			// from the item's main layer.
			ExecuteWithWaitCursor(delegate
			{
				string name, comments;
				GetBaseParams(resultProperties, out name, out comments);

				IFeatureLayer storeLayer = (IFeatureLayer)GetProperty("StoresLayer", resultProperties);
				string storeIdField = (string)GetProperty("StoresIDField", resultProperties);
				string way = (string)GetProperty("StoresWay", resultProperties);
				// Read with as, so a missing or non-string single-site ID becomes null instead of
				// throwing like the direct casts around it.
				string storeId = GetProperty("StoresIDValue", resultProperties) as string;
				IFeatureLayer areaLayer = (IFeatureLayer)GetProperty("TradeAreaLayer", resultProperties);
				string areaIdField = (string)GetProperty("TradeAreaLayerIDField", resultProperties);

				// Any way other than Single_Site or Selected_Sites, including null, selects all
				// sites.
				string filter = way == "Single_Site" ? TradeAreaFunctionUtilities.SITES_SINGLE
					: (way == "Selected_Sites" ? TradeAreaFunctionUtilities.SITES_SELECTED : TradeAreaFunctionUtilities.SITES_ALL);
				// A layer without selection support passes a null selection set to ReadSites.
				IFeatureSelection selection = storeLayer as IFeatureSelection;
				List<TradeAreaFunctionUtilities.Site> sites = TradeAreaFunctionUtilities.ReadSites(storeLayer.FeatureClass,
					selection != null ? selection.SelectionSet : null, storeIdField, filter, storeId);

				// ReadAreas returns one list per site in site order, so areasOfSites[i] holds the
				// areas of sites[i].
				IList<IList<IGeometry>> areasOfSites = ReadAreas(areaLayer.FeatureClass, areaIdField, sites);

				IBAProject project = Utilities.GetActiveProject(m_application);
				IBAFolder folder = project.TradeAreasFolder;
				IBAFolderItem item = CreateTAItem(name, folder);
				string fcPath = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(((IBAMultiLayerItem)item).MainLayerPath);

				IFeatureClass storeClass = storeLayer.FeatureClass;
				// Fields come from the store class but the spatial reference comes from the area
				// layer, whose shapes are the geometries written.
				IFeatureClass output = TradeAreaFunctionUtilities.CreateOutputFeatureClass(fcPath,
					TradeAreaFunctionUtilities.OutputFields(storeClass.Fields, ((IGeoDataset)areaLayer.FeatureClass).SpatialReference));
				TradeAreaFunctionUtilities.WriteAreas(sites, areasOfSites, true, false, output, storeIdField, null);

				// The item is saved only after all features have been written.
				SaveItem(item, folder, wizardParams, comments, "Failed to create Trade Area");
			});
		}

		/// <summary>
		/// The areas of each store, innermost first (by the RING field where the layer has one,
		/// else by size); areas of stores not among the sites are left out.
		/// </summary>
		private static IList<IList<IGeometry>> ReadAreas(IFeatureClass areas, string idFieldName,
			List<TradeAreaFunctionUtilities.Site> sites)
		{
			// A missing ID field stops the run with a BAException before any feature is read; a
			// missing RING field only switches the ordering to shape area.
			int idIndex = areas.FindField(idFieldName);
			if (idIndex < 0)
				throw new BAException(string.Format("Field '{0}' is not found in the trade area layer.", idFieldName));
			int ringIndex = areas.FindField(TradeAreaFunctionUtilities.RING_FIELD);

			// Keyed by site ID, so only features matching a site are kept; sites sharing an ID end
			// up with the same list, because the later assignment replaces the earlier one.
			Dictionary<string, List<KeyValuePair<double, IGeometry>>> byStore = new Dictionary<string, List<KeyValuePair<double, IGeometry>>>();
			foreach (TradeAreaFunctionUtilities.Site site in sites)
				byStore[site.ID] = new List<KeyValuePair<double, IGeometry>>();

			IFeatureCursor cursor = areas.Search(null, false);
			try
			{
				for (IFeature feature = cursor.NextFeature(); feature != null; feature = cursor.NextFeature())
				{
					// IDs are compared as invariant-culture strings, so a numeric field value 12
					// matches a site ID of "12".
					string id = Convert.ToString(feature.get_Value(idIndex), CultureInfo.InvariantCulture);
					List<KeyValuePair<double, IGeometry>> list;
					IGeometry shape = feature.ShapeCopy;
					// Features with no matching site, a null shape or an empty shape are skipped.
					if (!byStore.TryGetValue(id, out list) || shape == null || shape.IsEmpty)
						continue;
					// For example, rings of 1, 3 and 5 sort as 1, 3, 5; without a RING field, a 2
					// km² polygon sorts before a 10 km² one.
					double order = ringIndex >= 0 ? Convert.ToDouble(feature.get_Value(ringIndex), CultureInfo.InvariantCulture)
						: ((IArea)shape).Area;
					list.Add(new KeyValuePair<double, IGeometry>(order, shape));
				}
			}
			finally
			{
				// Released in finally so the cursor is freed even when a value conversion throws.
				Marshal.ReleaseComObject(cursor);
			}

			List<IList<IGeometry>> result = new List<IList<IGeometry>>();
			foreach (TradeAreaFunctionUtilities.Site site in sites)
			{
				List<KeyValuePair<double, IGeometry>> list = byStore[site.ID];
				// A site with no areas keeps an empty list, so the result has one entry for each
				// site.
				list.Sort((a, b) => a.Key.CompareTo(b.Key));
				result.Add(list.ConvertAll(p => p.Value));
			}
			return result;
		}
	}
}
