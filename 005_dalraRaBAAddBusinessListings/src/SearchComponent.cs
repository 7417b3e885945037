using System;
using System.IO;
using BABusinessObjectsLib;
using dalraRa.Common;
using dalraRa.Repository;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.BAAddBusinessListings
{
    /// <summary>
    /// Runs a business search of the selected search (the installed listings or a custom
    /// business-listings dataset) and adds the businesses found to the map as a layer, written
    /// into the active project's custom data folder.
    /// </summary>
    public class SearchComponent
    {
        public string SearchQuery { get; set; }

        public SearchOptions SearchOptions { get; set; }

        /// <summary>The description (metadata.xml) of the dataset the selected search looks in.</summary>
        public static string MetadataOfSelectedSearch
        {
            get
            {
                SearchProvider? selected = SearchFactory.SelectedSearch;
                if (!selected.HasValue)
                    return null;
                switch (selected.Value.Type)
                {
                    case SearchType.StandardLocal:
                        return SearchFactory.StandardSearchMetadata;
                    case SearchType.Custom:
                        var item = BARepository.Default.ABLCustomDataFolder.CustomBusinessListings.GetItem(selected.Value.CustomDataName) as BABLCustomBusinessDataItem;
                        return item == null ? null : item.DatasetMetadataPath;
                    default:
                        // The online and Bing searches need their services, which can't be reached.
                        return null;
                }
            }
        }

        public void Execute()
        {
            string metadata = MetadataOfSelectedSearch;
            if (string.IsNullOrEmpty(metadata) || !File.Exists(metadata))
                throw new BAUserInfoException(res.localization.IDS_ERROR_METADATA_FILE_DOE_NOT_EXIST);
            string outputDirectory = Utilities.GetActiveProject(ArcGIS.Application).CustomDataFolder.Path;
            IFeatureLayer layer = Search(SearchFactory.SelectedSearch.Value, metadata, SearchQuery, SearchOptions ?? SearchOptions.Default, outputDirectory);
            if (layer == null)
                MsgUtilities.ShowMessage(res.localization.IDS_NO_RECORDS_FOUND);
            else
                Utilities.AddLayerToDocument(layer);
        }

        /// <summary>
        /// Searches (BASearch) the dataset of the provider, described by the metadata file; the
        /// businesses found (in the options' initial sorting, or the dataset's default order) are
        /// written to a new shapefile of the output folder named after the query, and a layer of
        /// it is returned; null when none was found.
        /// </summary>
        public static IFeatureLayer Search(SearchProvider provider, string metadata, string query, SearchOptions options, string outputDirectory)
        {
            if (options.Locations == null)
                options.Locations = SearchOptions.Default.Locations;
            using (var search = new BASearch(provider, metadata))
            using (SearchResult result = search.Invoke(query, options))
            {
                if (result.RowCount == 0)
                    return null;
                string name = string.IsNullOrWhiteSpace(query) ? res.localization.IDS_SHOW_ALL_LAYER_NAME : query;
                name = IOUtilities.MakeValidFolderName(name);
                Directory.CreateDirectory(outputDirectory);
                string layerName = Path.GetFileName(IOUtilities.GetFreeFilenameNoExtension(outputDirectory, name, new[] { ".shp", ".lyr" }, " "));
                IFeatureClassName fcName = new FeatureClassNameClass
                {
                    Name = layerName,
                    WorkspaceName = new WorkspaceNameClass { PathName = outputDirectory, WorkspaceFactoryProgID = "esriDataSourcesFile.ShapefileWorkspaceFactory" }
                };
                return result.CreateFeatureLayer(fcName, layerName, new Set<int>(), new Set<int>(), null);
            }
        }
    }
}
