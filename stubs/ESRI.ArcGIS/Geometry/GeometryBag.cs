// Stand-in for the host GIS API: a bag of geometries that can be enumerated (for ConstructUnion).
using System;
using System.Collections.Generic;
using System.Linq;
using Nts = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geometry
{
    public interface IGeometryBag : IGeometry
    {
    }

    public class GeometryBagClass : GeometryBase, IGeometryBag, IGeometryCollection, IEnumGeometry
    {
        private readonly List<IGeometry> m_items = new List<IGeometry>();
        private int m_next;

        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryBag; } }
        public override esriGeometryDimension Dimension { get { return esriGeometryDimension.esriGeometryNoDimension; } }
        public override bool IsEmpty { get { return m_items.All(g => g.IsEmpty); } }
        public override void SetEmpty() { m_items.Clear(); }

        public int GeometryCount { get { return m_items.Count; } }
        public IGeometry get_Geometry(int index) { return m_items[index]; }

        public void AddGeometry(IGeometry inGeometry, ref object before, ref object after)
        {
            if (before is int)
                m_items.Insert((int)before, inGeometry);
            else if (after is int)
                m_items.Insert((int)after + 1, inGeometry);
            else
                m_items.Add(inGeometry);
        }

        public void RemoveGeometries(int index, int count) { m_items.RemoveRange(index, count); }
        public void GeometriesChanged() { }

        public int Count { get { return m_items.Count; } }

        public IGeometry Next()
        {
            return m_next < m_items.Count ? m_items[m_next++] : null;
        }

        public void Reset() { m_next = 0; }

        public override Nts.Geometry ToNts()
        {
            return Factory.BuildGeometry(m_items.Where(g => !g.IsEmpty).Select(AsNts).ToList());
        }

        internal override void LoadNts(Nts.Geometry g)
        {
            m_items.Clear();
            for (int i = 0; i < g.NumGeometries; i++)
                m_items.Add(FromNts(g.GetGeometryN(i), SpatialReference, null));
        }

        internal override void TransformCoords(Func<double, double, double[]> f)
        {
            foreach (GeometryBase g in m_items.OfType<GeometryBase>())
                g.TransformCoords(f);
        }
    }
}
