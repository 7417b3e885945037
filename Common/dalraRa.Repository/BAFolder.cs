using System;
using System.Collections.Generic;
using System.IO;
using dalraRa.BAInterfaces;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.Repository
{
    /// <summary>
    /// A folder of the repository: a directory whose subdirectories are its items. An item is
    /// named by its directory name; the "ext" argument of the item methods adds an extension to
    /// the name when it starts with a dot and is ignored otherwise (callers pass "", null or a
    /// project name there).
    /// </summary>
    public class BAFolder : BAGxFolder, IBAFolder, IBACategorizedItem
    {
        public BAFolder(string fullPath, BA9GxObject parent) : base(fullPath, parent)
        {
        }

        public string ItemTypeCategory { get; set; }

        public string ItemTypeName { get; set; }

        /// <summary>
        /// Creates the object for an item directory of this folder.
        /// </summary>
        protected virtual BAFolderItem CreateItemObject(string itemPath)
        {
            return new BAMultiLayerItem(itemPath, this);
        }

        private string ItemPath(string name, string ext)
        {
            if (string.IsNullOrEmpty(name) || name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
                throw new ArgumentException("Invalid item name: " + name);
            if (!string.IsNullOrEmpty(ext) && ext.StartsWith(".", StringComparison.Ordinal))
                name += ext;
            return System.IO.Path.Combine(FullPath, name);
        }

        public override IEnumerable<BA9GxObject> Children
        {
            get
            {
                List<BA9GxObject> children = new List<BA9GxObject>();
                if (Directory.Exists(FullPath))
                {
                    string[] directories = Directory.GetDirectories(FullPath);
                    Array.Sort(directories, StringComparer.OrdinalIgnoreCase);
                    foreach (string directory in directories)
                        children.Add(CreateItemObject(directory));
                }
                return children;
            }
        }

        /// <summary>The item, or null when the folder has no item of that name.</summary>
        public IBAFolderItem GetItem(string name, string ext)
        {
            string path = ItemPath(name, ext);
            return Directory.Exists(path) ? CreateItemObject(path) : null;
        }

        public IBAFolderItem GetItem(string name)
        {
            return GetItem(name, null);
        }

        /// <summary>
        /// Creates the item's directory and metadata; an existing item is returned as it is.
        /// </summary>
        public IBAFolderItem CreateItem(string name, string ext)
        {
            string path = ItemPath(name, ext);
            bool exists = Directory.Exists(path);
            EnsureDirectory(path);
            BAFolderItem item = CreateItemObject(path);
            if (!exists)
                item.Save();
            return item;
        }

        public IBAFolderItem CreateItem(string name)
        {
            return CreateItem(name, null);
        }

        /// <summary>Deletes the item's directory with everything in it.</summary>
        public void DeleteItem(string name, string ext)
        {
            string path = ItemPath(name, ext);
            if (Directory.Exists(path))
                Directory.Delete(path, true);
        }

        public void DeleteItem(string name)
        {
            DeleteItem(name, null);
        }

        public bool ItemExists(string name, string ext)
        {
            return Directory.Exists(ItemPath(name, ext));
        }

        public bool ItemExists(string name)
        {
            return ItemExists(name, null);
        }

        public IArray GetItemsNames(string ext)
        {
            IArray names = new ArrayClass();
            foreach (BA9GxObject child in Children)
                names.Add(child.Name);
            return names;
        }

        public IArray GetItemsNames()
        {
            return GetItemsNames(null);
        }
    }
}
