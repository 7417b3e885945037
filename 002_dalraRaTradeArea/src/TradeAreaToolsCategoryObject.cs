using System;
using System.Runtime.InteropServices;

using dalraRa.Common;

namespace dalraRa.TradeArea
{
	/// <summary>
	/// Group heading of the trade-area wizard's list: the components whose ParentGUID is this class's GUID
	/// (6871978E-186D-4858-9D8B-279204ABB60D) are listed under it.
	/// </summary>
	[ComVisible(true)]
	[Guid("6871978E-186D-4858-9D8B-279204ABB60D")]
	[ClassInterface(ClassInterfaceType.None)]
	public class TradeAreaToolsCategoryObject : BaseCategoryObject
	{
		public TradeAreaToolsCategoryObject()
		{
			INDEX = 3;
			CATEGORY = "Trade Areas";
			NAME = "Trade Area Tools";
			SUBCATEGORY = "Trade Area Tools";
			PGUID = "6871978E-186D-4858-9D8B-279204ABB60D";
			HINT = RMW.GetStr("IDS_TRADEAREATOOLS_HINT", this);
			CAPTION = RMW.GetStr("IDS_TRADEAREATOOLS_CAPTION", this);
		}
	}
}
