using System;
using System.Runtime.InteropServices;

using dalraRa.Common;

namespace dalraRa.TradeArea
{
	/// <summary>
	/// Group heading of the trade-area wizard's list: the components whose ParentGUID is this class's GUID
	/// (F0B0A9B3-BFD5-42a2-BEDD-D93ABAC7A0F6) are listed under it.
	/// </summary>
	[ComVisible(true)]
	[Guid("F0B0A9B3-BFD5-42a2-BEDD-D93ABAC7A0F6")]
	[ClassInterface(ClassInterfaceType.None)]
	public class PopularTradeAreasCategoryObject : BaseCategoryObject
	{
		public PopularTradeAreasCategoryObject()
		{
			INDEX = 1;
			CATEGORY = "Trade Areas";
			NAME = "Popular Trade Areas";
			SUBCATEGORY = "Popular Trade Areas";
			PGUID = "F0B0A9B3-BFD5-42a2-BEDD-D93ABAC7A0F6";
			HINT = RMW.GetStr("IDS_POPULARTRADEAREAS_HINT", this);
			CAPTION = RMW.GetStr("IDS_POPULARTRADEAREAS_CAPTION", this);
		}
	}
}
