using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using dalraRa.Common;

namespace dalraRa.BAPreferences
{
	/// <summary>
	/// The preferences: one page showing the global properties that the extension reads; on
	/// Finish the values changed there are written to the global properties.
	/// </summary>
	[ComVisible(true)]
	[Guid("2E7A9C14-5B3D-4F86-A0C2-9D1E6B4F7A38")]
	public class BAPreferencesComponent : BaseComponent
	{
		public override int Init(object Application, IPropertySet propertySet)
		{
			base.Init(Application, propertySet);
			AddPage(new BAPreferencesPage(), null, "Preferences");
			return HR_OK;
		}

		public override string Caption
		{
			get { return "Preferences"; }
		}

		/// <summary>Writes each changed value (result property of the key's name) as the text its readers parse.</summary>
		public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
		{
			BAGlobalPropertySet globalProperties = new BAGlobalPropertySet();
			string[] changed = GetProperty(BAPreferencesPage.CHANGED, resultProperties) as string[] ?? new string[0];
			foreach (string key in changed)
				globalProperties.SetProperty(key, (string)GetProperty(key, resultProperties));
		}
	}
}
