using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;

namespace dalraRa.Common
{
    /// <summary>
    /// The map state scenarios record and replay.
    /// </summary>
    public static class Scenarios
    {
        /// <summary>
        /// The extent of the document's active view as XMin, YMin, XMax, YMax; setting it zooms
        /// the view there.
        /// </summary>
        public static double[] CurrentExtent
        {
            get
            {
                IMxDocument document = ArcGIS.Document as IMxDocument;
                if (document == null)
                    return null;
                IEnvelope extent = document.ActiveView.Extent;
                return new double[] { extent.XMin, extent.YMin, extent.XMax, extent.YMax };
            }
            set
            {
                IMxDocument document = ArcGIS.Document as IMxDocument;
                if (document == null || value == null || value.Length != 4)
                    return;
                IActiveView view = document.ActiveView;
                IEnvelope extent = view.Extent;
                extent.PutCoords(value[0], value[1], value[2], value[3]);
                view.Extent = extent;
                view.Refresh();
            }
        }
    }
}
