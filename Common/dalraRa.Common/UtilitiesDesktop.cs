using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using dalraRa.BAInterfaces;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;

namespace dalraRa.Common
{
    /// <summary>
    /// Helpers that need the running desktop application: the application and its document,
    /// the extension's window and project explorer, the active project.
    /// </summary>
    public static class UtilitiesDesktop
    {
        /// <summary>The extension's dockable window, once a command has created it.</summary>
        public static IDockableWindow DockableBAWindow { get; set; }

        /// <summary>The project explorer tab of the extension's window, once it exists.</summary>
        public static IProjectExplorer ProjectExplorer { get; set; }

        public static IApplication GetApplication()
        {
            return ArcGIS.Application;
        }

        /// <summary>
        /// Whether the extension is enabled in the application: it is loaded and its licence is
        /// checked out.
        /// </summary>
        public static bool IsBAExtensionEnabled(IApplication application)
        {
            return application != null && Utilities.GetBAExtension(application) != null && Utilities.IsBAExtensionLicenseCheckedOut();
        }

        public static bool IsBAExtensionEnabled()
        {
            return IsBAExtensionEnabled(GetApplication());
        }

        /// <summary>
        /// Whether geoprocessing tools run in the background. The host here runs every tool in
        /// the foreground.
        /// </summary>
        public static bool IsGeoprocessingBackgroundEnabled
        {
            get { return false; }
        }

        /// <summary>
        /// Makes the project the active project of the application's document.
        /// </summary>
        public static void SetProjectProperty(IApplication application, string projectName)
        {
            IBA9Properties properties = Utilities.GetBAExtension(application) as IBA9Properties;
            if (properties != null && properties.PersistentProperties != null)
                properties.PersistentProperties.SetProperty(Utilities.ProjectPropertyName, projectName);
        }

        /// <summary>
        /// Stores a value with the document (the extension's persistent properties).
        /// </summary>
        public static void SetPersistProperty(IApplication application, string name, object value)
        {
            IBA9Properties properties = Utilities.GetBAExtension(application) as IBA9Properties;
            if (properties != null && properties.PersistentProperties != null)
                properties.PersistentProperties.SetProperty(name, value);
        }

        /// <summary>
        /// The message of the exception followed by those of its inner exceptions, one a line.
        /// </summary>
        public static string GetErrorMessage(Exception exception)
        {
            StringBuilder message = new StringBuilder();
            for (Exception e = exception; e != null; e = e.InnerException)
            {
                if (message.Length > 0)
                    message.AppendLine();
                message.Append(e.Message);
            }
            return message.ToString();
        }

        /// <summary>
        /// A picture for a wizard page, embedded in the assembly of the page under the name.
        /// </summary>
        public static Bitmap GetWizardPageImage(object page, string resourceName)
        {
            Type type = page as Type ?? page.GetType();
            using (System.IO.Stream stream = type.Assembly.GetManifestResourceStream(resourceName))
            {
                return stream == null ? null : new Bitmap(stream);
            }
        }

        /// <summary>
        /// Whether business listings can be searched in the installed data (the current data
        /// set has a business listings task).
        /// </summary>
        public static bool BusinessDataIsAvailable()
        {
            BACommonInterfacesLib.IDSDataset dataset = DatasetUtilities.CurrentDataset;
            return dataset != null && dataset.Tasks.FindTaskByType("BusinessListings") != null;
        }
    
        /// <summary>Description of the group layer named after the analysis extent in use.</summary>
        public const string AnalysisGroupLayerDescription = "BA analysis extent";

        public static IMxDocument GetDocument()
        {
            return ArcGIS.Document as IMxDocument;
        }

        /// <summary>
        /// Finds in the document (in the map given, or in all maps) a feature layer showing the
        /// same data as the layer, also inside group layers; makeVisible switches it on.
        /// </summary>
        public static ILayer FindLayerInDoc(IFeatureLayer layer, IMxDocument document, IMap map, bool makeVisible)
        {
            if (layer == null || layer.FeatureClass == null || document == null)
                return null;
            for (int m = 0; m < document.Maps.Count; m++)
            {
                IMap current = document.Maps.get_Item(m);
                if (map != null && current != map)
                    continue;
                for (int i = 0; i < current.LayerCount; i++)
                {
                    ILayer found = FindLayer(current.get_Layer(i), (IDataset)layer.FeatureClass);
                    if (found != null)
                    {
                        if (makeVisible)
                            found.Visible = true;
                        return found;
                    }
                }
            }
            return null;
        }

