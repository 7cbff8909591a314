using System;

namespace Bluetooth.Services.Obex
{
    /// <summary>
    /// Event args send to the subscriber of the DataTransferFailed event.
    /// </summary>
    public class DataTransferFailedEventArgs : EventArgs
    {
        /// <summary>
        /// Wraps the exception that made the transfer fail, so subscribers can inspect or report
        /// it.
        /// </summary>
        internal DataTransferFailedEventArgs(Exception ex)
        {
            ExceptionObject = ex;
        }

        /// <summary>
        /// Gets the occured exception.
        /// </summary>
        public Exception ExceptionObject { get; private set; }
    }
}
