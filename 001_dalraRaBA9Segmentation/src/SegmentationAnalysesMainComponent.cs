using System.Runtime.InteropServices;

using ESRI.ArcGIS.esriSystem;

using dalraRa.BAInterfaces;
using dalraRa.Common;
using dalraRa.CommonPages;

namespace dalraRa.BA9Segmentation
{
    /// <summary>
    /// The wizard of the Segmentation Analyses command: its first page lists the segmentation
    /// reports that can be made on their own (the creatable SegStudyReportBase chapters), the
    /// chosen one's pages follow, and Finish runs it. Its output is an item of the project's
    /// segmentation analyses, which study books take as chapters.
    /// </summary>
    [ComVisible(true)]
    [Guid("C6F8E3A4-5D7B-4C9A-9E2F-3A4B5C6D7E83")]
    [ClassInterface(ClassInterfaceType.None)]
    public class SegmentationAnalysesMainComponent : BaseComponent
    {
        private ComponentSelectionPage m_selectionPage;

        public override string Caption
        {
            get { return "Segmentation Analyses"; }
        }

        public override int Init(object Application, IPropertySet propertySet)
        {
            base.Init(Application, propertySet);
            m_selectionPage = new ComponentSelectionPage();
            m_selectionPage.Category = ba9CategoryType.ba9SegStudy;
            m_selectionPage.Filter = c => c is SegStudyReportBase && ((SegStudyReportBase)c).Createable;
            AddPage(m_selectionPage, null, Caption);
            return 0;
        }

        public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
        {
            IBA9Component component = m_selectionPage != null ? m_selectionPage.SelectedComponent : null;
            if (component == null)
                throw new BAException("No segmentation analysis was chosen");
            component.Execute(resultProperties, wizardParams);
        }
    }
}
