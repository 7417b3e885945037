/*
 * Sets up the by-table store setup by giving BaseComponentForStoreAndCustomerSetupByTable its
 * store-specific pieces. These are the create-stores-by-table function, its
 * StoreSetupByTableParams, the project's stores folder and the store-specific error messages; the
 * run itself happens in the base class.
 */
using System;
using System.Runtime.InteropServices;
using BAInterfaces;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using dalraRa.Common;
using dalraRa.Common.GPParamsUtilities;
using dalraRa.GpFunctions;
using dalraRa.Repository;

namespace dalraRa.CustomerStoreSetup
{
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [Guid("C0DD5564-7FFD-4d46-AF7C-A4F0AE43D6AC")]
    public class StoreSetupByTableComponent : BaseComponentForStoreAndCustomerSetupByTable
    {
        private IBAFolder folder_;

        /// <summary>
        /// The constructor passes the category and subcategory text, the embedded bitmap resource
        /// name and index 0 to the base constructor.
        /// </summary>
        public StoreSetupByTableComponent()
            : base("Store Setup",
                   "Store Setup",
                   @"dalraRa.CustomerStoreSetup.res.Store_Setup.bmp",
                   0)
        {
        }

        #region BaseComponent Members

        public override int Init(object Application, IPropertySet propertySet)
        {
            return Init(Application, propertySet, SetupTypes.Store, RMW.Store, RMW.GetStr("IDS_STOREWIZARDNAME", this));
        }
        /// <summary>
        /// This only forwards to the base implementation.
        /// </summary>
        public override void ExecuteInBackground(IPropertySet resultProperties, IPropertySet wizardParams)
        {
            base.ExecuteInBackground(resultProperties, wizardParams);
        }

        #endregion

        #region BaseComponentForStoreAndCustomerSetupByTable Members

        protected override BaseToolParameters CreateParameters(IPropertySet resultProperties, BaseGPFunction function = null)
        {
            // Binds the result properties to the tool parameters, with the output written to
            // OutFeatureClassPath.
            return new StoreSetupByTableParams(resultProperties, this, this.OutFeatureClassPath, function);
        }

        protected override BaseGPFunction CreateGPFunction()
        {
            return new GPCreateStoresByTable();
        }

        protected override IBAFolder Folder
        {
            get
            {
                // The folder is resolved on first access and then cached. Later calls keep
                // returning the stores folder of the project that was active at that first access.
                return folder_ ?? (folder_ = Utilities.GetActiveProject(m_application).StoresFolder);
            }
        }
        protected override IBAFolderItem CreateFolderItem(IPropertySet resultProperties)
        {
            // The message factories are lambdas, so the localized text is looked up only if the
            // base class asks for it.
            return base.CreateFolderItem(
                   resultProperties,
                                     () => RMW.GetStr("IDS_CANTREPLACESTORELAYER", this),
                              () => "Can't create stores folder");
        }

        public override void AddFeatureLayerToTheDocumentAndSaveMetadata(string itemName, IPropertySet wizardParams, string comments, IBAFolder folder, IApplication application)
        {
            // Delegates to the shared helper and supplies the localized failure message for the
            // store layer.
            Common.BAComponentUtilities.BaseComponentEx.AddFeatureLayerToTheDocumentAndSaveMetadata(itemName, wizardParams, comments, folder, application, () => RMW.GetStr("IDS_FAILEDSTORELAYER", this));
        }

        #endregion
    }
}
