// Stand-in for the host GIS application's API (Location): the locator manager, which remembers which locator
// geocoded a dataset (the locator attached to it, with the input table and the field names of the match).
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Location
{
    public interface ILocatorManager
    {
        /// <summary>The locator stored under this name or path (the stand-in has one: AddressLocator), or null.</summary>
        ILocator GetLocator(string path);
        bool HasLocatorAttached(IDatasetName datasetName);
        IAttachedLocator GetLocatorFromDataset(IDataset dataset);
        void AttachLocator(IDataset dataset, IAttachedLocator attachedLocator);
        void DetachLocator(IDataset dataset);
    }

    /// <summary>Attachments are kept for the process, keyed by the dataset's workspace path and name.</summary>
    public class LocatorManager : ILocatorManager
    {
        private static readonly Dictionary<string, IAttachedLocator> s_attached = new Dictionary<string, IAttachedLocator>(StringComparer.OrdinalIgnoreCase);

        private static string Key(string workspacePath, string name)
        {
            return (workspacePath ?? "") + "|" + name;
        }

        private static string Key(IDataset dataset)
        {
            return Key(dataset.Workspace == null ? null : dataset.Workspace.PathName, dataset.Name);
        }

        public ILocator GetLocator(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            string name = path.TrimEnd('\\', '/');
            int slash = name.LastIndexOfAny(new[] { '\\', '/' });
            if (slash >= 0)
                name = name.Substring(slash + 1);
            if (name.EndsWith(".loc", StringComparison.OrdinalIgnoreCase))
                name = name.Substring(0, name.Length - 4);
            return string.Equals(name, AddressLocator.DefaultName, StringComparison.OrdinalIgnoreCase) ? new AddressLocator() : null;
        }

        public bool HasLocatorAttached(IDatasetName datasetName)
        {
            if (datasetName == null)
                return false;
            lock (s_attached)
                return s_attached.ContainsKey(Key(datasetName.WorkspaceName == null ? null : datasetName.WorkspaceName.PathName, datasetName.Name));
        }

        public IAttachedLocator GetLocatorFromDataset(IDataset dataset)
        {
            IAttachedLocator attached;
            lock (s_attached)
                return s_attached.TryGetValue(Key(dataset), out attached) ? attached : null;
        }

        public void AttachLocator(IDataset dataset, IAttachedLocator attachedLocator)
        {
            lock (s_attached)
                s_attached[Key(dataset)] = attachedLocator;
        }

        public void DetachLocator(IDataset dataset)
        {
            lock (s_attached)
                s_attached.Remove(Key(dataset));
        }
    }
}
