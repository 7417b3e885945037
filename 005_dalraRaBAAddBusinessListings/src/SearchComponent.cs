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
                if (form.ShowDialog(ArcGIS.Window) == DialogResult.OK && form.Result != null)
                    AddLayer(form.Result, form.LayerName, form.RemovedTemporary, form.RemovedPermanently);
            }
            finally
            {
                form.Result = null;
                form.Search = null;
                form.Dispose();
            }
        }

        /// <summary>
        /// What Finish does: writes the rows of the result but those removed (for now or for good)
        /// to a new shapefile of the active project's custom data folder under the layer's name, with
        /// the layer file (.lyr) that the results form's name checks, and adds the layer of it to the
        /// map; the layer.
        /// </summary>
        internal static IFeatureLayer AddLayer(SearchResult result, string layerName, Set<int> removedTemporary, Set<int> removedPermanently)
        {
            string outputDirectory = Utilities.GetActiveProject(ArcGIS.Application).CustomDataFolder.Path;
            Directory.CreateDirectory(outputDirectory);
            IFeatureClassName fcName = new FeatureClassNameClass
            {
                Name = layerName,
                WorkspaceName = new WorkspaceNameClass { PathName = outputDirectory, WorkspaceFactoryProgID = "esriDataSourcesFile.ShapefileWorkspaceFactory" }
            };
            IFeatureLayer layer = result.CreateFeatureLayer(fcName, layerName, removedTemporary, removedPermanently, null);
            if (layer != null)
            {
                DBUtilities.SaveLayerFile(layer, Path.Combine(outputDirectory, layerName + ".lyr"));
                Utilities.AddLayerToDocument(layer);
            }
            return layer;
        }
    }
}
