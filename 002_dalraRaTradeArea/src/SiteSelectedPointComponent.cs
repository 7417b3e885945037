/*
 * Takes its site from the current map selection instead of a wizard page. Init walks the focus
 * map's layers in order and stops at the first feature layer whose selection holds exactly one
 * feature with a point shape. It stores that point and a name built from the layer name and object
 * ID. When no layer qualifies, a BAException stops the wizard from starting.
 */
using System;
using System.Runtime.InteropServices;

using BAInterfaces;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using dalraRa.Common;

namespace dalraRa.TradeArea
{
	/// <summary>
	/// Rings around the one point feature selected on the map (SiteProspectingSelectedPointCommand
	/// is enabled only then); the site is named after the layer and the feature.
	/// </summary>
	[ComVisible(true)]
	[Guid("B5C7D9E1-F3A5-4B7C-9D1E-2F4A6B8C0D46")]
	[ClassInterface(ClassInterfaceType.None)]
	public class SiteSelectedPointComponent : BaseSiteProspectingComponent
	{
		public override string Name
		{
			get { return "Site Prospecting by Selected Point"; }
		}

		public override string Caption
		{
			get { return "Site Prospecting by Selected Point"; }
		}

		public override int Init(object Application, IPropertySet propertySet)
		{
			int result = base.Init(Application, propertySet);

			IMxDocument doc = m_application.Document as IMxDocument;
			IMap map = doc.FocusMap;
			for (int i = 0; i < map.LayerCount; i++)
			{
				IFeatureLayer layer = map.get_Layer(i) as IFeatureLayer;
				IFeatureSelection selection = layer as IFeatureSelection;
				// Layers that are not feature layers give a null selection and are skipped, as are
				// empty selections and selections of several features; a layer with 3 selected
				// points is passed over.
				if (selection == null || selection.SelectionSet == null || selection.SelectionSet.Count != 1)
					continue;
				IEnumIDs ids = selection.SelectionSet.IDs;
				ids.Reset();
				// After Reset, the first Next gives the one selected object ID.
				IFeature feature = layer.FeatureClass.GetFeature(ids.Next());
				IPoint point = feature.ShapeCopy as IPoint;
				if (point == null)
					continue;
				SetProperty(SITE_POINT, point);
				// For example, feature 17 of a layer named Stores becomes "Stores 17".
				SetProperty(SITE_NAME, layer.Name + " " + feature.OID);
				break;
			}
			// The property is still null only when no layer supplied a single selected point.
			if (GetProperty(SITE_POINT) == null)
				throw new BAException("Select one point on the map");
			return result;
		}

		protected override IBA9WizardPage CreateSitePage()
		{
			return null;
		}
	}
}
