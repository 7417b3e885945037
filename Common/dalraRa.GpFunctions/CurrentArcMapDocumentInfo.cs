using dalraRa.BAInterfaces;
using dalraRa.Common;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace dalraRa.GpFunctions
{
    /// <summary>
    /// The areas of the open document that searches are limited to, in the spatial reference of
    /// the data searched.
    /// </summary>
    public static class CurrentArcMapDocumentInfo
    {
        /// <summary>The extension's analysis extent; the data's extent when none is set (the full extent).</summary>
        public static IGeometry GetCurrentAnalysisExtentGeometry(IEnvelope extentOfData, ISpatialReference spatialReference, ITrackCancel trackCancel)
        {
            IBAExtension extension = dalraRa.Common.Utilities.GetBAExtension() as IBAExtension;
            return InSpatialReference(extension == null ? null : extension.AnalysisExtent, extentOfData, spatialReference);
        }

        /// <summary>The extent the focus map shows; the data's extent without a map.</summary>
        public static IGeometry GetCurrentMapExtentGeometry(IEnvelope extentOfData, ISpatialReference spatialReference, ITrackCancel trackCancel)
        {
            IMap map = dalraRa.Common.Utilities.GetDocumentFocusMap();
            return InSpatialReference(map == null ? null : ((IActiveView)map).Extent, extentOfData, spatialReference);
        }

        private static IGeometry InSpatialReference(IGeometry geometry, IEnvelope extentOfData, ISpatialReference spatialReference)
        {
            if (geometry == null || geometry.IsEmpty)
                return extentOfData;
            geometry = (IGeometry)((IClone)geometry).Clone();
            if (spatialReference != null && geometry.SpatialReference != null)
                geometry.Project(spatialReference);
            return geometry;
        }
    }
}
