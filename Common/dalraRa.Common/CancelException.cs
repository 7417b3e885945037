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
    }
}
