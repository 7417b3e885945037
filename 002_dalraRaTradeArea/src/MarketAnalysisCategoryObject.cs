using System;
using System.Runtime.InteropServices;

using dalraRa.Common;

namespace dalraRa.CustomerMarketCategory
{
	/// <summary>
	/// Group heading of the analysis wizard's list: the components whose ParentGUID is this class's GUID
	/// (306E31F8-6C62-4290-989D-4DFB38E99426) are listed under it.
	/// </summary>
	[ComVisible(true)]
	[Guid("306E31F8-6C62-4290-989D-4DFB38E99426")]
	[ClassInterface(ClassInterfaceType.None)]
	public class MarketAnalysisCategoryObject : BaseCategoryObject
	{
		public MarketAnalysisCategoryObject()
		{
			INDEX = 2;
			CATEGORY = "Analysis";
			NAME = "Market Analysis";
			SUBCATEGORY = "Market Analysis";
			PGUID = "306E31F8-6C62-4290-989D-4DFB38E99426";
			HINT = RMW.GetStr("IDS_MARKETANALYSIS_HINT", this);
			CAPTION = RMW.GetStr("IDS_MARKETANALYSIS_CAPTION", this);
		}
	}
}
