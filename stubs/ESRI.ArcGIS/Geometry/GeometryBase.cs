// Stand-in for the host GIS API: the common body of the geometries; every operation hands on to NetTopologySuite.
using System;
using System.Collections.Generic;
using System.Linq;
using Nts = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geometry
{
    public abstract class GeometryBase : IGeometry, ITopologicalOperator, IRelationalOperator, IProximityOperator, ESRI.ArcGIS.esriSystem.IClone, ICloneable
    {
        internal static readonly Nts.GeometryFactory Factory = new Nts.GeometryFactory();

        public abstract esriGeometryType GeometryType { get; }
        public abstract esriGeometryDimension Dimension { get; }
        public ISpatialReference SpatialReference { get; set; }
        public abstract bool IsEmpty { get; }
        public abstract void SetEmpty();

        /// <summary>The NetTopologySuite form of this geometry.</summary>
        public abstract Nts.Geometry ToNts();

        /// <summary>Replaces this geometry's shape with that of a NetTopologySuite geometry.</summary>
        internal abstract void LoadNts(Nts.Geometry g);

        /// <summary>Applies a coordinate transformation to every vertex.</summary>
        internal abstract void TransformCoords(Func<double, double, double[]> f);

        public virtual IEnvelope Envelope
        {
            get
            {
                var env = new EnvelopeClass();
                env.SpatialReference = SpatialReference;
                if (!IsEmpty)
                {
                    Nts.Envelope e = ToNts().EnvelopeInternal;
                    env.PutCoords(e.MinX, e.MinY, e.MaxX, e.MaxY);
                }
                return env;
            }
        }

        public void QueryEnvelope(IEnvelope outEnvelope)
        {
            IEnvelope env = Envelope;
            if (env.IsEmpty)
                outEnvelope.SetEmpty();
            else
                outEnvelope.PutCoords(env.XMin, env.YMin, env.XMax, env.YMax);
            outEnvelope.SpatialReference = SpatialReference;
        }

        /// <summary>Projection: Web Mercator and WGS 1984 are converted into each other; other pairs keep their coordinates.</summary>
        public void Project(ISpatialReference newReferenceSystem)
        {
            ISpatialReference from = SpatialReference;
            if (newReferenceSystem != null && from != null && !IsEmpty)
            {
                int a = from.FactoryCode, b = newReferenceSystem.FactoryCode;
                bool aGeo = a == 4326, bGeo = b == 4326;
                bool aMerc = a == 3857 || a == 102100 || a == 102113, bMerc = b == 3857 || b == 102100 || b == 102113;
                if (aGeo && bMerc)
                    TransformCoords(GeographicToMercator);
                else if (aMerc && bGeo)
                    TransformCoords(MercatorToGeographic);
            }
            SpatialReference = newReferenceSystem;
        }

        private const double EarthRadius = 6378137.0;

        internal static double[] GeographicToMercator(double lon, double lat)
        {
            double x = lon * Math.PI / 180.0 * EarthRadius;
            double y = Math.Log(Math.Tan(Math.PI / 4.0 + Math.Max(-89.9999, Math.Min(89.9999, lat)) * Math.PI / 360.0)) * EarthRadius;
            return new[] { x, y };
        }

        internal static double[] MercatorToGeographic(double x, double y)
        {
            double lon = x / EarthRadius * 180.0 / Math.PI;
            double lat = (2.0 * Math.Atan(Math.Exp(y / EarthRadius)) - Math.PI / 2.0) * 180.0 / Math.PI;
            return new[] { lon, lat };
        }

        public ESRI.ArcGIS.esriSystem.IClone Clone()
        {
            GeometryBase copy = CreateEmptyLike();
            if (!IsEmpty)
                copy.LoadNts(ToNts().Copy());
            copy.SpatialReference = SpatialReference;
            return copy;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public void Assign(ESRI.ArcGIS.esriSystem.IClone src)
        {
            GeometryBase g = src as GeometryBase;
            if (g == null)
                throw new ArgumentException("src");
            if (g.IsEmpty)
                SetEmpty();
            else
                LoadNts(g.ToNts().Copy());
            SpatialReference = g.SpatialReference;
        }

        public bool IsEqual(ESRI.ArcGIS.esriSystem.IClone other)
        {
            GeometryBase g = other as GeometryBase;
            return g != null && g.GeometryType == GeometryType && (IsEmpty ? g.IsEmpty : !g.IsEmpty && ToNts().EqualsExact(g.ToNts()));
        }

        public bool IsIdentical(ESRI.ArcGIS.esriSystem.IClone other)
        {
            return ReferenceEquals(this, other);
        }

        /// <summary>A new, empty geometry of this kind.</summary>
        internal GeometryBase CreateEmptyLike()
        {
            return (GeometryBase)Activator.CreateInstance(GetType());
        }

        #region ITopologicalOperator

        public IGeometry Buffer(double distance)
        {
            return FromNts(ToNts().Buffer(distance), SpatialReference, esriGeometryType.esriGeometryPolygon);
        }

        /// <summary>Runs an overlay; when an input isn't valid (self-touching rings and the like) it is repaired first.</summary>
        private Nts.Geometry Overlay(IGeometry other, Func<Nts.Geometry, Nts.Geometry, Nts.Geometry> op)
        {
            Nts.Geometry a = ToNts(), b = AsNts(other);
            try
            {
                return op(a, b);
            }
            catch (NetTopologySuite.Geometries.TopologyException)
            {
                return op(NetTopologySuite.Geometries.Utilities.GeometryFixer.Fix(a), NetTopologySuite.Geometries.Utilities.GeometryFixer.Fix(b));
            }
        }

        public IGeometry Union(IGeometry other)
        {
            return FromNts(Overlay(other, (a, b) => a.Union(b)), SpatialReference, GeometryType == esriGeometryType.esriGeometryEnvelope ? esriGeometryType.esriGeometryPolygon : GeometryType);
        }

        public IGeometry Difference(IGeometry other)
        {
            return FromNts(Overlay(other, (a, b) => a.Difference(b)), SpatialReference, GeometryType == esriGeometryType.esriGeometryEnvelope ? esriGeometryType.esriGeometryPolygon : GeometryType);
        }

        public IGeometry Intersect(IGeometry other, esriGeometryDimension resultDimension)
        {
            esriGeometryType type;
            switch (resultDimension)
            {
                case esriGeometryDimension.esriGeometry0Dimension: type = esriGeometryType.esriGeometryMultipoint; break;
                case esriGeometryDimension.esriGeometry1Dimension: type = esriGeometryType.esriGeometryPolyline; break;
                default: type = esriGeometryType.esriGeometryPolygon; break;
            }
            if (GeometryType == esriGeometryType.esriGeometryPoint && resultDimension == esriGeometryDimension.esriGeometry0Dimension)
                type = esriGeometryType.esriGeometryPoint;
            return FromNts(Overlay(other, (a, b) => a.Intersection(b)), SpatialReference, type);
        }

        public IGeometry ConvexHull()
        {
            return FromNts(ToNts().ConvexHull(), SpatialReference, null);
        }

        public void Clip(IEnvelope clipperEnvelope)
        {
            Nts.Geometry clipped = Overlay(clipperEnvelope, (a, b) => a.Intersection(b));
            GeometryBase result = FromNts(clipped, SpatialReference, GeometryType);
            LoadNts(result.IsEmpty ? Factory.CreateGeometryCollection() : result.ToNts());
        }

        /// <summary>
        /// This stub repairs only shapes that NetTopologySuite finds invalid and leaves a valid one
        /// unchanged, whereas ArcObjects Simplify also applies its own ring orientation, with
        /// exterior rings clockwise.
        /// </summary>
        public void Simplify()
        {
            if (IsEmpty)
                return;
            Nts.Geometry g = ToNts();
            if (!g.IsValid)
                g = NetTopologySuite.Geometries.Utilities.GeometryFixer.Fix(g);
            LoadNts(g);
        }

        #endregion

        #region IRelationalOperator

        public bool Contains(IGeometry other) { return !IsEmpty && ToNts().Covers(AsNts(other)); }
        public bool Within(IGeometry other) { return !IsEmpty && AsNts(other).Covers(ToNts()); }
        public bool Disjoint(IGeometry other) { return IsEmpty || other.IsEmpty || ToNts().Disjoint(AsNts(other)); }
        public bool Touches(IGeometry other) { return !IsEmpty && ToNts().Touches(AsNts(other)); }
        public bool Overlaps(IGeometry other) { return !IsEmpty && ToNts().Overlaps(AsNts(other)); }
        public bool Crosses(IGeometry other) { return !IsEmpty && ToNts().Crosses(AsNts(other)); }
        public bool Equals(IGeometry other) { return other != null && (IsEmpty ? other.IsEmpty : ToNts().EqualsTopologically(AsNts(other))); }

        #endregion

        #region IProximityOperator

        public double ReturnDistance(IGeometry other)
        {
            return ToNts().Distance(AsNts(other));
        }

        #endregion

        /// <summary>The NetTopologySuite form of any geometry of this stand-in.</summary>
        public static Nts.Geometry AsNts(IGeometry geometry)
        {
            if (geometry == null)
                throw new ArgumentNullException("geometry");
            GeometryBase g = geometry as GeometryBase;
            if (g == null)
                throw new ArgumentException("Unsupported geometry " + geometry.GetType().Name);
            return g.ToNts();
        }

        /// <summary>
        /// Builds a geometry of this stand-in from a NetTopologySuite geometry. <paramref name="wanted"/> picks the kind
        /// (polygon, polyline, multipoint, point) when the result is empty or mixed; null takes it from the result.
        /// </summary>
        public static GeometryBase FromNts(Nts.Geometry g, ISpatialReference sr, esriGeometryType? wanted)
        {
            esriGeometryType type = wanted ?? KindOf(g);
            if (wanted == null && g.IsEmpty)
                type = esriGeometryType.esriGeometryPolygon;
            if (type == esriGeometryType.esriGeometryEnvelope || type == esriGeometryType.esriGeometryRing || type == esriGeometryType.esriGeometryBag || type == esriGeometryType.esriGeometryAny)
                type = KindOf(g);
            GeometryBase result;
            switch (type)
            {
                case esriGeometryType.esriGeometryPoint:
                    if (g.NumPoints > 1 || (!(g is Nts.Point) && !g.IsEmpty && g.Dimension != Nts.Dimension.Point))
                        result = new MultipointClass();
                    else
                        result = new PointClass();
                    break;
                case esriGeometryType.esriGeometryMultipoint: result = new MultipointClass(); break;
                case esriGeometryType.esriGeometryPolyline:
                case esriGeometryType.esriGeometryPath:
                case esriGeometryType.esriGeometryLine: result = new PolylineClass(); break;
                default: result = new PolygonClass(); break;
            }
            result.LoadNts(Select(g, result.Dimension));
            result.SpatialReference = sr;
            return result;
        }

        private static esriGeometryType KindOf(Nts.Geometry g)
        {
            if (g is Nts.Point) return esriGeometryType.esriGeometryPoint;
            if (g is Nts.MultiPoint) return esriGeometryType.esriGeometryMultipoint;
            if (g is Nts.LineString || g is Nts.MultiLineString) return esriGeometryType.esriGeometryPolyline;
            if (g is Nts.Polygon || g is Nts.MultiPolygon) return esriGeometryType.esriGeometryPolygon;
            switch (g.Dimension)
            {
                case Nts.Dimension.Point: return esriGeometryType.esriGeometryMultipoint;
                case Nts.Dimension.Curve: return esriGeometryType.esriGeometryPolyline;
                default: return esriGeometryType.esriGeometryPolygon;
            }
        }

        /// <summary>The members of a (mixed) result that have the wanted dimension.</summary>
        private static Nts.Geometry Select(Nts.Geometry g, esriGeometryDimension dim)
        {
            Nts.Dimension want = dim == esriGeometryDimension.esriGeometry0Dimension ? Nts.Dimension.Point
                : dim == esriGeometryDimension.esriGeometry1Dimension ? Nts.Dimension.Curve : Nts.Dimension.Surface;
            if (g.IsEmpty)
                return Factory.CreateGeometryCollection();
            if (!(g is Nts.GeometryCollection) || g is Nts.MultiPoint || g is Nts.MultiLineString || g is Nts.MultiPolygon)
                return g.Dimension == want ? g : Factory.CreateGeometryCollection();
            var parts = new List<Nts.Geometry>();
            for (int i = 0; i < g.NumGeometries; i++)
            {
                Nts.Geometry part = Select(g.GetGeometryN(i), dim);
                for (int j = 0; j < part.NumGeometries; j++)
                {
                    if (!part.GetGeometryN(j).IsEmpty)
                        parts.Add(part.GetGeometryN(j));
                }
            }
            return Factory.BuildGeometry(parts);
        }
    }
}
