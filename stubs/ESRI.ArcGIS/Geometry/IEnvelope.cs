// Stand-in for the host GIS API: an axis-aligned rectangle.
using System;
using Nts = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geometry
{
    public interface IEnvelope : IGeometry
    {
        double XMin { get; set; }
        double YMin { get; set; }
        double XMax { get; set; }
        double YMax { get; set; }
        double Width { get; set; }
        double Height { get; set; }
        IPoint LowerLeft { get; set; }
        IPoint UpperRight { get; set; }
        void PutCoords(double xMin, double yMin, double xMax, double yMax);
        void QueryCoords(out double xMin, out double yMin, out double xMax, out double yMax);
        void Union(IEnvelope inEnvelope);
        void Intersect(IEnvelope inEnvelope);
        void Expand(double dx, double dy, bool asRatio);
    }

    public class EnvelopeClass : GeometryBase, IEnvelope, IArea
    {
        private double m_xMin = double.NaN, m_yMin = double.NaN, m_xMax = double.NaN, m_yMax = double.NaN;

        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryEnvelope; } }
        public override esriGeometryDimension Dimension { get { return esriGeometryDimension.esriGeometry2Dimension; } }
        public override bool IsEmpty { get { return double.IsNaN(m_xMin) || double.IsNaN(m_yMin) || double.IsNaN(m_xMax) || double.IsNaN(m_yMax); } }
        public override void SetEmpty() { m_xMin = m_yMin = m_xMax = m_yMax = double.NaN; }

        public double XMin { get { return m_xMin; } set { m_xMin = value; } }
        public double YMin { get { return m_yMin; } set { m_yMin = value; } }
        public double XMax { get { return m_xMax; } set { m_xMax = value; } }
        public double YMax { get { return m_yMax; } set { m_yMax = value; } }

        public double Width
        {
            get { return IsEmpty ? 0 : m_xMax - m_xMin; }
            set { m_xMax = m_xMin + value; }
        }

        public double Height
        {
            get { return IsEmpty ? 0 : m_yMax - m_yMin; }
            set { m_yMax = m_yMin + value; }
        }

        public IPoint LowerLeft
        {
            get { return Corner(m_xMin, m_yMin); }
            set { m_xMin = value.X; m_yMin = value.Y; }
        }

        public IPoint UpperRight
        {
            get { return Corner(m_xMax, m_yMax); }
            set { m_xMax = value.X; m_yMax = value.Y; }
        }


        private IPoint Corner(double x, double y)
        {
            return new PointClass { X = x, Y = y, SpatialReference = SpatialReference };
        }

        public void PutCoords(double xMin, double yMin, double xMax, double yMax)
        {
            m_xMin = Math.Min(xMin, xMax);
            m_xMax = Math.Max(xMin, xMax);
            m_yMin = Math.Min(yMin, yMax);
            m_yMax = Math.Max(yMin, yMax);
        }

        public void QueryCoords(out double xMin, out double yMin, out double xMax, out double yMax)
        {
            xMin = m_xMin; yMin = m_yMin; xMax = m_xMax; yMax = m_yMax;
        }

        public void Union(IEnvelope inEnvelope)
        {
            if (inEnvelope == null || inEnvelope.IsEmpty)
                return;
            if (IsEmpty)
            {
                PutCoords(inEnvelope.XMin, inEnvelope.YMin, inEnvelope.XMax, inEnvelope.YMax);
                return;
            }
            PutCoords(Math.Min(m_xMin, inEnvelope.XMin), Math.Min(m_yMin, inEnvelope.YMin), Math.Max(m_xMax, inEnvelope.XMax), Math.Max(m_yMax, inEnvelope.YMax));
        }

        public void Intersect(IEnvelope inEnvelope)
        {
            if (IsEmpty || inEnvelope == null || inEnvelope.IsEmpty)
            {
                SetEmpty();
                return;
            }
            double xMin = Math.Max(m_xMin, inEnvelope.XMin), yMin = Math.Max(m_yMin, inEnvelope.YMin);
            double xMax = Math.Min(m_xMax, inEnvelope.XMax), yMax = Math.Min(m_yMax, inEnvelope.YMax);
            if (xMin > xMax || yMin > yMax)
                SetEmpty();
            else
                PutCoords(xMin, yMin, xMax, yMax);
        }

        public void Expand(double dx, double dy, bool asRatio)
        {
            if (IsEmpty)
                return;
            if (asRatio)
            {
                double cx = (m_xMin + m_xMax) / 2, cy = (m_yMin + m_yMax) / 2;
                double w = Width * dx / 2, h = Height * dy / 2;
                PutCoords(cx - w, cy - h, cx + w, cy + h);
            }
            else
            {
                PutCoords(m_xMin - dx, m_yMin - dy, m_xMax + dx, m_yMax + dy);
            }
        }

        public double Area { get { return Width * Height; } }
        public IPoint Centroid { get { return Corner((m_xMin + m_xMax) / 2, (m_yMin + m_yMax) / 2); } }
        public IPoint LabelPoint { get { return Centroid; } }

        public override IEnvelope Envelope
        {
            get { return (IEnvelope)Clone(); }
        }

        public override Nts.Geometry ToNts()
        {
            if (IsEmpty)
                return Factory.CreatePolygon();
            return Factory.ToGeometry(new Nts.Envelope(m_xMin, m_xMax, m_yMin, m_yMax));
        }

        internal override void LoadNts(Nts.Geometry g)
        {
            if (g.IsEmpty)
            {
                SetEmpty();
                return;
            }
            Nts.Envelope e = g.EnvelopeInternal;
            PutCoords(e.MinX, e.MinY, e.MaxX, e.MaxY);
        }

        internal override void TransformCoords(Func<double, double, double[]> f)
        {
            double[] a = f(m_xMin, m_yMin);
            double[] b = f(m_xMax, m_yMax);
            PutCoords(a[0], a[1], b[0], b[1]);
        }
    }
}
