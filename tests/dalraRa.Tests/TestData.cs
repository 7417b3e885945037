using System;
using System.Collections.Generic;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace dalraRa.Tests
{
    /// <summary>Input and readings shared by the test classes.</summary>
    internal static class TestData
    {
        /// <summary>
        /// Fields of a test shapefile: FID, Shape of the given type (projected, meters) and a text
        /// ID field.
        /// </summary>
        public static IFieldsEdit ShapefileFields(esriGeometryType geometryType, string idField)
        {
            IFieldsEdit fields = new FieldsClass();
            IFieldEdit oid = new FieldClass();
            oid.Name_2 = "FID";
            oid.Type_2 = esriFieldType.esriFieldTypeOID;
            fields.AddField(oid);
            IGeometryDefEdit geometryDef = new GeometryDefClass();
            geometryDef.GeometryType_2 = geometryType;
            geometryDef.SpatialReference_2 = new SpatialReferenceEnvironmentClass().CreateProjectedCoordinateSystem(3857);
            IFieldEdit shape = new FieldClass();
            shape.Name_2 = "Shape";
            shape.Type_2 = esriFieldType.esriFieldTypeGeometry;
            shape.GeometryDef_2 = geometryDef;
            fields.AddField(shape);
            IFieldEdit id = new FieldClass();
            id.Name_2 = idField;
            id.Type_2 = esriFieldType.esriFieldTypeString;
            id.Length_2 = 20;
            fields.AddField(id);
            return fields;
        }

        public static List<IFeature> Features(IFeatureClass featureClass)
        {
            List<IFeature> features = new List<IFeature>();
            IFeatureCursor cursor = featureClass.Search(null, false);
            for (IFeature feature = cursor.NextFeature(); feature != null; feature = cursor.NextFeature())
                features.Add(feature);
            return features;
        }

        /// <summary>The farthest vertex of the shape from (x, y).</summary>
        public static double MaxDistance(IGeometry shape, double x, double y)
        {
            IPointCollection points = (IPointCollection)shape;
            double max = 0;
            for (int i = 0; i < points.PointCount; i++)
            {
                IPoint point = points.get_Point(i);
                max = Math.Max(max, Math.Sqrt((point.X - x) * (point.X - x) + (point.Y - y) * (point.Y - y)));
            }
            return max;
        }
    }
}
