/*
 * Builds a trade-area layer of circles around one prospective site. Init sets up the wizard: the
 * derived class's site page if there is one, then the rings page, then a name page that offers
 * neither deferring nor a report. Execute reads the site point and name, the ring radii, units and
 * donut flag, and moves the point into the focus map's spatial reference when it can. It then
 * draws one circle per radius and writes them to the main feature class of a new item in the
 * project's trade-areas folder, and saves the item. The work runs inside ExecuteWithWaitCursor, so
 * any failure except a cancel is reported as this component's.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using BAInterfaces;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using dalraRa.Common;
using dalraRa.GpFunctions;

namespace dalraRa.TradeArea
{
	/// <summary>
	/// Base of the site prospecting components: rings around one prospective site (a point found
	/// by address, typed as coordinates, selected on the map or clicked) as a trade-area layer of
	/// the active project. A derived component adds the page that finds the site (writing
	/// SitePoint and SiteName) or gives the site itself; the ring page and the name page follow.
	/// </summary>
	[ComVisible(true)]
	public abstract class BaseSiteProspectingComponent : BaseTAComponent
	{
		/// <summary>
		/// Result-property keys that DefaultItemName and Execute read for the site.
		/// </summary>
		public const string SITE_POINT = "SitePoint";
		public const string SITE_NAME = "SiteName";

		private const string SUBCATEGORY = "Site Prospecting";

		public override string Subcategory
		{
			get { return SUBCATEGORY; }
		}

		public override string DefaultItemName
		{
			get
			{
				string name = GetProperty(SITE_NAME) as string;
				// Before a site is known, the item name falls back to "Site".
				return string.IsNullOrEmpty(name) ? "Site" : name;
			}
		}

		/// <summary>The page that finds the site; null when the component is given the site.</summary>
		protected abstract IBA9WizardPage CreateSitePage();

		public override int Init(object Application, IPropertySet propertySet)
		{
			base.Init(Application, propertySet);

			string caption = RMW.GetStr("IDS_TRADE_AREA_WIZARD", this);
			IBA9WizardPage sitePage = CreateSitePage();
			// When CreateSitePage returns null, the rings page is added with a null previous page,
			// so it opens the wizard.
			if (sitePage != null)
				AddPage(sitePage, null, caption);
			IBA9WizardPage ringsPage = AddPage(new SiteRingsPage(),
				sitePage, caption);
			// Deferring and reports are both off here, so Execute reads only the name and comments
			// from this page.
			AddTANamePage(ringsPage, false, false, caption);
			return 0;
		}

		public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
		{
			ExecuteWithWaitCursor(delegate
			{
				string name, comments;
				GetBaseParams(resultProperties, out name, out comments);

				IPoint point = GetProperty(SITE_POINT, resultProperties) as IPoint;
				// Execute stops here when no site point has been given or the point is empty.
				if (point == null || point.IsEmpty)
					throw new BAException("The site is not given");
				string siteName = GetProperty(SITE_NAME, resultProperties) as string;
				if (string.IsNullOrEmpty(siteName))
					siteName = "Site";

				// These values come from the rings page; a missing value makes the unboxing casts
				// below throw.
				RingsDefinition rings = (RingsDefinition)GetProperty("RingsDefinition", resultProperties);
				esriUnits units = (esriUnits)GetProperty("MeasureUnits", resultProperties);
				bool donut = (bool)GetProperty("DONUT", resultProperties);

				ISpatialReference spatialReference = MapSpatialReference;
				// The point is projected only when both the map and the point have a spatial
				// reference. It is cloned first so the stored result point keeps its own
				// coordinates. Otherwise the output uses the point's own reference, which may be
				// null.
				if (spatialReference != null && point.SpatialReference != null)
				{
					point = (IPoint)((IClone)point).Clone();
					point.Project(spatialReference);
				}
				else
				{
					spatialReference = point.SpatialReference;
				}
				// ParseRadii takes a list of objects, so the ring values are copied into one. Each
				// parsed radius is turned into map units and becomes a circle centred on the site.
				List<object> radiusValues = new List<object>();
				foreach (object radius in rings.StaticRings.Rings)
					radiusValues.Add(radius);
				List<IGeometry> areas = new List<IGeometry>();
				foreach (double radius in TradeAreaFunctionUtilities.ParseRadii(radiusValues))
					areas.Add(TradeAreaFunctionUtilities.Circle(point,
						TradeAreaFunctionUtilities.ToMapUnits(radius, units, spatialReference)));

				TradeAreaFunctionUtilities.Site site = new TradeAreaFunctionUtilities.Site();
				site.ID = siteName;
				site.Location = point;

				IBAProject project = Utilities.GetActiveProject(m_application);
				IBAFolder folder = project.TradeAreasFolder;
				// CreateTAItem replaces any item that already has this name.
				IBAFolderItem item = CreateTAItem(name, folder);
				string fcPath = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(((IBAMultiLayerItem)item).MainLayerPath);
				IFeatureClass output = TradeAreaFunctionUtilities.CreateOutputFeatureClass(fcPath,
					TradeAreaFunctionUtilities.OutputFields(null, spatialReference));
				// One site with one list of areas; the donut flag is handed on to WriteAreas.
				TradeAreaFunctionUtilities.WriteAreas(new TradeAreaFunctionUtilities.Site[] { site },
					new IList<IGeometry>[] { areas }, false, donut, output, null, null);

				SaveItem(item, folder, wizardParams, comments, "Failed to create Trade Area");
			});
		}

		/// <summary>
		/// Null when there is no application, the document is not a map document, or there is no
		/// focus map.
		/// </summary>
		private ISpatialReference MapSpatialReference
		{
			get
			{
				IMxDocument doc = m_application != null ? m_application.Document as IMxDocument : null;
				return doc != null && doc.FocusMap != null ? doc.FocusMap.SpatialReference : null;
			}
		}
	}
}
