// Stand-in for the host GIS API: the fields that a new table or feature class needs (object ID; shape for feature classes).
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IObjectClassDescription
    {
        IFields RequiredFields { get; }
    }

    public class ObjectClassDescriptionClass : IObjectClassDescription
    {
        public virtual IFields RequiredFields
        {
            get
            {
                var fields = new FieldsClass();
                var oid = new FieldClass();
                oid.Name_2 = "OBJECTID";
                oid.AliasName_2 = "OBJECTID";
                oid.Type_2 = esriFieldType.esriFieldTypeOID;
                fields.AddField(oid);
                return fields;
            }
        }
    }

    public class FeatureClassDescriptionClass : ObjectClassDescriptionClass
    {
        public override IFields RequiredFields
        {
            get
            {
                var fields = (FieldsClass)base.RequiredFields;
                var def = new GeometryDefClass();
                def.GeometryType_2 = esriGeometryType.esriGeometryPolygon;
                var shape = new FieldClass();
                shape.Name_2 = "Shape";
                shape.Type_2 = esriFieldType.esriFieldTypeGeometry;
                shape.GeometryDef_2 = def;
                fields.AddField(shape);
                return fields;
            }
        }
    }
}
