/*
 * Builds a wizard page that picks an address locator and maps each of its address fields to a
 * field of the table being geocoded. OnLoad lists the earlier chosen locator and the default one,
 * then selects the first. FillFields then builds one row per address field: a label and a combo of
 * table fields, preset from saved pairs or from usual field names. The combos are kept in the
 * order of the locator's address fields, which AddressAliases relies on to build its pairs. The
 * saved pairs live in m_savedAliases, read and written through the property set, so a rebuilt page
 * restores the user's choices.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Common;
using dalraRa.CommonPages;

namespace dalraRa.Locators
{
	/// <summary>
	/// Geocoding of a table: which locator to use and which field of the table (the
	/// "BaseDataset" result) feeds each of its address fields. Writes the results "G_Locator" (the
	/// locator) and "G_AddressAliases" ("locatorField tableField" pairs joined by ';'). Next
	/// needs a table field for the locator's first address field (the street address).
	/// </summary>
	[Guid("5D1F3C2A-7B4E-4F0B-9C61-2E8A0D4B7F13")]
	[ClassInterface(ClassInterfaceType.None)]
	public class TableGeocodingPage : BaseStaticTextImagePage
	{
		/// <summary>
		/// Placeholder item at the top of every field combo. A row left on it adds no pair to
		/// AddressAliases, and in the first row it blocks Next.
		/// </summary>
		private const string NONE = "<none>";

		/// <summary>Table fields commonly holding each kind of address part, tried in order.</summary>
		private static readonly Dictionary<string, string[]> s_similarNames = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
		{
			{ "Address", new[] { "Address", "Addr", "Street", "Street_Address", "Address1" } },
			{ "City", new[] { "City", "Town", "Place" } },
			{ "Region", new[] { "Region", "State", "ST", "Province" } },
			{ "Postal", new[] { "Postal", "ZIP", "Zip_Code", "ZIPCode", "PostCode", "Postal_Code" } }
		};

		private readonly Label locatorLabel;
		private readonly ComboBox locatorCombo;
		private readonly Label fieldsLabel;
		private readonly TableLayoutPanel fieldsPanel;
		/// <summary>
		/// Parallel to m_addressFields: the combo at index i chooses the table field for address
		/// field i.
		/// </summary>
		private readonly List<ComboBox> m_fieldCombos = new List<ComboBox>();
		/// <summary>
		/// Parallel to locatorCombo's items, so the combo's selected index picks the locator.
		/// </summary>
		private readonly List<ILocator> m_locators = new List<ILocator>();
		private IFields m_addressFields;
		private ITable m_table;
		/// <summary>
		/// Last pairs read from or written to the property set; FillFields prefers them over
		/// guessing by name.
		/// </summary>
		private string m_savedAliases;

		public TableGeocodingPage()
		{
			PageName = "TableGeocodingPage";
			Caption = "Geocode Table";
			Hint = "Choose the address locator and the table fields that hold each part of the address.";

			locatorLabel = new Label { Text = "Address locator:", Left = 130, Top = 12, Width = 380, Height = 18 };
			locatorCombo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Left = 130, Top = 32, Width = 380 };
			fieldsLabel = new Label { Text = "Table field for each address part:", Left = 130, Top = 64, Width = 380, Height = 18 };
			fieldsPanel = new TableLayoutPanel { Left = 130, Top = 84, Width = 380, Height = 160, ColumnCount = 2, AutoScroll = true };
			fieldsPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40));
			fieldsPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60));
			Controls.Add(locatorLabel);
			Controls.Add(locatorCombo);
			Controls.Add(fieldsLabel);
			Controls.Add(fieldsPanel);
			// A change of locator rebuilds the field rows, since each locator has its own address
			// fields.
			locatorCombo.SelectedIndexChanged += (s, e) => FillFields();
		}

		/// <summary>The chosen locator, or null.</summary>
		public ILocator Locator
		{
			get
			{
				int i = locatorCombo.SelectedIndex;
				return i >= 0 && i < m_locators.Count ? m_locators[i] : null;
			}
		}

		/// <summary>The chosen pairs as the GP function takes them: "locatorField tableField;...".</summary>
		public string AddressAliases
		{
			get
			{
				List<string> pairs = new List<string>();
				for (int i = 0; m_addressFields != null && i < m_addressFields.FieldCount && i < m_fieldCombos.Count; i++)
				{
					string tableField = m_fieldCombos[i].SelectedItem as string;
					if (tableField != null && tableField != NONE)
						pairs.Add(m_addressFields.get_Field(i).Name + " " + tableField);
				}
				return string.Join(";", pairs.ToArray());
			}
		}

		public override bool OnLoad()
		{
			bool result = base.OnLoad();
			object dataset = GetResultProperty("BaseDataset");
			m_table = dataset is IStandaloneTable ? ((IStandaloneTable)dataset).Table : dataset as ITable;

			ILocator chosen = null;
			TryGetResultProperty("G_Locator", ref chosen);
			ILocator defaultLocator = LocatorUtilities.GetDefaultLocator();
			m_locators.Clear();
			locatorCombo.Items.Clear();
			// The earlier chosen locator comes first, so it is the one selected. Null entries are
			// skipped, and the default is added only if AreLocatorsEqual finds no equal locator
			// already listed.
			foreach (ILocator locator in new[] { chosen, defaultLocator })
			{
				if (locator == null || m_locators.Exists(l => LocatorUtilities.AreLocatorsEqual(l, locator)))
					continue;
				m_locators.Add(locator);
				locatorCombo.Items.Add(locator.Name);
			}
			if (locatorCombo.Items.Count > 0)
				locatorCombo.SelectedIndex = 0;
			// Setting the index raises SelectedIndexChanged, which already fills the rows. This
			// call covers an empty list, where no event fires and the old rows must still be
			// cleared.
			FillFields();
			if (Wizard != null)
				Wizard.EnableNext(Locator != null);
			return result;
		}

		/// <summary>One row per address field of the locator: its name and a choice of the table's fields.</summary>
		private void FillFields()
		{
			fieldsPanel.Controls.Clear();
			fieldsPanel.RowStyles.Clear();
			m_fieldCombos.Clear();
			ILocator locator = Locator;
			m_addressFields = locator is IAddressInputs ? ((IAddressInputs)locator).AddressFields : null;
			if (m_addressFields == null)
				return;
			Dictionary<string, string> saved = ParseAliases(m_savedAliases);
			fieldsPanel.RowCount = m_addressFields.FieldCount;
			for (int i = 0; i < m_addressFields.FieldCount; i++)
			{
				string addressField = m_addressFields.get_Field(i).Name;
				ComboBox combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
				combo.Items.Add(NONE);
				for (int f = 0; m_table != null && f < m_table.Fields.FieldCount; f++)
				{
					IField field = m_table.Fields.get_Field(f);
					if (field.Type != esriFieldType.esriFieldTypeGeometry && field.Type != esriFieldType.esriFieldTypeOID)
						combo.Items.Add(field.Name);
				}
				string choice;
				// A saved field is kept only if it is still an item of this combo; otherwise a
				// similar name is looked up.
				if (!saved.TryGetValue(addressField, out choice) || !combo.Items.Contains(choice))
					choice = FindSimilarField(addressField);
				combo.SelectedItem = choice ?? NONE;
				fieldsPanel.Controls.Add(new Label { Text = addressField + ":", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft }, 0, i);
				fieldsPanel.Controls.Add(combo, 1, i);
				m_fieldCombos.Add(combo);
			}
		}

		/// <summary>The table field whose name matches one of the usual names of the address part.</summary>
		private string FindSimilarField(string addressField)
		{
			if (m_table == null)
				return null;
			string[] names;
			// Address parts without a list are looked up under their own name only. The table's
			// own spelling of the matching field is returned so it matches the combo item.
			if (!s_similarNames.TryGetValue(addressField, out names))
				names = new[] { addressField };
			foreach (string name in names)
			{
				int index = m_table.FindField(name);
				if (index >= 0)
					return m_table.Fields.get_Field(index).Name;
			}
			return null;
		}

		private static Dictionary<string, string> ParseAliases(string aliases)
		{
			Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string pair in (aliases ?? "").Split(';'))
			{
				// Each pair splits at its first space: "Address ADDR" maps Address to ADDR. Pairs
				// with no space are ignored, and a repeated locator field keeps its last table
				// field.
				int space = pair.Trim().IndexOf(' ');
				if (space > 0)
					result[pair.Trim().Substring(0, space)] = pair.Trim().Substring(space + 1).Trim();
			}
			return result;
		}

		public override bool OnNext()
		{
			// base.OnNext runs before the checks, but its result is returned only when both checks
			// pass.
			bool result = base.OnNext();
			if (Locator == null)
			{
				MsgUtilities.ShowErrorMessage(Handle, "No address locator is available.");
				return false;
			}
			if (m_addressFields != null && m_addressFields.FieldCount > 0 && (m_fieldCombos[0].SelectedItem as string ?? NONE) == NONE)
			{
				MsgUtilities.ShowErrorMessage(Handle, "Choose the table field that holds the " + m_addressFields.get_Field(0).Name + ".");
				return false;
			}
			return result;
		}

		protected override void ReadFromPropertySet(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			m_savedAliases = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".AddressAliases") as string;
		}

		protected override void WriteToPropertySet(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			// Updating m_savedAliases keeps these choices for the next FillFields on this page.
			m_savedAliases = AddressAliases;
			propertySet.SetProperty(PageName + ".AddressAliases", m_savedAliases);
		}

		protected override void WriteResults(IPropertySet propertySet)
		{
			if (propertySet == null)
				return;
			propertySet.SetProperty("G_Locator", Locator);
			propertySet.SetProperty("G_AddressAliases", AddressAliases);
		}
	}
}
