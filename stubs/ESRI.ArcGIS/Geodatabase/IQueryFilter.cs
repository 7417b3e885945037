// Stand-in for the host GIS API: attribute and spatial query filters.
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IQueryFilter
    {
        string WhereClause { get; set; }
        string SubFields { get; set; }
        ISpatialReference get_OutputSpatialReference(string fieldName);
        void set_OutputSpatialReference(string fieldName, ISpatialReference sr);
        void AddField(string subField);
    }

    public interface IQueryFilterDefinition
    {
        string PostfixClause { get; set; }
    }

    public interface ISpatialFilter : IQueryFilter
    {
        IGeometry Geometry { get; set; }
        esriSpatialRelEnum SpatialRel { get; set; }
        string GeometryField { get; set; }
    }

    public class QueryFilter : IQueryFilter, IQueryFilterDefinition
    {
        private readonly Dictionary<string, ISpatialReference> m_outputSr = new Dictionary<string, ISpatialReference>(StringComparer.OrdinalIgnoreCase);

        public QueryFilter()
        {
            WhereClause = "";
            SubFields = "*";
        }

        public string WhereClause { get; set; }
        public string SubFields { get; set; }
        public string PostfixClause { get; set; }

        public ISpatialReference get_OutputSpatialReference(string fieldName)
        {
            ISpatialReference sr;
            return m_outputSr.TryGetValue(fieldName ?? "", out sr) ? sr : null;
        }

        public void set_OutputSpatialReference(string fieldName, ISpatialReference sr)
        {
            m_outputSr[fieldName ?? ""] = sr;
        }

        public void AddField(string subField)
        {
            if (string.IsNullOrEmpty(SubFields) || SubFields == "*")
                SubFields = subField;
            else
                SubFields += "," + subField;
        }
    }

    public class QueryFilterClass : QueryFilter
    {
    }

    public class SpatialFilter : QueryFilter, ISpatialFilter
    {
        public SpatialFilter()
        {
            SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
        }

        public IGeometry Geometry { get; set; }
        public esriSpatialRelEnum SpatialRel { get; set; }
        public string GeometryField { get; set; }
    }

    public class SpatialFilterClass : SpatialFilter
    {
    }
}
