using System;

namespace dalraRa.Common
{
    /// <summary>
    /// Stops an operation with a message for the user (a warning about the input, not a fault).
    /// </summary>
    public class BAUserInfoException : Exception
    {
        public BAUserInfoException(string message) : base(message)
        {
        }

        public BAUserInfoException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
