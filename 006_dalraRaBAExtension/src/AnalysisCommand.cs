/*
 * Defines a COM-visible command that loads its small and large icons from embedded PNG resources
 * and its text from localized strings. The command is enabled only while the extension license is
 * checked out. Each read of MainComponent supplies a new AnalysisMainComponent.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

using dalraRa.Analysis;
using dalraRa.Common;
using BAInterfaces;

namespace dalraRa.BAExtension
{
	[Guid("E1D97C26-D422-4108-BCD0-16B80ED6EFC3")]
    [ComVisible(true)]
	public class AnalysisCommand : BaseCommand
	{
        #region Overriden Class Methods
        /// <summary>
        /// Enabling depends only on the license checkout, not on the map or any selection.
        /// </summary>
        public override bool Enabled
		{
			get
			{
                return Utilities.IsBAExtensionLicenseCheckedOut();
			}
		}

		#endregion

		public AnalysisCommand() : base()
		{
            // Only the GDI handles are kept; the Bitmap objects that produce them are not stored
            // in fields.
            Bitmap bmp = new Bitmap(GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessAnalysis16.png"));
			m_bitmap = bmp.GetHbitmap();
            Bitmap bmp2 = new Bitmap(GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessAnalysis32.png"));
            m_largeBitmap = bmp2.GetHbitmap();

			m_caption = RMW.GetStr("IDS_ANALYSIS", this);
            m_message = RMW.GetStr("IDS_WIZARD_TO_STEP_YOU", this);
			m_name = "BA9Analyses";
			m_tooltip = RMW.GetStr("IDS_ANALYSIS2", this);
		}

        #region Overriden Class Methods

        protected override IBA9Component MainComponent
		{
			get
			{
                return new AnalysisMainComponent();
			}
		}

		#endregion

	}
}