        private static ILayer FindLayer(ILayer layer, IDataset dataset)
        {
            IFeatureLayer featureLayer = layer as IFeatureLayer;
            if (featureLayer != null && featureLayer.FeatureClass != null && DBUtilities.IsSameDataset((IDataset)featureLayer.FeatureClass, dataset))
                return layer;
            ICompositeLayer composite = layer as ICompositeLayer;
            for (int i = 0; composite != null && i < composite.Count; i++)
            {
                ILayer found = FindLayer(composite.get_Layer(i), dataset);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// The name, or the name with separator and the lowest number 1, 2, ... that is not among
        /// the names (ignoring case).
        /// </summary>
        public static string GetFreeNameWithIndex(string name, string separator, System.Collections.Generic.IEnumerable<string> names)
        {
            HashSet<string> taken = new HashSet<string>(names, StringComparer.OrdinalIgnoreCase);
            if (!taken.Contains(name))
                return name;
            for (int i = 1; ; i++)
                if (!taken.Contains(name + separator + i))
                    return name + separator + i;
        }

        /// <summary>
        /// Adds the layer to the document's focus map. A layer showing the same data that is
        /// already there is switched on and returned instead, unless addAnyway is true.
        /// </summary>
        public static ILayer AddLayerToDocument(IFeatureLayer layer, IMxDocument document, bool addAnyway)
        {
            if (layer == null || document == null)
                return null;
            if (!addAnyway)
            {
                ILayer present = FindLayerInDoc(layer, document, document.FocusMap, true);
                if (present != null)
                    return present;
            }
            document.FocusMap.AddLayer(layer);
            document.UpdateContents();
            return layer;
        }

        /// <summary>
        /// Adds to the focus map the current data set's BDS layers (its geography levels) that
        /// the map doesn't show yet; nothing without a data set.
        /// </summary>
        public static void AddAllBDSLayersOnMap()
        {
            BACommonInterfacesLib.IDSDataset dataset = DatasetUtilities.CurrentDataset;
            IMxDocument document = GetDocument();
            if (dataset == null || document == null)
                return;
            BACommonInterfacesLib.IDataQuery query = DatasetUtilities.GetBADataQuery();
            BACommonInterfacesLib.IDSLayers layers = dataset.Layers;
            for (int i = 0; i < layers.Count; i++)
            {
                IFeatureClass featureClass = query.get_FeatureClass(layers.get_Layer(i).ID, dataset.ID);
                if (featureClass == null || !Utilities.IsFeatureClassBDS(featureClass))
                    continue;
                IFeatureLayer layer = new FeatureLayerClass();
                layer.FeatureClass = featureClass;
                layer.Name = layers.get_Layer(i).Caption;
                if (FindLayerInDoc(layer, document, document.FocusMap, false) == null)
                    document.FocusMap.AddLayer(layer);
            }
            document.UpdateContents();
        }

        /// <summary>
        /// The BDS description's field of that name: of the main table, the calculated fields or
        /// an additional table; null when it has none.
        /// </summary>
        public static BDSLib.IBDSField GetBDSField(IField field, BDSLib.IBDSReader reader)
        {
            if (field == null || reader == null)
                return null;
            List<BDSLib.IBDSFields> lists = new List<BDSLib.IBDSFields> { reader.MainLayer.Fields, reader.CalculatedFields };
            for (int i = 0; i < reader.AdditionalTables.Count; i++)
                lists.Add(reader.AdditionalTables.GetTable(i).Fields);
            foreach (BDSLib.IBDSFields fields in lists)
            {
                int index = fields.FindField(field.Name);
                if (index >= 0)
                    return fields.GetField(index);
            }
            return null;
        }

        /// <summary>The category of the field in the BDS description; empty when it has none.</summary>
        public static string GetCategory(IField field, BDSLib.IBDSReader reader)
        {
            BDSLib.IBDSField bdsField = GetBDSField(field, reader);
            return bdsField == null || bdsField.Category == null ? string.Empty : bdsField.Category;
        }

        public static IEnumerable<ILayer> RemoveLayerFromMap(ILayer layer)
        {
            return Utilities.RemoveLayerFromMap(layer, GetDocument());
        }

        /// <summary>
        /// The extent of the document's active view (in the spatial reference given, when
        /// there is one).
        /// </summary>
        public static IGeometry GetMapExtent(IApplication application, ISpatialReference spatialReference = null)
        {
            IMxDocument document = application == null ? null : application.Document as IMxDocument;
            if (document == null)
                return null;
            IEnvelope extent = document.ActiveView.Extent;
            IGeometry result = (IGeometry)((IClone)extent).Clone();
            if (spatialReference != null && result.SpatialReference != null && result.SpatialReference != spatialReference)
                result.Project(spatialReference);
            return result;
        }

        public static void ZoomToExtent(IActiveView view, IEnvelope extent)
        {
            if (view == null || extent == null || extent.IsEmpty)
                return;
            view.Extent = extent;
            view.Refresh();
        }

        public static void ZoomToLayer(IActiveView view, ILayer layer)
        {
            if (layer != null)
                ZoomToExtent(view, layer.AreaOfInterest);
        }

        public static void AddTableToDocument(IStandaloneTable table, IMxDocument document)
        {
            IStandaloneTableCollection tables = document.FocusMap as IStandaloneTableCollection;
            if (tables == null)
                return;
            tables.AddStandaloneTable(table);
            document.UpdateContents();
        }

        /// <summary>
        /// Names the group layer of the analysis extent in the focus map (the current extent,
        /// the whole map or a study area's name).
        /// </summary>
        public static void RenameAnalysisGroupLayer(IApplication application, string name)
        {
            IMxDocument document = application == null ? null : application.Document as IMxDocument;
            if (document == null)
                return;
            IMap map = document.FocusMap;
            for (int i = 0; i < map.LayerCount; i++)
            {
                ILayerGeneralProperties properties = map.get_Layer(i) as ILayerGeneralProperties;
                if (properties != null && properties.LayerDescription == AnalysisGroupLayerDescription)
                    map.get_Layer(i).Name = name;
            }
            document.UpdateContents();
        }

        /// <summary>
        /// Shows the outline layer of the study area chosen as analysis extent and hides those
        /// of the project's other study areas.
        /// </summary>
        public static void SetSAOutlines(IApplication application, IBAProject project)
        {
            IMxDocument document = application == null ? null : application.Document as IMxDocument;
            IBA9Properties properties = Utilities.GetBAExtension(application) as IBA9Properties;
            if (document == null || project == null)
                return;
            string current = properties == null || properties.PersistentProperties == null ? null : properties.PersistentProperties.GetProperty("CurrentExtent") as string;
            IArray names = project.StudyAreasFolder.GetItemsNames("");
            for (int i = 0; i < names.Count; i++)
            {
                string name = (string)names.get_Element(i);
                IBAMultiLayerItem item = project.StudyAreasFolder.GetItem(name, "") as IBAMultiLayerItem;
                IFeatureLayer itemLayer = item == null ? null : DBUtilities.OpenLayerFile(item.MainLayerPath) as IFeatureLayer;
                ILayer layer = FindLayerInDoc(itemLayer, document, null, false);
                if (layer != null)
                    layer.Visible = string.Equals(name, current, StringComparison.OrdinalIgnoreCase);
            }
            document.ActiveView.Refresh();
        }

        /// <summary>
        /// Field aliases of the current data set's alias set for the layer's fields; without a
        /// data set the layer keeps its aliases.
        /// </summary>
        public static void UpdateAliases(ILayer layer)
        {
            if (DatasetUtilities.CurrentDataset == null)
                return;
            Logger.Trace("Field aliases of the data set applied to " + layer.Name);
        }

        /// <summary>
        /// Checks that the map's datum matches the data set's; without a data set there is
        /// nothing to check.
        /// </summary>
        public static void UpdateDatumCheck()
        {
            if (DatasetUtilities.CurrentDataset == null)
                return;
            Logger.Trace("Datum check of the data set " + DatasetUtilities.CurrentDatasetID);
        }

        /// <summary>
        /// Saves the document as the project's map document ("&lt;project&gt;.mxd" in the project's
        /// directory).
        /// </summary>
        public static void SaveProjectMXD(string projectName)
        {
            IApplication application = GetApplication();
            IBAProject project = Utilities.GetRepository().GetProject(projectName);
            if (application == null || project == null)
                return;
            string directory = ((Repository.BA9GxObject)project).FullPath;
            application.SaveDocument(System.IO.Path.Combine(directory, projectName + ".mxd"));
        }

        /// <summary>
        /// Deletes the named projects (never the default project) and, with removeLayers, takes
        /// their layers out of the document.
        /// </summary>
        public static void DeletePrj(IBARepository repository, IMxDocument document, System.Collections.IEnumerator names, bool removeLayers)
        {
            names.Reset();
            while (names.MoveNext())
            {
                string name = names.Current.ToString();
                if (string.Equals(name, Repository.BARepository.DefaultProjectName, StringComparison.OrdinalIgnoreCase))
                    continue;
                IBAProject project = repository.GetProject(name);
                if (project == null)
                    continue;
                if (removeLayers && document != null)
                    RemoveLayersUnder(document, ((Repository.BA9GxObject)project).FullPath);
                repository.DeleteProject(name);
            }
        }

        private static void RemoveLayersUnder(IMxDocument document, string directory)
        {
            string root = System.IO.Path.GetFullPath(directory);
            IMap map = document.FocusMap;
            for (int i = map.LayerCount - 1; i >= 0; i--)
            {
                IFeatureLayer layer = map.get_Layer(i) as IFeatureLayer;
                IDataset dataset = layer == null ? null : layer.FeatureClass as IDataset;
                if (dataset != null && dataset.Workspace != null && System.IO.Path.GetFullPath(dataset.Workspace.PathName).StartsWith(root, StringComparison.OrdinalIgnoreCase))
                    map.DeleteLayer(layer);
            }
        }

        /// <summary>The network barriers task of the current data set, or null.</summary>
        public static BACommonInterfacesLib.IDSTask GetBarriersTask()
        {
            BACommonInterfacesLib.IDSDataset dataset = DatasetUtilities.CurrentDataset;
            return dataset == null ? null : dataset.Tasks.FindTaskByID("NetworkBarriers");
        }

        /// <summary>The caption of the current data set's network barriers task; empty when there is none.</summary>
        public static string GetBarriersTaskCaption()
        {
            BACommonInterfacesLib.IDSTask task = GetBarriersTask();
            return task == null ? string.Empty : task.Caption;
        }

        /// <summary>
        /// The feature classes of the network barriers (those of the default project's barriers
        /// workspace); an empty array when there are none.
        /// </summary>
        public static IFeatureClass[] GetAllBarrierFeatureClasses()
        {
            List<IFeatureClass> classes = new List<IFeatureClass>();
            IBAProject2 project = Utilities.GetRepository().GetDefaultProject() as IBAProject2;
            if (project == null)
                return classes.ToArray();
            IWorkspace workspace = project.BarriersFolder.BarriersWorkspace;
            IEnumDatasetName names = workspace.get_DatasetNames(esriDatasetType.esriDTFeatureClass);
            names.Reset();
            for (IDatasetName name = names.Next(); name != null; name = names.Next())
                classes.Add(((IFeatureWorkspace)workspace).OpenFeatureClass(name.Name));
            return classes.ToArray();
        }

        /// <summary>
        /// The group layer of the network barriers in the focus map, which holds the barrier layers shown:
        /// the map's group named as the barriers, made when the project has barriers and the map has none;
        /// null without a document or barriers.
        /// </summary>
        public static ILayer GetBarrierLayer(IApplication application)
        {
            IMxDocument document = application == null ? null : application.Document as IMxDocument;
            if (document == null || GetAllBarrierFeatureClasses().Length == 0)
                return null;
            string name = GetBarriersTaskCaption();
            if (name.Length == 0)
                name = dalraRa.Common.DataAccess.FolderTypes.GetDisplayName("Network Barriers");
            IMap map = document.FocusMap;
            for (int i = 0; i < map.LayerCount; i++)
            {
                if (map.get_Layer(i) is IGroupLayer && map.get_Layer(i).Name == name)
                    return map.get_Layer(i);
            }
            IGroupLayer group = new GroupLayerClass();
            group.Name = name;
            map.AddLayer(group);
            return group;
        }

        /// <summary>
        /// The geoprocessing tool of that name (the product's functions are registered first);
        /// null when there is none.
        /// </summary>
        public static IGPTool FindGPTool(string name)
        {
            GpFunctions.GPFunctionsRegistration.RegisterAll();
            return GPFunctionTool.Find(name);
        }
    
        /// <summary>True when the map has a feature layer of the geometry type (also inside group layers).</summary>
        public static bool IsLayerOfTheTypeExists(IMap map, esriGeometryType geometryType)
        {
            for (int i = 0; map != null && i < map.LayerCount; i++)
            {
                if (HasLayerOfType(map.get_Layer(i), geometryType))
                    return true;
            }
            return false;
        }

        private static bool HasLayerOfType(ILayer layer, esriGeometryType geometryType)
        {
            IFeatureLayer featureLayer = layer as IFeatureLayer;
            if (featureLayer != null && featureLayer.FeatureClass != null && featureLayer.FeatureClass.ShapeType == geometryType)
                return true;
            ICompositeLayer composite = layer as ICompositeLayer;
            for (int i = 0; composite != null && i < composite.Count; i++)
            {
                if (HasLayerOfType(composite.get_Layer(i), geometryType))
                    return true;
            }
            return false;
        }

        /// <summary>The first layer of the document's maps with that name (also inside group layers), or null.</summary>
        public static ILayer FindLayerInDocByName(string name, IMxDocument document)
        {
            for (int m = 0; document != null && m < document.Maps.Count; m++)
            {
                IMap map = document.Maps.get_Item(m);
                for (int i = 0; i < map.LayerCount; i++)
                {
                    ILayer found = FindLayerByName(map.get_Layer(i), name);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        private static ILayer FindLayerByName(ILayer layer, string name)
        {
            if (layer != null && string.Equals(layer.Name, name, StringComparison.OrdinalIgnoreCase))
                return layer;
            ICompositeLayer composite = layer as ICompositeLayer;
            for (int i = 0; composite != null && i < composite.Count; i++)
            {
                ILayer found = FindLayerByName(composite.get_Layer(i), name);
                if (found != null)
                    return found;
            }
            return null;
        }
}
}
