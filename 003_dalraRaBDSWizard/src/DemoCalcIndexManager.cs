using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using dalraRa.Common;

namespace dalraRa.BDSWizard
{
    /// <summary>
    /// The index that speeds up demographic calculations over a custom analysis layer (BDS): a spatial
    /// index on its polygons, built after the layer is written.
    /// </summary>
    public static class DemoCalcIndexManager
    {
        /// <summary>An index can be built over polygon analysis layers.</summary>
        public static bool CanBuildIndex(IFeatureClass featureClass)
        {
            return featureClass != null && featureClass.ShapeType == esriGeometryType.esriGeometryPolygon &&
                Utilities.IsFeatureClassBDS(featureClass);
        }

        /// <summary>Builds the index of the layer unless it can't have one or the user cancelled.</summary>
        public static void BuildIndexForCustomBDS(IFeatureClass featureClass, ITrackCancel trackCancel)
        {
            if (!CanBuildIndex(featureClass))
                return;
            if (trackCancel != null && !trackCancel.Continue())
                return;
            GPFunctionUtilities.CreateSpatialIndex(featureClass);
        }
    }
}
