using System;
using System.IO;
using dalraRa.BAInterfaces;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
    /// <summary>
    /// Project items made of layers: showing them in the map, renaming and deleting them.
    /// </summary>
    public static class MultiLayerItemUtilities
    {
        /// <summary>The item's main layer read from its layer file, or null.</summary>
        public static ILayer GetItemMainLayer(IBAMultiLayerItem item)
        {
            return item == null ? null : DBUtilities.OpenLayerFile(item.MainLayerPath);
        }

        /// <summary>
        /// Adds the item's main layer to the project group of the application's document. When
        /// the item has no layer file yet, one is made for the feature class the item's
        /// function wrote (named after the item). Returns false when there is nothing to show.
        /// </summary>
        public static bool AddItemToMap(IBAFolderItem item, object application)
        {
            IBAMultiLayerItem multiLayerItem = item as IBAMultiLayerItem;
            IApplication app = application as IApplication;
            IMxDocument document = app == null ? null : app.Document as IMxDocument;
            if (multiLayerItem == null || document == null)
                return false;
            try
            {
                ILayer layer = GetItemMainLayer(multiLayerItem);
                if (layer == null)
                {
                    IFeatureClass featureClass = DBUtilities.OpenDataset(DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(multiLayerItem.MainLayerPath)) as IFeatureClass;
                    if (featureClass == null)
                        return false;
                    IFeatureLayer featureLayer = new FeatureLayerClass();
                    featureLayer.FeatureClass = featureClass;
                    featureLayer.Name = item.Name;
                    DBUtilities.SaveLayerFile(featureLayer, multiLayerItem.MainLayerPath);
                    layer = featureLayer;
                }
                Utilities.AddLayerToDocument2(layer, document, true);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Trace(ex.ToString());
                return false;
            }
        }

        public static bool AddItemToMap(string itemName, IBAFolder folder, object application)
        {
            return AddItemToMap(folder.GetItem(itemName, ""), application);
        }

        /// <summary>
        /// Takes the item's layers out of the map and deletes the item (nothing when the folder
        /// has no such item).
        /// </summary>
        public static void DeleteItem(string itemName, IBAFolder folder, object application)
        {
            IBAMultiLayerItem item = folder.GetItem(itemName, "") as IBAMultiLayerItem;
            if (item == null)
                return;
            IApplication app = application as IApplication;
            IMxDocument document = app == null ? null : app.Document as IMxDocument;
            IFeatureLayer itemLayer = GetItemMainLayer(item) as IFeatureLayer;
            if (document != null && itemLayer != null)
            {
                ILayer shown;
                while ((shown = UtilitiesDesktop.FindLayerInDoc(itemLayer, document, null, false)) != null)
                    Utilities.RemoveLayerFromMap(shown, document);
            }
            folder.DeleteItem(itemName, "");
        }

        /// <summary>
        /// Renames an item: its directory, the files named after it (its data and layer file)
        /// and the data source of its layer file; the comments are set.
        /// </summary>
        public static void RenameItem(string oldName, string newName, string comments, IBAFolder folder, object application)
        {
            string oldPath = Path.Combine(folder.Path, oldName);
            string newPath = Path.Combine(folder.Path, newName);
            if (!Directory.Exists(oldPath))
                throw new BAException("The item '" + oldName + "' doesn't exist.");
            if (Directory.Exists(newPath))
                throw new BAUserInfoException("An item named '" + newName + "' already exists.");
            Directory.Move(oldPath, newPath);
            foreach (string file in Directory.GetFiles(newPath))
                if (string.Equals(Path.GetFileNameWithoutExtension(file), oldName, StringComparison.OrdinalIgnoreCase))
                    File.Move(file, Path.Combine(newPath, newName + Path.GetExtension(file)));

            IBAMultiLayerItem item = folder.GetItem(newName, "") as IBAMultiLayerItem;
            if (item == null)
                return;
            item.MainLayerPath = Path.Combine(newPath, newName + ".lyr");
            string featureClassPath = Path.Combine(newPath, newName);
            IFeatureClass featureClass = DBUtilities.OpenDataset(featureClassPath) as IFeatureClass;
            if (featureClass != null)
            {
                IFeatureLayer layer = GetItemMainLayer(item) as IFeatureLayer ?? new FeatureLayerClass();
                layer.FeatureClass = featureClass;
                layer.Name = newName;
                DBUtilities.SaveLayerFile(layer, item.MainLayerPath);
            }
            item.Comments = comments;
            ((IBAPersistentItem)item).Save();
        }
    
        /// <summary>The item's layers (its main layer), an empty array when it has none.</summary>
        public static ILayer[] GetItemLayers(IBAMultiLayerItem item)
        {
            ILayer layer = GetItemMainLayer(item);
            return layer == null ? new ILayer[0] : new ILayer[] { layer };
        }

        /// <summary>Deletes the items of the folder (DeleteItem for each name).</summary>
        public static void DeleteItems(string[] names, IBAFolder folder, object application)
        {
            if (names == null)
                return;
            foreach (string name in names)
                DeleteItem(name, folder, application);
        }
}
}
