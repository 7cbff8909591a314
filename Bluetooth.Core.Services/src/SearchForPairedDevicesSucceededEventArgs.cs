using System;
using System.Collections.Generic;

namespace Bluetooth.Core.Services
{
    /// <summary>
    /// Provides information when the BluetoothService.SearchForPairedDevicesSucceeded event
    /// fires
    /// </summary>
    public sealed class SearchForPairedDevicesSucceededEventArgs : EventArgs
    {
        /// <summary>
        /// Creates SearchForPairedDevicesSucceededEventArgs.
        /// This constructor is internal because only the BluetoothService class should create
        /// this object.
        /// </summary>
        /// <param name="nearbyDevices">Paired devices</param>
        internal SearchForPairedDevicesSucceededEventArgs(List<BluetoothDevice> nearbyDevices)
        {
            // The list is held by reference, not copied, so changes made by one handler are seen
            // by later handlers of the same event.
            PairedDevices = nearbyDevices;
        }

        /// <summary>
        /// Paired devices
        /// </summary>
        public List<BluetoothDevice> PairedDevices { get; internal set; }
    }
}
