using System;

namespace dalraRa.Common
{
    /// <summary>
    /// Thrown when the user cancels an operation (a progress dialog's Cancel); callers stop
    /// quietly.
    /// </summary>
    public class CancelException : Exception
    {
        public CancelException() : base("The operation was cancelled.")
        {
        }

        public CancelException(string message) : base(message)
        {
        }

        /// <summary>The cancellation reported by a lower layer (e.g. a COM error E_ABORT).</summary>
        public CancelException(Exception innerException) : base("The operation was cancelled.", innerException)
        {
        }
    }
}
