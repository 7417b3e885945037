using System;
using System.IO;
using dalraRa.Common;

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
        public static SearchProvider SelectedSearch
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
            }
        }

        public static SearchType SelectedSearchType
        {
            get { return SelectedSearch.Type; }
        }

        public static bool IsOnlineSearchSelected
        {
            get { return SelectedSearchType == SearchType.Online; }
        }
    }
}
