namespace dalraRa.Common.GPParamsUtilities
{
	/// <summary>
	/// One tool parameter: its name in the GP function and the result property it is read from.
	/// </summary>
	public abstract class BaseToolParam
	{
		protected readonly BaseToolParameters m_parent;

		protected BaseToolParam(BaseToolParameters p, string name, string propertyName)
		{
			m_parent = p;
			ParameterName = name;
			PropertyName = propertyName;
			p.Register(this);
		}

		/// <summary>The parameter's name in the GP function.</summary>
		public string ParameterName { get; private set; }

		/// <summary>The result property it is read from (null: none).</summary>
		public string PropertyName { get; private set; }

		protected object ReadResult()
		{
			return m_parent.ReadResult(PropertyName);
		}

		protected void SetFunctionText(string text)
		{
			m_parent.SetFunctionParameterText(ParameterName, text);
		}
	}
}
