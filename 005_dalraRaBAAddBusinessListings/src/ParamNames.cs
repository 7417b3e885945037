/*
 * String keys under which the custom data wizard pages store and read shared parameters and
 * results; the addition page uses FeatureClass, FeatureClassName and SelectedCustomDataType. All
 * but CustomDatasetGridRows carry the ABLCustomData_ prefix.
 */
namespace dalraRa.BAAddBusinessListings
{
    public class ParamNames
    {
        public const string FeatureClass = "ABLCustomData_FeatureClassOrTable";
        public const string FeatureClassOrTablePath = "ABLCustomData_FeatureClassOrTablePath";
        public const string FeatureClassName = "ABLCustomData_FeatureClassOrTableName";
        public const string CustomFieldsOfClassificator = "ABLCustomData_CustomFieldsOfClassificator";
        public const string NonClassificatorCustomFields = "ABLCustomData_NonClassificatorCustomFields";
        public const string OverwriteStandardFeatures = "ABLCustomData_OverwriteStandardFeatures";
        public const string CustomDataName = "ABLCustomData_CustomDataName";
        public const string CustomDataItemToManage = "ABLCustomData_CustomDataItemToManage";
        public const string SelectedDatasetIdx = "ABLCustomData_SelectedDatasetIdx";
        public const string CustomDatasetGridRows = "CustomDatasetGridRows";
        public const string SelectedCustomDataType = "ABLCustomData_SelectedCustomDataType";
        /// <summary>
        /// This matches the literal CustomName on ABLCustomFCAdditionPage.TargetFolder, so a rename
        /// must change both.
        /// </summary>
        public const string TargetFolder = "ABLCustomData_TargetFolder";
    }
}
