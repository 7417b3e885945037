using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using dalraRa.Common;
using dalraRa.Repository;

namespace dalraRa.BAAddBusinessListings
{
    /// <summary>
    /// The business-listings searches: where the standard data's description lies, and which
    /// search the user selected (kept in the global properties).
    /// </summary>
    public static class SearchFactory
    {
        private const string SelectedSearchPropertyName = "ABLSelectedSearch";

        /// <summary>Raised when the selected search changes, with its type.</summary>
        public static event Action<SearchType> SelectedSearchTypeChanged;

        /// <summary>
        /// The description (metadata.xml) of the installed business listings: the
        /// "BusinessListings" folder of the current data set's preset data; null without a
        /// data set.
        /// </summary>
        public static string StandardSearchMetadata
        {
            get
            {
                BACommonInterfacesLib.IDSDataset dataset = DatasetUtilities.CurrentDataset;
                if (dataset == null || string.IsNullOrEmpty(dataset.PresetDataDir))
                    return null;
                return Path.Combine(Path.Combine(dataset.PresetDataDir, "BusinessListings"), "metadata.xml");
            }
        }

        /// <summary>The online search needs an organizational account with credits.</summary>
        public static bool IsOnlineSearchAvailable
        {
            get { return AGOUtilities.SignedInWithOrganizationalLevel2Account; }
        }

        /// <summary>The search chosen last; the standard local search when none was chosen.</summary>
        public static SearchProvider? SelectedSearch
        {
            get
            {
                return SearchProvider.Parse(BARegistryUtilities.GetGlobalProperty(SelectedSearchPropertyName) as string)
                    ?? new SearchProvider(SearchType.StandardLocal);
            }
            set
            {
                BARegistryUtilities.SetGlobalProperty(SelectedSearchPropertyName, value == null ? null : value.ToString());
                if (SelectedSearchTypeChanged != null)
                    SelectedSearchTypeChanged(SelectedSearchType);
                NotifyListeners();
            }
        }

        public static SearchType SelectedSearchType
        {
            get { return SelectedSearch.Value.Type; }
        }

        /// <summary>
        /// The searches that come with the product: the local search of the installed listings
        /// (when the current data set has them) and the online search (when signed in).
        /// </summary>
        public static List<SearchProvider> PreinstalledSearches
        {
            get
            {
                var searches = new List<SearchProvider>();
                string metadata = StandardSearchMetadata;
                if (metadata != null && File.Exists(metadata))
                    searches.Add(new SearchProvider(SearchType.StandardLocal));
                if (IsOnlineSearchAvailable)
                    searches.Add(new SearchProvider(SearchType.Online));
                return searches;
            }
        }

        /// <summary>The searches of the custom business-listings datasets of the repository.</summary>
        public static List<SearchProvider> CustomDataSearches
        {
            get
            {
                var searches = new List<SearchProvider>();
                foreach (BA9GxObject item in ((BA9GxObject)BARepository.Default.ABLCustomDataFolder.CustomBusinessListings).Children)
                    searches.Add(new SearchProvider(item.Name));
                return searches;
            }
        }

        private static readonly List<WeakReference> listeners = new List<WeakReference>();

        /// <summary>
        /// Tells the listener (held weakly, so a closed control can go) each time the selected
        /// search changes.
        /// </summary>
        public static void AddListener(IWeakEventListener listener)
        {
            lock (listeners)
                listeners.Add(new WeakReference(listener));
        }

        private static void NotifyListeners()
        {
            List<IWeakEventListener> alive = new List<IWeakEventListener>();
            lock (listeners)
            {
                listeners.RemoveAll(r => !r.IsAlive);
                foreach (WeakReference r in listeners)
                {
                    var l = r.Target as IWeakEventListener;
                    if (l != null)
                        alive.Add(l);
                }
            }
            foreach (var l in alive)
                l.ReceiveWeakEvent(typeof(SearchFactory), null, EventArgs.Empty);
        }

        public static bool IsOnlineSearchSelected
        {
            get { return SelectedSearchType == SearchType.Online; }
        }
    }
}
