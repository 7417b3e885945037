using System;
using System.Runtime.InteropServices;

using dalraRa.Common;

namespace dalraRa.ModelledTACategory
{
	/// <summary>
	/// Group heading of the trade-area wizard's list: the components whose ParentGUID is this class's GUID
	/// (6F2C7648-D40A-40df-A5FE-0C055B9A0305) are listed under it.
	/// </summary>
	[ComVisible(true)]
	[Guid("6F2C7648-D40A-40df-A5FE-0C055B9A0305")]
	[ClassInterface(ClassInterfaceType.None)]
	public class OtherTradeAreasCategoryObject : BaseCategoryObject
	{
		public OtherTradeAreasCategoryObject()
		{
			INDEX = 2;
			CATEGORY = "Trade Areas";
			NAME = "Other Trade Areas";
			SUBCATEGORY = "Other Trade Areas";
			PGUID = "6F2C7648-D40A-40df-A5FE-0C055B9A0305";
			HINT = RMW.GetStr("IDS_OTHERTRADEAREAS_HINT", this);
			CAPTION = RMW.GetStr("IDS_OTHERTRADEAREAS_CAPTION", this);
		}
	}
}
