namespace dalraRa.Common
{
    /// <summary>
    /// Where a chapter (sub-report) of a segmentation study book comes from: a study component of
    /// the "Segmentation Reports" category, an existing report of the project's reports folder, or
    /// an existing segmentation analysis. The parts name the kinds in several ways, so each has its
    /// aliases.
    /// </summary>
    public enum SourceTypes
    {
        /// <summary>A study item component, created by name (SegStudyComponentsFactory).</summary>
        Component = 0,
        atBAPkg = Component,
        SegmentationStudy = Component,

        /// <summary>An existing report of the reports folder, copied into the study.</summary>
        RPTFile = 1,
        atBARmd = RPTFile,
        Report = RPTFile,

        /// <summary>An existing segmentation analysis, copied into the study.</summary>
        SEGFile = 2,
        atPSet = SEGFile,
        SegmentationAnalysis = SEGFile
    }
}
