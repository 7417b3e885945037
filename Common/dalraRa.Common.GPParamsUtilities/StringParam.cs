namespace dalraRa.Common.GPParamsUtilities
{
	/// <summary>
	/// A text of the wizard; unset is null.
	/// </summary>
	public class StringParam : BaseToolParam
	{
		public StringParam(BaseToolParameters p, string name, string propertyName)
			: base(p, name, propertyName)
		{
			object value = ReadResult();
			Value = value == null ? null : value.ToString();
			SetFunctionText(Value);
		}

		public string Value { get; private set; }
	}
}
