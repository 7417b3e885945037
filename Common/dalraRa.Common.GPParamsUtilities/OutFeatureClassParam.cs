namespace dalraRa.Common.GPParamsUtilities
{
	/// <summary>
	/// The output feature class: a path given by the component (or read from the result property
	/// when no path is given).
	/// </summary>
	public class OutFeatureClassParam : BaseToolParam
	{
		public OutFeatureClassParam(BaseToolParameters p, string name, string propertyName, string path = null)
			: base(p, name, propertyName)
		{
			Path = path ?? ReadResult() as string;
			if (Path != null)
				SetFunctionText(Path);
		}

		public string Path { get; private set; }
	}
}
