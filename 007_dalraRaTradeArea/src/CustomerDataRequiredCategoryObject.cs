/*
 * Adds a "Customer Data Required" entry under the "Trade Areas" category. Its constructor fills
 * the base category object's fields, and PGUID repeats the class's own COM Guid.
 */
using System;
using System.Runtime.InteropServices;

using dalraRa.Common;

namespace dalraRa.TradeArea
{
	
	[Guid("9EE5001C-D9ED-427c-AE8D-B8C8EB3A7664")]
	[ClassInterface(ClassInterfaceType.None)]
	public class CustomerDataRequiredCategoryObject : Common.BaseCategoryObject
	{
		public CustomerDataRequiredCategoryObject()
		{
			INDEX              = 10;
			CATEGORY           = "Trade Areas";
			NAME               = "Customer Data Required";
			SUBCATEGORY        = "Customer Data Required";
			PGUID              = "9EE5001C-D9ED-427c-AE8D-B8C8EB3A7664";
			BITMAP_ID          = "dalraRa.TradeArea.res.CustDataRequired.bmp";
			// Hint and caption are looked up in localized resources through RMW, while the other
			// fields are fixed literals.
			HINT			   = RMW.GetStr("IDS_CUSTOMERDATA_HINT", this);
			CAPTION			   = RMW.GetStr("IDS_CUSTOMERDATA_CAPTION", this);
		}
	}
}
