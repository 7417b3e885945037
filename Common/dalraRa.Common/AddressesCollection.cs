using System;
using System.Collections;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
	/// <summary>
	/// Addresses typed in the wizard, to be geocoded with the locator. Each item is a string[] of
	/// the values of the locator's address fields, in their order. The text form has one address
	/// per line, its values separated by '|'.
	/// </summary>
	public class AddressesCollection
	{
		private ArrayList m_items = new ArrayList();

		public ArrayList Items
		{
			get { return m_items; }
			set { m_items = value ?? new ArrayList(); }
		}

		public ILocator Locator { get; set; }

		/// <summary>The locator's address field names ("Address" alone when there is no locator).</summary>
		public string[] FieldNames
		{
			get
			{
				IAddressInputs inputs = Locator as IAddressInputs;
				if (inputs == null)
					return new[] { "Address" };
				IFields fields = inputs.AddressFields;
				string[] names = new string[fields.FieldCount];
				for (int i = 0; i < names.Length; i++)
					names[i] = fields.get_Field(i).Name;
				return names;
			}
		}

		public string GetAsText()
		{
			List<string> lines = new List<string>();
			foreach (object item in m_items)
			{
				string[] values = item as string[] ?? new[] { Convert.ToString(item) };
				lines.Add(string.Join("|", Array.ConvertAll(values, v => (v ?? "").Replace("|", " ").Replace("\n", " ").Replace("\r", ""))));
			}
			return string.Join("\n", lines.ToArray());
		}

		public void SetAsText(string text)
		{
			m_items = new ArrayList();
			if (string.IsNullOrEmpty(text))
				return;
			foreach (string line in text.Split('\n'))
			{
				if (line.Trim().Length > 0)
					m_items.Add(line.TrimEnd('\r').Split('|'));
			}
		}
	}
}
