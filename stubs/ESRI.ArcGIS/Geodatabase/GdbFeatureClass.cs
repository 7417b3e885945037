// Stand-in for the host GIS API: a feature class kept in memory (a table with a shape field); spatial filters are tested through NetTopologySuite.
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public class GdbFeatureClass : GdbTable, IFeatureClass, IGeoDataset, IFeatureClassManage
    {
        /// <summary>
        /// shapeFieldName is not used: the shape field is the first field of geometry type, so a
        /// second geometry field can't be chosen. ArcObjects takes the named field as the shape
        /// field.
        /// </summary>
        internal GdbFeatureClass(GdbWorkspace workspace, string name, IFields fields, string shapeFieldName) : base(workspace, name, fields)
        {
            if (ShapeIndex < 0)
                throw new ArgumentException("A feature class needs a geometry field");
        }

        private int m_shapeIndex = -2;

        internal int ShapeIndex
        {
            get
            {
                if (m_shapeIndex == -2)
                    m_shapeIndex = IndexOfType(esriFieldType.esriFieldTypeGeometry);
                return m_shapeIndex;
            }
        }

        protected override void FieldsChanged()
        {
            base.FieldsChanged();
            m_shapeIndex = -2;
        }

        private IGeometryDef GeometryDef { get { return Fields.get_Field(ShapeIndex).GeometryDef; } }

        public esriGeometryType ShapeType
        {
            get { return GeometryDef == null ? esriGeometryType.esriGeometryPoint : GeometryDef.GeometryType; }
        }

        public string ShapeFieldName { get { return Fields.get_Field(ShapeIndex).Name; } }
        /// <summary>
        /// Always simple in this stub, whereas ArcObjects reports the class's real feature type,
        /// such as annotation or dimension.
        /// </summary>
        public esriFeatureType FeatureType { get { return esriFeatureType.esriFTSimple; } }

        /// <summary>The stand-in workspaces have no feature datasets.</summary>
        public IFeatureDataset FeatureDataset { get { return null; } }

        public override string Category
        {
            get { return WorkspaceImpl == null ? "Feature Class" : WorkspaceImpl.CategoryPrefix + " Feature Class"; }
        }

        public override esriDatasetType Type { get { return esriDatasetType.esriDTFeatureClass; } }

        public override IName FullName
        {
            get
            {
                var name = new FeatureClassNameClass();
                name.Name = Name;
                name.ShapeType = ShapeType;
                name.ShapeFieldName = ShapeFieldName;
                name.WorkspaceName = WorkspaceImpl == null ? null : (IWorkspaceName)WorkspaceImpl.FullName;
                return name;
            }
        }

        internal override GdbRow MakeRow(int oid, object[] values)
        {
            return new GdbFeature(this, oid, values);
        }

        public ISpatialReference SpatialReference
        {
            get { return GeometryDef == null ? null : GeometryDef.SpatialReference; }
        }

        public IEnvelope Extent
        {
            get
            {
                var env = new EnvelopeClass();
                int si = ShapeIndex;
                foreach (object[] v in Rows.Values)
                {
                    IGeometry g = v[si] as IGeometry;
                    if (g != null && !g.IsEmpty)
                        env.Union(g.Envelope);
                }
                env.SpatialReference = SpatialReference;
                return env;
            }
        }

        /// <summary>
        /// Empty because Extent is computed from the rows on each read; in ArcObjects this
        /// recalculates the extent stored with the class.
        /// </summary>
        public void UpdateExtent()
        {
        }

        internal override IEnumerable<KeyValuePair<int, object[]>> FilterSpatially(IEnumerable<KeyValuePair<int, object[]>> rows, ISpatialFilter filter)
        {
            if (filter == null || filter.Geometry == null)
                return rows;
            int si = ShapeIndex;
            IGeometry query = filter.Geometry;
            if (query.IsEmpty)
                return Enumerable.Empty<KeyValuePair<int, object[]>>();
            NetTopologySuite.Geometries.Geometry q = GeometryBase.AsNts(query);
            NetTopologySuite.Geometries.Prepared.IPreparedGeometry prepared = NetTopologySuite.Geometries.Prepared.PreparedGeometryFactory.Prepare(q);
            esriSpatialRelEnum rel = filter.SpatialRel;
            return rows.Where(r =>
            {
                IGeometry g = r.Value[si] as IGeometry;
                if (g == null || g.IsEmpty)
                    return false;
                NetTopologySuite.Geometries.Geometry f = GeometryBase.AsNts(g);
                switch (rel)
                {
                    case esriSpatialRelEnum.esriSpatialRelEnvelopeIntersects:
                    case esriSpatialRelEnum.esriSpatialRelIndexIntersects:
                        return q.EnvelopeInternal.Intersects(f.EnvelopeInternal);
                    case esriSpatialRelEnum.esriSpatialRelTouches: return f.Touches(q);
                    case esriSpatialRelEnum.esriSpatialRelOverlaps: return f.Overlaps(q);
                    case esriSpatialRelEnum.esriSpatialRelCrosses: return f.Crosses(q);
                    case esriSpatialRelEnum.esriSpatialRelWithin: return prepared.Covers(f);
                    case esriSpatialRelEnum.esriSpatialRelContains: return f.Covers(q);
                    // Relations not listed above, esriSpatialRelRelation among them, fall back to
                    // intersects, so the filter's SpatialRelDescription is never read; in
                    // ArcObjects that relation tests the SpatialRelDescription string.
                    default: return prepared.Intersects(f);
                }
            });
        }

        #region IFeatureClass

        public IFeature CreateFeature()
        {
            return (IFeature)CreateRow();
        }

        public IFeature GetFeature(int oid)
        {
            return (IFeature)GetRow(oid);
        }

        public IFeatureCursor GetFeatures(object fids, bool recycling)
        {
            return new GdbCursor(this, OidList(fids), GdbCursor.Mode.Search);
        }

        public IFeatureBuffer CreateFeatureBuffer()
        {
            return (IFeatureBuffer)CreateRowBuffer();
        }

        IFeatureCursor IFeatureClass.Search(IQueryFilter filter, bool recycling)
        {
            return new GdbCursor(this, Query(filter), GdbCursor.Mode.Search);
        }

        IFeatureCursor IFeatureClass.Insert(bool useBuffering)
        {
            return new GdbCursor(this, useBuffering);
        }

        IFeatureCursor IFeatureClass.Update(IQueryFilter filter, bool recycling)
        {
            return new GdbCursor(this, Query(filter), GdbCursor.Mode.Update);
        }

        public int FeatureCount(IQueryFilter queryFilter)
        {
            return RowCount(queryFilter);
        }

        #endregion
    }
}
