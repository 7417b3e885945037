// Stand-in for the host GIS API: the common body of geometries that are one list of vertices (multipoint, path, ring).
using System;
using System.Collections.Generic;
using System.Linq;
using Nts = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geometry
{
    /// <summary>
    /// Keeps a multipoint, path or ring as a plain list of 2D NetTopologySuite coordinates and
    /// builds NTS geometries from it to get length, area, centroid and label point. A ring is
    /// closed on conversion by repeating its first vertex when the last differs. Only X and Y of
    /// each vertex are kept, while the host's point collections can also carry Z and M values.
    /// </summary>
    public abstract class PointListGeometry : GeometryBase, IPointCollection
    {
        internal readonly List<Nts.Coordinate> Coords = new List<Nts.Coordinate>();

        public override bool IsEmpty { get { return Coords.Count == 0; } }
        public override void SetEmpty() { Coords.Clear(); }

        public int PointCount { get { return Coords.Count; } }

        public IPoint get_Point(int i)
        {
            return new PointClass { X = Coords[i].X, Y = Coords[i].Y, SpatialReference = SpatialReference };
        }

        /// <summary>Adds the vertex at the end (the host's Before/After left out).</summary>
        public void AddPoint(IPoint inPoint)
        {
            object missing = Type.Missing;
            AddPoint(inPoint, ref missing, ref missing);
        }

        public void AddPoint(IPoint inPoint, ref object before, ref object after)
        {
            var c = new Nts.Coordinate(inPoint.X, inPoint.Y);
            if (before is int)
                Coords.Insert((int)before, c);
            else if (after is int)
                Coords.Insert((int)after + 1, c);
            else
                Coords.Add(c);
        }

        internal override void TransformCoords(Func<double, double, double[]> f)
        {
            for (int i = 0; i < Coords.Count; i++)
            {
                double[] r = f(Coords[i].X, Coords[i].Y);
                Coords[i] = new Nts.Coordinate(r[0], r[1]);
            }
        }

        internal override void LoadNts(Nts.Geometry g)
        {
            Coords.Clear();
            Coords.AddRange(g.Coordinates.Select(c => new Nts.Coordinate(c.X, c.Y)));
        }
    }

    public class MultipointClass : PointListGeometry
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryMultipoint; } }
        public override esriGeometryDimension Dimension { get { return esriGeometryDimension.esriGeometry0Dimension; } }

        public override Nts.Geometry ToNts()
        {
            return Factory.CreateMultiPointFromCoords(Coords.ToArray());
        }
    }

    public class PathClass : PointListGeometry, ICurve
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPath; } }
        public override esriGeometryDimension Dimension { get { return esriGeometryDimension.esriGeometry1Dimension; } }

        public double Length { get { return Coords.Count < 2 ? 0 : ToNts().Length; } }

        public override Nts.Geometry ToNts()
        {
            if (Coords.Count < 2)
                return Factory.CreateLineString();
            return Factory.CreateLineString(Coords.ToArray());
        }
    }

    public class RingClass : PathClass, IArea
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryRing; } }
        public override esriGeometryDimension Dimension { get { return esriGeometryDimension.esriGeometry1Dimension; } }
        internal Nts.Coordinate[] ClosedCoords()
        {
            var list = new List<Nts.Coordinate>(Coords);
            if (list.Count > 0 && !list[0].Equals2D(list[list.Count - 1]))
                list.Add(list[0].Copy());
            return list.ToArray();
        }

        internal Nts.LinearRing ToLinearRing()
        {
            return Factory.CreateLinearRing(ClosedCoords());
        }

        public override Nts.Geometry ToNts()
        {
            if (Coords.Count < 3)
                return Factory.CreatePolygon();
            return Factory.CreatePolygon(ToLinearRing());
        }

        public double Area { get { return Coords.Count < 3 ? 0 : ToNts().Area; } }
        public IPoint Centroid { get { return (IPoint)FromNts(ToNts().Centroid, SpatialReference, esriGeometryType.esriGeometryPoint); } }
        public IPoint LabelPoint { get { return (IPoint)FromNts(ToNts().InteriorPoint, SpatialReference, esriGeometryType.esriGeometryPoint); } }
    }
}
