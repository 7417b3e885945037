using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common.GPParamsUtilities
{
	/// <summary>
	/// Which table field feeds each address field of the locator, as the text the GP function
	/// takes: "locatorField tableField" pairs joined by ';' (see <see cref="Parse"/>). When the
	/// wizard gave none, each address field is read from the table field of the same name.
	/// </summary>
	public class AddressFieldsParam : BaseToolParam
	{
		public AddressFieldsParam(BaseToolParameters p, string name, string propertyName, ILocator locator)
			: base(p, name, propertyName)
		{
			Value = ReadResult() as string;
			if (string.IsNullOrEmpty(Value) && locator is IAddressInputs)
			{
				IFields fields = ((IAddressInputs)locator).AddressFields;
				List<string> pairs = new List<string>();
				for (int i = 0; i < fields.FieldCount; i++)
					pairs.Add(fields.get_Field(i).Name + " " + fields.get_Field(i).Name);
				Value = string.Join(";", pairs.ToArray());
			}
			SetFunctionText(Value);
		}

		public string Value { get; private set; }

		/// <summary>
		/// The pairs of the text: locator field name to table field name (a pair whose table field
		/// is missing or "&lt;none&gt;" is left out).
		/// </summary>
		public static Dictionary<string, string> Parse(string value)
		{
			Dictionary<string, string> result = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
			if (string.IsNullOrEmpty(value))
				return result;
			foreach (string pair in value.Split(';'))
			{
				string text = pair.Trim();
				int space = text.IndexOf(' ');
				if (space <= 0)
					continue;
				string tableField = text.Substring(space + 1).Trim();
				if (tableField.Length == 0 || tableField == "<none>")
					continue;
				result[text.Substring(0, space)] = tableField;
			}
			return result;
		}
	}
}
