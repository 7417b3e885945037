using System;
using System.Runtime.InteropServices;

using BAInterfaces;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace dalraRa.TradeArea
{
	/// <summary>
	/// Rings around a site the caller already has: a result of the Find dialog, a graphic element
	/// or a point clicked on the map (SiteProspecting*Command, SelectPointOnMapTool).
	/// </summary>
	[ComVisible(true)]
	[Guid("A4B6C8D0-E2F4-4A6B-8C0D-1E3F5A7B9C35")]
	[ClassInterface(ClassInterfaceType.None)]
	public class SiteProspectingFindDialogComponent : BaseSiteProspectingComponent
	{
		private readonly IPoint m_point;
		private readonly string m_siteName;

		public SiteProspectingFindDialogComponent(IPoint point, string siteName)
		{
			m_point = point;
			m_siteName = siteName;
		}

		public override string Name
		{
			get { return "Site Prospecting"; }
		}

		public override string Caption
		{
			get { return "Site Prospecting"; }
		}

		public override int Init(object Application, IPropertySet propertySet)
		{
			int result = base.Init(Application, propertySet);
			SetProperty(SITE_POINT, m_point);
			SetProperty(SITE_NAME, m_siteName);
			return result;
		}

		protected override IBA9WizardPage CreateSitePage()
		{
			return null;
		}
	}
}
