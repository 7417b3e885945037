/*
 * Drives the top-level customer setup wizard and hands the user's choice to the component that
 * does the work. Init builds a tree of pages: the main page branches on its Way value to a create
 * branch, an assign branch and a manage branch. The create branch is a source-type page leading to
 * one sub-component per data source. The manage branch is an action page leading to rename,
 * re-create and edit pages. Sub-components are kept in m_components, where Execute and
 * ExecuteComponent find them by Name. A failed create deletes its partly made item through
 * DeleteOutput, and review passes an item's customer feature class to geocoding review.
 */
using System;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;
using dalraRa.Common;
using dalraRa.Common.BusinessLayerCustomized;
using Logger = dalraRa.Common.Logger;
using dalraRa.CustomerStoreSetup;
using dalraRa.AssignCS;
using BAInterfaces;
using ESRI.ArcGIS.Geodatabase;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;

namespace dalraRa.CustomerStoreSetup
{
    [Guid("C3FC52DF-93B9-4a39-9357-55BBD7F0BD60")]
    [ClassInterface(ClassInterfaceType.None)]
    public class CustomerSetupComponent : BaseComponent
    {
        #region IBA9Component Members

        /// <summary>
        /// The MainWay result property selects the path; a value with no case below does nothing.
        /// </summary>
        public override void Execute(ESRI.ArcGIS.esriSystem.IPropertySet resultProperties, ESRI.ArcGIS.esriSystem.IPropertySet wizardParams)
        {
            ItemActions pathToRun = (ItemActions)GetProperty("MainWay", resultProperties);
            switch (pathToRun)
            {
                case ItemActions.Create:
                    ExecuteComponent(resultProperties, wizardParams);
                    break;
                case ItemActions.Open:
                    // Open uses only the first entry in ManageItems.
                    string[] manageItems = (string[])GetProperty("ManageItems", resultProperties);
                    string itemToOpen = manageItems[0];
                    CustomerUtilities.OpenItem(itemToOpen, m_application, null);
                    break;
                case ItemActions.Assign:
                    // Both AssignCS components registered in Init are matched by this name. The
                    // assign path takes the one whose first page is not a manage-branch page,
                    // while the Edit path below takes the one whose first page is. A first page
                    // that is not a BaseWizardPage passes either test.
                    string compName = "AssignCS Name";
                    string[] manageItemsAssign = (string[])GetProperty("ManageItems", resultProperties);
                    IBA9Component componentAssign = null;
                    for (int i = 0; i < m_components.Count; i++)
                    {
                        if (compName == ((BaseComponent)m_components[i]).Name)
                        {
                            bool found = true;
                            BaseWizardPage fp = m_components[i].FirstWizardPage as BaseWizardPage;
                            if (fp != null && fp.ManageBranch == true)
                                found = false;
                            if (found)
                            {
                                componentAssign = m_components[i];
                                break;
                            }
                        }
                    }
                    componentAssign.Execute(resultProperties, wizardParams);
                    break;
                case ItemActions.Manage:
                    // manage
                    DatasetActions manageAction = (DatasetActions)(int)GetProperty("ManageAction", resultProperties);
                    string[] itemsToManage = (string[])GetProperty("ManageItems", resultProperties);
                    string projectName = (string)GetProperty("ProjectName", resultProperties);
                    switch (manageAction)
                    {
                        case DatasetActions.Open:
                            #region Open
                            bool fail = false;
                            string failedItems = "";
                            // Every item is tried even after one fails; failed names are joined
                            // with "; ", so failures on A and C give "A; C" after the
                            // IDS_FAILEDTOOPEN text.
                            foreach (string itemToOpen1 in itemsToManage)
                            {
                                if (!CustomerUtilities.OpenItem(itemToOpen1, m_application, projectName))
                                {
                                    fail = true;
                                    if (failedItems != "")
                                        failedItems += "; ";
                                    failedItems += itemToOpen1;
                                }
                            }
                            if (fail)
                            {
                                Utilities.ShowErrorMessage(RMW.GetStr("IDS_FAILEDTOOPEN", this) + failedItems);
                                // A partial failure is reported only as a message and the method
                                // returns without throwing.
                                return;
                            }
                            break;
                            #endregion
                        case DatasetActions.Delete:
                            #region Delete
                            CustomerUtilities.DeleteItems(itemsToManage, m_application, projectName);
                            break;
                            #endregion
                        case DatasetActions.Rename:
                            #region Rename
                            string newName = (string)GetProperty("ItemName", resultProperties);
                            string newComments = (string)GetProperty("ItemComments", resultProperties);
                            // Rename applies to the first managed item only, using the new name
                            // and comments from the result properties.
                            CustomerUtilities.RenameItem(itemsToManage[0], newName, newComments, m_application, projectName);

                            break;
                            #endregion
                        case DatasetActions.Create:
                            #region Create
                            LayerCreationBaseDataSource dataSource = (LayerCreationBaseDataSource)GetProperty("CS_CreationBaseDatasetType", resultProperties);
                            // Except when the new layer is built from an existing layer, the
                            // selected items are deleted before the create runs.
                            if (dataSource != LayerCreationBaseDataSource.Layer)
                                CustomerUtilities.DeleteItems(itemsToManage, m_application, projectName);
                            ExecuteComponent(resultProperties, wizardParams);
                            break;
                            #endregion
                        case DatasetActions.Edit:
                            #region Edit
                            compName = "AssignCS Name";
                            IBA9Component componentEdit = null;
                            for (int i = 0; i < m_components.Count; i++)
                            {
                                if (compName == ((BaseComponent)m_components[i]).Name)
                                {
                                    bool found = true;
                                    BaseWizardPage fp = m_components[i].FirstWizardPage as BaseWizardPage;
                                    if (fp != null && fp.ManageBranch == false)
                                        found = false;
                                    if (found)
                                    {
                                        componentEdit = m_components[i];
                                        break;
                                    }
                                }
                            }
                            componentEdit.Execute(resultProperties, wizardParams);
                            break;
                        #endregion
                        case DatasetActions.Review:
                            #region Review
                            // Review covers the first managed item only.
                            ReviewGeocoding(itemsToManage[0]);
                            break;
                        #endregion
                        default:
                            // Manage actions without a case above are rejected with an exception.
                            throw new BAException("Not implemented yet!");
                    }
                    break;
                default:
                    break;
            }
        }

