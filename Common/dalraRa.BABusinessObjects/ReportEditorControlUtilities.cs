namespace dalraRa.BABusinessObjects
{
    /// <summary>Helpers of the windows that show report and project controls.</summary>
    public static class ReportEditorControlUtilities
    {
        /// <summary>Makes sure the controls' assembly is loaded (WPF resources refer to it by name).</summary>
        public static void Ping()
        {
        }
    }
}
