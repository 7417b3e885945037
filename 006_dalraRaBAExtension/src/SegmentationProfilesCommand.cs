/*
 * ArcMap command for segmentation profiles. The constructor loads 16- and 32-pixel icons from
 * embedded PNG resources into bitmap handles, and takes its caption, message, tooltip and help
 * context id from RMW.GetStr lookups keyed by this type. MainComponent supplies a
 * SegmentationProfilesMainComponent.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using dalraRa.BA9Segmentation;
using dalraRa.Common;

namespace dalraRa.BAExtension
{
    [GuidAttribute("4D4EC058-D14C-4ae2-BC17-16DF06B0FBA0")]
    [ComVisible(true)]
    public class SegmentationProfilesCommand : BaseSegmentationCommand
    {
        public SegmentationProfilesCommand()
        {
            Bitmap img = new Bitmap(GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessCreateProfiles16.png"));
            m_bitmap = img.GetHbitmap();

            img = new Bitmap(GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessCreateProfiles32.png"));
            m_largeBitmap = img.GetHbitmap();

            m_caption = RMW.GetStr("IDS_SEGPROFILES_CAPTION", typeof(SegmentationProfilesCommand));
            m_name = "BA9SegmentationProfiles";
            m_message = RMW.GetStr("IDS_SEGPROFILES_MESSAGE", typeof(SegmentationProfilesCommand));
            m_tooltip = RMW.GetStr("IDS_SEGPROFILES_TOOLTIP", typeof(SegmentationProfilesCommand));

            // Any failure to fetch or parse the help context id, such as a missing or non-numeric
            // string, leaves it at 0.
            try
            {
                m_helpContextID = int.Parse(RMW.GetStr("IDS_SEGPROFILES_HELP_CONTEXT_ID", typeof(SegmentationProfilesCommand)));
            }
            catch
            {
                m_helpContextID = 0;
            }

        }

        /// <summary>
        /// A new component is created on every access, so separate reads share no instance.
        /// </summary>
        protected override BAInterfaces.IBA9Component MainComponent
        {
            get { return new SegmentationProfilesMainComponent(); }
        }
    }
}
