using BACommonInterfacesLib;
using ESRI.ArcGIS.Geometry;

namespace dalraRa.Common
{
    /// <summary>
    /// Spatial references of the product.
    /// </summary>
    public static class SRUtilities
    {
        public const int WGS84 = 4326;

        /// <summary>Code given to the equidistant conic systems fitted to an extent.</summary>
        public const int CustomEquidistantConicCode = 102005;

        public static ISpatialReference CreateSpatialReference(int wkid)
        {
            return new SpatialReferenceEnvironmentClass().CreateSpatialReference(wkid);
        }

        public static ISpatialReference CreateWGS84SR()
        {
            return new SpatialReferenceEnvironmentClass().CreateGeographicCoordinateSystem(WGS84);
        }

        /// <summary>
        /// The spatial reference of the data set's data (its workspace's first feature class);
        /// WGS 1984 when there is no data set or it has none.
        /// </summary>
        public static ISpatialReference CreateDefaultSR(IDSDataset dataset)
        {
            ESRI.ArcGIS.Geodatabase.IGeoDataset data = null;
            if (dataset != null && dataset.Workspace != null)
            {
                ESRI.ArcGIS.Geodatabase.IEnumDataset datasets = dataset.Workspace.get_Datasets(ESRI.ArcGIS.Geodatabase.esriDatasetType.esriDTFeatureClass);
                datasets.Reset();
                data = datasets.Next() as ESRI.ArcGIS.Geodatabase.IGeoDataset;
            }
            return data != null && data.SpatialReference != null ? data.SpatialReference : CreateWGS84SR();
        }

        public static ISpatialReference CreateDefaultSR()
        {
            return CreateDefaultSR(DatasetUtilities.CurrentDataset);
        }

        public static void ProjectGeom(IGeometry geometry, ISpatialReference spatialReference)
        {
            if (geometry != null && spatialReference != null)
                geometry.Project(spatialReference);
        }

        /// <summary>
        /// An equidistant conic projection centered on the extent (for maps up to 1:10,000,000).
        /// </summary>
        public static ISpatialReference CreateEquidistantConicCS(IEnvelope extent, out int factoryCode, out bool isCentered, out bool isProjected)
        {
            factoryCode = CustomEquidistantConicCode;
            isCentered = true;
            isProjected = true;
            double centerX = (extent.XMin + extent.XMax) / 2;
            double centerY = (extent.YMin + extent.YMax) / 2;
            string name = string.Format(System.Globalization.CultureInfo.InvariantCulture, "Equidistant Conic ({0:0.###}, {1:0.###})", centerX, centerY);
            IGeographicCoordinateSystem gcs = new SpatialReferenceEnvironmentClass().CreateGeographicCoordinateSystem(WGS84);
            return new ProjectedCoordinateSystemClass(factoryCode, name, gcs);
        }

        /// <summary>
        /// The system of small-scale maps: geographic WGS 1984.
        /// </summary>
        public static ISpatialReference CreateSmallScaleSR(IEnvelope extent, IDSDataset dataset, out int factoryCode, out bool isCentered, out bool isProjected)
        {
            factoryCode = WGS84;
            isCentered = false;
            isProjected = false;
            return CreateWGS84SR();
        }
    }
}
