using System;
using System.Collections.Generic;
using System.IO;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.Repository
{
    /// <summary>
    /// An object of the repository tree: a directory on disk (the repository, a project, a
    /// folder or an item) with its name, full path and children.
    /// </summary>
    public abstract class BA9GxObject : IGxObject, IDisposable
    {
        private string m_fullPath;

        protected BA9GxObject(string fullPath, BA9GxObject parent)
        {
            m_fullPath = fullPath;
            Parent = parent;
        }

        public BA9GxObject Parent { get; private set; }

        public virtual string Name
        {
            get { return System.IO.Path.GetFileName(m_fullPath.TrimEnd('\\', '/')); }
        }

        public string FullPath
        {
            get { return m_fullPath; }
        }

        /// <summary>
        /// Moves the object to a new directory path (after a rename on disk).
        /// </summary>
        protected void SetFullPath(string fullPath)
        {
            m_fullPath = fullPath;
        }

        /// <summary>
        /// The objects directly under this one; none for a plain item.
        /// </summary>
        public virtual IEnumerable<BA9GxObject> Children
        {
            get { return new BA9GxObject[0]; }
        }

        public bool HasChildren
        {
            get
            {
                foreach (BA9GxObject child in Children)
                    return true;
                return false;
            }
        }

        public BA9GxObject GetChild(string name)
        {
            foreach (BA9GxObject child in Children)
                if (string.Equals(child.Name, name, StringComparison.OrdinalIgnoreCase))
                    return child;
            return null;
        }

        public string BaseName
        {
            get { return System.IO.Path.GetFileNameWithoutExtension(Name); }
        }

        /// <summary>The full path.</summary>
        public string FullName
        {
            get { return m_fullPath; }
        }

        public virtual string Category
        {
            get { return GetType().Name; }
        }

        public bool IsValid
        {
            get { return Directory.Exists(m_fullPath); }
        }

        IGxObject IGxObject.Parent
        {
            get { return Parent; }
        }

        IName IGxObject.InternalObjectName
        {
            get { return null; }
        }

        public virtual void Refresh()
        {
        }

        public virtual void Dispose()
        {
        }

        public override string ToString()
        {
            return Name;
        }

        internal static void EnsureDirectory(string path)
        {
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
        }
    }
}
