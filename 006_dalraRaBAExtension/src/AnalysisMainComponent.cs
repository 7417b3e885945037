using System;
using System.Runtime.InteropServices;

using BAInterfaces;
using ESRI.ArcGIS.esriSystem;

using dalraRa.Common;
using dalraRa.CommonPages;

namespace dalraRa.Analysis
{
	/// <summary>
	/// The analysis wizard that AnalysisCommand opens: its first page lists the analysis
	/// components (category {4A1293D5...}: distance decay, market penetration ...), the chosen
	/// one's pages follow, and Finish executes it.
	/// </summary>
	[ComVisible(true)]
	[Guid("3E7D9C2B-5A4F-4D1E-B8C6-2F9A0B1C3D4E")]
	[ClassInterface(ClassInterfaceType.None)]
	public class AnalysisMainComponent : BaseComponent
	{
		private ComponentSelectionPage m_selectionPage;

		public override string Name
		{
			get { return "Analysis Wizard"; }
		}

		public override string Caption
		{
			get { return RMW.GetStr("IDS_ANALYSIS", this); }
		}

		public override int Init(object Application, IPropertySet propertySet)
		{
			base.Init(Application, propertySet);

			m_selectionPage = new ComponentSelectionPage();
			m_selectionPage.Category = ba9CategoryType.Analysis;
			AddPage(m_selectionPage, null, Caption);
			return 0;
		}

		public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
		{
			IBA9Component component = m_selectionPage != null ? m_selectionPage.SelectedComponent : null;
			if (component == null)
				throw new BAException("No analysis was chosen");
			component.Execute(resultProperties, wizardParams);
		}
	}
}
