using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace dalraRa.BAExtension
{
    /// <summary>
    /// Study Area Setup, the first item of the main menu: saves a polygon as a study area of the
    /// active project (StudyAreaSetupComponent), for Set Analysis Extent to offer.
    /// </summary>
    [ComVisible(true)]
    [Guid("8C4B2F61-3D7E-4A95-B1C8-5E2F9A6D0B73")]
    public class BAStudyAreaSetupCommand : Common.BaseCommand
    {
        public BAStudyAreaSetupCommand()
        {
            Bitmap bm = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessStudyAreaSetup16.png"));
            m_bitmap = bm.GetHbitmap();

            Bitmap lg = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessStudyAreaSetup32.png"));
            m_largeBitmap = lg.GetHbitmap();

            m_caption = Common.RMW.GetStr("IDS_STUDY", this);
            m_message = Common.RMW.GetStr("IDS_WIZARD_TO_STEP_YOU4", this);
            m_name = "BA9StudyAreaSetup";
            m_tooltip = Common.RMW.GetStr("IDS_SETUP_STUDY", this);
        }

        /// <summary>
        /// A new component is created on every read of this property.
        /// </summary>
        override protected BAInterfaces.IBA9Component MainComponent => new StudyAreaSetupComponent();
    }
}
