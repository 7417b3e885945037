// Stand-in for the host GIS API: reads and writes stand-in tables as shapefiles/dBASE files through NetTopologySuite.IO.Esri.Shapefile.
// Geodatabase stand-ins add a ".schema" text file beside them that keeps the full field names, types and aliases.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.Geometry;
using Path = System.IO.Path;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Dbf;
using NetTopologySuite.IO.Esri.Dbf.Fields;
using NetTopologySuite.IO.Esri.Shapefiles.Readers;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;
using Nts = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geodatabase
{
    internal static class ShapefileStore
    {
        private static readonly Encoding s_encoding = Encoding.UTF8;

        /// <summary>dBASE field names: at most 10 characters, unique.</summary>
        private static List<string> DbfNames(IEnumerable<IField> fields)
        {
            var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var names = new List<string>();
            foreach (IField f in fields)
            {
                string n = f.Name.Length > 10 ? f.Name.Substring(0, 10) : f.Name;
                int k = 1;
                while (used.Contains(n))
                {
                    string suffix = "_" + k++;
                    n = (f.Name.Length + suffix.Length > 10 ? f.Name.Substring(0, 10 - suffix.Length) : f.Name) + suffix;
                }
                used.Add(n);
                names.Add(n);
            }
            return names;
        }

        private static DbfField DbfFieldOf(IField f, string name)
        {
            switch (f.Type)
            {
                case esriFieldType.esriFieldTypeSmallInteger:
                case esriFieldType.esriFieldTypeInteger:
                    return new DbfNumericInt32Field(name);
                case esriFieldType.esriFieldTypeSingle:
                case esriFieldType.esriFieldTypeDouble:
                    return new DbfNumericDoubleField(name);
                case esriFieldType.esriFieldTypeDate:
                    return new DbfDateField(name, 8);
                default:
                    return new DbfCharacterField(name, Math.Max(1, Math.Min(254, f.Length <= 0 ? 254 : f.Length)));
            }
        }

        private static object DbfValue(IField f, object v)
        {
            if (v == null || v is DBNull)
                return null;
            switch (f.Type)
            {
                case esriFieldType.esriFieldTypeSmallInteger:
                case esriFieldType.esriFieldTypeInteger:
                    return Convert.ToInt32(v, CultureInfo.InvariantCulture);
                case esriFieldType.esriFieldTypeSingle:
                case esriFieldType.esriFieldTypeDouble:
                    return Convert.ToDouble(v, CultureInfo.InvariantCulture);
                case esriFieldType.esriFieldTypeDate:
                    return Convert.ToDateTime(v, CultureInfo.InvariantCulture);
                default:
                    string s = Convert.ToString(v, CultureInfo.InvariantCulture);
                    return s.Length > 254 ? s.Substring(0, 254) : s;
            }
        }

        private static ShapeType ShapeTypeOf(esriGeometryType t)
        {
            switch (t)
            {
                case esriGeometryType.esriGeometryPoint: return ShapeType.Point;
                case esriGeometryType.esriGeometryMultipoint: return ShapeType.MultiPoint;
                case esriGeometryType.esriGeometryPolyline: return ShapeType.PolyLine;
                default: return ShapeType.Polygon;
            }
        }

        private static Nts.Geometry EmptyOf(ShapeType t)
        {
            Nts.GeometryFactory f = GeometryBase.Factory;
            switch (t)
            {
                case ShapeType.Point: return f.CreatePoint();
                case ShapeType.MultiPoint: return f.CreateMultiPoint();
                case ShapeType.PolyLine: return f.CreateMultiLineString();
                default: return f.CreateMultiPolygon();
            }
        }

        /// <summary>Writes the table to "&lt;folder&gt;/&lt;name&gt;.shp" (feature class) or ".dbf" (table).</summary>
        public static void Write(GdbTable table, string folder, bool withSchema)
        {
            Directory.CreateDirectory(folder);
            string baseName = Path.Combine(folder, table.Name);
            var fields = new List<IField>();
            var indexes = new List<int>();
            for (int i = 0; i < table.Fields.FieldCount; i++)
            {
                IField f = table.Fields.get_Field(i);
                if (f.Type == esriFieldType.esriFieldTypeOID || f.Type == esriFieldType.esriFieldTypeGeometry
                    || f.Type == esriFieldType.esriFieldTypeBlob || f.Type == esriFieldType.esriFieldTypeRaster)
                    continue;
                fields.Add(f);
                indexes.Add(i);
            }
            List<string> names = DbfNames(fields);
            List<DbfField> dbfList = fields.Select((f, i) => DbfFieldOf(f, names[i])).ToList();
            if (withSchema)
                dbfList.Add(new DbfNumericInt32Field(OidColumn));
            if (dbfList.Count == 0)
                dbfList.Add(new DbfNumericInt32Field("ID_"));
            DbfField[] dbfFields = dbfList.ToArray();
            GdbFeatureClass fc = table as GdbFeatureClass;
            if (fc != null)
            {
                ShapeType st = ShapeTypeOf(fc.ShapeType);
                var options = new ShapefileWriterOptions(st, dbfFields) { Encoding = s_encoding };
                string wkt = SpatialReferenceEnvironment.ToWkt(fc.SpatialReference);
                if (wkt != null)
                    options.Projection = wkt;
                int si = fc.ShapeIndex;
                using (ShapefileWriter writer = Shapefile.OpenWrite(baseName + ".shp", options))
                {
                    foreach (KeyValuePair<int, object[]> r in table.Rows)
                    {
                        object[] row = r.Value;
                        IGeometry g = row[si] as IGeometry;
                        Nts.Geometry ng = g == null || g.IsEmpty ? EmptyOf(st) : GeometryBase.AsNts(g);
                        if (st == ShapeType.Polygon && ng is Nts.Polygon)
                            ng = GeometryBase.Factory.CreateMultiPolygon(new[] { (Nts.Polygon)ng });
                        else if (st == ShapeType.PolyLine && ng is Nts.LineString)
                            ng = GeometryBase.Factory.CreateMultiLineString(new[] { (Nts.LineString)ng });
                        writer.Geometry = ng;
                        SetValues(writer.Fields, fields, indexes, row, dbfFields.Length, withSchema ? r.Key : (int?)null);
                        writer.Write();
                    }
                }
            }
            else
            {
                if (File.Exists(baseName + ".dbf"))
                    File.Delete(baseName + ".dbf");
                using (var writer = new DbfWriter(baseName + ".dbf", dbfFields, s_encoding))
                {
                    foreach (KeyValuePair<int, object[]> r in table.Rows)
                    {
                        SetValues(writer.Fields, fields, indexes, r.Value, dbfFields.Length, withSchema ? r.Key : (int?)null);
                        writer.Write();
                    }
                }
            }
            if (withSchema)
                WriteSchema(table, baseName + ".schema", names);
        }

        /// <summary>The dBASE column that keeps the object IDs of the geodatabase stand-ins.</summary>
        private const string OidColumn = "GDB_OID";

        private static void SetValues(IReadOnlyList<DbfField> target, List<IField> fields, List<int> indexes, object[] row, int count, int? oid)
        {
            for (int i = 0; i < count; i++)
                target[i].Value = i < fields.Count ? DbfValue(fields[i], row[indexes[i]]) : (oid.HasValue ? (object)oid.Value : null);
        }

        private static int NextOid(DbfFieldCollection dbf, ref int counter)
        {
            for (int i = 0; i < dbf.Count; i++)
            {
                if (dbf[i].Name == OidColumn && dbf[i].Value != null)
                    return Convert.ToInt32(dbf[i].Value, CultureInfo.InvariantCulture);
            }
            return counter++;
        }

        private static void WriteSchema(GdbTable table, string path, List<string> dbfNames)
        {
            var sb = new StringBuilder();
            int k = 0;
            for (int i = 0; i < table.Fields.FieldCount; i++)
            {
                IField f = table.Fields.get_Field(i);
                string dbf = "";
                if (f.Type != esriFieldType.esriFieldTypeOID && f.Type != esriFieldType.esriFieldTypeGeometry
                    && f.Type != esriFieldType.esriFieldTypeBlob && f.Type != esriFieldType.esriFieldTypeRaster)
                    dbf = dbfNames[k++];
                string geom = "", sr = "";
                if (f.GeometryDef != null)
                {
                    geom = ((int)f.GeometryDef.GeometryType).ToString(CultureInfo.InvariantCulture);
                    sr = f.GeometryDef.SpatialReference == null ? "" : f.GeometryDef.SpatialReference.FactoryCode.ToString(CultureInfo.InvariantCulture);
                }
                sb.Append(string.Join("\t", f.Name, ((int)f.Type).ToString(CultureInfo.InvariantCulture), f.Length.ToString(CultureInfo.InvariantCulture),
                    f.AliasName ?? "", dbf, geom, sr, f.IsNullable ? "1" : "0")).Append('\n');
            }
            File.WriteAllText(path, sb.ToString(), Encoding.UTF8);
        }

        private class SchemaField
        {
            public FieldClass Field;
            public string DbfName;
        }

        private static List<SchemaField> ReadSchema(string path)
        {
            if (!File.Exists(path))
                return null;
            var list = new List<SchemaField>();
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                if (line.Length == 0)
                    continue;
                string[] p = line.Split('\t');
                var f = new FieldClass();
                f.Name_2 = p[0];
                f.Type_2 = (esriFieldType)int.Parse(p[1], CultureInfo.InvariantCulture);
                f.Length_2 = int.Parse(p[2], CultureInfo.InvariantCulture);
                f.AliasName_2 = p[3];
                if (p.Length > 7)
                    f.IsNullable_2 = p[7] == "1";
                if (p.Length > 5 && p[5].Length > 0)
                {
                    var def = new GeometryDefClass();
                    def.GeometryType_2 = (esriGeometryType)int.Parse(p[5], CultureInfo.InvariantCulture);
                    int code;
                    if (p.Length > 6 && int.TryParse(p[6], out code) && code > 0)
                        def.SpatialReference_2 = SpatialReferenceOf(code);
                    f.GeometryDef_2 = def;
                }
                list.Add(new SchemaField { Field = f, DbfName = p.Length > 4 ? p[4] : "" });
            }
            return list;
        }

        private static ISpatialReference SpatialReferenceOf(int code)
        {
            try
            {
                return new SpatialReferenceEnvironmentClass().CreateSpatialReference(code);
            }
            catch (ArgumentException)
            {
                return new UnknownCoordinateSystemClass();
            }
        }

        private static esriFieldType FieldTypeOf(DbfField f)
        {
            switch (f.FieldType)
            {
                case DbfType.Numeric:
                    if (f.NumericScale > 0) return esriFieldType.esriFieldTypeDouble;
                    return f.Length <= 4 ? esriFieldType.esriFieldTypeSmallInteger : f.Length <= 10 ? esriFieldType.esriFieldTypeInteger : esriFieldType.esriFieldTypeDouble;
                case DbfType.Float: return esriFieldType.esriFieldTypeDouble;
                case DbfType.Date: return esriFieldType.esriFieldTypeDate;
                default: return esriFieldType.esriFieldTypeString;
            }
        }

        private static esriGeometryType GeometryTypeOf(ShapeType t)
        {
            switch (t)
            {
                case ShapeType.Point:
                case ShapeType.PointM:
                case ShapeType.PointZM: return esriGeometryType.esriGeometryPoint;
                case ShapeType.MultiPoint:
                case ShapeType.MultiPointM:
                case ShapeType.MultiPointZM: return esriGeometryType.esriGeometryMultipoint;
                case ShapeType.PolyLine:
                case ShapeType.PolyLineM:
                case ShapeType.PolyLineZM: return esriGeometryType.esriGeometryPolyline;
                default: return esriGeometryType.esriGeometryPolygon;
            }
        }

        /// <summary>Reads "&lt;folder&gt;/&lt;name&gt;.shp" (or ".dbf" when there is no .shp) into a new stand-in table of the workspace.</summary>
        public static GdbTable Read(GdbWorkspace ws, string folder, string name)
        {
            string baseName = Path.Combine(folder, name);
            List<SchemaField> schema = ReadSchema(baseName + ".schema");
            if (File.Exists(baseName + ".shp"))
            {
                using (ShapefileReader reader = Shapefile.OpenRead(baseName + ".shp", new ShapefileReaderOptions { Encoding = s_encoding }))
                {
                    ISpatialReference sr = string.IsNullOrEmpty(reader.Projection) ? null : SpatialReferenceEnvironment.FromWkt(reader.Projection);
                    IFields fields = schema != null ? SchemaFields(schema, sr) : ShapeFields(reader.Fields, GeometryTypeOf(reader.ShapeType), sr);
                    var fc = new GdbFeatureClass(ws, name, fields, null);
                    int[] map = FieldMap(fc, reader.Fields, schema);
                    int si = fc.ShapeIndex;
                    esriGeometryType gt = fc.ShapeType;
                    int oid = schema != null ? 1 : 0;
                    while (reader.Read())
                    {
                        object[] values = fc.NewValues();
                        Nts.Geometry g = reader.Geometry;
                        if (g != null && !g.IsEmpty)
                            values[si] = GeometryBase.FromNts(g, sr, gt);
                        ReadValues(fc, reader.Fields, map, values);
                        fc.LoadRow(NextOid(reader.Fields, ref oid), values);
                    }
                    return fc;
                }
            }
            using (var reader = new DbfReader(baseName + ".dbf", s_encoding))
            {
                IFields fields = schema != null ? SchemaFields(schema, null) : ShapeFields(reader.Fields, null, null);
                var table = new GdbTable(ws, name, fields);
                int[] map = FieldMap(table, reader.Fields, schema);
                int oid = schema != null ? 1 : 0;
                while (reader.Read())
                {
                    object[] values = table.NewValues();
                    ReadValues(table, reader.Fields, map, values);
                    table.LoadRow(NextOid(reader.Fields, ref oid), values);
                }
                return table;
            }
        }

        private static IFields SchemaFields(List<SchemaField> schema, ISpatialReference sr)
        {
            var fields = new FieldsClass();
            foreach (SchemaField s in schema)
            {
                if (s.Field.GeometryDef != null && s.Field.GeometryDef.SpatialReference == null && sr != null)
                    ((IGeometryDefEdit)s.Field.GeometryDef).SpatialReference_2 = sr;
                fields.AddField(s.Field);
            }
            return fields;
        }

        /// <summary>Fields of a plain shapefile or dBASE table: FID, Shape, then the dBASE fields.</summary>
        private static IFields ShapeFields(DbfFieldCollection dbf, esriGeometryType? shapeType, ISpatialReference sr)
        {
            var fields = new FieldsClass();
            var oid = new FieldClass();
            oid.Name_2 = shapeType.HasValue ? "FID" : "OID";
            oid.Type_2 = esriFieldType.esriFieldTypeOID;
            fields.AddField(oid);
            if (shapeType.HasValue)
            {
                var def = new GeometryDefClass();
                def.GeometryType_2 = shapeType.Value;
                def.SpatialReference_2 = sr;
                var shape = new FieldClass();
                shape.Name_2 = "Shape";
                shape.Type_2 = esriFieldType.esriFieldTypeGeometry;
                shape.GeometryDef_2 = def;
                fields.AddField(shape);
            }
            for (int i = 0; i < dbf.Count; i++)
            {
                var f = new FieldClass();
                f.Name_2 = dbf[i].Name;
                f.Type_2 = FieldTypeOf(dbf[i]);
                f.Length_2 = dbf[i].Length;
                fields.AddField(f);
            }
            return fields;
        }

        private static int[] FieldMap(GdbTable table, DbfFieldCollection dbf, List<SchemaField> schema)
        {
            var map = new int[dbf.Count];
            for (int i = 0; i < dbf.Count; i++)
            {
                string name = dbf[i].Name;
                if (schema != null)
                {
                    SchemaField s = schema.FirstOrDefault(x => string.Equals(x.DbfName, name, StringComparison.OrdinalIgnoreCase));
                    name = s == null ? null : s.Field.Name;
                }
                map[i] = name == null ? -1 : table.Fields.FindField(name);
            }
            return map;
        }

        private static void ReadValues(GdbTable table, DbfFieldCollection dbf, int[] map, object[] values)
        {
            for (int i = 0; i < map.Length; i++)
            {
                if (map[i] < 0)
                    continue;
                object v = dbf[i].Value;
                if (v is string)
                    v = ((string)v).TrimEnd();
                try
                {
                    values[map[i]] = GdbFieldValues.Convert(table.Fields.get_Field(map[i]), v);
                }
                catch (Exception)
                {
                    values[map[i]] = DBNull.Value;
                }
            }
        }

        public static void Delete(string folder, string name)
        {
            foreach (string ext in new[] { ".shp", ".shx", ".dbf", ".prj", ".cpg", ".schema", ".sbn", ".sbx", ".shp.xml" })
            {
                string p = Path.Combine(folder, name + ext);
                if (File.Exists(p))
                    File.Delete(p);
            }
        }
    }
}
