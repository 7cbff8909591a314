using System;

namespace Bluetooth.Core.Services
{
    /// <summary>
    /// Provides information when the BluetoothService.SearchForPairedDevicesAsync method fails
    /// </summary>
    public sealed class SearchForPairedDevicesFailedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates SearchForPairedDevicesFailedEventArgs.
        /// This constructor is internal because only the BluetoothService object
        /// should create this object.
        /// </summary>
        /// <param name="failureReason">The reason why the operation is failed</param>
        internal SearchForPairedDevicesFailedEventArgs(SearchForDeviceFailureReasons failureReason)
        {
            // The reason is fixed at construction, since the setter is private, so every handler
            // of one event sees the same value.
            FailureReason = failureReason;
        }

        /// <summary>
        /// The failure reason of the device searching operation
        /// </summary>
        public SearchForDeviceFailureReasons FailureReason { get; private set; }
    }

    /// <summary>
    /// This enum includes reasons why the device searching operation could be fail
    /// </summary>
    public enum SearchForDeviceFailureReasons : byte
    {
        /// <summary>
        /// No failure
        /// </summary>
        None,

        /// <summary>
        /// Bluetooth switched off
        /// </summary>
        BluetoothSwitchedOff,

        /// <summary>
        /// Capability of the app isn't defined to access the Bluetooth
        /// </summary>
        CapabilityNotDefined,

        /// <summary>
        /// Bluetooth devices not found nearby
        /// </summary>
        NearbyDevicesNotFound,
    }
}
