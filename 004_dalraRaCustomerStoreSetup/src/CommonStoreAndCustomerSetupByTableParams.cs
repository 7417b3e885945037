/*
 * Collects the shared input parameters for setting up stores or customers from a table: the source
 * table, the locator, the address field mapping, the name field and the output feature class. The
 * customer subclass adds a link field and segmentation and profile options. The abstract base
 * builds the common parameters in its constructor. Before the address fields are created, it turns
 * a "World" or online locator into a path inside a saved server connection file. The subclass then
 * adds its own parameters and flattens them into the positional argument array for the script tool
 * it names.
 */
using System;
using System.Linq;
using dalraRa.Common.BusinessLayerCustomized;
using dalraRa.Locators;
using dalraRa.Common;
using dalraRa.Common.GPParamsUtilities;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.GISClient;
using ESRI.ArcGIS.Catalog;
using System.IO;

namespace dalraRa.CustomerStoreSetup
{
    #region Constructor

    /// <summary>
    /// Common part of the table-driven setup parameters; the customer subclass below supplies
    /// ScriptToolName and GetScriptParameters on top of it.
    /// </summary>
    public abstract class CommonStoreAndCustomerSetupByTableParams : BaseToolParameters
    {
        /// <summary>
        /// Shared parameters, each built in the constructor below with this object as its owner.
        /// </summary>
        protected StandaloneTableParam InTable;
        protected LocatorParam InLocator;
        protected AddressFieldsParam InAddressFields;
        protected FieldParam InNameField;
        protected OutFeatureClassParam OutFeatureClass;

        public CommonStoreAndCustomerSetupByTableParams(IPropertySet resultsProperties, IResultPropertyProvider component, string outFeatureClassPath = null, BaseGPFunction function = null)
            : base(resultsProperties, component, function)
        {
            InTable = new StandaloneTableParam(this, "Table", "BaseDataset");
            InLocator = new LocatorParam(this, "Locator", "G_Locator");
            // The path is read before any replacement, so the "World" test and the URL match below
            // both use the locator path as first given.
            string locatorName = InLocator.Path;
            if (locatorName == "World" || CSSUtilitiesDesktop.IsOnlineLocator(InLocator.Locator))
            {
                // The first known locator URL containing "<name>/GeocodeServer" is used; if none
                // matches, the locator path stays as it is.
                string locatorURL = AGOUtilities.GetLocatorURLs().Where(x => x.Contains(locatorName + "/GeocodeServer")).FirstOrDefault();
                if (locatorURL != null)
                {
                    // For a match such as "root/services/World/GeocodeServer", splitting on both
                    // slash kinds gives onlyLoc = "World", and rejoining all but the last two
                    // tokens with "/" gives "root/services", the server URL the connection is made
                    // to.
                    string[] tokens = locatorURL.Split(new char[] { '/', '\\' });
                    string onlyLoc = tokens[tokens.Length - 2];
                    locatorURL = String.Join("/", tokens, 0, tokens.Length - 2);

                    // Builds a server connection name from that URL, connects, and writes it as a
                    // connection file in the temporary folder under one fixed file name, so every
                    // such run uses the same file name.
                    IPropertySet propSet = new PropertySetClass();
                    propSet.SetProperty("URL", locatorURL);
                    IAGSServerConnectionName2 agsName = new AGSServerConnectionNameClass();
                    agsName.ConnectionProperties = propSet;
                    string folder = Utilities.GetTemporaryFolder();
                    string connectionPath = Path.Combine(folder, "locator_connection.ags");
                    // Create GxAGSConnection
                    IGxAGSConnection agsCon = new GxAGSConnectionClass();
                    agsCon.AGSServerConnectionName = agsName as IAGSServerConnectionName;
                    agsCon.Connect();
                    agsCon.SaveToFile(connectionPath);
                    // The locator path is repointed to the service inside the saved connection
                    // file, named onlyLoc with a ".GeocodeServer" suffix.
                    InLocator.Path = connectionPath + @"\\" + onlyLoc + ".GeocodeServer";
                }
            }
            // Created only after the locator step, so it receives the locator as it stands once
            // the path may have been replaced.
            InAddressFields = new AddressFieldsParam(this, "MatchFields", "G_AddressAliases", InLocator.Locator);
            // When built for a GP function the name field defaults to
            // WizardUtilities.NoneStringLowercased; otherwise it defaults to an empty string.
            if (function != null)
                InNameField = new FieldParam(this, "NameField",
                                "CS_NameField", WizardUtilities.NoneStringLowercased);
            else
                InNameField = new FieldParam(this, "NameField",
                                "CS_NameField", "");
            // outFeatureClassPath may be null, which is also its default.
            OutFeatureClass = new OutFeatureClassParam(this, "OutputFeatureClass", null, outFeatureClassPath);
        }

    }
        #endregion

    /// <summary>
    /// Customer variant: adds the store link field and the segmentation and profile options, and
    /// maps everything to the customers-by-table script tool.
    /// </summary>
    public class CustomerSetupByTableParameters : CommonStoreAndCustomerSetupByTableParams, IToolParams
    {
        #region Params

        public FieldParam InStoreIDField;
        #endregion

        #region Extra Params (Not in the Script Params)

        public BooleanParam InAppendSegmentationCodes { get; set; }
        public BooleanParam InCreateProfile { get; set; }
        public StringParam InProfileName { get; set; }
        public StringParam InSegmentationBase { get; set; }
        public FieldParam InVolumeInfoField { get; set; }
        #endregion

        public CustomerSetupByTableParameters(IPropertySet resultsProperties, IResultPropertyProvider component = null, string outFeatureClassPath = null, BaseGPFunction function = null)
            : base(resultsProperties, component, outFeatureClassPath, function)
        {
            if (function != null)
                InStoreIDField = new FieldParam(this, "LinkField",
                                "CS_LinkField", "<none>");
            else
                InStoreIDField = new FieldParam(this, "LinkField",
                                "CS_LinkField", "");
            InAppendSegmentationCodes = new BooleanParam(this, "CS_AppendsegmentationCodes",
                                            "CS_AppendsegmentationCodes");
            InCreateProfile = new BooleanParam(this, "CS_CreateCustomerProfile", "CS_CreateCustomerProfile");
            InProfileName = new StringParam(this, "CS_CustomerProfileName", "CS_CustomerProfileName");
            InSegmentationBase = new StringParam(this, "SegmentationBase", "SegmentationProfilesBaseName");
            // The volume info field is given a null default, unlike the link and name fields.
            InVolumeInfoField = new FieldParam(this, "InputVolumeInfoFieldName",
                                "SegmentationProfilesVolumeInfoField", null);
        }

        #region IToolParams Members

        public override string ScriptToolName
        {
            get { return "BACustomersSetupByTableScript"; }
        }

        /// <summary>
        /// The array is positional: eleven values whose order must match the script tool's
        /// parameters. Field parameters contribute their Name, the table, locator and output
        /// contribute their Path, and the rest contribute their Value. The whole array passes
        /// through NormalizeValuesForScript before it is returned.
        /// </summary>
        public override object[] GetScriptParameters()
        {
            return base.NormalizeValuesForScript(new object[] { InTable.Path, InLocator.Path, InAddressFields.Value, 
                                                                InNameField.Name, InStoreIDField.Name, 
                                                                OutFeatureClass.Path, InAppendSegmentationCodes.Value,
                                                                InCreateProfile.Value, InProfileName.Value, 
                                                                InSegmentationBase.Value, InVolumeInfoField.Name });
        }

        #endregion
    }
}
