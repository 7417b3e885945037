/*
 * Defines a fixed set of project explorer categories. Each one is a static instance holding a
 * display name, resolved once when the type is initialised. The constructor is private, so these
 * fields are the only instances, and categories can be compared by reference.
 */
using dalraRa.Common.DataAccess;

namespace dalraRa.BAExtension.ProjectExplorer
{
    public sealed class Category
    {
        #region Singleton method and construction

        /// <summary>
        /// Private, so no code outside this class can create a category beyond those listed below.
        /// </summary>
        Category(string displayName)
        {
            DisplayName = displayName;
        }

        #endregion

        #region Public properties

        public string DisplayName { get; private set; }

        #endregion

        #region Categories

        /// <summary>
        /// Project uses the literal text as its display name, while every other category is looked
        /// up through FolderTypes.GetDisplayName.
        /// </summary>
        public static readonly Category Project = new Category("Project");
        public static readonly Category NetworkBarriers = new Category(FolderTypes.GetDisplayName("Network Barriers"));
        /// <summary>
        /// Each key string is passed to FolderTypes.GetDisplayName exactly as written, so the
        /// display text depends on how that method maps the key.
        /// </summary>
        public static readonly Category Analyses = new Category(FolderTypes.GetDisplayName("Analyses"));
        public static readonly Category CustomerLayers = new Category(FolderTypes.GetDisplayName("Customer Layers"));
        public static readonly Category ModelResults = new Category(FolderTypes.GetDisplayName("ModelResults"));
        public static readonly Category SegmentationAnalyses = new Category(FolderTypes.GetDisplayName("Segmentation Analysis"));
        public static readonly Category StoreLayers = new Category(FolderTypes.GetDisplayName("Store Layers"));
        public static readonly Category StudyAreas = new Category(FolderTypes.GetDisplayName("Study Areas"));
        public static readonly Category TradeAreas = new Category(FolderTypes.GetDisplayName("Trade Areas"));
        public static readonly Category CustomData = new Category(FolderTypes.GetDisplayName("Custom Data"));
        public static readonly Category Territories = new Category(FolderTypes.GetDisplayName("Territories"));

        #endregion
    }
}
