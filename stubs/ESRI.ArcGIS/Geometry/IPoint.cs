// Stand-in for the host GIS API: a point.
using System;
using Nts = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geometry
{
    public interface IPoint : IGeometry
    {
        double X { get; set; }
        double Y { get; set; }
        double Z { get; set; }
        double M { get; set; }
        int ID { get; set; }
        void PutCoords(double x, double y);
        void QueryCoords(out double x, out double y);
    }

    public class Point : GeometryBase, IPoint
    {
        private double m_x = double.NaN, m_y = double.NaN;

        public double X { get { return m_x; } set { m_x = value; } }
        public double Y { get { return m_y; } set { m_y = value; } }
        /// <summary>
        /// Z and M start at 0 in this stub, while a new point in the host has NaN for both. ToNts,
        /// LoadNts and TransformCoords never read or set them.
        /// </summary>
        public double Z { get; set; }
        public double M { get; set; }
        public int ID { get; set; }

        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPoint; } }
        public override esriGeometryDimension Dimension { get { return esriGeometryDimension.esriGeometry0Dimension; } }
        public override bool IsEmpty { get { return double.IsNaN(m_x) || double.IsNaN(m_y); } }
        public override void SetEmpty() { m_x = double.NaN; m_y = double.NaN; }

        public void PutCoords(double x, double y) { m_x = x; m_y = y; }

        public void QueryCoords(out double x, out double y) { x = m_x; y = m_y; }

        public override Nts.Geometry ToNts()
        {
            return IsEmpty ? (Nts.Geometry)Factory.CreatePoint() : Factory.CreatePoint(new Nts.Coordinate(m_x, m_y));
        }

        internal override void LoadNts(Nts.Geometry g)
        {
            if (g.IsEmpty)
            {
                SetEmpty();
                return;
            }
            Nts.Coordinate c = g is Nts.Point ? g.Coordinate : g.InteriorPoint.Coordinate;
            m_x = c.X;
            m_y = c.Y;
        }

        internal override void TransformCoords(Func<double, double, double[]> f)
        {
            double[] r = f(m_x, m_y);
            m_x = r[0];
            m_y = r[1];
        }
    }

    public class PointClass : Point
    {
    }
}
