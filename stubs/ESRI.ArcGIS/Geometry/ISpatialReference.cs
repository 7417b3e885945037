// Stand-in for the host GIS API: spatial references are plain objects with a name and a factory code (WKID).
namespace ESRI.ArcGIS.Geometry
{
    public interface ISpatialReference
    {
        string Name { get; }
        int FactoryCode { get; }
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
        protected SpatialReferenceBase(int factoryCode, string name)
        {
            FactoryCode = factoryCode;
            Name = name;
        }

        public string Name { get; protected set; }
        public int FactoryCode { get; protected set; }

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so a cloned projected system shares its
        /// GeographicCoordinateSystem object with the original. Assign copies only Name and
        /// FactoryCode. The host copies the whole coordinate system.
        /// </summary>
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
