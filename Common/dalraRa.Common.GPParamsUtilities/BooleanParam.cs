/*
 * Reads the wizard's yes/no result as a bool, whether stored as a bool or as parseable text;
 * anything else is false, and the function's parameter gets "true" or "false".
 */
using System;

namespace dalraRa.Common.GPParamsUtilities
{
	/// <summary>
	/// A yes/no choice of the wizard; unset is false.
	/// </summary>
	public class BooleanParam : BaseToolParam
	{
		public BooleanParam(BaseToolParameters p, string name, string propertyName)
			: base(p, name, propertyName)
		{
			object value = ReadResult();
			bool result;
			// Text such as "True" or "false" parses in any case, but "yes" or the number 1 fail to
			// parse and become false.
			if (value is bool)
				Value = (bool)value;
			else if (value != null && bool.TryParse(value.ToString(), out result))
				Value = result;
			else
				Value = false;
			SetFunctionText(Value ? "true" : "false");
		}

		public bool Value { get; private set; }
	}
}
