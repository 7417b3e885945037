using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using dalraRa.BAInterfaces;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace dalraRa.Common
{
    /// <summary>
    /// General helpers of the product: the extension and its licence, the active project, the
    /// repository, messages and small conversions.
    /// </summary>
    public static class Utilities
    {
        /// <summary>Name of the persistent property holding the document's active project.</summary>
        public const string ProjectPropertyName = "ProjectName";

        /// <summary>ProgID of the extension (its class name).</summary>
        public const string BAExtensionProgID = "dalraRa.BAExtension.BAExtension";

        /// <summary>Licence code of the extension in the host's licence manager.</summary>
        public const string BAExtensionLicenseCode = "BAExtension";

        public const string SegmentationExtensionLicenseCode = "Segmentation";

        /// <summary>Name of the toolbox of the product's supporting geoprocessing tools.</summary>
        public const string BASupportingToolboxName = "BA Supporting Tools";

        /// <summary>Folder of the supporting toolbox: "Toolboxes" beside the product's assemblies.</summary>
        public static string BASupportingToolboxFolderPath
        {
            get { return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(Utilities).Assembly.Location), "Toolboxes"); }
        }

        /// <summary>The running host application (IApplication), as an object.</summary>
        public static object GetApplicationObject()
        {
            return UtilitiesDesktop.GetApplication();
        }

        /// <summary>
        /// The extension loaded in the application, or null.
        /// </summary>
        public static IBA9ApplicationExt GetBAExtension(IApplication application)
        {
            if (application == null)
                return null;
            UID uid = new UIDClass();
            uid.Value = BAExtensionProgID;
            return application.FindExtensionByCLSID(uid) as IBA9ApplicationExt;
        }

        public static IBA9ApplicationExt GetBAExtension()
        {
            return GetBAExtension(UtilitiesDesktop.GetApplication());
        }

        public static bool IsBAExtensionLicenseCheckedOut()
        {
            return new AoInitializeClass().IsExtensionCheckedOut(BAExtensionLicenseCode);
        }

        public static bool IsSegmentationExtensionLicenseCheckedOut()
        {
            return new AoInitializeClass().IsExtensionCheckedOut(SegmentationExtensionLicenseCode);
        }

        /// <summary>
        /// The name of the active project of the application's document; the default project
        /// when none is set or the project no longer exists.
        /// </summary>
        public static string GetProjectProperty(object application)
        {
            IBA9Properties properties = GetBAExtension(application as IApplication) as IBA9Properties;
            string name = null;
            if (properties != null && properties.PersistentProperties != null)
                name = properties.PersistentProperties.GetProperty(ProjectPropertyName) as string;
            if (string.IsNullOrEmpty(name) || !Repository.BARepository.Default.ProjectExists(name))
                name = Repository.BARepository.DefaultProjectName;
            return name;
        }

        public static string GetProjectProperty()
        {
            return GetProjectProperty(UtilitiesDesktop.GetApplication());
        }

        public static IBAProject GetActiveProject(object application)
        {
            return GetRepository().GetProject(GetProjectProperty(application));
        }

        public static IBAProject GetActiveProject()
        {
            return GetActiveProject(UtilitiesDesktop.GetApplication());
        }

        public static IBARepository GetRepository()
        {
            return Repository.BARepository.Default;
        }

        /// <summary>
        /// Makes the thread's UI culture the one the user chose for the product (global property
        /// "UICulture"); without a choice the thread keeps its culture.
        /// </summary>
        public static void InitUICulture()
        {
            string culture = BARegistryUtilities.GetGlobalProperty("UICulture") as string;
            if (string.IsNullOrEmpty(culture))
                return;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
            }
            catch (CultureNotFoundException)
            {
            }
        }

        /// <summary>
        /// Whether the user wants to be asked to give a new document the product's spatial
        /// reference (global property "UpdateSpatialReference", on unless switched off).
        /// </summary>
        public static bool IsBA9UpdateSR()
        {
            object value = BARegistryUtilities.GetGlobalProperty("UpdateSpatialReference");
            bool result;
            return value == null || !bool.TryParse(value.ToString(), out result) || result;
        }

        /// <summary>Whether the host's 64-bit background geoprocessing is installed; not here.</summary>
        public static bool IsArcGISBG64Installed()
        {
            return false;
        }

        /// <summary>Whether the product's 64-bit background geoprocessing support is installed; not here.</summary>
        public static bool IsBABG64Installed()
        {
            return false;
        }

        /// <summary>
        /// Prepares the product's settings for a new document: the UI culture.
        /// </summary>
        public static void ExecuteAtBAStarting()
        {
            InitUICulture();
        }

        public static int GetApplicationHWHD()
        {
            IApplication application = UtilitiesDesktop.GetApplication();
            return application == null ? 0 : application.hWnd;
        }

        /// <summary>
        /// Whether the path lies in one of the project's folders (a data source the product
        /// made, not the user's own data).
        /// </summary>
        public static bool IsSimpleFolder(string path, IBAProject project)
        {
            if (string.IsNullOrEmpty(path) || project == null)
                return false;
            string projectPath = ((Repository.BA9GxObject)project).FullPath;
            string full = System.IO.Path.GetFullPath(path);
            return full.StartsWith(System.IO.Path.GetFullPath(projectPath), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The items of an indexed collection as a sequence.</summary>
        public static IEnumerable<T> MakeSequence<T>(Func<int, T> item, int count)
        {
            for (int i = 0; i < count; i++)
                yield return item(i);
        }

        public static void ShowMessage(string text)
        {
            MsgUtilities.ShowMessage(text);
        }

        public static void ShowMessage(IntPtr hWnd, string text)
        {
            MsgUtilities.ShowMessage(hWnd, text, MsgUtilities.Caption, (int)MessageBoxIcon.Information);
        }

        public static int ShowMessage(IntPtr hWnd, string text, int flags)
        {
            return MsgUtilities.ShowMessage(hWnd, text, MsgUtilities.Caption, flags);
        }

        public static int ShowMessage(IntPtr hWnd, string text, MsgType type)
        {
            return MsgUtilities.ShowMessage(hWnd, text, MsgUtilities.Caption, (int)type);
        }

        public static int ShowMessage(object application, string text, MessageBoxIcon icon)
        {
            return ShowMessage(application, text, (int)icon);
        }

        public static int ShowMessage(object application, string text, int flags)
        {
            return MsgUtilities.ShowMessage(application as IApplication, text, flags);
        }

        public static void ShowMessage(IApplication application, string text)
        {
            MsgUtilities.ShowMessage(application, text, (int)MessageBoxIcon.Information);
        }

        /// <summary>
        /// The field identifying the layer's areas: the ID field of its BDS description, else a
        /// field named "ID" (ignoring case), else empty.
        /// </summary>
        public static string GetIDFieldName(IFeatureLayer layer)
        {
            if (layer == null || layer.FeatureClass == null)
                return string.Empty;
            BDSLib.IBDSReader reader = GetBDSReader(layer);
            if (reader != null && !string.IsNullOrEmpty(reader.MainLayer.DataSourceInfo.IDFieldName))
                return reader.MainLayer.DataSourceInfo.IDFieldName;
            int index = layer.FeatureClass.FindField("ID");
            return index >= 0 ? layer.FeatureClass.Fields.get_Field(index).Name : string.Empty;
        }

        /// <summary>
        /// The geography hierarchy of the BDS layers of the current data set (its base types),
        /// read from the data set's "BDSHierarchy" task; null without a data set or such a task.
        /// </summary>
        public static BDSLib.IBDSHierarchy GetDefaultBDSHierarchy(object layerOrDataset)
        {
            BACommonInterfacesLib.IDSDataset dataset = DatasetUtilities.CurrentDataset;
            BACommonInterfacesLib.IDSTask task = dataset == null ? null : dataset.Tasks.FindTaskByID("BDSHierarchy");
            return task == null ? null : new DatasetBDSHierarchy(task);
        }

        /// <summary>The base types of a data set's hierarchy task: one complex property each (Name, Alias).</summary>
        private class DatasetBDSHierarchy : BDSLib.IBDSHierarchy
        {
            private readonly BACommonInterfacesLib.IDSComplexProperties m_baseTypes;

            public DatasetBDSHierarchy(BACommonInterfacesLib.IDSTask task)
            {
                m_baseTypes = task.ComplexProperties;
            }

            public int BaseTypeCount
            {
                get { return m_baseTypes.Count; }
            }

            public BDSLib.IBDSBaseType get_BaseType(int index)
            {
                return new BaseType(m_baseTypes.GetProperty(index));
            }

            private class BaseType : BDSLib.IBDSBaseType3
            {
                private readonly BACommonInterfacesLib.IDSComplexProperty m_property;

                public BaseType(BACommonInterfacesLib.IDSComplexProperty property)
                {
                    m_property = property;
                }

                public string Name
                {
                    get { return m_property.Name; }
                }

                public string Alias
                {
                    get { return m_property.SimpleProperties.GetValueByName("Alias") ?? m_property.Name; }
                }

                public bool IsLegacy
                {
                    get
                    {
                        string value = m_property.SimpleProperties.GetValueByName("IsLegacy");
                        return value == "1" || string.Equals(value, "true", System.StringComparison.OrdinalIgnoreCase);
                    }
                }
            }
        }

        /// <summary>The sequences one after another.</summary>
        public static IEnumerable<T> Concat<T>(IEnumerable<IEnumerable<T>> sequences)
        {
            foreach (IEnumerable<T> sequence in sequences)
                foreach (T item in sequence)
                    yield return item;
        }

        /// <summary>The version of the host application, "major.minor".</summary>
        public const string ArcGISVersion = "10.8";

        /// <summary>
        /// Compares dotted version numbers part by part (missing parts count as 0): negative
        /// when first is older, 0 when equal, positive when newer.
        /// </summary>
        public static int CompareVersions(string first, string second)
        {
            string[] a = (first ?? string.Empty).Split('.');
            string[] b = (second ?? string.Empty).Split('.');
            for (int i = 0; i < Math.Max(a.Length, b.Length); i++)
            {
                int x, y;
                int.TryParse(i < a.Length ? a[i] : "0", out x);
                int.TryParse(i < b.Length ? b[i] : "0", out y);
                if (x != y)
                    return x.CompareTo(y);
            }
            return 0;
        }

        /// <summary>The number of the layer's features (only the selected ones when asked).</summary>
        public static int GetFeatureCount(IFeatureLayer layer, bool selectedOnly)
        {
            if (selectedOnly)
            {
                IFeatureSelection selection = layer as IFeatureSelection;
                return selection == null || selection.SelectionSet == null ? 0 : selection.SelectionSet.Count;
            }
            return layer.FeatureClass.FeatureCount(null);
        }

        public static void ShowErrorMessage(string text)
        {
            MsgUtilities.ShowMessage(IntPtr.Zero, text, MsgUtilities.Caption, (int)MessageBoxIcon.Error);
        }

        public static void ShowErrorMessage(IntPtr hWnd, string text)
        {
            MsgUtilities.ShowErrorMessage(hWnd, text);
        }

        /// <summary>The items joined by ';' (as a wizard keeps a list in one text).</summary>
        public static string CollectionToString(System.Collections.ICollection items)
        {
            List<string> texts = new List<string>();
            foreach (object item in items)
                texts.Add(Convert.ToString(item));
            return string.Join(";", texts.ToArray());
        }

        /// <summary>The text split at the separator, empty parts left out (the reverse of CollectionToString).</summary>
        public static System.Collections.IList StringToCollection(string text, char separator)
        {
            return new List<string>((text ?? "").Split(new char[] { separator }, StringSplitOptions.RemoveEmptyEntries));
        }
    
        /// <summary>Description that marks the group layer of the active project's items in the map.</summary>
        public const string ProjectGroupLayerDescription = "BA project";

        /// <summary>The extension's analysis extent (the area analyses are limited to); null for the full extent.</summary>
        public static IGeometry GetCurrentAnalysisExtent()
        {
            IBAExtension extension = GetBAExtension() as IBAExtension;
            return extension == null ? null : extension.AnalysisExtent;
        }

        public static IMap GetDocumentFocusMap()
        {
            IMxDocument document = ArcGIS.Document as IMxDocument;
            return document == null ? null : document.FocusMap;
        }

        /// <summary>
        /// Adds the layer to the focus map of the application's document; with
        /// addToProjectGroup into the group layer of the active project (made when missing).
        /// </summary>
        public static void AddLayerToDocument(ILayer layer, bool addToProjectGroup)
        {
            AddLayerToDocument2(layer, ArcGIS.Document as IMxDocument, addToProjectGroup);
        }

        public static void AddLayerToDocument(ILayer layer)
        {
            AddLayerToDocument(layer, false);
        }

        public static void AddLayerToDocument2(ILayer layer, IMxDocument document, bool addToProjectGroup)
        {
            if (layer == null || document == null)
                return;
            IMap map = document.FocusMap;
            if (addToProjectGroup)
            {
                IGroupLayer group = FindProjectGroupLayer(map);
                if (group == null)
                {
                    group = new GroupLayerClass();
                    group.Name = GetProjectProperty(UtilitiesDesktop.GetApplication());
                    ((ILayerGeneralProperties)group).LayerDescription = ProjectGroupLayerDescription;
                    map.AddLayer(group);
                }
                group.Add(layer);
                PlaceLastLayerInPlaceInGroupLayer(group);
            }
            else
            {
                map.AddLayer(layer);
            }
            document.UpdateContents();
            document.ActiveView.Refresh();
        }

        /// <summary>The first layer of the map with that name (also inside group layers), or null.</summary>
        public static ILayer FindLayerInMapByName(string name, IMap map)
        {
            for (int i = 0; map != null && i < map.LayerCount; i++)
            {
                ILayer found = FindLayerByName(map.get_Layer(i), name);
                if (found != null)
                    return found;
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

        /// <summary>The group layer of the active project's items, or null.</summary>
        public static IGroupLayer FindProjectGroupLayer(IMap map)
        {
            for (int i = 0; map != null && i < map.LayerCount; i++)
            {
                ILayer layer = map.get_Layer(i);
                ILayerGeneralProperties properties = layer as ILayerGeneralProperties;
                if (layer is IGroupLayer && properties != null && properties.LayerDescription == ProjectGroupLayerDescription)
                    return (IGroupLayer)layer;
            }
            return null;
        }

        /// <summary>
        /// Names the project group layer of every map of the document after the project.
        /// </summary>
        public static void RenameProjectGroupLayer(IApplication application, string projectName)
        {
            IMxDocument document = application == null ? null : application.Document as IMxDocument;
            if (document == null)
                return;
            for (int i = 0; i < document.Maps.Count; i++)
            {
                IGroupLayer group = FindProjectGroupLayer(document.Maps.get_Item(i));
                if (group != null)
                    group.Name = projectName;
            }
            document.UpdateContents();
        }

        /// <summary>
        /// Removes the layer from the focus map, also from inside group layers.
        /// </summary>
        public static IEnumerable<ILayer> RemoveLayerFromMap(ILayer layer, IMxDocument document)
        {
            List<ILayer> removed = new List<ILayer>();
            if (layer == null || document == null)
                return removed;
            IMap map = document.FocusMap;
            for (int i = 0; i < map.LayerCount; i++)
            {
                ILayer mapLayer = map.get_Layer(i);
                if (mapLayer == layer)
                {
                    map.DeleteLayer(layer);
                    removed.Add(layer);
                    break;
                }
                if (RemoveFromGroup(mapLayer as IGroupLayer, layer))
                {
                    removed.Add(layer);
                    break;
                }
            }
            document.UpdateContents();
            document.ActiveView.Refresh();
            return removed;
        }

        private static bool RemoveFromGroup(IGroupLayer group, ILayer layer)
        {
            ICompositeLayer composite = group as ICompositeLayer;
            if (composite == null)
                return false;
            for (int i = 0; i < composite.Count; i++)
            {
                ILayer child = composite.get_Layer(i);
                if (child == layer)
                {
                    group.Delete(layer);
                    return true;
                }
                if (RemoveFromGroup(child as IGroupLayer, layer))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Moves the layer added last to a group layer to its place in the drawing order: points
        /// above lines above polygons above everything else; layers of the same kind keep their
        /// order.
        /// </summary>
        public static void PlaceLastLayerInPlaceInGroupLayer(IGroupLayer group)
        {
            ICompositeLayer composite = group as ICompositeLayer;
            if (composite == null || composite.Count < 2)
                return;
            List<ILayer> layers = new List<ILayer>();
            for (int i = 0; i < composite.Count; i++)
                layers.Add(composite.get_Layer(i));
            ILayer last = layers[layers.Count - 1];
            layers.RemoveAt(layers.Count - 1);
            int rank = DrawingRank(last);
            int position = layers.FindIndex(l => DrawingRank(l) > rank);
            if (position < 0)
                return;
            layers.Insert(position, last);
            group.Clear();
            foreach (ILayer layer in layers)
                group.Add(layer);
        }

        private static int DrawingRank(ILayer layer)
        {
            IFeatureLayer featureLayer = layer as IFeatureLayer;
            if (featureLayer == null || featureLayer.FeatureClass == null)
                return 3;
            switch (featureLayer.FeatureClass.ShapeType)
            {
                case esriGeometryType.esriGeometryPoint:
                case esriGeometryType.esriGeometryMultipoint:
                    return 0;
                case esriGeometryType.esriGeometryPolyline:
                    return 1;
                case esriGeometryType.esriGeometryPolygon:
                    return 2;
                default:
                    return 3;
            }
        }

        /// <summary>
        /// The path of the BDS description of a feature class: "&lt;workspace&gt;\&lt;name&gt;.bds".
        /// </summary>
        public static string GetBDSPath(IFeatureClass featureClass)
        {
            IDataset dataset = featureClass as IDataset;
            if (dataset == null || dataset.Workspace == null)
                return null;
            return BDSLib.BDSReaderClass.GetFileName(System.IO.Path.Combine(dataset.Workspace.PathName, dataset.Name));
        }

        /// <summary>Whether fields of the type hold numbers (integers, floats, doubles).</summary>
        public static bool FieldTypeIsNumeric(esriFieldType type)
        {
            return type == esriFieldType.esriFieldTypeSmallInteger || type == esriFieldType.esriFieldTypeInteger ||
                type == esriFieldType.esriFieldTypeSingle || type == esriFieldType.esriFieldTypeDouble;
        }

        /// <summary>
        /// The fields of the feature class that hold the user's data (no object ID, shape, or
        /// shape length/area fields), as a new field collection.
        /// </summary>
        public static IFields GetAvailableFields(IFeatureClass featureClass)
        {
            IFieldsEdit fields = new FieldsClass();
            if (featureClass == null)
                return (IFields)fields;
            for (int i = 0; i < featureClass.Fields.FieldCount; i++)
            {
                IField field = featureClass.Fields.get_Field(i);
                if (DBUtilities.IsFieldNonSystem(field))
                    fields.AddField(field);
            }
            return (IFields)fields;
        }

        /// <summary>Whether the feature class has a BDS description.</summary>
        public static bool IsFeatureClassBDS(IFeatureClass featureClass)
        {
            string path = featureClass == null ? null : GetBDSPath(featureClass);
            return path != null && System.IO.File.Exists(path);
        }

        public static bool IsLayerBDS(ILayer layer)
        {
            IFeatureLayer featureLayer = layer as IFeatureLayer;
            return featureLayer != null && IsFeatureClassBDS(featureLayer.FeatureClass);
        }

        /// <summary>
        /// The BDS description of a feature layer or feature class, or null.
        /// </summary>
        public static BDSLib.IBDSReader GetBDSReader(object layerOrFeatureClass)
        {
            IFeatureClass featureClass = layerOrFeatureClass as IFeatureClass;
            if (featureClass == null && layerOrFeatureClass is IFeatureLayer)
                featureClass = ((IFeatureLayer)layerOrFeatureClass).FeatureClass;
            string path = featureClass == null ? null : GetBDSPath(featureClass);
            return path == null ? null : new BDSLib.BDSReaderProvider().GetBDSReader(path);
        }

        /// <summary>
        /// Whether the layer shows territories of a Territory Design solution (its data lie in
        /// the Territories folder of the active project).
        /// </summary>
        public static bool isTerritoryDesignLayer(ILayer layer)
        {
            string solutionPath = null;
            return isTerritoryDesignLayer(layer, ref solutionPath);
        }

        /// <summary>
        /// As isTerritoryDesignLayer(layer); solutionPath gets the folder of the solution.
        /// </summary>
        public static bool isTerritoryDesignLayer(ILayer layer, ref string solutionPath)
        {
            IFeatureLayer featureLayer = layer as IFeatureLayer;
            IDataset dataset = featureLayer == null ? null : featureLayer.FeatureClass as IDataset;
            IBAProject project = GetActiveProject();
            if (dataset == null || dataset.Workspace == null || project == null)
                return false;
            IBAProject2 project2 = project as IBAProject2;
            if (project2 == null)
                return false;
            string territories = System.IO.Path.GetFullPath(project2.TerritoriesFolder.Path);
            string workspacePath = System.IO.Path.GetFullPath(dataset.Workspace.PathName);
            if (!workspacePath.StartsWith(territories, StringComparison.OrdinalIgnoreCase))
                return false;
            solutionPath = workspacePath;
            return true;
        }
    
        /// <summary>The product's folder for temporary files (made when missing).</summary>
        public static string GetTemporaryFolder()
        {
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "BAExtension");
            System.IO.Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>The value itself (a parameter's value holds no wrapper in this geoprocessing).</summary>
        public static ESRI.ArcGIS.Geoprocessing.IGPValue UnwrapGPValue(ESRI.ArcGIS.Geoprocessing.IGPValue value)
        {
            return value;
        }

        /// <summary>True when the Address Coder (acoder.exe) is installed where its registry key says.</summary>
        public static bool IsAddressCoderOptionEnabled
        {
            get
            {
                string folder = BARegistryUtilities.GetValue(RegistryRoots.LocalMachine, @"SOFTWARE\ESRI\Address Coder", "InstallPath") as string;
                return !string.IsNullOrEmpty(folder) && System.IO.File.Exists(System.IO.Path.Combine(folder, "acoder.exe"));
            }
        }

        /// <summary>The report framework's script language for the product's one.</summary>
        public static dalraRa.Shared.ScriptLanguage BABOScriptLan2ReportingScriptLan(BACommonInterfacesLib.esriBAScriptLanguage language)
        {
            return language == BACommonInterfacesLib.esriBAScriptLanguage.esriBAScriptPython
                ? dalraRa.Shared.ScriptLanguage.Python
                : dalraRa.Shared.ScriptLanguage.VbScript;
        }

        /// <summary>The product's script language for the report framework's one.</summary>
        public static BACommonInterfacesLib.esriBAScriptLanguage ReportingScriptLan2BABOScriptLan(dalraRa.Shared.ScriptLanguage language)
        {
            return language == dalraRa.Shared.ScriptLanguage.Python
                ? BACommonInterfacesLib.esriBAScriptLanguage.esriBAScriptPython
                : BACommonInterfacesLib.esriBAScriptLanguage.esriBAScriptLanguageVBScript;
        }

        /// <summary>The field names of a comma-separated list ("A, B,C"), trimmed, empty ones left out.</summary>
        public static IEnumerable<string> SplitUsedFields(string usedFields)
        {
            List<string> fields = new List<string>();
            if (string.IsNullOrEmpty(usedFields))
                return fields;
            foreach (string field in usedFields.Split(','))
                if (field.Trim().Length > 0)
                    fields.Add(field.Trim());
            return fields;
        }

        /// <summary>
        /// The language new variable scripts are written in: the global property
        /// "ScriptLanguage" ("Python" or "VBScript"), Python when unset.
        /// </summary>
        public static BACommonInterfacesLib.esriBAScriptLanguage DefaultScriptLanguage
        {
            get
            {
                string language = BARegistryUtilities.GetGlobalProperty("ScriptLanguage") as string;
                return string.Equals(language, "VBScript", StringComparison.OrdinalIgnoreCase)
                    ? BACommonInterfacesLib.esriBAScriptLanguage.esriBAScriptLanguageVBScript
                    : BACommonInterfacesLib.esriBAScriptLanguage.esriBAScriptPython;
            }
        }

        /// <summary>The text of "no value" in field and type lists.</summary>
        public const string BARE_NONE_STRING_UPPERCASED = "NONE";

        /// <summary>The "none" choice shown in lists.</summary>
        public const string NONE_STRING_LOCALIZED = "<None>";

        /// <summary>Drive times longer than this (minutes) get a warning.</summary>
        public const double MaxWarningDriveTimeRadius = 120;

        /// <summary>Drive distances longer than this (meters, 100 miles) get a warning.</summary>
        public const double MaxWarningDriveDistanceRadius = 160934.4;

        /// <summary>Units of ring radii.</summary>
        public static readonly MeasureUnit[] DISTANCE_UNITS_WITH_NAMES =
        {
            new MeasureUnit("Miles", (int)esriUnits.esriMiles, "esriMiles", "mile"),
            new MeasureUnit("Kilometers", (int)esriUnits.esriKilometers, "esriKilometers", "kilometer"),
            new MeasureUnit("Meters", (int)esriUnits.esriMeters, "esriMeters", "meter"),
            new MeasureUnit("Feet", (int)esriUnits.esriFeet, "esriFeet", "foot"),
            new MeasureUnit("Yards", (int)esriUnits.esriYards, "esriYards", "yard")
        };

        /// <summary>Units of drive-time radii: minutes of driving, or driving distance.</summary>
        public static readonly MeasureUnit[] DRIVE_TIME_UNITS =
        {
            new MeasureUnit("Minutes", (int)esriUnits.esriUnknownUnits, "Minutes", "minute"),
            new MeasureUnit("Miles", (int)esriUnits.esriMiles, "esriMiles", "mile"),
            new MeasureUnit("Kilometers", (int)esriUnits.esriKilometers, "esriKilometers", "kilometer")
        };

        public static readonly MeasureUnit[] DRIVE_TIME_UNITS_TIME_ONLY =
        {
            DRIVE_TIME_UNITS[0]
        };

        /// <summary>Singular lower-case names of the distance units, by esriUnits number (null for others).</summary>
        public static readonly System.Collections.Hashtable DISTANCE_UNITS_SINGLE_NAMES = CreateSingleNames();

        private static System.Collections.Hashtable CreateSingleNames()
        {
            System.Collections.Hashtable names = new System.Collections.Hashtable();
            foreach (MeasureUnit unit in DISTANCE_UNITS_WITH_NAMES)
                names[unit.Value] = unit.NameSingleLowerCased;
            return names;
        }

        /// <summary>The ID of the unit shown as the name (a drive-time or distance unit); the name itself when unknown.</summary>
        public static string GetMeasureUnitsIdByAlias(string alias)
        {
            foreach (MeasureUnit unit in DRIVE_TIME_UNITS)
                if (string.Equals(unit.Name, alias, StringComparison.OrdinalIgnoreCase))
                    return unit.ID;
            foreach (MeasureUnit unit in DISTANCE_UNITS_WITH_NAMES)
                if (string.Equals(unit.Name, alias, StringComparison.OrdinalIgnoreCase))
                    return unit.ID;
            return alias;
        }

        /// <summary>The ID of an esriUnits value ("Minutes" for esriUnknownUnits).</summary>
        public static string GetMeasureUnitsId(esriUnits units)
        {
            return units == esriUnits.esriUnknownUnits ? DRIVE_TIME_UNITS[0].ID : units.ToString();
        }

        /// <summary>Whether street network data for drive times is installed (with the current data set).</summary>
        public static bool StreetMapDataIsAvailable()
        {
            BACommonInterfacesLib.IDSDataset dataset = DatasetUtilities.CurrentDataset;
            return dataset != null && dataset.Tasks.FindTaskByID("BAServiceAreaSolvers") != null;
        }

        /// <summary>Whether the street network has a road hierarchy to solve drive times with.</summary>
        public static bool CanUseStreetsHierarchy()
        {
            return StreetMapDataIsAvailable();
        }

        public static string SerializeToXml<T>(T value)
        {
            return XMLUtilities.SerializeToXml(value);
        }

        public static string SerializeToXml(object value, Type type)
        {
            return XMLUtilities.SerializeToXml(value, type);
        }

        public static T DeserializeFromXml<T>(string xml)
        {
            return XMLUtilities.DeserializeFromXml<T>(xml);
        }

        public static object DeserializeFromXml(string xml, Type type)
        {
            return XMLUtilities.DeserializeFromXml(xml, type);
        }

        public static string SerializeToJson(object value)
        {
            return new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(value);
        }

        /// <summary>The JSON's value; objects come as dictionaries, arrays as lists of objects (object[]).</summary>
        public static T DeserializeFromJson<T>(string json)
        {
            var serializer = new System.Web.Script.Serialization.JavaScriptSerializer { MaxJsonLength = int.MaxValue };
            object value = serializer.DeserializeObject(json);
            return value is T ? (T)value : serializer.Deserialize<T>(json);
        }
        /// <summary>
        /// Lays the control's children out from right to left (for right-to-left cultures): each
        /// child keeps its distance from the other side.
        /// </summary>
        public static void Mirroring(Control control)
        {
            int width = control.ClientSize.Width;
            foreach (Control child in control.Controls)
                child.Left = width - child.Right;
        }

        /// <summary>Whether the dataset lies in the product's compressed data (its compressed workspace factory).</summary>
        public static bool IsCompressedFGDBDataset(IDataset dataset)
        {
            if (dataset == null || dataset.Workspace == null || dataset.Workspace.WorkspaceFactory == null)
                return false;
            IWorkspaceFactory compressed = new BABusinessObjectsLib.BAWorkspaceFactoryProviderClass().GetWorkspaceFactory(
                BACommonInterfacesLib.esriBAWorkspaceFactoryTypes.esriAccessFile_Compressed);
            return ((IUID)dataset.Workspace.WorkspaceFactory.GetClassID()).Compare(compressed.GetClassID());
        }
    }
}
