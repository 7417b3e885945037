/*
 * Builds the COM-visible contour-creation command, set up like the thematic mapping command. The
 * constructor turns two embedded PNGs into GDI bitmap handles and reads the caption, message,
 * tooltip and help context by key. MainComponent returns a contours component with FromWizard off.
 * ResultProperties returns a property set that holds only a DefaultName entry.
 */
using System;
using dalraRa.Common;
using BAInterfaces;
using dalraRa.BAInterfaces;
using ESRI.ArcGIS.Framework;
using dalraRa.Modeling;
using ESRI.ArcGIS.esriSystem;
using System.Runtime.InteropServices;

namespace dalraRa.BAExtension
{
	/// <summary>
	/// Summary description for ToolsCreateContoursCommand.
	/// </summary>
	[Guid("89C245DE-8D47-4cfa-8560-5A2943E9208C")]
	[ComVisible(true)]
	public class ToolsCreateContoursCommand : BaseCommand
	{
		public ToolsCreateContoursCommand()
		{
			System.Reflection.Assembly thisExe;
			thisExe = System.Reflection.Assembly.GetExecutingAssembly();
			// The 16 and 32 pixel images go into m_bitmap and m_largeBitmap in that order.
			System.IO.Stream file = thisExe.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessModelingContours16.png");
			System.Drawing.Bitmap icon = new System.Drawing.Bitmap(file);
			this.m_bitmap = icon.GetHbitmap();

			file = thisExe.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessModelingContours32.png");
			icon = new System.Drawing.Bitmap(file);
			this.m_largeBitmap = icon.GetHbitmap();

			this.m_caption = RMW.GetStr("IDS_CREATECONTOURS_CAPTION", typeof(ToolsCreateContoursCommand));
			this.m_name = "BA9CreateContours";
			this.m_message = RMW.GetStr("IDS_CREATECONTOURS_MESSAGE", typeof(ToolsCreateContoursCommand));
			this.m_tooltip = RMW.GetStr("IDS_CREATECONTOURS_TOOLTIP", typeof(ToolsCreateContoursCommand));
			try
			{
				// A non-numeric or out-of-range help context string falls back to 0 rather than
				// failing construction.
				m_helpContextID = int.Parse(RMW.GetStr("IDS_CREATECONTOURS_HELP_CONTEXT_ID", typeof(ToolsCreateContoursCommand)));;
			}
			catch 
			{
				m_helpContextID = 0;
			}
		}
		#region Overriden Class Methods
		
		protected override IBA9Component MainComponent 
		{
			get 
			{
				// The object initializer sets FromWizard to false on each new instance before it
				// is returned.
				return new BA9CreateContoursComponent() { FromWizard = false };
			}
		}

		protected override IPropertySet ResultProperties
		{
			get
			{
				// A new property set is created on every read, so callers never share one
				// instance.
				IPropertySet thePropertySet = new PropertySetClass();
				// This GetStr overload is passed the instance itself rather than a Type.
				thePropertySet.SetProperty("DefaultName", RMW.GetStr("IDS_DISSOLVE_BY_ATTRIBUTE", this));
				return thePropertySet;
			}
		}

		#endregion
	}
}
