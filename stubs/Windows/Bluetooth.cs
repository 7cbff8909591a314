// Stand-in for the Windows Runtime Bluetooth API (Windows.Devices.Bluetooth and its Rfcomm
// namespace), with only the members that this project calls. A device's RFCOMM service is
// reached over TCP at the host and port of its BLUETOOTH_DEVICES entry.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Networking;
using Windows.Networking.Sockets;
using Windows.Storage.Streams;

namespace Windows.Devices.Bluetooth
{
    public enum BluetoothCacheMode
    {
        Cached,
        Uncached
    }
}

namespace Windows.Devices.Bluetooth.Rfcomm
{
    public sealed class RfcommServiceId
    {
        RfcommServiceId(Guid uuid)
        {
            Uuid = uuid;
        }

        /// <summary>
        /// The OBEX Object Push service, short UUID 0x1105.
        /// </summary>
        public static RfcommServiceId ObexObjectPush { get; } = new RfcommServiceId(new Guid("00001105-0000-1000-8000-00805f9b34fb"));

        public Guid Uuid { get; private set; }
    }

    public sealed class RfcommDeviceService : IDisposable
    {
        RfcommDeviceService(HostName connectionHostName, String connectionServiceName)
        {
            ConnectionHostName = connectionHostName;
            ConnectionServiceName = connectionServiceName;
        }

        public HostName ConnectionHostName { get; private set; }

        /// <summary>
        /// The TCP port that stands in for the RFCOMM channel.
        /// </summary>
        public String ConnectionServiceName { get; private set; }

        /// <summary>
        /// The stand-in's TCP connection is not encrypted.
        /// </summary>
        public SocketProtectionLevel MaxProtectionLevel
        {
            get { return SocketProtectionLevel.PlainSocket; }
        }

        public static String GetDeviceSelector(RfcommServiceId serviceId)
        {
            return String.Format("System.Devices.AepService.Bluetooth.ServiceGuid:=\"{{{0}}}\"", serviceId.Uuid);
        }

        /// <summary>
        /// Opens the service of a device whose Id is "host:port"; fails when the port is missing
        /// or not a number.
        /// </summary>
        public static Task<RfcommDeviceService> FromIdAsync(String deviceId)
        {
            int colon = deviceId.LastIndexOf(':');
            if (colon < 0 || !UInt16.TryParse(deviceId.Substring(colon + 1), out _))
            {
                throw new ArgumentException("No RFCOMM service is reachable at " + deviceId, nameof(deviceId));
            }

            return Task.FromResult(new RfcommDeviceService(new HostName(deviceId.Substring(0, colon)), deviceId.Substring(colon + 1)));
        }

        /// <summary>
        /// The stand-in's service holds no handle, so closing it releases nothing.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// The stand-in devices publish no raw SDP attributes.
        /// </summary>
        public Task<IReadOnlyDictionary<UInt32, IBuffer>> GetSdpRawAttributesAsync(BluetoothCacheMode cacheMode)
        {
            return Task.FromResult<IReadOnlyDictionary<UInt32, IBuffer>>(new Dictionary<UInt32, IBuffer>());
        }
    }
}
