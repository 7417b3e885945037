/*
 * A site prospecting variant that asks for the site by address: the base component supplies the
 * rest of the wizard and takes only the site page from CreateSitePage.
 */
using System;
using System.Runtime.InteropServices;

using BAInterfaces;

namespace dalraRa.TradeArea
{
	/// <summary>Rings around a site found by its address (SiteProspectingAddressCommand).</summary>
	[ComVisible(true)]
	[Guid("F9A1B3C5-D7E9-4F1A-8B5C-6D8E0F2A4B80")]
	[ClassInterface(ClassInterfaceType.None)]
	public class SiteAddressComponent : BaseSiteProspectingComponent
	{
		public override string Name
		{
			get { return "Site Prospecting by Address"; }
		}

		public override string Caption
		{
			get { return "Site Prospecting by Address"; }
		}

		protected override IBA9WizardPage CreateSitePage()
		{
			return new SiteAddressPage();
		}
	}
}
