namespace dalraRa.Common.GPParamsUtilities
{
	/// <summary>
	/// A tool's parameters as the script tool that runs it in the background takes them.
	/// </summary>
	public interface IToolParams
	{
		/// <summary>Name of the script tool that runs the function.</summary>
		string ScriptToolName { get; }

		/// <summary>The values in the script tool's parameter order.</summary>
		object[] GetScriptParameters();
	}
}
