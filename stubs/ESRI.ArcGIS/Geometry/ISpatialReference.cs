// Stand-in for the host GIS API: spatial references are plain objects with a name and a factory code (WKID).
namespace ESRI.ArcGIS.Geometry
{
    public interface ISpatialReference
    {
        string Name { get; }
        int FactoryCode { get; }
        void SetDomain(double xMin, double xMax, double yMin, double yMax);
        void GetDomain(out double xMin, out double xMax, out double yMin, out double yMax);
    }

    public interface IGeographicCoordinateSystem : ISpatialReference
    {
    }

    public interface IProjectedCoordinateSystem : ISpatialReference
    {
        IGeographicCoordinateSystem GeographicCoordinateSystem { get; }
    }

    public interface IUnknownCoordinateSystem : ISpatialReference
    {
    }

    /// <summary>The common body of the coordinate systems.</summary>
    public abstract class SpatialReferenceBase : ISpatialReference, ESRI.ArcGIS.esriSystem.IClone
    {
        private double m_xMin = -1e9, m_xMax = 1e9, m_yMin = -1e9, m_yMax = 1e9;

        protected SpatialReferenceBase(int factoryCode, string name)
        {
            FactoryCode = factoryCode;
            Name = name;
        }

        public string Name { get; protected set; }
        public int FactoryCode { get; protected set; }

        public void SetDomain(double xMin, double xMax, double yMin, double yMax)
        {
            m_xMin = xMin; m_xMax = xMax; m_yMin = yMin; m_yMax = yMax;
        }

        public void GetDomain(out double xMin, out double xMax, out double yMin, out double yMax)
        {
            xMin = m_xMin; xMax = m_xMax; yMin = m_yMin; yMax = m_yMax;
        }

        public ESRI.ArcGIS.esriSystem.IClone Clone()
        {
            return (ESRI.ArcGIS.esriSystem.IClone)MemberwiseClone();
        }

        public void Assign(ESRI.ArcGIS.esriSystem.IClone src)
        {
            SpatialReferenceBase other = (SpatialReferenceBase)src;
            Name = other.Name;
            FactoryCode = other.FactoryCode;
        }

        public bool IsEqual(ESRI.ArcGIS.esriSystem.IClone other)
        {
            return IsSameAs(other as ISpatialReference);
        }

        public bool IsIdentical(ESRI.ArcGIS.esriSystem.IClone other)
        {
            return ReferenceEquals(this, other);
        }

        /// <summary>Same coordinate system when the codes match (or, with no code, the names).</summary>
        public bool IsSameAs(ISpatialReference other)
        {
            if (other == null)
                return false;
            if (FactoryCode != 0 || other.FactoryCode != 0)
                return FactoryCode == other.FactoryCode;
            return string.Equals(Name, other.Name, System.StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class GeographicCoordinateSystemClass : SpatialReferenceBase, IGeographicCoordinateSystem
    {
        public GeographicCoordinateSystemClass(int factoryCode, string name) : base(factoryCode, name) { }
    }

    public class ProjectedCoordinateSystemClass : SpatialReferenceBase, IProjectedCoordinateSystem
    {
        public ProjectedCoordinateSystemClass(int factoryCode, string name, IGeographicCoordinateSystem gcs) : base(factoryCode, name)
        {
            GeographicCoordinateSystem = gcs;
        }

        public IGeographicCoordinateSystem GeographicCoordinateSystem { get; private set; }
    }

    public class UnknownCoordinateSystemClass : SpatialReferenceBase, IUnknownCoordinateSystem
    {
        public UnknownCoordinateSystemClass() : base(0, "Unknown") { }
    }
}
