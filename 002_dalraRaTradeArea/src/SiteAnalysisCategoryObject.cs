using System;
using System.Runtime.InteropServices;

using dalraRa.Common;

namespace dalraRa.TradeArea
{
	/// <summary>
	/// Group heading of the analysis wizard's list: the components whose ParentGUID is this class's GUID
	/// (CEB3356B-366F-447c-BB7F-D67DC3B7D801) are listed under it.
	/// </summary>
	[ComVisible(true)]
	[Guid("CEB3356B-366F-447c-BB7F-D67DC3B7D801")]
	[ClassInterface(ClassInterfaceType.None)]
	public class SiteAnalysisCategoryObject : BaseCategoryObject
	{
		public SiteAnalysisCategoryObject()
		{
			INDEX = 1;
			CATEGORY = "Analysis";
			NAME = "Site Analysis";
			SUBCATEGORY = "Site Analysis";
			PGUID = "CEB3356B-366F-447c-BB7F-D67DC3B7D801";
			HINT = RMW.GetStr("IDS_SITEANALYSIS_HINT", this);
			CAPTION = RMW.GetStr("IDS_SITEANALYSIS_CAPTION", this);
		}
	}
}
