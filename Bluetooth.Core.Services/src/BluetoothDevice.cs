using System;
using Windows.Networking;
using Windows.Networking.Sockets;

namespace Bluetooth.Core.Services
{
    /// <summary>
    /// This class represents the model of a Bluetooth device
    /// </summary>
    public sealed class BluetoothDevice
    {
        /// <summary>
        /// Creates a device object.
        /// This constructor is internal because only the BluetoothService object can 
        /// create these objects.
        /// </summary>
        /// <param name="deviceHost">HostName object</param>
        /// <param name="serviceName">Service name of the device</param>
        /// <param name="socketProtectionLevel">Socket Protection level of the device</param>
        /// <param name="friendlyName">Friendly name of the device</param>
        internal BluetoothDevice(HostName deviceHost, String serviceName, SocketProtectionLevel socketProtectionLevel, String friendlyName)
        {
            // Values are stored exactly as given, with no null checks, so a property is null only
            // if the service or device information supplied null; callers need not guard against
            // an empty object being built elsewhere.
            DeviceHost = deviceHost;
            ServiceName = serviceName;
            // This is the highest protection level the service allows, taken from
            // MaxProtectionLevel, not a level already negotiated on a socket.
            ProtectionLevel = socketProtectionLevel;
            FriendlyName = friendlyName;
        }

        /// <summary>
        /// Friendly name of the device
        /// </summary>
        public String FriendlyName { get; private set; }

        /// <summary>
        /// HostName object of the device
        /// </summary>
        public HostName DeviceHost { get; private set; }

        /// <summary>
        /// Service name of the device
        /// </summary>
        public String ServiceName { get; private set; }

        /// <summary>
        /// Socket Protection level of the device
        /// </summary>
        public SocketProtectionLevel ProtectionLevel { get; private set; }
    }
}
