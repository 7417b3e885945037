using System;
using System.Runtime.InteropServices;

using BAInterfaces;
using ESRI.ArcGIS.esriSystem;

using dalraRa.Common;
using dalraRa.CommonPages;

namespace dalraRa.TradeArea
{
	/// <summary>
	/// The trade-area wizard of the main menu: its first page lists the trade-area components
	/// (category {71CDAEFC...}, grouped under NoCustomerDataRequiredCategoryObject and
	/// CustomerDataRequiredCategoryObject), the chosen one's pages follow, and Finish executes it.
	/// </summary>
	[ComVisible(true)]
	[Guid("9A4E2F6B-1C3D-4E5F-8A7B-6C5D4E3F2A1B")]
	[ProgId("dalraRa.TradeArea.TradeAreaMainComponent")]
	[ClassInterface(ClassInterfaceType.None)]
	public class TradeAreaMainComponent : BaseComponent
	{
		private ComponentSelectionPage m_selectionPage;

		public override string Name
		{
			get { return "Trade Area Wizard"; }
		}

		public override string Caption
		{
			get { return RMW.GetStr("IDS_TRADE_AREA_WIZARD", this); }
		}

		public override int Init(object Application, IPropertySet propertySet)
		{
			base.Init(Application, propertySet);

			m_selectionPage = new ComponentSelectionPage();
			m_selectionPage.Category = ba9CategoryType.TradeArea;
			AddPage(m_selectionPage, null, Caption);
			return 0;
		}

		public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
		{
			IBA9Component component = m_selectionPage != null ? m_selectionPage.SelectedComponent : null;
			if (component == null)
				throw new BAException("No trade area type was chosen");
			component.Execute(resultProperties, wizardParams);
		}
	}
}
