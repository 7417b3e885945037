using System.Collections.Generic;
using BACommonInterfacesLib;

namespace dalraRa.Common
{
    /// <summary>
    /// Checks that the layers the product requires are present in the data set and licensed.
    /// The check goes through the data licence checker, which licenses nothing here, so it never
    /// succeeds: the commands that depend on it stay disabled.
    /// </summary>
    public static class LicenseCheckerForRequiredLayers
    {
        public enum CheckResult
        {
            Succeeded,
            MissingLayers,
            UnlicensedLayers
        }

        /// <summary>
        /// The result of the check of the current data set.
        /// </summary>
        public static bool IsDefaultCheckSucceeded
        {
            get
            {
                IEnumerable<string> missingLayers, unlicensedLayers;
                return Check(out missingLayers, out unlicensedLayers, DatasetUtilities.CurrentDataset) == CheckResult.Succeeded;
            }
        }

        /// <summary>
        /// Lists the data set's layers that are missing (no data set at all counts as missing)
        /// and those the licence checker refuses.
        /// </summary>
        public static CheckResult Check(out IEnumerable<string> missingLayers, out IEnumerable<string> unlicensedLayers, IDSDataset dataset)
        {
            List<string> missing = new List<string>();
            List<string> unlicensed = new List<string>();
            missingLayers = missing;
            unlicensedLayers = unlicensed;
            if (dataset == null)
                return CheckResult.MissingLayers;

            ILicenseChecker checker = new LicenseCheckerClass();
            IDSLayers layers = dataset.Layers;
            for (int i = 0; layers != null && i < layers.Count; i++)
            {
                IDSLayer layer = layers.get_Layer(i);
                if (!checker.IsLayerLicensed(dataset.ID, layer.ID))
                    unlicensed.Add(layer.Caption);
            }
            // A data set without a licensed layer has nothing the product can use.
            if (unlicensed.Count > 0 || layers == null || layers.Count == 0)
                return CheckResult.UnlicensedLayers;
            return CheckResult.Succeeded;
        }
    }
}
