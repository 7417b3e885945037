/*
 * Writes a polygon as the "rings" member of an online-service geometry. It projects a copy when
 * the factory codes differ, then thins each part with Simplify. Each kept vertex goes out as an
 * [x,y] pair through the JsonWriter, so URL escaping follows its EncodeForUrl.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace dalraRa.BAOClient
{
    /// <summary>Writes boundaries (polygons) as the JSON geometry the online services take.</summary>
    public static class BoundariesBuilder
    {
        /// <summary>
        /// Writes "rings":[[[x,y],...],...] of the polygon (one ring per part), projected from
        /// inputSR into outputSR when they differ, simplified as the options say.
        /// </summary>
        public static void WritePolygons(JsonWriter writer, IGeometry polygon, ISpatialReference inputSR, ISpatialReference outputSR, GeneralizationOptions options)
        {
            IGeometry geometry = polygon;
            // Both references must be given for projection to happen. Project changes the geometry
            // it is called on, so a clone is projected and the caller's polygon is left as it was.
            if (outputSR != null && inputSR != null && inputSR.FactoryCode != outputSR.FactoryCode)
            {
                geometry = (IGeometry)((IClone)polygon).Clone();
                geometry.Project(outputSR);
            }
            var parts = (IGeometryCollection)geometry;
            writer.WriteRaw("\"rings\":[");
            for (int p = 0; p < parts.GeometryCount; p++)
            {
                if (p > 0)
                    writer.WriteRaw(",");
                writer.WriteRaw("[");
                // Null options give a deviation of 0, which keeps every vertex.
                List<IPoint> points = Simplify((IPointCollection)parts.get_Geometry(p), options == null ? 0 : options.MaxDeviation);
                for (int i = 0; i < points.Count; i++)
                {
                    writer.WriteRaw(i > 0 ? ",[" : "[");
                    writer.WriteNumber(points[i].X);
                    writer.WriteRaw(",");
                    writer.WriteNumber(points[i].Y);
                    writer.WriteRaw("]");
                }
                writer.WriteRaw("]");
            }
            writer.WriteRaw("]");
        }

        /// <summary>Drops the vertices closer than maxDeviation to the line between their kept neighbours.</summary>
        private static List<IPoint> Simplify(IPointCollection ring, double maxDeviation)
        {
            var points = new List<IPoint>();
            for (int i = 0; i < ring.PointCount; i++)
            {
                IPoint point = ring.get_Point(i);
                // The first two vertices and the last one are never tested. Each later vertex
                // checks the last kept one against the line from the kept one before it. For
                // a=(0,0), b=(1,0.01), next=(2,0) and a deviation of 0.1, b lies 0.01 off the line
                // and is dropped.
                if (maxDeviation > 0 && points.Count >= 2 && i < ring.PointCount - 1)
                {
                    IPoint a = points[points.Count - 2], b = points[points.Count - 1];
                    if (Distance(b, a, point) < maxDeviation)
                        points.RemoveAt(points.Count - 1);
                }
                points.Add(point);
            }
            return points;
        }

        private static double Distance(IPoint p, IPoint a, IPoint b)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y;
            double length = Math.Sqrt(dx * dx + dy * dy);
            // When the two ends coincide there is no line, so the plain distance from p to a is
            // used.
            if (length == 0)
                return Math.Sqrt((p.X - a.X) * (p.X - a.X) + (p.Y - a.Y) * (p.Y - a.Y));
            return Math.Abs(dy * p.X - dx * p.Y + b.X * a.Y - b.Y * a.X) / length;
        }
    }
}