        public override int Init(object Application, IPropertySet propertySet)
        {
            base.Init(Application, propertySet);

            // Main wizard page
            string strCaption = RMW.GetStr("IDS_CUSTWIZARD_NAME", this);
            CustomerSetupMainPage mainPage = new CustomerSetupMainPage();
            // page0 is the root. Later AddPage calls pass a parent page plus a property path and
            // value, such as ".Way" with ItemActions.Create, tying each branch to one choice on
            // its parent.
            IBA9WizardPage page0 = AddPage(mainPage, null, strCaption);

            // Create Way
            // source type
            CustomerSetupSourceTypePage sourceTypePage = new CustomerSetupSourceTypePage();
            AddPage(sourceTypePage, page0, strCaption, mainPage.PageName + ".Way", ItemActions.Create);
            // by Assign
            IBA9Component assignComponent = new AssignCSComponent();
            assignComponent.Init(Application, propertySet);
            AddPage(assignComponent.FirstWizardPage, page0, strCaption, mainPage.PageName + ".Way", ItemActions.Assign);
            m_components.Add(assignComponent);
            // by Layer
            IBA9Component component = new CustomerSetupByLayerComponent();
            m_components.Add(component);
            component.Init(Application, m_propertySet);
            AddPage(component.FirstWizardPage, sourceTypePage, component.FirstWizardPage.Caption, sourceTypePage.PageName
                + ".SourceType", LayerCreationBaseDataSource.Layer);
            // by Table
            component = new CustomerSetupByTableComponent();
            m_components.Add(component);
            component.Init(Application, m_propertySet);
            AddPage(component.FirstWizardPage, sourceTypePage, component.FirstWizardPage.Caption, sourceTypePage.PageName
                + ".SourceType", LayerCreationBaseDataSource.Table);
            // by Empty Layer
            component = new CustomerSetupByEmptyLayerComponent();
            m_components.Add(component);
            component.Init(Application, m_propertySet);
            AddPage(component.FirstWizardPage, sourceTypePage, component.FirstWizardPage.Caption, sourceTypePage.PageName
                + ".SourceType", LayerCreationBaseDataSource.EmptyLayer);
            // by Street Addresses
            component = new CustomerSetupByAddressesComponent();
            m_components.Add(component);
            component.Init(Application, m_propertySet);
            AddPage(component.FirstWizardPage, sourceTypePage, component.FirstWizardPage.Caption, sourceTypePage.PageName
                + ".SourceType", LayerCreationBaseDataSource.Address);
            // by XYData
            component = new CustomerSetupByXYDataComponent();
            m_components.Add(component);
            component.Init(Application, m_propertySet);
            AddPage(component.FirstWizardPage, sourceTypePage, component.FirstWizardPage.Caption, sourceTypePage.PageName
                + ".SourceType", LayerCreationBaseDataSource.XYData);
            // by RunACoder
            component = new CustomerSetupRunACoderComponent();
            m_components.Add(component);
            component.Init(Application, m_propertySet);

            // by SOLAP components
            component = (IBA9Component)CSSOLAPUtilities.CreateSOLAPCustomerSetupComponent();
            // The SOLAP component may be unavailable; only when it is created is it registered and
            // given a page.
            if (component != null)
            {
                m_components.Add(component);
                component.Init(Application, m_propertySet);
                AddPage(component.FirstWizardPage, sourceTypePage, component.FirstWizardPage.Caption, sourceTypePage.PageName
                    + ".SourceType", LayerCreationBaseDataSource.SOLAP);
            }

            // Manage Actions
            CustomerSetupManagePage manageActionsPage = new CustomerSetupManagePage();
            AddPage(manageActionsPage, page0, strCaption, mainPage.PageName + ".Way", ItemActions.Manage);
            // rename
            BAInterfaces.IBA9WizardPage namePage = new CustomerLayerNamePage() { ManageBranch = true };
            AddPage(namePage, manageActionsPage, strCaption, manageActionsPage.PageName + ".ManageAction", DatasetActions.Rename);
            // new dataset
            CustomerSetupSourceTypePage sourceTypePageMana = new CustomerSetupSourceTypePage();
            sourceTypePageMana.ManageBranch = true;
            AddPage(sourceTypePageMana, manageActionsPage, strCaption, manageActionsPage.PageName + ".ManageAction",
                DatasetActions.Create);
            // by Layer
            component = new CustomerSetupByLayerComponent();
            component.Init(Application, m_propertySet);
            AddPage(component.FirstWizardPage, sourceTypePageMana, component.FirstWizardPage.Caption, sourceTypePageMana.PageName
                + ".SourceType", LayerCreationBaseDataSource.Layer);
            // by Table
            component = new CustomerSetupByTableComponent();
            component.Init(Application, m_propertySet);
            AddPage(component.FirstWizardPage, sourceTypePageMana, component.FirstWizardPage.Caption, sourceTypePageMana.PageName
                + ".SourceType", LayerCreationBaseDataSource.Table);
            // by Empty Layer
            component = new CustomerSetupByEmptyLayerComponent();
            component.Init(Application, m_propertySet);
            AddPage(component.FirstWizardPage, sourceTypePageMana, component.FirstWizardPage.Caption, sourceTypePageMana.PageName
                + ".SourceType", LayerCreationBaseDataSource.EmptyLayer);
            // by Street Addresses
            component = new CustomerSetupByAddressesComponent();
            component.Init(Application, m_propertySet);
            AddPage(component.FirstWizardPage, sourceTypePageMana, component.FirstWizardPage.Caption, sourceTypePageMana.PageName
                + ".SourceType", LayerCreationBaseDataSource.Address);
            // by XYData
            component = new CustomerSetupByXYDataComponent();
            component.Init(Application, m_propertySet);
            AddPage(component.FirstWizardPage, sourceTypePageMana, component.FirstWizardPage.Caption, sourceTypePageMana.PageName
                + ".SourceType", LayerCreationBaseDataSource.XYData);
            // by SOLAP components
            component = (IBA9Component)CSSOLAPUtilities.CreateSOLAPCustomerSetupComponent();
            if (component != null)
            {
                // A SOLAP component already registered under the same name is reused instead of
                // adding a second one, and it is initialized again here.
                string solapName = ((BaseComponent)component).Name;
                IBA9Component registeredSolap = m_components.Find(c => ((BaseComponent)c).Name == solapName);
                if (registeredSolap != null)
                    component = registeredSolap;
                else
                    m_components.Add(component);
                component.Init(Application, m_propertySet);
                AddPage(component.FirstWizardPage, sourceTypePageMana, component.FirstWizardPage.Caption, sourceTypePageMana.PageName
                                + ".SourceType", LayerCreationBaseDataSource.SOLAP);
            }
            // by Assign
            IBA9Component assignComponent2 = new AssignCSComponent();
            assignComponent2.Init(Application, propertySet);
            BaseWizardPage page = assignComponent2.FirstWizardPage as BaseWizardPage;
            if (page != null)
                page.ManageBranch = true;
            AddPage(assignComponent2.FirstWizardPage, manageActionsPage, strCaption, manageActionsPage.PageName + ".ManageAction", DatasetActions.Edit);
            // Registered so that the Edit path can find it.
            m_components.Add(assignComponent2);
            return 0;
        }

