using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common.GPParamsUtilities
{
	/// <summary>
	/// Reads typed values from the wizard's result properties.
	/// </summary>
	public class ResultPropertiesHelper
	{
		private readonly IPropertySet m_resultProperties;
		private readonly IResultPropertyProvider m_component;

		public ResultPropertiesHelper(IPropertySet resultProperties, IResultPropertyProvider component)
		{
			m_resultProperties = resultProperties;
			m_component = component;
		}

		/// <summary>The value, or null when it is missing.</summary>
		public object GetProperty(string name)
		{
			try
			{
				if (m_component != null)
					return m_component.GetProperty(name, m_resultProperties);
				return m_resultProperties.GetProperty(name);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>The table held by the property (a table, or a table of the map), or null.</summary>
		public ITable GetStandaloneTable(string name)
		{
			return ToTable(GetProperty(name));
		}

		/// <summary>The table of a map table, or the object itself when it is a table; else null.</summary>
		public static ITable ToTable(object value)
		{
			if (value is IStandaloneTable)
				return ((IStandaloneTable)value).Table;
			return value as ITable;
		}
	}
}
