/*
 * Builds a stores item in the active project's stores folder from a feature layer, or from that
 * layer's feature class. Execute reads the wizard's result properties and copies them onto the
 * parameters of the create-stores-by-layer geoprocessing function. It then validates and runs the
 * function, puts the new item in place under the requested name, saves it and adds it to the map.
 * The new item is built under a temporary name, and any existing item with the requested name is
 * removed only after the tool has run. Init adds the single dataset location page that collects
 * those result properties.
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
    [Guid("E59DBB54-CFB0-494d-AC36-ECCCBAE34A81")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class StoreSetupByLayerComponent : BaseComponent
    {
        /// <summary>
        /// Any failure other than CancelException is rethrown as a BAException that names this
        /// component and carries the original error as its inner exception. Cancellation passes
        /// through unchanged, and the cursor is set back to 0 in every case.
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
                // The new item is built under a temporary name, so an existing item named
                // setupName stays in place until the tool has run. For example, a setup named
                // Stores is first built as ___Stores and renamed later.
                string tempSetupName = "___" + setupName;
                IBAFolderItem layer = storesFolder.CreateItem(tempSetupName, "");
                if (layer == null)
                {
                    throw new BAException("Can't create stores folder");
                }
                IGPFunction function = null;
                IArray parameters = null;
                function = new GPCreateStoresByLayer();
                parameters = function.ParameterInfo;
                BaseGPFunction.GPParametersSupport paramsSupport = ((BaseGPFunction)function).ParamsSupport;
                IFeatureLayer baseFeatureLayer = null;
                // This is read once, before the loop. The cast throws if the property is missing
                // or is not a bool, and the outer catch then reports it as a BAException.
                bool wayToSpecifyStoreIDField = (bool)GetProperty("CS_CreateNewIDField", resultProperties);
                // Each tool parameter is filled by name from its matching result property.
                // Parameters whose names are not listed keep the values that ParameterInfo gave
                // them.
                for (int i = 0; i < parameters.Count; i++)
                {
                    try
                    {
                        IGPParameter p = (IGPParameter)parameters.get_Element(i);
                        switch (p.Name)
                        {
                            case "InputFeatureLayer":
                                // For a base layer the layer itself is passed. For any other
                                // location type only the layer's feature class is passed, so
                                // layer-level settings reach the tool only in the first case.
                                DatasetLocationTypes datasetType = (DatasetLocationTypes)GetProperty("CS_BaseDatasetLocationType", resultProperties);
                                baseFeatureLayer = (IFeatureLayer)GetProperty("BaseDataset", resultProperties);
                                if (datasetType == DatasetLocationTypes.BaseLayer)
                                {
                                    paramsSupport.SetFeatureLayer(p.Name, baseFeatureLayer);
                                }
                                else
                                {
                                    paramsSupport.SetFeatureClass(p.Name, baseFeatureLayer.FeatureClass);
                                }
                                break;
                            case "WayToSpecifyStoreIDField":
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
                            case "CreateNewFeatureClass":
                                // This is set to true unconditionally; no wizard property controls
                                // it.
                                IGPBoolean createNewFeatureClass = new GPBooleanClass();
                                createNewFeatureClass.Value = true;
                                ((IGPParameterEdit)p).Value = (IGPValue)createNewFeatureClass;
                                break;
                            case "OutputFeatureClass":
                                // The output path comes from the temporary item's main layer path,
                                // so the tool writes into the storage created for ___setupName.
                                string mainLayerPath = ((IBAMultiLayerItem)layer).MainLayerPath;
                                var path = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(mainLayerPath);

                                p.Value.SetAsText(path);
                                break;
                            case "UsePictureSymbol":
                                // bool.Parse accepts only True or False, in any letter case, and
                                // throws FormatException on other text. A null property throws
                                // NullReferenceException at ToString.
                                var usePictureSymbol = bool.Parse(GetProperty("CS_UsePictureSymbol", resultProperties).ToString());
                                p.Value.SetAsText(usePictureSymbol.ToString());
                                break;
                            case "ImagePath":
                                var imagePath = GetProperty("CS_ImageFilePath", resultProperties).ToString();
                                p.Value.SetAsText(imagePath);
                                break;
                            case "PictureSymbolSize":
                                int pictureSymbolSize;
                                // A size such as "12" is passed on as 12. Empty or non-numeric
                                // text leaves the parameter empty instead of failing.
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
                    catch
                    {
                        throw;
                    }
                }
                // The parameters are validated and the resulting messages are checked before
                // anything runs.
                IGPMessages messages = function.Validate(parameters, false, null);
                GPFunctionUtilities.CheckMessages(messages);
                // The cursor is set to 0 while the tool runs and switched back to 2 for the work
                // that follows.
                mouseCursor.SetCursor(0);
                this.ExecuteGPFunction(function, parameters);
                mouseCursor.SetCursor(2);

                // empty all parameters to dispose all locks
                for (int i = 0; i < parameters.Count; i++)
                {
                    IGPParameter p = (IGPParameter)parameters.get_Element(i);
                    p.Value.Empty();
                }
                SetProperty("BaseDataset", null);
                baseFeatureLayer = null;
                // Collecting, waiting for finalizers and collecting again lets released COM
                // wrappers be finalized. Whatever their finalizers freed is then reclaimed before
                // the old item's data is deleted.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();

                // Only at this point is the existing item removed. If it still exists afterwards,
                // the setup stops with the localized replace error and the temporary item is left
                // as it is.
                MultiLayerItemUtilities.DeleteItem(setupName, storesFolder, m_application);
                if (storesFolder.ItemExists(setupName, ""))
                {
                    throw new BAException(RMW.GetStr("IDS_CANTREPLACESTORELAYER", this));
                }

                // The temporary item is fetched again instead of reusing the reference created
                // before the tool ran.
                layer = storesFolder.GetItem(tempSetupName, "");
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
                ((IBAStoreItem)layer).IsInternalData = false;
                ((IBAPersistentItem)layer).Save();
                // The rename happens after Save, so the saved comments and parameters travel with
                // the item. The item is then looked up under its final name before it is added to
                // the map.
                MultiLayerItemUtilities.RenameItem(tempSetupName, setupName, itemDescription, storesFolder, m_application);
                layer = storesFolder.GetItem(setupName, "");
                if (!MultiLayerItemUtilities.AddItemToMap(layer, m_application))
                {
                    // If the item cannot be added to the map, it is deleted again, so a failed
                    // setup leaves no stores item under that name.
                    MultiLayerItemUtilities.DeleteItem(setupName, storesFolder, m_application);
                    throw new BAException("Failed to create Customer layer");
                }

                var projExp = UtilitiesDesktop.ProjectExplorer;
                if (projExp != null)
                {
                    // The project explorer tree is reloaded only when a project explorer is
                    // available.
                    projExp.ReloadTree();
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
            // base.Init runs first, so AddPage works on an initialized component.
            base.Init(Application, propertySet);
            string caption = Common.RMW.GetStr("IDS_STOREWIZARDNAME", this);
            // A single page is added. It is configured to collect a store multi-layer dataset
            // whose source is an existing layer, and Execute reads the properties it fills.
            var page = (DatasetLocationTypePage)AddPage(new DatasetLocationTypePage(), null, caption);
            page.DataName = RMW.Store;
            page.SetupType = SetupTypes.Store;
            page.DatasetType = DatasetTypes.MultiLayer;
            page.LayerCreationSource = LayerCreationBaseDataSource.Layer;

            return 0;
        }

        public override int LoadBitmap
        {
            get
            {
                string strBMPResource = "dalraRa.CustomerStoreSetup.res.Store_Setup.bmp";
                // Each call loads the embedded bitmap into a new Bitmap and returns a new GDI
                // bitmap handle, converted to an int.
                Bitmap newBitmap = new Bitmap(base.GetType().Assembly.GetManifestResourceStream(strBMPResource));
                return newBitmap.GetHbitmap().ToInt32();
            }
        }

        /// <summary>
        /// Category and Subcategory both return Store Setup.
        /// </summary>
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
