/*
 * Creates a stores item in the active project's stores folder from a table that holds latitude and
 * longitude values. Execute removes any existing item with the requested name and creates the new
 * item directly under that name. It then copies the wizard's result properties onto the parameters
 * of the create-stores-by-XY-data geoprocessing function, validates and runs it, saves the item
 * and adds it to the map. Init adds the dataset location page that collects those properties.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using BAInterfaces;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using dalraRa.Common;
using dalraRa.GpFunctions;
using dalraRa.Repository;

namespace dalraRa.CustomerStoreSetup
{
    [Guid("CC959282-62CD-45d4-A862-0971A910601B")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class StoreSetupByXYDataComponent : BaseComponent
    {
        /// <summary>
        /// Failures other than CancelException are rethrown as a BAException that names this
        /// component. The cursor is set back to 0 whatever happens.
        /// </summary>
        public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
        {
            IMouseCursor mouseCursor = new MouseCursorClass();
            mouseCursor.SetCursor(2);
            try
            {
                string setupName, itemDescription;
                GetBaseParams(resultProperties, out setupName, out itemDescription);
                IBAProject activeProject = Utilities.GetActiveProject(m_application);
                IBAFolder storesFolder = activeProject.StoresFolder;
                // Unlike the by-layer setup, this removes the existing item before anything is
                // built. If a later step fails, the earlier item has already been deleted.
                MultiLayerItemUtilities.DeleteItem(setupName, storesFolder, m_application);
                // If the deletion did not remove the item, the setup stops with the localized
                // replace error.
                if (storesFolder.ItemExists(setupName, ""))
                {
                    throw new BAException(RMW.GetStr("IDS_CANTREPLACESTORELAYER", this));
                }

                // The item is created under its final name, and the tool writes its output into
                // it.
                IBAFolderItem layer = storesFolder.CreateItem(setupName, "");
                if (layer == null)
                {
                    throw new BAException("Can't create stores folder");
                }
                IGPFunction function = null;
                IArray parameters = null;
                function = new GPCreateStoresByXYData();
                parameters = function.ParameterInfo;
                IStandaloneTable inputTable = null;
                BaseGPFunction.GPParametersSupport paramsSupport = ((BaseGPFunction)function).ParamsSupport;
                // Each tool parameter is filled by name from its matching result property.
                // Parameters that are not listed keep their defaults.
                for (int i = 0; i < parameters.Count; i++)
                {
                    IGPParameter p = (IGPParameter)parameters.get_Element(i);
                    switch (p.Name)
                    {
                        case "Table":
                            inputTable = (IStandaloneTable)GetProperty("BaseDataset", resultProperties);
                            // The base dataset is cast to a standalone table. The as-cast passes
                            // null if that object is not an ITable.
                            paramsSupport.SetTable("Table", inputTable as ITable);
                            break;
                        case "WayToSpecifyStoreIDField":
                            // This is read only when the tool has this parameter. The cast throws
                            // if the property is missing or is not a bool.
                            bool wayToSpecifyStoreIDField = (bool)GetProperty("CS_CreateNewIDField", resultProperties);
                            if (wayToSpecifyStoreIDField)
                            {
                                p.Value.SetAsText("true");
                            }
                            else
                            {
                                p.Value.SetAsText("false");
                            }
                            break;
                        case "StoreIDField":
                            string idField = (string)GetProperty("CS_IDField", resultProperties);
                            p.Value.SetAsText(idField);
                            break;
                        case "NameField":
                            string nameField = (string)GetProperty("CS_NameField", resultProperties);
                            if (nameField == "") { nameField = "<none>"; }; //for scripting
                            p.Value.SetAsText(nameField);
                            break;
                        case "LatitudeField":
                            // The latitude and longitude field names are passed through unchanged.
                            string latitudeField = (string)GetProperty("CS_LatitudeField", resultProperties);
                            p.Value.SetAsText(latitudeField);
                            break;
                        case "LongitudeField":
                            string longitudeField = (string)GetProperty("CS_LongitudeField", resultProperties);
                            p.Value.SetAsText(longitudeField);
                            break;
                        case "OutputFeatureClass":
                            // The item is cast to the BAMultiLayerItem class rather than to an
                            // interface. An item of another type makes the cast throw, which
                            // surfaces as the wrapped BAException.
                            string mainLayerPath = ((BAMultiLayerItem)layer).MainLayerPath;
                            var path = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(mainLayerPath);

                            p.Value.SetAsText(path);
                            break;
                        case "UsePictureSymbol":
                            // Only True or False, in any letter case, will parse; any other text
                            // throws.
                            var usePictureSymbol = bool.Parse(GetProperty("CS_UsePictureSymbol", resultProperties).ToString());
                            p.Value.SetAsText(usePictureSymbol.ToString());
                            break;
                        case "ImagePath":
                            var imagePath = GetProperty("CS_ImageFilePath", resultProperties).ToString();
                            p.Value.SetAsText(imagePath);
                            break;
                        case "PictureSymbolSize":
                            int pictureSymbolSize;
                            // Empty or non-numeric size text leaves the parameter empty, while
                            // "16" would be passed on as 16.
                            if (int.TryParse(GetProperty("CS_PictureSymbolSize", resultProperties).ToString(), out pictureSymbolSize))
                            {
                                p.Value.SetAsText(pictureSymbolSize.ToString());
                            }
                            else
                            {
                                p.Value.Empty();
                            }
                            break;
                    }
                }
                // The parameters are validated and the messages checked before the tool runs.
                IGPMessages messages = function.Validate(parameters, false, null);
                GPFunctionUtilities.CheckMessages(messages);
                // The cursor is set to 0 during the tool run and back to 2 afterwards.
                mouseCursor.SetCursor(0);
                this.ExecuteGPFunction(function, parameters);
                mouseCursor.SetCursor(2);

                // The item is fetched again after the run instead of reusing the earlier
                // reference.
                layer = storesFolder.GetItem(setupName, "");
                try
                {
                    // A failure to store the wizard parameters is ignored, so the item is still
                    // saved.
                    layer.Parameters = wizardParams;
                }
                catch
                {
                }

                layer.Comments = itemDescription;
                ((IBAPersistentItem)layer).Save();

                // If the item cannot be added to the map, the new item is deleted and the
                // localized failed-store-layer message is thrown.
                if (!MultiLayerItemUtilities.AddItemToMap(layer, m_application))
                {
                    MultiLayerItemUtilities.DeleteItem(setupName, storesFolder, m_application);
                    throw new BAException(RMW.GetStr("IDS_FAILEDSTORELAYER", this));
                }
            }
            catch (CancelException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new BAException("Failed to execute " + Name, e);
            }
            finally
            {
                mouseCursor.SetCursor(0);
            }
        }
        public override int Init(object Application, IPropertySet propertySet)
        {
            // The page is configured for a simple table whose source is XY data, which matches
            // Execute casting BaseDataset to a standalone table.
            base.Init(Application, propertySet);
            string caption = Common.RMW.GetStr("IDS_STOREWIZARDNAME", this);
            var page = (DatasetLocationTypePage)AddPage(new DatasetLocationTypePage(), null, caption);
            page.DataName = RMW.Store;
            page.SetupType = SetupTypes.Store;
            page.DatasetType = DatasetTypes.SimpleTable;
            page.LayerCreationSource = LayerCreationBaseDataSource.XYTable;

            return 0;
        }

        public override int LoadBitmap
        {
            get
            {
                string strBMPResource = "dalraRa.CustomerStoreSetup.res.Store_Setup.bmp";
                Bitmap newBitmap = new Bitmap(base.GetType().Assembly.GetManifestResourceStream(strBMPResource));
                // Each call creates a new Bitmap from the embedded resource and returns a new GDI
                // handle, converted to an int.
                return newBitmap.GetHbitmap().ToInt32();
            }
        }

        public override string Category
        {
            get
            {
                return "Store Setup";
            }
        }
        public override string Subcategory
        {
            get
            {
                return "Store Setup";
            }
        }

        public override uint Index
        {
            get
            {
                return 0;
            }
        }

        public override string DefaultItemName
        {
            get
            {
                return null;
            }
        }
    }
}
