// Stand-in for the host GIS API: the common body of polygons (rings) and polylines (paths).
using System;
using System.Collections.Generic;
using System.Linq;
using Nts = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geometry
{
    public abstract class PartsGeometry<TPart> : GeometryBase, IGeometryCollection, IPointCollection, ICurve where TPart : PathClass, new()
    {
        internal readonly List<TPart> Parts = new List<TPart>();

        public override bool IsEmpty { get { return Parts.All(p => p.IsEmpty); } }
        public override void SetEmpty() { Parts.Clear(); }

        public int GeometryCount { get { return Parts.Count; } }

        public IGeometry get_Geometry(int index)
        {
            Parts[index].SpatialReference = SpatialReference;
            return Parts[index];
        }

        /// <summary>Adds the part at the end (the host's Before/After left out).</summary>
        public void AddGeometry(IGeometry inGeometry)
        {
            object missing = Type.Missing;
            AddGeometry(inGeometry, ref missing, ref missing);
        }

        public void AddGeometry(IGeometry inGeometry, ref object before, ref object after)
        {
            foreach (TPart part in ToParts(inGeometry))
            {
                if (before is int)
                    Parts.Insert((int)before, part);
                else if (after is int)
                    Parts.Insert((int)after + 1, part);
                else
                    Parts.Add(part);
            }
        }

        private IEnumerable<TPart> ToParts(IGeometry g)
        {
            TPart part = g as TPart;
            if (part != null)
                return new[] { part };
            PointListGeometry list = g as PointListGeometry;
            if (list != null)
            {
                var p = new TPart();
                p.Coords.AddRange(list.Coords);
                return new[] { p };
            }
            PartsGeometry<TPart> same = g as PartsGeometry<TPart>;
            if (same != null)
                return same.Parts;
            throw new ArgumentException("Unsupported part " + g.GetType().Name);
        }

        public int PointCount { get { return Parts.Sum(p => p.PointCount); } }

        public IPoint get_Point(int i)
        {
            foreach (TPart p in Parts)
            {
                if (i < p.PointCount)
                    return p.get_Point(i);
                i -= p.PointCount;
            }
            throw new ArgumentOutOfRangeException("i");
        }

        public void AddPoint(IPoint inPoint)
        {
            object missing = Type.Missing;
            AddPoint(inPoint, ref missing, ref missing);
        }

        /// <summary>Vertices added to the whole geometry go into its last part.</summary>
        public void AddPoint(IPoint inPoint, ref object before, ref object after)
        {
            if (Parts.Count == 0)
                Parts.Add(new TPart());
            Parts[Parts.Count - 1].AddPoint(inPoint, ref before, ref after);
        }

        public double Length { get { return IsEmpty ? 0 : Parts.Sum(p => p.Length); } }

        internal override void TransformCoords(Func<double, double, double[]> f)
        {
            foreach (TPart p in Parts)
                p.TransformCoords(f);
        }

        protected TPart PartOf(IEnumerable<Nts.Coordinate> coords)
        {
            var p = new TPart();
            p.Coords.AddRange(coords.Select(c => new Nts.Coordinate(c.X, c.Y)));
            return p;
        }
    }

    public interface IPolyline : ICurve
    {
    }

    public class PolylineClass : PartsGeometry<PathClass>, IPolyline
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPolyline; } }
        public override esriGeometryDimension Dimension { get { return esriGeometryDimension.esriGeometry1Dimension; } }

        public override Nts.Geometry ToNts()
        {
            var lines = Parts.Where(p => p.PointCount >= 2).Select(p => (Nts.LineString)p.ToNts()).ToArray();
            return lines.Length == 1 ? (Nts.Geometry)lines[0] : Factory.CreateMultiLineString(lines);
        }

        internal override void LoadNts(Nts.Geometry g)
        {
            Parts.Clear();
            for (int i = 0; i < g.NumGeometries; i++)
            {
                Nts.LineString ls = g.GetGeometryN(i) as Nts.LineString;
                if (ls != null && !ls.IsEmpty)
                    Parts.Add(PartOf(ls.Coordinates));
            }
        }
    }

    public interface IPolygon : ICurve
    {
    }

    public class PolygonClass : PartsGeometry<RingClass>, IPolygon, IArea
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPolygon; } }
        public override esriGeometryDimension Dimension { get { return esriGeometryDimension.esriGeometry2Dimension; } }

        public double Area { get { return IsEmpty ? 0 : ToNts().Area; } }
        public IPoint Centroid { get { return (IPoint)FromNts(ToNts().Centroid, SpatialReference, esriGeometryType.esriGeometryPoint); } }
        public IPoint LabelPoint { get { return (IPoint)FromNts(ToNts().InteriorPoint, SpatialReference, esriGeometryType.esriGeometryPoint); } }

        /// <summary>
        /// Rings become polygons: a ring that lies inside an earlier (larger) shell and not inside one of its holes
        /// is a hole of it; any other ring is a shell.
        /// </summary>
        public override Nts.Geometry ToNts()
        {
            // Shells and holes are chosen here by nesting and size, not by ring orientation as in
            // the host, where clockwise rings are exterior and counter-clockwise rings are
            // interior. So a counter-clockwise ring that lies outside every larger ring still
            // becomes a shell here.
            var rings = Parts.Where(p => p.PointCount >= 3).Select(p => p.ToLinearRing()).Where(r => r.IsValid || r.NumPoints >= 4)
                .OrderByDescending(r => Math.Abs(NetTopologySuite.Algorithm.Area.OfRingSigned(r.Coordinates))).ToList();
            var shells = new List<Nts.LinearRing>();
            var holes = new List<List<Nts.LinearRing>>();
            foreach (Nts.LinearRing r in rings)
            {
                Nts.Polygon ringPoly = Factory.CreatePolygon(r);
                Nts.Coordinate probe = ringPoly.InteriorPoint.IsEmpty ? r.Coordinate : ringPoly.InteriorPoint.Coordinate;
                Nts.Point probePt = Factory.CreatePoint(probe);
                int owner = -1;
                for (int i = shells.Count - 1; i >= 0; i--)
                {
                    if (Factory.CreatePolygon(shells[i]).Contains(probePt) && !holes[i].Any(h => Factory.CreatePolygon(h).Contains(probePt)))
                    {
                        owner = i;
                        break;
                    }
                }
                if (owner >= 0)
                {
                    holes[owner].Add(r);
                }
                else
                {
                    shells.Add(r);
                    holes.Add(new List<Nts.LinearRing>());
                }
            }
            var polys = shells.Select((s, i) => Factory.CreatePolygon(s, holes[i].ToArray())).ToArray();
            if (polys.Length == 1)
                return polys[0];
            Nts.Geometry mp = Factory.CreateMultiPolygon(polys);
            return mp.IsValid ? mp : NetTopologySuite.Geometries.Utilities.GeometryFixer.Fix(mp);
        }

        internal override void LoadNts(Nts.Geometry g)
        {
            Parts.Clear();
            for (int i = 0; i < g.NumGeometries; i++)
            {
                Nts.Polygon p = g.GetGeometryN(i) as Nts.Polygon;
                if (p == null || p.IsEmpty)
                    continue;
                // exterior rings clockwise, holes counter-clockwise
                Nts.Coordinate[] shell = p.ExteriorRing.Coordinates;
                if (NetTopologySuite.Algorithm.Orientation.IsCCW(shell))
                    shell = Enumerable.Reverse(shell).ToArray();
                Parts.Add(PartOf(shell));
                foreach (Nts.LineString hole in p.InteriorRings)
                {
                    Nts.Coordinate[] hc = hole.Coordinates;
                    if (!NetTopologySuite.Algorithm.Orientation.IsCCW(hc))
                        hc = Enumerable.Reverse(hc).ToArray();
                    Parts.Add(PartOf(hc));
                }
            }
        }
    }
}
