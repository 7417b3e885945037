using System;
using System.IO;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace dalraRa.Common
{
    /// <summary>
    /// Opening and creating workspaces, datasets and layer files.
    /// </summary>
    public static class DBUtilities
    {
        /// <summary>
        /// Kinds of workspaces. Shape (a folder of shapefiles), PersonalGdb (.mdb) and FileGdb
        /// (.gdb) have several names; None, File and Directory mean "tell by the path".
        /// </summary>
        public enum WorkspaceType
        {
            None = 0,
            WorkspaceTypeEx_Unknown = None,
            File = 1,
            Directory = 2,
            Shape = 3,
            SHP = Shape,
            shp = Shape,
            esriFileSystemWorkspace = Shape,
            PersonalGdb = 4,
            MDB = PersonalGdb,
            mdb = PersonalGdb,
            Access = PersonalGdb,
            esriLocalDatabaseWorkspace = PersonalGdb,
            FileGdb = 5,
            FileGDB = FileGdb,
            GDB = FileGdb,
            gdb = FileGdb
        }

        /// <summary>
        /// The kind of workspace at the path: .gdb a file geodatabase, .mdb a personal
        /// geodatabase, a file (e.g. .shp) or folder otherwise a folder of shapefiles.
        /// </summary>
        public static WorkspaceType GetWorkspaceTypeFromPath(string path)
        {
            string trimmed = path.TrimEnd('\\', '/');
            if (trimmed.EndsWith(".gdb", StringComparison.OrdinalIgnoreCase))
                return WorkspaceType.FileGdb;
            if (trimmed.EndsWith(".mdb", StringComparison.OrdinalIgnoreCase))
                return WorkspaceType.PersonalGdb;
            return WorkspaceType.Shape;
        }

        /// <summary>
        /// The kind of workspace new data is written in: the global property "WorkspaceType"
        /// (a WorkspaceType name, e.g. FileGdb); shapefiles when it isn't set.
        /// </summary>
        public static WorkspaceType GetCurrentWorkspaceType()
        {
            WorkspaceType type;
            string name = BARegistryUtilities.GetGlobalProperty("WorkspaceType") as string;
            return !string.IsNullOrEmpty(name) && Enum.TryParse(name, true, out type) ? type : WorkspaceType.Shape;
        }

        public static IWorkspaceFactory GetWorkspaceFactory(WorkspaceType type)
        {
            switch (type)
            {
                case WorkspaceType.FileGdb:
                    return new ESRI.ArcGIS.DataSourcesGDB.FileGDBWorkspaceFactoryClass();
                case WorkspaceType.PersonalGdb:
                    return new ESRI.ArcGIS.DataSourcesGDB.AccessWorkspaceFactoryClass();
                default:
                    return new ESRI.ArcGIS.DataSourcesFile.ShapefileWorkspaceFactoryClass();
            }
        }

        /// <summary>
        /// Opens the workspace at the path. For a shapefile workspace a file path opens the
        /// folder it lies in.
        /// </summary>
        public static IWorkspace OpenWorkspace(string path, WorkspaceType type)
        {
            if (type == WorkspaceType.None || type == WorkspaceType.File || type == WorkspaceType.Directory)
                type = GetWorkspaceTypeFromPath(path);
            if (type == WorkspaceType.Shape && System.IO.File.Exists(path))
                path = Path.GetDirectoryName(path);
            return GetWorkspaceFactory(type).OpenFromFile(path, 0);
        }

        /// <summary>
        /// Creates the workspace (a folder for shapefiles, the .gdb/.mdb for geodatabases) and
        /// opens it.
        /// </summary>
        public static IWorkspace CreateWorkspace(string path, WorkspaceType type)
        {
            if (type == WorkspaceType.None || type == WorkspaceType.File || type == WorkspaceType.Directory)
                type = GetWorkspaceTypeFromPath(path);
            if (type == WorkspaceType.Shape)
                System.IO.Directory.CreateDirectory(path);
            else if (!System.IO.Directory.Exists(path) && !System.IO.File.Exists(path))
                GetWorkspaceFactory(type).Create(Path.GetDirectoryName(path), Path.GetFileName(path), null, 0);
            return OpenWorkspace(path, type);
        }

        /// <summary>The feature class that a BDS file ("&lt;workspace&gt;\&lt;name&gt;.bds") describes.</summary>
        public static IFeatureClass OpenBDSFeatureClass(string bdsPath)
        {
            IFeatureClass featureClass = OpenDataset(bdsPath) as IFeatureClass;
            if (featureClass == null)
                throw new BAException("The analysis layer " + bdsPath + " can't be opened.");
            return featureClass;
        }

        /// <summary>
        /// Opens the feature class or table at "&lt;workspace path&gt;\&lt;name&gt;" (a shapefile may
        /// be given with its .shp/.dbf extension, a BDS layer by its .bds file); null when there
        /// is none.
        /// </summary>
        public static IDataset OpenDataset(string path)
        {
            // A BDS file describes the feature class beside it of the same name.
            if (path.EndsWith(BDSLib.BDSReaderClass.Extension, StringComparison.OrdinalIgnoreCase))
                path = path.Substring(0, path.Length - BDSLib.BDSReaderClass.Extension.Length);
            IWorkspaceFactory factory;
            string workspacePath;
            string name;
            if (!WorkspaceFactories.SplitDatasetPath(path, out factory, out workspacePath, out name))
            {
                // "<folder>\<name>" without extension: a shapefile (or dBASE table) of the folder.
                workspacePath = Path.GetDirectoryName(path);
                name = Path.GetFileName(path);
                factory = GetWorkspaceFactory(GetWorkspaceTypeFromPath(workspacePath));
            }
            if (!System.IO.Directory.Exists(workspacePath) && !System.IO.File.Exists(workspacePath))
                return null;
            IFeatureWorkspace workspace = factory.OpenFromFile(workspacePath, 0) as IFeatureWorkspace;
            if (workspace == null || !DatasetExists((IWorkspace)workspace, name))
                return null;
            try
            {
                return workspace.OpenFeatureClass(name) as IDataset;
            }
            catch (Exception)
            {
                return workspace.OpenTable(name) as IDataset;
            }
        }

        /// <summary>Whether the workspace holds a dataset of that name (ignoring case).</summary>
        public static bool DatasetExists(IWorkspace workspace, string name)
        {
            IEnumDatasetName names = workspace.get_DatasetNames(esriDatasetType.esriDTAny);
            names.Reset();
            for (IDatasetName datasetName = names.Next(); datasetName != null; datasetName = names.Next())
                if (string.Equals(datasetName.Name, name, StringComparison.OrdinalIgnoreCase))
                    return true;
            return false;
        }

        /// <summary>The path of a feature class: its workspace path and name.</summary>
        public static string GetFeatureClassPath(IFeatureClass featureClass)
        {
            IDataset dataset = (IDataset)featureClass;
            return Path.Combine(dataset.Workspace.PathName, dataset.Name);
        }

        /// <summary>Whether both datasets are the same data: same workspace path and name.</summary>
        public static bool IsSameDataset(IDataset first, IDataset second)
        {
            if (first == null || second == null)
                return false;
            return string.Equals(first.Name, second.Name, StringComparison.OrdinalIgnoreCase)
                && string.Equals(Path.GetFullPath(first.Workspace.PathName), Path.GetFullPath(second.Workspace.PathName), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The layer of a layer file, or null when it can't be read.</summary>
        public static ILayer OpenLayerFile(string path, bool throwOnError)
        {
            try
            {
                ILayerFile layerFile = new LayerFileClass();
                layerFile.Open(path);
                ILayer layer = layerFile.Layer;
                layerFile.Close();
                return layer;
            }
            catch (Exception)
            {
                if (throwOnError)
                    throw;
                return null;
            }
        }

        public static ILayer OpenLayerFile(string path)
        {
            return OpenLayerFile(path, false);
        }

        /// <summary>Writes the layer to a layer file, replacing the file; true when the file was written.</summary>
        public static bool SaveLayerFile(ILayer layer, string path)
        {
            if (System.IO.File.Exists(path))
                System.IO.File.Delete(path);
            ILayerFile layerFile = new LayerFileClass();
            layerFile.New(path);
            layerFile.ReplaceContents(layer);
            layerFile.Save();
            layerFile.Close();
            return System.IO.File.Exists(path);
        }

        /// <summary>
        /// The feature layer a geoprocessing value stands for: the layer of a feature-layer
        /// value, or a new layer of the feature class a data element or text value names;
        /// null when it names none.
        /// </summary>
        public static IFeatureLayer GetFeatureLayer(ESRI.ArcGIS.Geoprocessing.IGPValue value)
        {
            if (value == null || value.IsEmpty())
                return null;
            ESRI.ArcGIS.Geoprocessing.GPFeatureLayer layerValue = value as ESRI.ArcGIS.Geoprocessing.GPFeatureLayer;
            if (layerValue != null && layerValue.Layer is IFeatureLayer)
                return (IFeatureLayer)layerValue.Layer;
            IFeatureClass featureClass = layerValue != null ? layerValue.Layer as IFeatureClass : null;
            if (featureClass == null)
            {
                try
                {
                    featureClass = OpenDataset(value.GetAsText()) as IFeatureClass;
                }
                catch (Exception)
                {
                    featureClass = null;
                }
            }
            if (featureClass == null)
                return null;
            IFeatureLayer layer = new FeatureLayerClass();
            layer.FeatureClass = featureClass;
            layer.Name = ((IDataset)featureClass).Name;
            return layer;
        }

        /// <summary>Makes every feature layer in the group (and its subgroups) selectable.</summary>
        public static void MakeSelectable(IGroupLayer group)
        {
            ICompositeLayer composite = group as ICompositeLayer;
            for (int i = 0; composite != null && i < composite.Count; i++)
            {
                ILayer layer = composite.get_Layer(i);
                if (layer is IFeatureLayer)
                    ((IFeatureLayer)layer).Selectable = true;
                else if (layer is IGroupLayer)
                    MakeSelectable((IGroupLayer)layer);
            }
        }

        /// <summary>
        /// Adds the geometry field "Shape" of the geometry type and spatial reference.
        /// </summary>
        public static void AddGeometryField(IFields fields, ISpatialReference spatialReference, esriGeometryType geometryType)
        {
            IGeometryDefEdit geometryDef = new GeometryDefClass();
            geometryDef.GeometryType_2 = geometryType;
            geometryDef.SpatialReference_2 = spatialReference;
            IFieldEdit field = new FieldClass();
            field.Name_2 = "Shape";
            field.Type_2 = esriFieldType.esriFieldTypeGeometry;
            field.GeometryDef_2 = geometryDef;
            ((IFieldsEdit)fields).AddField(field);
        }

        /// <summary>
        /// Creates a simple feature class with the fields given (they must include the geometry
        /// field); fields gets the input fields one for one, as the class holds them.
        /// </summary>
        public static IFeatureClass CreateFeatureClass(IFeatureWorkspace workspace, string name, IFields inputFields, out IFields fields)
        {
            string shapeFieldName = "Shape";
            for (int i = 0; i < inputFields.FieldCount; i++)
                if (inputFields.get_Field(i).Type == esriFieldType.esriFieldTypeGeometry)
                    shapeFieldName = inputFields.get_Field(i).Name;
            IFeatureClass featureClass = workspace.CreateFeatureClass(name, inputFields, null, null, esriFeatureType.esriFTSimple, shapeFieldName, "");
            // The input fields one for one, as the class holds them (its shape and OID fields).
            IFieldsEdit fixedFields = new FieldsClass();
            for (int i = 0; i < inputFields.FieldCount; i++)
            {
                IField input = inputFields.get_Field(i);
                string held = input.Type == esriFieldType.esriFieldTypeGeometry ? featureClass.ShapeFieldName
                    : input.Type == esriFieldType.esriFieldTypeOID ? featureClass.OIDFieldName : input.Name;
                int index = featureClass.FindField(held);
                fixedFields.AddField(index < 0 ? input : featureClass.Fields.get_Field(index));
            }
            fields = fixedFields;
            return featureClass;
        }
    
        /// <summary>Whether the field holds user data (not the object ID, shape, or shape length/area).</summary>
        public static bool IsFieldNonSystem(IField field)
        {
            if (field.Type == esriFieldType.esriFieldTypeOID || field.Type == esriFieldType.esriFieldTypeGeometry)
                return false;
            string name = field.Name.ToUpperInvariant();
            return name != "SHAPE_LENGTH" && name != "SHAPE_AREA" && name != "SHAPE.LEN" && name != "SHAPE.AREA";
        }

        /// <summary>
        /// The file or folder holding the dataset's data: "&lt;folder&gt;\&lt;name&gt;.shp" (".dbf" for a
        /// table) in a shapefile folder, else "&lt;workspace&gt;\&lt;name&gt;".
        /// </summary>
        public static string GetDatasetFilePath(IDataset dataset)
        {
            string path = Path.Combine(dataset.Workspace.PathName, dataset.Name);
            if (GetWorkspaceTypeFromPath(dataset.Workspace.PathName) == WorkspaceType.Shape && Path.GetExtension(dataset.Name).Length == 0)
                path += dataset is IFeatureClass ? ".shp" : ".dbf";
            return path;
        }

        /// <summary>The folder extension of a workspace of that kind: ".gdb", ".mdb", or "" (a plain folder).</summary>
        public static string GetWorkspaceFolderExtention(WorkspaceType type)
        {
            switch (type)
            {
                case WorkspaceType.FileGdb:
                    return ".gdb";
                case WorkspaceType.PersonalGdb:
                    return ".mdb";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Whether two fields hold the same type of values once each is stored in its workspace:
        /// shapefiles keep small integers as integers and singles as doubles; text lengths don't count.
        /// </summary>
        public static bool IsFieldTypesEqual(IField first, WorkspaceType firstWorkspace, IField second, WorkspaceType secondWorkspace)
        {
            return StoredFieldType(first.Type, firstWorkspace) == StoredFieldType(second.Type, secondWorkspace);
        }

        private static esriFieldType StoredFieldType(esriFieldType type, WorkspaceType workspace)
        {
            if (workspace == WorkspaceType.Shape)
            {
                if (type == esriFieldType.esriFieldTypeSmallInteger)
                    return esriFieldType.esriFieldTypeInteger;
                if (type == esriFieldType.esriFieldTypeSingle)
                    return esriFieldType.esriFieldTypeDouble;
            }
            return type;
        }

        /// <summary>The kind of the dataset's workspace.</summary>
        public static WorkspaceType GetWorkspaceType(IDataset dataset)
        {
            return GetWorkspaceTypeFromPath(dataset.Workspace.PathName);
        }

        public static WorkspaceType GetWorkspaceType(ITable table)
        {
            return GetWorkspaceType((IDataset)table);
        }
    
        /// <summary>True when a table made in the workspace needs an OID field of its own (remote databases).</summary>
        public static bool OIDFieldRequired(IWorkspace workspace)
        {
            return workspace != null && workspace.Type == esriWorkspaceType.esriRemoteDatabaseWorkspace;
        }
}
}
