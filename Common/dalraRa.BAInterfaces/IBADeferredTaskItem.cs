namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// A task saved to run later: the tools to run with their parameters (each under a tool
    /// name), links from one tool's output to a later tool's input, and the outputs to show when
    /// it has run.
    /// </summary>
    public interface IBADeferredTaskItem : IBAFolderItem
    {
        void AddTool(object function, object parameters, string toolName);
        /// <summary>The output parameter of one tool is the input of a later tool's parameter.</summary>
        void AddDependencyToParam(string sourceTool, string sourceParam, string targetTool, string targetParam);
        /// <summary>The later tool runs on the output of the earlier one.</summary>
        void AddDependency(string sourceTool, string sourceParam, string targetTool);
        void AddOutputToDisplay(string toolName, string paramName);
    }
}
