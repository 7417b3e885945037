namespace dalraRa.Common
{
    /// <summary>
    /// A field of a data table offered by the query builder: a standard field of the data set
    /// or a custom (calculated) one.
    /// </summary>
    public class QBTField
    {
        /// <summary>Where a field comes from: the data set (standard) or the user (custom).</summary>
        public enum esriBAFRType { esriBAFRStandard, esriBAFRCustom }
    }
}
