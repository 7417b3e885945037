using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;
using dalraRa.Common;

namespace dalraRa.BAPreferences
{
	/// <summary>
	/// The page of the preferences: a check box per switch and a text box per text setting, each
	/// showing the global property's value (or the value its readers take when it is missing).
	/// Switches are written as "True"/"False", which every reader parses (AddLocatorToDocument
	/// as "true"/"false": its reader compares with "false").
	/// </summary>
	public class BAPreferencesPage : BaseWizardPage
	{
		/// <summary>Result property: the keys whose values were changed (string[]).</summary>
		public const string CHANGED = "ChangedPreferences";
		public const string MSG_COUNTRY = "The country must be a two-letter code.";

		/// <summary>The switches: key, caption and the value the readers take when the key is missing.</summary>
		private static readonly object[][] s_switches =
		{
			new object[] { "EnableScenarios", "Record scenarios and offer the scenario player", false },
			new object[] { "DisplayCreditsConsumption", "Show the credits an online task will consume", true },
			new object[] { "OnlineTasksUseAltURL", "Send online tasks to the alternative service address", false },
			new object[] { "PreferOnlineData", "Prefer online data to local data", false },
			new object[] { "UseGeneralizedData", "Use generalized boundaries", false },
			new object[] { "UpdateSpatialReference", "Offer the extension's spatial reference for the map", true },
			new object[] { "ApplyBASRToNewDoc", "Apply that spatial reference to new documents", false },
			new object[] { "ApplyBASRToOpenedDoc", "Apply that spatial reference to opened documents", false },
			new object[] { "AddLocatorToDocument", "Add the address locator to the document", true },
			new object[] { "EnableHierarchyWizard", "Offer hierarchies in the data set wizard", false },
			new object[] { "ShowQuickStartTutorial", "Show the quick-start tutorial", true },
			new object[] { "ShowSignInWarning", "Warn when not signed in", true },
			new object[] { "ShowAutoProjectionWarning", "Warn before the map's projection changes", true },
			new object[] { "DoNotShowBGGPWarning", "Don't warn about background geoprocessing", false },
			new object[] { "DoNotShow32BitWarning", "Don't warn about a 32-bit system", false },
			new object[] { "DontShowEditSessionWarning", "Don't warn when an edit session starts", false },
		};

		/// <summary>The text settings: key, caption and the value the readers take when the key is missing.</summary>
		private static readonly string[][] s_texts =
		{
			new[] { "DefaultReportStyle", "Report style", "Default" },
			new[] { "DefaultGeoenrichmentCountry", "Country of the online data", "US" },
			new[] { "AlternativeAliasSet", "Field alias set", "" },
		};

		private readonly Dictionary<string, string> m_shown = new Dictionary<string, string>();
		private readonly Label lblMessage = new Label();

		public BAPreferencesPage()
		{
			AutoScroll = true;
			int y = 6;
			foreach (object[] item in s_switches)
			{
				Controls.Add(new CheckBox { Name = "chk" + item[0], Text = (string)item[1], Location = new Point(10, y), Size = new Size(480, 20) });
				y += 22;
			}
			foreach (string[] item in s_texts)
			{
				Controls.Add(new Label { Text = item[1] + ":", Location = new Point(10, y + 3), Size = new Size(180, 20) });
				Controls.Add(new TextBox { Name = "txt" + item[0], Location = new Point(190, y), Size = new Size(200, 20) });
				y += 26;
			}
			lblMessage.Name = "lblMessage";
			lblMessage.ForeColor = Color.Red;
			lblMessage.Location = new Point(10, y);
			lblMessage.Size = new Size(480, 20);
			Controls.Add(lblMessage);
		}

		public override bool OnLoad()
		{
			m_shown.Clear();
			foreach (object[] item in s_switches)
			{
				object value = BARegistryUtilities.GetGlobalProperty((string)item[0]);
				bool on;
				if (value == null || !bool.TryParse(value.ToString(), out on))
					on = (bool)item[2];
				((CheckBox)Controls["chk" + item[0]]).Checked = on;
				m_shown[(string)item[0]] = AsText((string)item[0], on);
			}
			foreach (string[] item in s_texts)
			{
				object value = BARegistryUtilities.GetGlobalProperty(item[0]);
				m_shown[item[0]] = Controls["txt" + item[0]].Text = value == null ? item[2] : value.ToString();
			}
			return base.OnLoad();
		}

		/// <summary>The country of the online data is refused unless it is a two-letter code.</summary>
		public override bool OnNext()
		{
			string country = Controls["txtDefaultGeoenrichmentCountry"].Text.Trim();
			lblMessage.Text = country.Length == 2 && country.All(char.IsLetter) ? "" : MSG_COUNTRY;
			return lblMessage.Text == "" && base.OnNext();
		}

		protected override void WriteResults(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			List<string> changed = new List<string>();
			foreach (string key in m_shown.Keys.ToList())
			{
				CheckBox check = Controls["chk" + key] as CheckBox;
				string value = check != null ? AsText(key, check.Checked) : Controls["txt" + key].Text.Trim();
				propertySet.SetProperty(key, value);
				if (value != m_shown[key])
					changed.Add(key);
			}
			propertySet.SetProperty(CHANGED, changed.ToArray());
		}

		private static string AsText(string key, bool on)
		{
			return key == "AddLocatorToDocument" ? on.ToString().ToLowerInvariant() : on.ToString();
		}
	}
}
