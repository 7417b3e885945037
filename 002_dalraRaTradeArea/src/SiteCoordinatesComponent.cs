/*
 * A site prospecting variant that asks for the site as longitude and latitude: the base component
 * supplies the rest of the wizard and takes only the site page from CreateSitePage.
 */
using System;
using System.Runtime.InteropServices;

using BAInterfaces;

namespace dalraRa.TradeArea
{
	/// <summary>Rings around a site given by its longitude and latitude (SiteProspectingCoordinatesCommand).</summary>
	[ComVisible(true)]
	[Guid("D7E9F1A3-B5C7-4D9E-8F3A-4B6C8D0E2F68")]
	[ClassInterface(ClassInterfaceType.None)]
	public class SiteCoordinatesComponent : BaseSiteProspectingComponent
	{
		public override string Name
		{
			get { return "Site Prospecting by Coordinates"; }
		}

		public override string Caption
		{
			get { return "Site Prospecting by Coordinates"; }
		}

		protected override IBA9WizardPage CreateSitePage()
		{
			return new SiteCoordinatesPage();
		}
	}
}
