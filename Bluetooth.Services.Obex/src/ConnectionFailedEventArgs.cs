using System;

namespace Bluetooth.Services.Obex
{
    /// <summary>
    /// Event args send to the subscriber of the ConnectionFailed event.
    /// </summary>
    public class ConnectionFailedEventArgs : EventArgs
    {
        /// <summary>
        /// Wraps the exception that made the connection fail, so subscribers can inspect or report
        /// it.
        /// </summary>
        internal ConnectionFailedEventArgs(Exception ex)
        {
            ExceptionObject = ex;
        }

        /// <summary>
        /// Gets the occured exception.
        /// </summary>
        public Exception ExceptionObject { get; private set; }
    }
}
