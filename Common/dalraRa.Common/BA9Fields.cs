using System;
using System.Collections.Generic;
using System.Globalization;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
	/// <summary>
	/// The attribute fields a new (empty) layer will have, as chosen in the wizard. Its text form,
	/// kept in the wizard parameters and given to the GP function, is "name type length" items
	/// joined by ';', the type one of TEXT, SHORT, LONG, FLOAT, DOUBLE, DATE (the length only for
	/// TEXT), e.g. "NAME TEXT 50;SALES DOUBLE".
	/// </summary>
	public class BA9Fields
	{
		private readonly List<IField> m_fields = new List<IField>();

		public List<IField> Fields
		{
			get { return m_fields; }
		}

		/// <summary>Adds a field; a text field without a length gets 50.</summary>
		public IField Add(string name, esriFieldType type, int length = 0)
		{
			IFieldEdit field = new FieldClass();
			field.Name_2 = name;
			field.Type_2 = type;
			if (type == esriFieldType.esriFieldTypeString)
				field.Length_2 = length > 0 ? length : 50;
			m_fields.Add(field);
			return field;
		}

		public string GetAsText()
		{
			List<string> items = new List<string>();
			foreach (IField field in m_fields)
			{
				string item = field.Name + " " + TypeName(field.Type);
				if (field.Type == esriFieldType.esriFieldTypeString)
					item += " " + field.Length.ToString(CultureInfo.InvariantCulture);
				items.Add(item);
			}
			return string.Join(";", items.ToArray());
		}

		/// <summary>Replaces the fields with those of the text; null or empty text gives none.</summary>
		public void SetAsText(string text)
		{
			m_fields.Clear();
			if (string.IsNullOrEmpty(text))
				return;
			foreach (string item in text.Split(';'))
			{
				string[] parts = item.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length == 0)
					continue;
				esriFieldType type = parts.Length > 1 ? ParseType(parts[1]) : esriFieldType.esriFieldTypeString;
				int length = 0;
				if (parts.Length > 2)
					int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out length);
				Add(parts[0], type, length);
			}
		}

		public static string TypeName(esriFieldType type)
		{
			switch (type)
			{
				case esriFieldType.esriFieldTypeSmallInteger: return "SHORT";
				case esriFieldType.esriFieldTypeInteger: return "LONG";
				case esriFieldType.esriFieldTypeSingle: return "FLOAT";
				case esriFieldType.esriFieldTypeDouble: return "DOUBLE";
				case esriFieldType.esriFieldTypeDate: return "DATE";
				default: return "TEXT";
			}
		}

		public static esriFieldType ParseType(string name)
		{
			switch ((name ?? "").ToUpperInvariant())
			{
				case "SHORT": return esriFieldType.esriFieldTypeSmallInteger;
				case "LONG": return esriFieldType.esriFieldTypeInteger;
				case "FLOAT": return esriFieldType.esriFieldTypeSingle;
				case "DOUBLE": return esriFieldType.esriFieldTypeDouble;
				case "DATE": return esriFieldType.esriFieldTypeDate;
				default: return esriFieldType.esriFieldTypeString;
			}
		}
	}
}
