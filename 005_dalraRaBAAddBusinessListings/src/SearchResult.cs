using System.Collections.Generic;
using dalraRa.Common;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace dalraRa.BAAddBusinessListings
{
    /// <summary>
    /// Интерфейс, представляющий результат обработки критерия отбора в БД
    /// </summary>
    abstract class SearchResult : Disposable
    {
        /// <summary>
        /// Abstract search result: a query's rows with fields, sorting, value filters and export to
        /// a layer.
        /// </summary>
        public SearchResult(string query)
        {
            Query = query;
        }

        public string Query { get; private set; }

        public abstract IFieldsInfo Fields { get; }

        public virtual string GetFieldAlias(int index)
        {
            return Fields.get_Field(index).Name;
        }

        public abstract int RowCount { get; }

        public abstract SearchResultSorting Sorting { get; }

        /// <summary>
        /// Passing null clears all filters. Sorting is expected to be kept after filtering.
        /// </summary>
        public abstract void Filter(IEnumerable<ISearchResultFilter> filters);

        public abstract IEnumerable<ISearchResultFilter> GetFilters(string fieldName);

        /// <summary>
        /// Writes length rows from startIndex into buffer at bufferOffset. Indexes refer to the
        /// current filtered and sorted order.
        /// </summary>
        public abstract void GetRows(int startIndex, int length, SearchResultRow[] buffer, int bufferOffset);

        public abstract void Sort(SearchResultSorting sorting);

        /// <summary>
        /// Create FeatureLayer for search result passed in feature class
        /// </summary>
        /// <param name="fcName">Name of feature class</param>
        /// <param name="layerName">Name of layer</param>
        /// <param name="removedTemporary">Indeces of currently temporary removed rows</param>
        /// <param name="removedPermanently">Indeces of currently permanently removed rows</param>
        /// <param name="trackCancel"></param>
        /// <returns>The result layer created</returns>
        public abstract IFeatureLayer CreateFeatureLayer(IFeatureClassName fcName, string layerName,
            Set<int> removedTemporary, Set<int> removedPermanently, ITrackCancel trackCancel);
    }
}
