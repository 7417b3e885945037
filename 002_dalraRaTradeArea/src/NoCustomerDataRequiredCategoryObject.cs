/*
 * Describes one wizard category entry: its index, category, subcategory, resource bitmap and
 * localized caption and hint, all set in the constructor.
 */
using System;
using dalraRa.Common;
using ESRI.ArcGIS.esriSystem;
using System.Runtime.InteropServices;

namespace dalraRa.TradeArea
{
	[Guid("78CC8D29-1C82-4ef2-8F36-00B3AED1A7C5")]
	[ClassInterface(ClassInterfaceType.None)]
	public class NoCustomerDataRequiredCategoryObject: BaseCategoryObject
	{
		public NoCustomerDataRequiredCategoryObject(): base()
		{
			INDEX = 20;
			CATEGORY = "Trade Areas";
			NAME = "No Customer Data Required";
			SUBCATEGORY = "No Customer Data Required";
			// This matches the class's Guid attribute, which ties the category entry to this
			// COM-visible type.
			PGUID = "78CC8D29-1C82-4ef2-8F36-00B3AED1A7C5";
			BITMAP_ID = "dalraRa.TradeArea.res.NoCustomerDataRequired.bmp";
			HINT = RMW.GetStr("IDS_NOCUSTOMERDATA_HINT", this);
			CAPTION = RMW.GetStr("IDS_NOCUSTOMERDATA_CAPTION", this);
		}
	}
}
