using System;
using System.Globalization;

namespace dalraRa.Common.GPParamsUtilities
{
	/// <summary>
	/// A whole number of the wizard; unset or not a number is 0.
	/// </summary>
	public class IntegerParam : BaseToolParam
	{
		public IntegerParam(BaseToolParameters p, string name, string propertyName)
			: base(p, name, propertyName)
		{
			object value = ReadResult();
			int result = 0;
			if (value is int)
				result = (int)value;
			else if (value != null)
				int.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
			Value = result;
			SetFunctionText(Value.ToString(CultureInfo.InvariantCulture));
		}

		public int Value { get; private set; }
	}
}
