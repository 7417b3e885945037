namespace dalraRa.Common.GPParamsUtilities
{
	/// <summary>
	/// A field chosen in the wizard, by name; an unset or empty choice takes the default.
	/// </summary>
	public class FieldParam : BaseToolParam
	{
		public FieldParam(BaseToolParameters p, string name, string propertyName, string defaultValue = null)
			: base(p, name, propertyName)
		{
			string value = ReadResult() as string;
			Name = string.IsNullOrEmpty(value) ? defaultValue : value;
			SetFunctionText(Name);
		}

		/// <summary>The field's name (or the default).</summary>
		public string Name { get; private set; }
	}
}
