using dalraRa.Common;

namespace dalraRa
{
    /// <summary>Checks on variables that may be missing.</summary>
    public static class VariableExtensions
    {
        /// <summary>True for a variable that names something (not null, with a name).</summary>
        public static bool IsValid(this Variable variable)
        {
            return variable != null && !string.IsNullOrEmpty(variable.Name);
        }
    }
}
