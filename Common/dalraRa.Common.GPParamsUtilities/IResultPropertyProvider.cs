using ESRI.ArcGIS.esriSystem;

namespace dalraRa.Common.GPParamsUtilities
{
	/// <summary>
	/// Reads the wizard's result properties for tool parameters (a component does: a result it
	/// doesn't hold may be kept by the component itself).
	/// </summary>
	public interface IResultPropertyProvider
	{
		object GetProperty(string name, IPropertySet propertySet);
	}
}
