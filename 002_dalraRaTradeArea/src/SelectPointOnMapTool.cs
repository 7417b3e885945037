using System;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

using dalraRa.Common;

namespace dalraRa.TradeArea
{
	/// <summary>
	/// Map tool of SiteProspectingPointOnMapCommand: a click on the map makes the clicked point
	/// the site and opens the site prospecting wizard for it.
	/// </summary>
	[ComVisible(true)]
	[Guid("0A2B4C6D-8E0F-4A2B-9C6D-7E9F1A3B5C91")]
	[ClassInterface(ClassInterfaceType.None)]
	public class SelectPointOnMapTool : BaseTool
	{
		public SelectPointOnMapTool()
		{
			m_caption = "Select Point on Map";
			m_name = "BA9SelectPointOnMapTool";
			m_message = "Click the map where the site is";
			m_tooltip = "Select Point on Map";
		}

		/// <summary>
		/// The same check as the other site prospecting commands: the extension enabled and the
		/// default licence check succeeded.
		/// </summary>
		public override bool Enabled
		{
			get { return UtilitiesDesktop.IsBAExtensionEnabled() && LicenseCheckerForRequiredLayers.IsDefaultCheckSucceeded; }
		}

		public override void OnMouseDown(int button, int shift, int x, int y)
		{
			IMxDocument doc = m_App.Document as IMxDocument;
			IPoint point = doc.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(x, y);
			RunSite(point);
		}

		/// <summary>A recorded click replayed at a map point.</summary>
		public override void OnMouseDown(int button, double[] mapPoint)
		{
			IPoint point = new PointClass();
			point.PutCoords(mapPoint[0], mapPoint[1]);
			RunSite(point);
		}

		private void RunSite(IPoint point)
		{
			SiteProspectingFindDialogComponent component = new SiteProspectingFindDialogComponent(point, "Point on map");
			BaseCommand.ExecuteComponent(component, new PropertySetClass(), m_App, new PropertySetClass(), null, null);
		}
	}
}
