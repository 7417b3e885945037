/*
 * Defines a command button that loads its 16- and 32-pixel icons from embedded PNG resources and
 * reads its caption, message, tooltip and help context from resource strings. Its work is handed
 * to the segmentation base class, which gets a fresh segmentation main component from this class.
 */
using System;
using System.Runtime.InteropServices;
using dalraRa.Common;
using BaseComponents;

/******************************************************************************
 * File:		SegmentationTGCommand.cs
 * Purpose:		This class represents a command button that Creates2 Target Groups. It is a type
 *				of ESRI.ArcGIS.SystemUI.ICommand.
 ******************************************************************************/
namespace dalraRa.BAExtension
{
	[Guid("5D9030D4-EAE8-4553-8080-E0B3F382A131")]
	[ComVisible(true)]
	public class SegmentationTGsCommand : Common.BaseSegmentationCommand 
	{
		public SegmentationTGsCommand() : base()
		{
		    System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessCreateTargetGroups16.png"));
            this.m_bitmap = bmp.GetHbitmap();
            System.Drawing.Bitmap lbmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessCreateTargetGroups32.png"));
            this.m_largeBitmap = lbmp.GetHbitmap();
			this.m_caption = Common.RMW.GetStr("IDS_SEGTGs_CAPTION", typeof(SegmentationTGsCommand));
			this.m_message = Common.RMW.GetStr("IDS_SEGTGs_MESSAGE", typeof(SegmentationTGsCommand)); 
			this.m_name = "BA9SegmentationTGs";
			this.m_tooltip = Common.RMW.GetStr("IDS_SEGTGs_TOOLTIP", typeof(SegmentationTGsCommand));

			try
			{
				// The help context id comes from a resource string. If that string is missing or
				// is not an integer, int.Parse throws and the id falls back to 0.
				m_helpContextID = int.Parse(Common.RMW.GetStr("IDS_SEGTGs_HELP_CONTEXT_ID", typeof(SegmentationTGsCommand)));
			}
			catch
			{
				m_helpContextID = 0;
			}
		}
		/// <summary>
		/// A new component object is built on every read of this property, so no instance is shared
		/// between reads.
		/// </summary>
		protected override BAInterfaces.IBA9Component MainComponent { get { return new dalraRa.BA9Segmentation.SegmentationTGsMainComponent(); } }
	}
}
