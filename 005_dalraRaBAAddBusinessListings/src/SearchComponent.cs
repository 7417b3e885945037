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
            IFeatureLayer layer = Search(metadata, SearchQuery, SearchOptions ?? SearchOptions.Default, outputDirectory);
            if (layer == null)
                MsgUtilities.ShowMessage(res.localization.IDS_NO_RECORDS_FOUND);
            else
                Utilities.AddLayerToDocument(layer);
        }

        /// <summary>
        /// Searches the dataset of the metadata file; the businesses found (in the dataset's default
        /// order, or the options' initial sorting) are written to a new shapefile of the output folder
        /// named after the query, and a layer of it is returned; null when none was found.
        /// </summary>
        public static IFeatureLayer Search(string metadata, string query, SearchOptions options, string outputDirectory)
        {
            var engine = new LocalABLEngineAdaptrer(new ABLEngineClass());
            try
            {
                engine.Init(metadata);
                IBaseABLSearchResults results = engine.Search(query, options.ExactMatch, options.CompanyNameOnly, null, options.Limit, true);
                if (results.Count == 0)
                    return null;
                SearchResultSorting sorting = options.InitialSorting;
                if (sorting.FieldName == null)
                    sorting = new SearchResultSorting { FieldName = engine.DefaultFieldForSorting, Descending = true };
                if (!string.IsNullOrEmpty(sorting.FieldName))
                    results.SortByField(sorting.FieldName, sorting.Descending);

                string name = string.IsNullOrWhiteSpace(query) ? res.localization.IDS_SHOW_ALL_LAYER_NAME : query;
                name = IOUtilities.MakeValidFolderName(name);
                Directory.CreateDirectory(outputDirectory);
                string layerName = Path.GetFileName(IOUtilities.GetFreeFilenameNoExtension(outputDirectory, name, new[] { ".shp", ".lyr" }, " "));
                IFeatureClassName fcName = new FeatureClassNameClass
                {
                    Name = layerName,
                    WorkspaceName = new WorkspaceNameClass { PathName = outputDirectory, WorkspaceFactoryProgID = "esriDataSourcesFile.ShapefileWorkspaceFactory" }
                };
                return results.CreateFeatureLayer(fcName, layerName, null, null, null);
            }
            finally
            {
                engine.Dispose();
            }
        }
    }
}
