using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common.GPParamsUtilities
{
	/// <summary>
	/// The address locator chosen in the wizard (the default locator when none was chosen), and
	/// the path by which the GP function opens it.
	/// </summary>
	public class LocatorParam : BaseToolParam
	{
		private string m_path;

		public LocatorParam(BaseToolParameters p, string name, string propertyName)
			: base(p, name, propertyName)
		{
			Locator = ReadResult() as ILocator ?? LocatorUtilities.GetDefaultLocator();
			Path = Locator == null ? null : Locator.Name;
		}

		public ILocator Locator { get; private set; }

		/// <summary>The locator's path; setting it sets the function's parameter too.</summary>
		public string Path
		{
			get { return m_path; }
			set
			{
				m_path = value;
				SetFunctionText(value);
			}
		}
	}
}
