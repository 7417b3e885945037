using System;

namespace dalraRa.Common
{
    /// <summary>
    /// An error of an operation of the extension; the message is shown to the user.
    /// </summary>
    public class BAException : Exception
    {
        public BAException()
        {
        }

        public BAException(string message) : base(message)
        {
        }

        public BAException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
