/*
 * Links the store-specific tool parameters of the by-table setup to the wizard result properties
 * they come from. It also builds the argument list for the scripted version of the tool.
 */
using ESRI.ArcGIS.esriSystem;
using dalraRa.Common;
using BAInterfaces;
using dalraRa.Common.GPParamsUtilities;

namespace dalraRa.CustomerStoreSetup
{
    public class StoreSetupByTableParams : CommonStoreAndCustomerSetupByTableParams
    {
        #region PARAMETERS

        /*Input*/
        private BooleanParam CreateNewIDField;
        private FieldParam InIDField;

        private BooleanParam InUseSymbol;
        private StringParam InSymbolImagePath;
        private IntegerParam InSymbolSize;

        #endregion

        public StoreSetupByTableParams(IPropertySet resultsProperties, IResultPropertyProvider component = null, string outFeatureClassPath = null, BaseGPFunction function = null)
            : base(resultsProperties, component, outFeatureClassPath, function)
        {
            // Each parameter pairs a tool parameter name with the result property key it is read
            // from. These are the same pairs that the layer and XY components copy by hand.
            CreateNewIDField = new BooleanParam(p: this, name: "WayToSpecifyStoreIDField", propertyName: "CS_CreateNewIDField");
            InIDField = new FieldParam(p: this, name: "StoreIDField", propertyName: "CS_IDField");

            InUseSymbol = new BooleanParam(p: this, name: "UsePictureSymbol", propertyName: "CS_UsePictureSymbol");
            InSymbolImagePath = new StringParam(p: this, name: "ImagePath", propertyName: "CS_ImageFilePath");
            InSymbolSize = new IntegerParam(p: this, name: "PictureSymbolSize", propertyName: "CS_PictureSymbolSize");
        }

        public override string ScriptToolName
        {
            get
            {
                // This is the name of the script tool that receives the arguments from
                // GetScriptParameters.
                return "BAStoreSetupByTableScript";
            }
        }


        /// <summary>
        /// The argument order must match the script tool's parameter order. The ID field choice is
        /// sent as CREATE_NEW when true and USE_EXISTING when false.
        /// </summary>
        public override object[] GetScriptParameters()
        {
            return NormalizeValuesForScript(
                InTable.Path,
                InLocator.Path,
                InAddressFields.Value,
                InNameField.Name,
                InIDField.Name,
                OutFeatureClass.Path,
                CreateNewIDField.Value ? "CREATE_NEW" : "USE_EXISTING",
                InUseSymbol.Value,
                InSymbolImagePath.Value,
                InSymbolSize.Value);
        }
    }
}
