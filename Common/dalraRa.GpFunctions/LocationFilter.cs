using System.Linq;
using BABusinessObjectsLib;
using dalraRa.Common;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace dalraRa.GpFunctions
{
    /// <summary>
    /// Where a business search looks, as the user picks it: the analysis extent, the map extent,
    /// the whole country, or the area of the polygons of a map layer. Filter is the engine's form of it.
    /// </summary>
    public class LocationFilter
    {
        private LocationFilter(bablTypeOfLocation type, string displayName)
        {
            Type = type;
            DisplayName = displayName;
            Filter = new ABLLocationFilterClass();
            Filter.Init(type, null);
        }

        public bablTypeOfLocation Type { get; private set; }

        public string DisplayName { get; set; }

        public ABLLocationFilter Filter { get; private set; }

        public override string ToString()
        {
            return DisplayName;
        }

        public static LocationFilter CurrentAnalysisExtent
        {
            get { return new LocationFilter(bablTypeOfLocation.bablTOLCurrentAnalysisExtent, RMW.GetStr("IDS_CURRENT_ANALYSIS_EXTENT_FILTER_TITLE", typeof(LocationFilter))); }
        }

        public static LocationFilter CurrentMapExtent
        {
            get { return new LocationFilter(bablTypeOfLocation.bablTOLCurrentDataFrameExtent, RMW.GetStr("IDS_CURRENT_MAP_EXTENT_FILTER_TITLE", typeof(LocationFilter))); }
        }

        /// <summary>No limit: all the data.</summary>
        public static LocationFilter WholeCountry
        {
            get { return new LocationFilter(bablTypeOfLocation.bablTOLCompleteStudyArea_NotDefinedInRepository, RMW.GetStr("IDS_WHOLE_COUNTRY_FILTER_TITLE", typeof(LocationFilter))); }
        }

        /// <summary>The area of the polygons of the map layer of that name (found when the search runs).</summary>
        public static LocationFilter AreaOfPolygonalFeatures(string layerName, bool selectedFeaturesOnly)
        {
            var filter = new LocationFilter(bablTypeOfLocation.bablTOLPolygonalFeatures, layerName);
            filter.Filter.PutPolygonalLayerName(layerName, selectedFeaturesOnly);
            return filter;
        }

        /// <summary>
        /// The places named (as the load-by-location dialog gives them): a ZIP code where the data
        /// has ZIP codes and the name is one, otherwise a locality.
        /// </summary>
        public static LocationFilter SpecificLocations(string[] locations, bool states, bool cities, bool zips)
        {
            locations = locations ?? new string[0];
            var filter = new LocationFilter(bablTypeOfLocation.bablTOLBySpecificLocations, string.Join(", ", locations));
            foreach (string location in locations)
            {
                bool zip = zips && location.Trim().Length > 0 && location.Trim().All(char.IsDigit);
                filter.Filter.SpecificLocations.Add(new ABLSpecificLocationItem
                {
                    Type = zip ? bablSpecificLocationType.bablSpecificLocationZipCode : bablSpecificLocationType.bablSpecificLocationLocality,
                    Value = location.Trim()
                });
            }
            return filter;
        }

        /// <summary>
        /// Unites the polygons of the layer (its selected ones only, when asked) of the focus map
        /// in the spatial reference given, as the area of the filter.
        /// </summary>
        public void SetGeometryForAreaOfPolygonalFeaturesFilter(ISpatialReference spatialReference, ITrackCancel trackCancel)
        {
            bool selectedOnly;
            string layerName = Filter.GetPolygonalLayerName(out selectedOnly);
            var layer = dalraRa.Common.Utilities.FindLayerInMapByName(layerName, dalraRa.Common.Utilities.GetDocumentFocusMap()) as IFeatureLayer;
            if (layer == null)
                throw new BAUserInfoException("The layer was not found: " + layerName);
            IGeometry area = null;
            IFeatureClass featureClass = layer.FeatureClass;
            if (selectedOnly)
            {
                IEnumIDs ids = ((IFeatureSelection)layer).SelectionSet.IDs;
                ids.Reset();
                int oid;
                while ((oid = ids.Next()) != -1)
                    area = Unite(area, featureClass.GetFeature(oid).ShapeCopy);
            }
            else
            {
                IFeatureCursor cursor = featureClass.Search(null, false);
                IFeature feature;
                while ((feature = cursor.NextFeature()) != null)
                    area = Unite(area, feature.ShapeCopy);
            }
            if (area != null && spatialReference != null && area.SpatialReference != null)
                area.Project(spatialReference);
            Filter.Init(Type, area);
        }

        private static IGeometry Unite(IGeometry area, IGeometry shape)
        {
            if (shape == null || shape.IsEmpty)
                return area;
            return area == null ? shape : ((ITopologicalOperator)area).Union(shape);
        }
    }
}
