using System.Collections.Generic;
using BACommonInterfacesLib;
using dalraRa.Common;

namespace dalraRa.GpFunctions
{
    /// <summary>
    /// The check in front of the reports that read the data set's segmentation and demographic
    /// data: the data set must have segmentation data, and the data licence checker must license
    /// its layers. A refusal is a user error.
    /// </summary>
    public static class SegmentationDataLicence
    {
        public static void Check()
        {
            IDSDataset dataset = DatasetUtilities.CurrentDataset;
            if (dataset == null || !DatasetUtilities.SegmentationTaskExists())
                throw new BAUserInfoException("No segmentation data is installed: the report needs the licensed segmentation data of a data set.");
            IEnumerable<string> missing, unlicensed;
            LicenseCheckerForRequiredLayers.CheckResult result = LicenseCheckerForRequiredLayers.Check(out missing, out unlicensed, dataset);
            if (result != LicenseCheckerForRequiredLayers.CheckResult.Succeeded)
                throw new BAUserInfoException("The segmentation data of the data set is not licensed.");
        }
    }
}
