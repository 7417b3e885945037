using ESRI.ArcGIS.esriSystem;
using dalraRa.ReportingRuntime;

namespace dalraRa.Common
{
    /// <summary>
    /// A segmentation analysis (a segmentation report made on its own, outside a study book): the
    /// metadata of its report folder and the wizard parameters it was made with.
    /// </summary>
    public class SegAnalysisMetadata
    {
        public SegAnalysisMetadata(ReportMetadata reportMetadata, IPropertySet parameters)
        {
            ReportMetadata = reportMetadata;
            Parameters = parameters;
        }

        public ReportMetadata ReportMetadata { get; private set; }

        public IPropertySet Parameters { get; private set; }
    }
}
