// Stand-in for the host GIS API: the geometry definition of a shape field.
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IGeometryDef
    {
        esriGeometryType GeometryType { get; }
        ISpatialReference SpatialReference { get; }
        bool HasZ { get; }
        bool HasM { get; }
        int GridCount { get; }
        double get_GridSize(int index);
        int AvgNumPoints { get; }
    }

    public interface IGeometryDefEdit : IGeometryDef
    {
        esriGeometryType GeometryType_2 { set; }
        ISpatialReference SpatialReference_2 { set; }
        bool HasZ_2 { set; }
        bool HasM_2 { set; }
        int GridCount_2 { set; }
        void set_GridSize(int index, double size);
        int AvgNumPoints_2 { set; }
    }

    public class GeometryDef : IGeometryDefEdit, ESRI.ArcGIS.esriSystem.IClone
    {
        private double[] m_gridSizes = new double[0];

        public esriGeometryType GeometryType { get; private set; }
        public ISpatialReference SpatialReference { get; private set; }
        public bool HasZ { get; private set; }
        public bool HasM { get; private set; }
        public int GridCount { get { return m_gridSizes.Length; } }
        public double get_GridSize(int index) { return m_gridSizes[index]; }
        public int AvgNumPoints { get; private set; }

        public esriGeometryType GeometryType_2 { set { GeometryType = value; } }
        public ISpatialReference SpatialReference_2 { set { SpatialReference = value; } }
        public bool HasZ_2 { set { HasZ = value; } }
        public bool HasM_2 { set { HasM = value; } }
        public int GridCount_2 { set { System.Array.Resize(ref m_gridSizes, value); } }

        public void set_GridSize(int index, double size)
        {
            if (index >= m_gridSizes.Length)
                System.Array.Resize(ref m_gridSizes, index + 1);
            m_gridSizes[index] = size;
        }

        public int AvgNumPoints_2 { set { AvgNumPoints = value; } }

        public ESRI.ArcGIS.esriSystem.IClone Clone()
        {
            GeometryDef copy = (GeometryDef)MemberwiseClone();
            copy.m_gridSizes = (double[])m_gridSizes.Clone();
            return copy;
        }

        public void Assign(ESRI.ArcGIS.esriSystem.IClone src)
        {
            GeometryDef g = (GeometryDef)src;
            GeometryType = g.GeometryType; SpatialReference = g.SpatialReference; HasZ = g.HasZ; HasM = g.HasM;
            m_gridSizes = (double[])g.m_gridSizes.Clone(); AvgNumPoints = g.AvgNumPoints;
        }

        /// <summary>
        /// Only the geometry type is compared in this stub, unlike ArcObjects, where IsEqual
        /// compares all properties.
        /// </summary>
        public bool IsEqual(ESRI.ArcGIS.esriSystem.IClone other)
        {
            GeometryDef g = other as GeometryDef;
            return g != null && g.GeometryType == GeometryType;
        }

        public bool IsIdentical(ESRI.ArcGIS.esriSystem.IClone other)
        {
            return ReferenceEquals(this, other);
        }
    }

    public class GeometryDefClass : GeometryDef
    {
    }
}
