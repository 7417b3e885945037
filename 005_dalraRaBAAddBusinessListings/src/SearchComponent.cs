using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using dalraRa.Common;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

[assembly: InternalsVisibleTo("dalraRa.Tests")]

namespace dalraRa.BAAddBusinessListings
{
    /// <summary>
    /// Runs a business search of the selected search (installed, custom or online listings, or the
    /// web search) and shows what it found in the results form (SearchResultsForm), where the user
    /// pages, filters, sorts and removes rows and names the layer; on Finish the rows kept are
    /// written into the active project's custom data folder and added to the map as a layer.
    /// </summary>
    public class SearchComponent
    {
        public string SearchQuery { get; set; }

        public SearchOptions SearchOptions { get; set; }

        public void Execute()
        {
            SearchOptions options = SearchOptions ?? SearchOptions.Default;
            if (options.Locations == null)
                options.Locations = SearchOptions.Default.Locations;
            Search search = SearchFactory.CreateSearch();
            SearchResult result = Find(search, SearchQuery, options);
            if (result == null)
                search.Dispose();
            else
                ShowResults(search, result, options);
        }

        /// <summary>
        /// Runs the search; when it finds nothing (the web search takes no empty query), the
        /// code's message says so and null is returned.
        /// </summary>
        internal static SearchResult Find(Search search, string query, SearchOptions options)
        {
            SearchResult result = search.Invoke(query, options);
            if (result != null && result.RowCount > 0)
                return result;
            if (result != null)
                result.Dispose();
            MsgUtilities.ShowMessage(res.localization.IDS_NO_RECORDS_FOUND);
            return null;
        }

        /// <summary>The results form, as the search left it; Finish makes the layer of the rows kept.</summary>
        private void ShowResults(Search search, SearchResult result, SearchOptions options)
        {
            var form = new SearchResultsForm();
            try
            {
                form.SearchQuery = SearchQuery;
                form.SearchOptions = options;
                form.Search = search;
                form.Result = result;
                if (form.ShowDialog(ArcGIS.Window) != DialogResult.OK || form.Result == null)
                    return;
                string outputDirectory = Utilities.GetActiveProject(ArcGIS.Application).CustomDataFolder.Path;
                IFeatureLayer layer = CreateLayer(form.Result, outputDirectory, form.LayerName, form.RemovedTemporary, form.RemovedPermanently);
                if (layer != null)
                    Utilities.AddLayerToDocument(layer);
            }
            finally
            {
                form.Result = null;
                form.Search = null;
                form.Dispose();
            }
        }

        /// <summary>
        /// Writes the rows of the result but those removed (for now or for good) to a new shapefile
        /// of the output folder under the layer's name; the layer of it.
        /// </summary>
        internal static IFeatureLayer CreateLayer(SearchResult result, string outputDirectory, string layerName, Set<int> removedTemporary, Set<int> removedPermanently)
        {
            Directory.CreateDirectory(outputDirectory);
            IFeatureClassName fcName = new FeatureClassNameClass
            {
                Name = layerName,
                WorkspaceName = new WorkspaceNameClass { PathName = outputDirectory, WorkspaceFactoryProgID = "esriDataSourcesFile.ShapefileWorkspaceFactory" }
            };
            return result.CreateFeatureLayer(fcName, layerName, removedTemporary, removedPermanently, null);
        }
    }
}
