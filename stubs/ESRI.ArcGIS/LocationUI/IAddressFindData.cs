// Stand-in for the host GIS application's API (LocationUI): a result of the application's address search (the Find
// dialog's addresses page): the address text and its location.
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.LocationUI
{
    public interface IAddressFindData
    {
        string Name { get; }
        IGeometry Geometry { get; }
    }

    public class AddressFindData : IAddressFindData
    {
        public string Name { get; set; }
        public IGeometry Geometry { get; set; }
    }

    /// <summary>The addresses page of the application's Find dialog; its results are AddressFindData.</summary>
    public class FindAddressesClass
    {
    }
}
