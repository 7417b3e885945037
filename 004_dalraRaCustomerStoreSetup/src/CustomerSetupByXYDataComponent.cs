/*
 * Creates a customer layer item in the active project by running the GPCreateCustomersByXYData
 * geoprocessing function on a table that holds latitude and longitude columns. Init adds the
 * single wizard page that collects the data location for an XY-based customer setup. Execute later
 * reads the collected values from the result properties and replaces any item of the same name in
 * the customers folder. It then fills the function's parameters by name, validates and runs it,
 * stores the wizard parameters and comments on the item, and adds the item to the map.
 */
using System;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;
using dalraRa.Common;
using ESRI.ArcGIS.Geoprocessing;
using dalraRa.GpFunctions;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using Logger = dalraRa.Common.Logger;
using Utilities = dalraRa.Common.Utilities;
using BAInterfaces;
using System.Runtime.InteropServices;
using dalraRa.GpFunctions.Utilities;

namespace dalraRa.CustomerStoreSetup
{
    /// <summary>
    /// The fixed GUID and ClassInterfaceType.None expose the class to COM under a stable class ID
    /// without an automatically generated class interface.
    /// </summary>
    [Guid("1E57A278-F3A9-41d5-B50A-AE255847D214")]
    [ClassInterface(ClassInterfaceType.None)]
    public class CustomerSetupByXYDataComponent : BaseComponent
    {
        #region IBA9Component Members

        public override void Execute(ESRI.ArcGIS.esriSystem.IPropertySet resultProperties, ESRI.ArcGIS.esriSystem.IPropertySet wizardParams)
        {
            // The cursor set here is restored in the finally block, so it is reset whether the run
            // succeeds, is cancelled or fails.
            IMouseCursor pCursor = new MouseCursorClass();
            pCursor.SetCursor(2);
            try
            {
                string itemName;
                string comments;
                base.GetBaseParams(resultProperties, out itemName, out comments);

                // Check all inputs
                IBAProject baProject = Utilities.GetActiveProject(m_application);
                IBAFolder service = baProject.CustomersFolder;
                // delete the ones with such name
                MultiLayerItemUtilities.DeleteItem(itemName, service, m_application);
                if (service.ItemExists(itemName, ""))
                    throw new BAException(RMW.GetStr("IDS_CUSTCANTREPLACE", this));

                // Create item (the zero-size item)
                IBAFolderItem resultItem = service.CreateItem(itemName, "");
                if (resultItem == null)
                    throw new BAException("Can't create customers folder");

                IGPFunction function = null;
                IArray parameterInfo = null;
                // using function
                function = new GPCreateCustomersByXYData();
                parameterInfo = function.ParameterInfo;

                IStandaloneTable standTable = null;

                // Set params
                BaseGPFunction.GPParametersSupport gpSupport = ((BaseGPFunction)function).ParamsSupport;

                // Parameters are matched by name, so any function parameter whose name has no case
                // below keeps the value the function gave it.
                for (int j = 0; j < parameterInfo.Count; j++)
                {
                    IGPParameter paramJ = parameterInfo.get_Element(j) as IGPParameter;
                    switch (paramJ.Name)
                    {
                        case "Table":
                            // The table comes from the BaseDataset result property. The dataset is
                            // taken before the try, so a failure to set the table can report the
                            // dataset's full name.
                            standTable = (IStandaloneTable)GetProperty("BaseDataset", resultProperties);
                            IDataset dataset = standTable.Table as IDataset;
                            try
                            {
                                gpSupport.SetTable("Table", standTable as ITable);
                            }
                            catch (Exception e)
                            {
                                throw new BAException("Failed to create DETable " + dataset.FullName.NameString, e);
                            }
                            break;
                        case "NameField":
                            // .Value = CS_NameField
                            string nameField = (string)GetProperty("CS_NameField", resultProperties);
                            if (nameField == "")
                                nameField = "<none>";
                            paramJ.Value.SetAsText(nameField);
                            break;
                        case "LinkField":
                            string linkField = (string)GetProperty("CS_LinkField", resultProperties);
                            if (linkField == "")
                                linkField = "<none>";
                            paramJ.Value.SetAsText(linkField);
                            break;
                        case "LatitudeField":
                            // Latitude and longitude field names are passed exactly as read, with
                            // no substitution for empty values.
                            string latField = (string)GetProperty("CS_LatitudeField", resultProperties);
                            paramJ.Value.SetAsText(latField);
                            break;
                        case "LongitudeField":
                            string lonField = (string)GetProperty("CS_LongitudeField", resultProperties);
                            paramJ.Value.SetAsText(lonField);
                            break;
                        case "OutputFeatureClass":
                            // The output path is the main feature class behind the new item's main
                            // layer; this cast requires resultItem to be a BAMultiLayerItem.
                            string multiGxLayerName = ((dalraRa.Repository.BAMultiLayerItem)resultItem).MainLayerPath;
                            string fcPath = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(multiGxLayerName);

                            paramJ.Value.SetAsText(fcPath);
                            break;
                    }
                }

                IGPMessages messages;
                // Validation runs and its messages go through GPFunctionUtilities.CheckMessages
                // before the function is executed.
                messages = function.Validate(parameterInfo, false, null);
                GPFunctionUtilities.CheckMessages(messages);

                //execute the function
                ExecuteGPFunction(function, parameterInfo);

                // The item is looked up again by name after the run, and its parameters and
                // comments are written and saved on that fetched instance.
                resultItem = service.GetItem(itemName, ""); // create BAreview item
                try
                {
                    // A failure to store the wizard parameters is ignored, so the comments are
                    // still set and the item is still saved.
                    resultItem.Parameters = wizardParams;
                }
                catch { }
                resultItem.Comments = comments;
                resultItem.Save();

                // If the item cannot be added to the map, it is deleted before the failure is
                // reported, so no unmapped item is left in the folder.
                if (!MultiLayerItemUtilities.AddItemToMap(resultItem, m_application))
                {
                    MultiLayerItemUtilities.DeleteItem(itemName, service, m_application);
                    throw new BAException("Failed to create Customer layer");
                }
            }
            catch (CancelException)
            {
                // Cancellation passes through unchanged; other exceptions are wrapped with this
                // component's Name.
                throw;
            }
            catch (System.Exception e)
            {
                throw new BAException("Failed to execute " + Name, e);
            }
            finally
            {
                pCursor.SetCursor(0);
            }
        }

        /// <summary>
        /// Builds this component's one wizard page: a location page configured for a single
        /// customer item created from XY data.
        /// </summary>
        public override int Init(object Application, IPropertySet propertySet)
        {
            base.Init(Application, propertySet);

            string strCaption = RMW.GetStr("IDS_WIZARD_CAPTION_CUSTOMERSETUP", this);
            DatasetLocationTypePage locationPage = new DatasetLocationTypePage();
            IBA9WizardPage page0 = AddPage(locationPage, null, strCaption);
            locationPage.DataName = RMW.Customer;
            locationPage.SetupType = SetupTypes.SingleItem;
            locationPage.DatasetType = DatasetTypes.Customer;
            locationPage.LayerCreationSource = LayerCreationBaseDataSource.XYData;

            return 0;
        }

        /// <summary>
        /// Loads the embedded customer setup bitmap from the assembly's resources and returns its
        /// GDI bitmap handle as an int.
        /// </summary>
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
    }
}
