// Stand-in for the host GIS API: an XY event source makes a point feature class from a table's X and Y fields.
// Opening the name builds the points (in memory) from the table's rows as they are then.
using System;
using System.Globalization;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IXYEventProperties
    {
    }

    public interface IXYEvent2FieldsProperties : IXYEventProperties
    {
        string XFieldName { get; set; }
        string YFieldName { get; set; }
        string ZFieldName { get; set; }
    }

    public interface IXYEventSourceName
    {
        IName EventTableName { get; set; }
        IXYEventProperties EventProperties { get; set; }
        ISpatialReference SpatialReference { get; set; }
    }

    public class XYEvent2FieldsPropertiesClass : IXYEvent2FieldsProperties
    {
        public string XFieldName { get; set; }
        public string YFieldName { get; set; }
        public string ZFieldName { get; set; }
    }

    public class XYEventSourceNameClass : IXYEventSourceName, IName, IDatasetName
    {
        public IName EventTableName { get; set; }
        public IXYEventProperties EventProperties { get; set; }
        public ISpatialReference SpatialReference { get; set; }

        /// <summary>
        /// The setters of Name, WorkspaceName, Category and NameString drop the value in this stub,
        /// unlike ArcObjects, where they set it.
        /// </summary>
        public string Name
        {
            get { IDatasetName n = EventTableName as IDatasetName; return n == null ? "" : n.Name + "_Features"; }
            set { }
        }

        public IWorkspaceName WorkspaceName
        {
            get { IDatasetName n = EventTableName as IDatasetName; return n == null ? null : n.WorkspaceName; }
            set { }
        }

        public esriDatasetType Type { get { return esriDatasetType.esriDTFeatureClass; } }
        public string Category { get { return "XY Event Source"; } set { } }

        public string NameString
        {
            get { return EventTableName == null ? "" : EventTableName.NameString; }
            set { }
        }

        /// <summary>A point feature class with the table's fields and one point per row that has both coordinates.</summary>
        public object Open()
        {
            ITable table = EventTableName.Open() as ITable;
            IXYEvent2FieldsProperties props = EventProperties as IXYEvent2FieldsProperties;
            if (table == null || props == null)
                throw new InvalidOperationException("The XY event source needs a table and its X/Y fields");
            // ZFieldName is never read, so the points get no Z, unlike ArcObjects, which uses a
            // set Z field.
            int xi = table.FindField(props.XFieldName), yi = table.FindField(props.YFieldName);
            if (xi < 0 || yi < 0)
                throw new ArgumentException("X or Y field not found: " + props.XFieldName + ", " + props.YFieldName);

            var fields = new FieldsClass();
            var oid = new FieldClass();
            oid.Name_2 = "ObjectID";
            oid.Type_2 = esriFieldType.esriFieldTypeOID;
            fields.AddField(oid);
            var def = new GeometryDefClass();
            def.GeometryType_2 = esriGeometryType.esriGeometryPoint;
            def.SpatialReference_2 = SpatialReference;
            var shape = new FieldClass();
            shape.Name_2 = "Shape";
            shape.Type_2 = esriFieldType.esriFieldTypeGeometry;
            shape.GeometryDef_2 = def;
            fields.AddField(shape);
            var map = new System.Collections.Generic.List<int>();
            for (int i = 0; i < table.Fields.FieldCount; i++)
            {
                IField f = table.Fields.get_Field(i);
                if (f.Type == esriFieldType.esriFieldTypeOID || f.Type == esriFieldType.esriFieldTypeGeometry)
                    continue;
                fields.AddField((IField)((IClone)f).Clone());
                map.Add(i);
            }
            var fc = new XYEventFeatureClass(this, fields, ((IDataset)table).Workspace as GdbWorkspace);
            ICursor cursor = table.Search(null, false);
            IRow row;
            while ((row = cursor.NextRow()) != null)
            {
                object[] values = fc.NewValues();
                for (int k = 0; k < map.Count; k++)
                    values[k + 2] = row.get_Value(map[k]);
                double x, y;
                if (TryNumber(row.get_Value(xi), out x) && TryNumber(row.get_Value(yi), out y))
                    values[1] = new PointClass { X = x, Y = y, SpatialReference = SpatialReference };
                fc.LoadRow(row.OID, values);
            }
            return fc;
        }

        private static bool TryNumber(object v, out double d)
        {
            d = 0;
            if (v == null || v is DBNull)
                return false;
            return double.TryParse(Convert.ToString(v, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out d);
        }

        /// <summary>The feature class of an XY event source: its full name is the event source name.</summary>
        private class XYEventFeatureClass : GdbFeatureClass
        {
            private readonly XYEventSourceNameClass m_name;

            /// <summary>The event layer belongs to its table's workspace but isn't one of its datasets (nothing is written).</summary>
            public XYEventFeatureClass(XYEventSourceNameClass name, IFields fields, GdbWorkspace workspace) : base(null, name.Name, fields, "Shape")
            {
                m_name = name;
                WorkspaceImpl = workspace;
            }

            public override IName FullName { get { return m_name; } }
            public override string Category { get { return "XY Event Source"; } }
        }
    }
}
