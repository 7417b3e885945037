/*
 * Static string arrays that pair readable field captions with field codes by position, for the
 * gap, potential and potential-with-volume sets.
 */
namespace dalraRa.BA9Segmentation
{
    using dalraRa.GpFunctions;
    using System;
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public abstract class ThematicFieldsKeysAndValues
    {
        protected ThematicFieldsKeysAndValues()
        {
        }

        /// <summary>
        /// Each key matches the value at the same index in GAP_FIELD_VALUES; for example, "Customer
        /// HH% penetration" pairs with "CustHHs". Both arrays hold six entries, so any edit must
        /// keep them aligned.
        /// </summary>
        public static readonly string[] GAP_FIELD_KEYS = new string[] { "Gap", "Expected Customers", "Actual Customer HHs", "Customer HH% penetration", "%Core HHs", "%Develop HHs" };
        public static readonly string[] GAP_FIELD_VALUES = new string[] { "Gap", "Expected", "ActCustHHs", "CustHHs", "CoreHHs", "DevHHs" };
        public static readonly string[] POTENTIAL_FIELD_KEYS = new string[] { "Expected Customers", "Percent Penetration", "Index" };
        public static readonly string[] POTENTIAL_FIELD_VALUES = new string[] { GPMarketAnalysisReportBase.EXPECTED_FIELD, "PEN", "INDEXFIELD" };
        /// <summary>
        /// Repeats the three potential pairs and adds "Expected volume" at index 3, paired with
        /// "EXPVOL".
        /// </summary>
        public static readonly string[] POTENTIAL_VOLUME_FIELD_KEYS = new string[] { "Expected Customers", "Percent Penetration", "Index", "Expected volume" };
        public static readonly string[] POTENTIAL_VOLUME_FIELD_VALUES = new string[] { GPMarketAnalysisReportBase.EXPECTED_FIELD, "PEN", "INDEXFIELD", "EXPVOL" };
    }
}
