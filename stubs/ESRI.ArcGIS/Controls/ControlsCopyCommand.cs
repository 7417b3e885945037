// Stand-in for the host GIS application's API (Controls): the application's Copy command, which copies the picture of
// the map (the visible feature layers drawn over the view's extent) to the clipboard.
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;

namespace ESRI.ArcGIS.Controls
{
    /// <summary>
    /// Bitmap always gives 0 and Enabled always gives true in this stub, even before OnCreate or
    /// with no map. The library's command has its own icon, and it is enabled only when there is
    /// something to copy.
    /// </summary>
    [Guid("57610896-4F78-11D2-AAAB-000000000000")]
    [ProgId("esriControls.ControlsCopyCommand")]
    public class ControlsCopyCommand : ICommand
    {
        private const int PictureWidth = 800, PictureHeight = 600;
        private IApplication m_application;

        public int Bitmap { get { return 0; } }
        public string Caption { get { return "Copy"; } }
        public string Category { get { return "Edit"; } }
        public bool Checked { get { return false; } }
        public bool Enabled { get { return true; } }
        public int HelpContextID { get { return 0; } }
        public string HelpFile { get { return null; } }
        public string Message { get { return "Copies the map to the clipboard."; } }
        public string Name { get { return "Controls_Copy"; } }
        public string Tooltip { get { return Caption; } }

        public void OnCreate(object hook)
        {
            m_application = hook as IApplication;
        }

        public void OnClick()
        {
            IMxDocument document = (IMxDocument)m_application.Document;
            // The clipboard keeps the picture: it is read when pasted.
            Clipboard.SetImage(Draw(document.FocusMap, document.ActiveView.Extent));
        }

        /// <summary>The map's visible feature layers drawn over the extent (over their own extent when the view has none).</summary>
        private static Bitmap Draw(IMap map, IEnvelope extent)
        {
            Bitmap picture = new Bitmap(PictureWidth, PictureHeight);
            using (Graphics g = Graphics.FromImage(picture))
            {
                g.Clear(Color.White);
                IEnumLayer layers = map.get_Layers(null, true);
                for (ILayer layer = layers.Next(); layer != null; layer = layers.Next())
                {
                    IFeatureLayer featureLayer = layer as IFeatureLayer;
                    if (featureLayer == null || !layer.Visible || featureLayer.FeatureClass == null)
                        continue;
                    if (extent == null || extent.IsEmpty)
                        extent = ((IGeoDataset)featureLayer.FeatureClass).Extent;
                    IFeatureCursor cursor = featureLayer.FeatureClass.Search(null, false);
                    for (IFeature feature = cursor.NextFeature(); feature != null; feature = cursor.NextFeature())
                        DrawShape(g, feature.Shape, extent);
                }
            }
            return picture;
        }

        private static void DrawShape(Graphics g, IGeometry shape, IEnvelope extent)
        {
            IPoint point = shape as IPoint;
            IPointCollection points = shape as IPointCollection;
            if (point != null)
            {
                PointF p = ToPicture(point, extent);
                g.FillEllipse(Brushes.Black, p.X - 3, p.Y - 3, 6, 6);
            }
            else if (points != null && points.PointCount > 1)
            {
                PointF[] line = new PointF[points.PointCount];
                for (int i = 0; i < line.Length; i++)
                    line[i] = ToPicture(points.get_Point(i), extent);
                g.DrawLines(Pens.Black, line);
            }
        }

        private static PointF ToPicture(IPoint point, IEnvelope extent)
        {
            double scale = System.Math.Min(PictureWidth / extent.Width, PictureHeight / extent.Height);
            return new PointF((float)((point.X - extent.XMin) * scale), (float)(PictureHeight - (point.Y - extent.YMin) * scale));
        }
    }
}
