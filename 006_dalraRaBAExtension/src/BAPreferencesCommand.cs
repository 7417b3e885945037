/*
 * A preferences command. It shows localized texts and embedded 16 and 32 pixel icons, is enabled
 * only while the extension license is checked out, and hands a new preferences component to the
 * base command.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.Framework;

using System.Reflection;
using System.Drawing;

using dalraRa.Common;
using BAInterfaces;
using dalraRa.BAPreferences;

namespace dalraRa.BAExtension
{
	[Guid("93980C8C-0223-47dd-82A3-9FEFF83D7E3B")]
	[ComVisible(true)]
	public class BAPreferencesCommand : BaseCommand
	{
		public override bool Enabled
		{
			get { return Utilities.IsBAExtensionLicenseCheckedOut(); }
		}
		public BAPreferencesCommand() 
		{
			Bitmap bitmap = new Bitmap(this.GetType().Assembly.
				GetManifestResourceStream("dalraRa.BAExtension.res.BusinessPreferences16.png"));
			this.m_bitmap = bitmap.GetHbitmap();

			Bitmap largeBitmap = new Bitmap(this.GetType().Assembly.
				GetManifestResourceStream("dalraRa.BAExtension.res.BusinessPreferences32.png"));
			this.m_largeBitmap = largeBitmap.GetHbitmap();

			m_caption		= RMW.GetStr("IDS_PREFERENCES",this);
			m_message		= RMW.GetStr("IDS_MODIFY_BUSINESS_ANALYST",this);
			// A fixed internal name that does not follow the class name.
			m_name			= "BA9Preferences";
			m_tooltip		= RMW.GetStr("IDS_PREFERENCES2",this);
		}
		protected override IBA9Component MainComponent
		{
			// A new component is built each time this property is read.
			get { return new BAPreferencesComponent();}
		}
	}
}