        public override int LoadBitmap
        {
            get
            {
                string strIconName = "dalraRa.CustomerStoreSetup.res.Customer_Setup.bmp";
                System.Drawing.Bitmap b = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream(strIconName));
                return b.GetHbitmap().ToInt32();
            }
        }

        public override string Category
        {
            get { return "Customer Setup"; }
        }

        public override string Subcategory
        {
            get { return "Customer Setup"; }
        }

        public override uint Index
        {
            get { return 0; }
        }

        public override string DefaultItemName
        {
            get { return null; }
        }

        #endregion

        /// <summary>
        /// Maps CS_CreationBaseDatasetType to a component class only to learn its Name, then runs
        /// the registered component with that Name; the instance made in the switch is discarded.
        /// </summary>
        protected void ExecuteComponent(IPropertySet resultProperties, IPropertySet wizardParams)
        {
            try
            {
                LayerCreationBaseDataSource dataSource = (LayerCreationBaseDataSource)GetProperty("CS_CreationBaseDatasetType", resultProperties);
                string compName = "";
                IBA9Component component = null;
                switch (dataSource)
                {
                    case LayerCreationBaseDataSource.Layer:
                        component = new CustomerSetupByLayerComponent();
                        compName = ((BaseComponent)component).Name;
                        break;
                    case LayerCreationBaseDataSource.Table:
                        component = new CustomerSetupByTableComponent();
                        compName = ((BaseComponent)component).Name;
                        break;
                    case LayerCreationBaseDataSource.EmptyLayer:
                        component = new CustomerSetupByEmptyLayerComponent();
                        compName = ((BaseComponent)component).Name;
                        break;
                    case LayerCreationBaseDataSource.Address:
                        component = new CustomerSetupByAddressesComponent();
                        compName = ((BaseComponent)component).Name;
                        break;
                    case LayerCreationBaseDataSource.XYData:
                        component = new CustomerSetupByXYDataComponent();
                        compName = ((BaseComponent)component).Name;
                        break;
                    case LayerCreationBaseDataSource.RunACoder:
                        component = new CustomerSetupRunACoderComponent();
                        compName = ((BaseComponent)component).Name;
                        break;
                    case LayerCreationBaseDataSource.SOLAP:
                        // For SOLAP the class comes from its ProgID; if that ProgID is not
                        // registered, GetTypeFromProgID returns null, CreateInstance throws, and
                        // the catch below handles it.
                        Type t = Type.GetTypeFromProgID("SOLAPCustomerStoreSetup.SOLAPCustomerSetupComponent");
                        component = (IBA9Component)Activator.CreateInstance(t, true);
                        compName = ((BaseComponent)component).Name;
                        break;

                }
                component = null;
                for (int j = 0; j < m_components.Count; j++)
                {
                    if (compName == ((BaseComponent)m_components[j]).Name)
                    {
                        component = m_components[j];
                        break;
                    }
                }
                // A source type with no case above leaves compName empty; that, or any name not
                // registered, ends in this exception.
                if (component == null)
                    throw new BAException("Can't find component");

                component.Execute(resultProperties, wizardParams);
            }
            catch (System.Exception e)
            {
                // Any failure, including a missing component, deletes the output item before the
                // exception is rethrown.
                DeleteOutput(resultProperties);
                throw e;
            }
        }


