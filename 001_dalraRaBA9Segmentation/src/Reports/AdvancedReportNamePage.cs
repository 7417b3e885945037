using dalraRa.BAInterfaces;
using dalraRa.CommonPages;

namespace dalraRa.BA9Segmentation.Reports
{
    /// <summary>
    /// The name page of a segmentation report made on its own: the report becomes a segmentation
    /// analysis of the project (its folder in the project's segmentation analyses), named and
    /// commented here (results ItemName and ItemComments).
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class AdvancedReportNamePage : BaseNamePage
    {
        public AdvancedReportNamePage()
        {
        }

        protected override IBAFolder ItemsFolder(IBAProject project)
        {
            return (IBAFolder)project.SegmentationAnalysesFolder;
        }

        /// <summary>The report is made in the default formats and opened once made.</summary>
        protected override void WriteResults(ESRI.ArcGIS.esriSystem.IPropertySet propertySet)
        {
            base.WriteResults(propertySet);
            if (propertySet == null)
                return;
            propertySet.SetProperty("ReportFormats", dalraRa.ReportingRuntime.ReportFormatDescriptions.DefaultReportFormats);
            propertySet.SetProperty("ReportCreationActions", 1);
        }
    }
}
