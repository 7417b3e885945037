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

        /// <summary>
        /// The description (metadata.xml) of the dataset the selected search looks in: the
        /// installed listings' or the custom listings'; null for the online and web searches,
        /// which have none.
        /// </summary>
        public static string MetadataFilePathOfSelectedData
        {
            get
            {
                SearchProvider? selected = SelectedSearch;
                if (!selected.HasValue)
                    return null;
                switch (selected.Value.Type)
                {
                    case SearchType.StandardLocal:
                        return StandardSearchMetadata;
                    case SearchType.Custom:
                        var item = BARepository.Default.ABLCustomDataFolder.CustomBusinessListings.GetItem(selected.Value.CustomDataName) as BABLCustomBusinessDataItem;
                        return item == null ? null : item.DatasetMetadataPath;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Where the installed listings' description lay before they had a folder of their own
        /// (metadata.xml of the preset data folder); null for the other searches.
        /// </summary>
        public static string MetadataFilePathOfSelectedData_Old
        {
            get
            {
                BACommonInterfacesLib.IDSDataset dataset = DatasetUtilities.CurrentDataset;
                if (SelectedSearchType != SearchType.StandardLocal || dataset == null || string.IsNullOrEmpty(dataset.PresetDataDir))
                    return null;
                return Path.Combine(dataset.PresetDataDir, "metadata.xml");
            }
        }

        /// <summary>
        /// A new search of the selected provider: the web search, or the business-listings search
        /// of the online data (when signed in) or of the local dataset (whose description must exist).
        /// </summary>
        internal static Search CreateSearch()
        {
            SearchProvider provider = SelectedSearch.Value;
            if (provider.Type == SearchType.Bing)
                return new BingSearch();
            if (provider.Type == SearchType.Online && !IsOnlineSearchAvailable)
                throw new BAUserInfoException(res.localization.IDS_ONLINE_SEARCH_NEEDS_SIGN_IN);
            if (provider.Type == SearchType.Online)
                return new BASearch(provider, null);
            string metadata = MetadataFilePathOfSelectedData;
            if (string.IsNullOrEmpty(metadata) || !File.Exists(metadata))
                metadata = MetadataFilePathOfSelectedData_Old;
            if (string.IsNullOrEmpty(metadata) || !File.Exists(metadata))
                throw new BAUserInfoException(res.localization.IDS_ERROR_METADATA_FILE_DOE_NOT_EXIST);
            return new BASearch(provider, metadata);
        }

        /// <summary>
        /// What the provider's search can do: the local searches all of it (custom listings have
        /// neither places to name nor exclude lists), the online search no show-all nor permanent
        /// removal, the web search none of the options.
        /// </summary>
        internal static SearchOptionFlags GetSupportedOptions(SearchProvider provider)
        {
            switch (provider.Type)
            {
                case SearchType.StandardLocal:
                    return SearchOptionFlags.All;
                case SearchType.Custom:
                    return SearchOptionFlags.All & ~SearchOptionFlags.SpecificLocations & ~SearchOptionFlags.RemovePermanently;
                case SearchType.Online:
                    return SearchOptionFlags.CompanyNameOnly | SearchOptionFlags.ExactMatch | SearchOptionFlags.Limit | SearchOptionFlags.Locations | SearchOptionFlags.SpecificLocations;
                default:
                    return SearchOptionFlags.None;
            }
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
        /// (when the current data set has them), the online search (when signed in) and the web
        /// search.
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
                searches.Add(new SearchProvider(SearchType.Bing));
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
