/*
 * Builds a COM-visible command for thematic mapping. The constructor turns two embedded PNG icons
 * into GDI bitmap handles and reads the caption, message, tooltip and help context by key through
 * RMW.GetStr. MainComponent then supplies the component the command works with.
 */
using System;
using dalraRa.Common;
using dalraRa.BA9ThematicMapping;
using BAInterfaces;
using dalraRa.BAInterfaces;
using System.Runtime.InteropServices;

namespace dalraRa.BAExtension
{
	/// <summary>
	/// Summary description for ThematicMappingCommand.
	/// </summary>
	[Guid("08950947-E514-4c2e-B511-599A7EFE3D42")]
	[ComVisible(true)]
	public class ThematicMappingCommand : BaseCommand
	{
		public ThematicMappingCommand()
		{
			System.Reflection.Assembly thisExe;
			thisExe = System.Reflection.Assembly.GetExecutingAssembly();
			// The resource name joins the default namespace, folder and file name with dots, and
			// the lookup is case-sensitive.
			System.IO.Stream file = thisExe.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessThematicMapping16.png");
			System.Drawing.Bitmap icon = new System.Drawing.Bitmap(file);
			this.m_bitmap = icon.GetHbitmap();

			file = thisExe.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessThematicMapping32.png");
			icon = new System.Drawing.Bitmap(file);
			this.m_largeBitmap = icon.GetHbitmap();

			this.m_caption = RMW.GetStr("IDS_THEMATIC_MAPPING_CAPTION", typeof(ThematicMappingCommand));
			this.m_name = "BA9ThematicMappingInput";
			this.m_message = RMW.GetStr("IDS_THEMATIC_MAPPING_MESSAGE", typeof(ThematicMappingCommand));
			this.m_tooltip = RMW.GetStr("IDS_THEMATIC_MAPPING_TOOLTIP", typeof(ThematicMappingCommand));
			try
			{
				// Any exception from the lookup or the parse sets the help context to 0, so text
				// like "12a" gives 0.
				m_helpContextID = int.Parse(RMW.GetStr("IDS_THEMATIC_MAPPING_HELP_CONTEXT_ID", typeof(ThematicMappingCommand)));;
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
				// A new component is built on every read, so nothing carries over from one read to
				// the next.
				return new ThematicMappingMainComponent();
			}
		}

		#endregion
	}
}
