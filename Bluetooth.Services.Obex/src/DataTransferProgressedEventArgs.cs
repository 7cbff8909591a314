using System;

namespace Bluetooth.Services.Obex
{
    /// <summary>
    /// Event args send to the subscriber of the DataTransferProgressed event.
    /// </summary>
    public class DataTransferProgressedEventArgs : EventArgs
    {
        /// <summary>
        /// Percentage is a float, so it keeps fractional progress; the byte count is unsigned, with
        /// no negative progress.
        /// </summary>
        internal DataTransferProgressedEventArgs(float transferInPercentage, uint transferInBytes)
        {
            TransferInPercentage = transferInPercentage;
            TransferInBytes = transferInBytes;
        }

        /// <summary>
        /// Gets the written bytes in percent.
        /// </summary>
        public float TransferInPercentage { get; private set; }

        /// <summary>
        /// Gets the total amout of written bytes.
        /// </summary>
        public uint TransferInBytes { get; private set; }
    }
}
