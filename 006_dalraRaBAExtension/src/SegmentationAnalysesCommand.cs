/*
 * ArcMap command for segmentation analyses. The constructor loads 16- and 32-pixel icons from
 * embedded PNG resources into bitmap handles, and takes its caption, message, tooltip and help
 * context id from RMW.GetStr lookups keyed by this type. MainComponent supplies a
 * SegmentationAnalysesMainComponent.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using dalraRa.BA9Segmentation;
using dalraRa.Common;

namespace dalraRa.BAExtension
{
	[GuidAttribute("76F51350-5F30-4c8c-A0DE-6995F47263A0")]
    [ComVisible(true)]
    public class SegmentationAnalysesCommand : BaseSegmentationCommand
    {
        public SegmentationAnalysesCommand()
        {
            Bitmap img = new Bitmap(GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessChartsMapsReports16.png"));
            m_bitmap = img.GetHbitmap();

            img = new Bitmap(GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessChartsMapsReports32.png"));
            m_largeBitmap = img.GetHbitmap();

            m_caption = RMW.GetStr("IDS_SEGANALYSES_CAPTION", typeof(SegmentationAnalysesCommand));
            m_name = "BA9SegmentationAnalyses";
            m_message = RMW.GetStr("IDS_SEGANALYSES_MESSAGE", typeof(SegmentationAnalysesCommand));
            m_tooltip = RMW.GetStr("IDS_SEGANALYSES_TOOLTIP", typeof(SegmentationAnalysesCommand));

            // Any failure to fetch or parse the help context id, such as a missing or non-numeric
            // string, leaves it at 0.
            try
            {
                m_helpContextID = int.Parse(RMW.GetStr("IDS_SEGANALYSES_HELP_CONTEXT_ID", typeof(SegmentationAnalysesCommand)));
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
            get { return new SegmentationAnalysesMainComponent(); }
        }
    }
}
