// Stand-in for the host GIS application's API (Geodatabase): address locators, as the callers use them.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    /// <summary>An address locator.</summary>
    public interface ILocator
    {
        string Name { get; set; }
        string Description { get; set; }
        /// <summary>The locator's user interface (an ESRI.ArcGIS.LocationUI.IAddressUI), or null.</summary>
        object UserInterface { get; }
    }

    /// <summary>The address fields a locator reads from its input.</summary>
    public interface IAddressInputs
    {
        IFields AddressFields { get; }
    }

    /// <summary>Geocodes one address: its fields in, a property set with Shape, Status, Score and Match_addr out.</summary>
    public interface IAddressGeocoding
    {
        IPropertySet MatchAddress(IPropertySet address);
        IFields MatchFields { get; }
    }
}
