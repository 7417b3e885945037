using System;

namespace dalraRa.AssignCS
{
	/// <summary>
	/// A field of the customer layer chosen in the wizard, and whether it is to be created. The
	/// pages keep it as XML (XmlSerializer).
	/// </summary>
	[Serializable]
	public class FieldNameWithCreationFlagParameter
	{
		public FieldNameWithCreationFlagParameter()
		{
		}

		public FieldNameWithCreationFlagParameter(string fieldName, bool createField)
		{
			FieldName = fieldName;
			CreateField = createField;
		}

		public string FieldName { get; set; }

		/// <summary>True: a new field of this name is added to the customers.</summary>
		public bool CreateField { get; set; }

		public string ToXml()
		{
			System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(FieldNameWithCreationFlagParameter));
			using (System.IO.StringWriter writer = new System.IO.StringWriter())
			{
				serializer.Serialize(writer, this);
				return writer.ToString();
			}
		}

		/// <summary>The parameter of the XML; a plain field name (no XML) is read as an existing field.</summary>
		public static FieldNameWithCreationFlagParameter FromXml(string xml)
		{
			if (string.IsNullOrEmpty(xml))
				return null;
			if (!xml.TrimStart().StartsWith("<"))
				return new FieldNameWithCreationFlagParameter(xml.Trim(), false);
			System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(FieldNameWithCreationFlagParameter));
			using (System.IO.StringReader reader = new System.IO.StringReader(xml))
				return (FieldNameWithCreationFlagParameter)serializer.Deserialize(reader);
		}
	}
}
