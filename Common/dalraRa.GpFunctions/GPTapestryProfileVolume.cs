using System;
using dalraRa.ReportingRuntime;

namespace dalraRa.GpFunctions
{
    /// <summary>
    /// The segment profile report with volumes: as the customer segment profile report, with the
    /// target's and the base's counts per segment (of the chosen VolumeType) when both profiles
    /// carry volumetric data.
    /// </summary>
    public class GPTapestryProfileVolume : GPCustTapestryProfile
    {
        public new const string GPNAME = "TapestryProfileVolumeReport";

        private static string s_templateSourceFromDataset = "";

        public GPTapestryProfileVolume() : base(GetTemplateSourceFromDataset, GPNAME, "Segment Profile with Volumes")
        {
        }

        /// <summary>The report template the current data set names for the report (looked up until found).</summary>
        public static new string GetTemplateSourceFromDataset
        {
            get
            {
                if (String.IsNullOrEmpty(s_templateSourceFromDataset))
                    s_templateSourceFromDataset = SSUtilities.GetTemplateSourceFromDataset(GPNAME);
                return s_templateSourceFromDataset;
            }
        }
    }
}