        /// <summary>
        /// Cleanup after a failed create: errors are only logged and never thrown, so this method
        /// cannot replace the exception ExecuteComponent is rethrowing.
        /// </summary>
        protected void DeleteOutput(IPropertySet resultProperties)
        {
            try
            {
                IBAFolder service = (IBAFolder)GetProperty("Folder");
                string itemName = "";
                try
                {
                    // If ItemName cannot be read, the name stays empty and the delete is still
                    // attempted.
                    itemName = (string)GetProperty("ItemName", resultProperties);
                }
                catch
                { }
                MultiLayerItemUtilities.DeleteItem(itemName, service, m_application);
            }
            catch (Exception e)
            {
                Logger.Trace(e.ToString());
            }
        }
        /// <summary>
        /// Works on the first layer of the named item in the Folder property.
        /// </summary>
        private void ReviewGeocoding(string name)
        {
            IBAFolder service = (IBAFolder)GetProperty("Folder");
            IBAFolderItem resultItem = service.GetItem(name, "");
            ILayer[] layers = MultiLayerItemUtilities.GetItemLayers(resultItem as IBAMultiLayerItem);
            IFeatureLayer customerLayer = null;
            // An empty or null layer array is caught here and logged. A first layer that is not a
            // feature layer also leaves customerLayer null. Either way the user gets the
            // invalid-customer message below.
            try
            {
                customerLayer = layers[0] as IFeatureLayer;
            }
            catch
            {
                Logger.Trace("Couldn't get Customer Layer from Repository Item");
            }
            if (customerLayer == null)
                throw new BAUserInfoException(RMW.GetStr("IDS_CUSTINVALID", this));
            IFeatureClass customer = customerLayer.FeatureClass;
            // A layer without a feature class gets the same invalid-customer message.
            if (customer == null)
                throw new BAUserInfoException(RMW.GetStr("IDS_CUSTINVALID", this));
            CSSUtilitiesDesktop.ReviewGeocoding(customer, m_application);
        }
    }
}
