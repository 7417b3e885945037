/*
 * Defines a site-prospecting command that works on a selected point feature. Enabled walks the
 * focus map's layers, filtered by a UID, and sums the selection counts of point feature classes.
 * It enables the command only when exactly one point feature is selected across all of them, and
 * any exception disables it. Each read of MainComponent builds a new selected-point component.
 */
using System.Runtime.InteropServices;
using dalraRa.Common;
using BaseComponents;
using ESRI.ArcGIS.ArcMapUI;

namespace dalraRa.BAExtension
{
	//***********************SiteSelectedPoint Command***************************************************
	[Guid("B8E2DB94-4CAA-4a02-98F3-710478C4F596")]
	[ComVisible(true)]
	public class SiteProspectingSelectedPointCommand : Common.BaseCommand
	{
		public SiteProspectingSelectedPointCommand()
		{
		    System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessSPSelectedPoint16.png"));
		    this.m_bitmap = bmp.GetHbitmap();
		    System.Drawing.Bitmap lbmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessSPSelectedPoint32.png"));
		    this.m_largeBitmap = lbmp.GetHbitmap();
			this.m_caption = Common.RMW.GetStr("IDS_SITEPROSPECTING_SELECTEDPOINT_CAPTION", typeof(SiteProspectingSelectedPointCommand));
			this.m_name = "BA9SiteProspectingSelect";
			this.m_message = Common.RMW.GetStr("IDS_SITEPROSPECTING_SELECTEDPOINT_MESSAGE", typeof(SiteProspectingSelectedPointCommand));
			
			try
			{
				m_helpContextID = int.Parse(Common.RMW.GetStr("IDS_SITEPROSPECTING_SELECTEDPOINT_HELP_CONTEXT_ID", typeof(SiteProspectingSelectedPointCommand)));
			}
			catch
			{
				m_helpContextID = 0;
			}
		}
		protected override BAInterfaces.IBA9Component MainComponent { get { return new TradeArea.SiteSelectedPointComponent(); } }

		public override bool Enabled
		{
			get
			{
				if (!base.Enabled)
				{
					return false;
				}
				try
				{
					IMxDocument doc = (IMxDocument) m_App.Document;
					ESRI.ArcGIS.Carto.IMap map = doc.FocusMap;
					ESRI.ArcGIS.esriSystem.UID uid = new ESRI.ArcGIS.esriSystem.UID();
					uid.Value = "{40A9E885-5533-11D0-98BE-00805F7CED21}";
					// The second argument, true, also returns layers nested inside group layers.
					// The UID limits which kinds of layer are returned.
					ESRI.ArcGIS.Carto.IEnumLayer enumLayer = map.get_Layers(uid, true);
					ESRI.ArcGIS.Carto.IFeatureLayer layer;
					enumLayer.Reset();
					// The direct cast expects a feature layer. If a cast fails, the catch below
					// disables the command.
					layer = (ESRI.ArcGIS.Carto.IFeatureLayer) enumLayer.Next();
					int count = 0;
					while (layer != null)
					{
                        ESRI.ArcGIS.Geodatabase.IFeatureClass featureClass = layer.FeatureClass;
						// Layers with no feature class, a non-point shape type or no selection set
						// add nothing to the count.
						if (featureClass != null && featureClass.ShapeType == ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPoint &&
							(layer as ESRI.ArcGIS.Carto.IFeatureSelection).SelectionSet != null)
						{
							count += (layer as ESRI.ArcGIS.Carto.IFeatureSelection).SelectionSet.Count;
						}
						// The loop stops as soon as the total passes one. Example: two layers with
						// one selected point each give 2, so the command is disabled.
						if (count > 1)
						{
							return false;
						}
						layer = (ESRI.ArcGIS.Carto.IFeatureLayer) enumLayer.Next();
					}
					// No selected point features at all also disables the command.
					if (count == 0)
					{
						return false;
					}
				}
				catch
				{
					return false;
				}
				return true;
			}
		}
	}
}
