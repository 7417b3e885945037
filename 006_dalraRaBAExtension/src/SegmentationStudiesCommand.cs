/*
 * ArcMap command for segmentation studies. The constructor loads 16- and 32-pixel icons from
 * embedded PNG resources into bitmap handles, and takes its caption, message, tooltip and help
 * context id from RMW.GetStr lookups keyed by this type. MainComponent supplies a
 * SegStudyComponent.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using dalraRa.BA9Segmentation;
using dalraRa.Common;
namespace dalraRa.BAExtension
{
	[GuidAttribute("542EB1E9-F0DD-4d8c-8EF1-CE771FE36BA8")]
    [ComVisible(true)]
    public class SegmentationStudiesCommand : BaseSegmentationCommand
    {
        public SegmentationStudiesCommand()
        {
            Bitmap img = new Bitmap(GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessSegmentationStudy16.png"));
            m_bitmap = img.GetHbitmap();

            img = new Bitmap(GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessSegmentationStudy32.png"));
            m_largeBitmap = img.GetHbitmap();

            m_caption = RMW.GetStr("IDS_SEGSTUDIES_CAPTION", typeof(SegmentationStudiesCommand));
            m_name = "BA9SegmentationStudies";
            m_message = RMW.GetStr("IDS_SEGSTUDIES_MESSAGE", typeof(SegmentationStudiesCommand));
            m_tooltip = RMW.GetStr("IDS_SEGSTUDIES_TOOLTIP", typeof(SegmentationStudiesCommand));

            // Any failure to fetch or parse the help context id, such as a missing or non-numeric
            // string, leaves it at 0.
            try
            {
                m_helpContextID = int.Parse(RMW.GetStr("IDS_SEGSTUDIES_HELP_CONTEXT_ID", typeof(SegmentationStudiesCommand)));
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
            get { return new SegStudyComponent(); }
        }
    }
}
