/*
 * Defines a COM-visible command that loads its icon from an embedded resource and takes its
 * caption, message and tooltip from localized string resources. Each time the base class reads
 * MainComponent, it gets a new AddExcelTableComponent.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

using dalraRa.Common;
using dalraRa.BDSWizard;
using BAInterfaces;

namespace dalraRa.BAExtension
{
	[Guid("6ED582A8-D844-46b7-BD6D-4C000645EA2E")]
    [ComVisible(true)]
	public class AddExcelTableCommand: BaseCommand
    {
		public AddExcelTableCommand() : base()
		{
            Bitmap bmp = new Bitmap(GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.AddExcelTable.ico"));
			m_bitmap = bmp.GetHbitmap();

			m_caption = RMW.GetStr("IDS_ADD_EXCEL", this) ;
			m_message = RMW.GetStr("IDS_ALLOWS_ADDING_EXCEL", this);
			m_name = "AddExcelTable";
			m_tooltip = RMW.GetStr("IDS_ALLOWS_ADDING_EXCEL", this);
		}

        #region Overriden Class Methods

        protected override IBA9Component MainComponent
		{
			get
			{
                // A new component is built on every read, so no state carries over from one use to
                // the next.
                return new AddExcelTableComponent();
			}
		}

		#endregion

	}
}
