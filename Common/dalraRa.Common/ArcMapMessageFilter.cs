namespace dalraRa.Common
{
    /// <summary>
    /// Handles calls into the application that arrive while it is busy: once started, a busy
    /// call is retried instead of failing. The host here runs everything on its UI thread, so
    /// there is nothing to retry; the filter only records that it is in place.
    /// </summary>
    public sealed class ArcMapMessageFilter
    {
        private static readonly ArcMapMessageFilter s_instance = new ArcMapMessageFilter();

        private ArcMapMessageFilter()
        {
        }

        public static ArcMapMessageFilter Instance
        {
            get { return s_instance; }
        }

        public bool IsActive { get; private set; }

        public void OnExtensionStartup()
        {
            IsActive = true;
        }
    }
}
