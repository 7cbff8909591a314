// Stand-in for the Windows Runtime device enumeration (Windows.Devices.Enumeration). The paired
// devices come from the environment variable BLUETOOTH_DEVICES, written
// "Name=host:port;Name=host:port": each entry is one paired device offering OBEX Object Push.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Windows.Devices.Enumeration
{
    /// <summary>
    /// One paired device: Id is the "host:port" part of its entry, Name the part before '='.
    /// </summary>
    public sealed class DeviceInformation
    {
        internal DeviceInformation(String id, String name)
        {
            Id = id;
            Name = name;
        }

        public String Id { get; private set; }

        public String Name { get; private set; }

        /// <summary>
        /// Lists the entries of BLUETOOTH_DEVICES; none when it is unset or empty.
        /// </summary>
        public static Task<DeviceInformationCollection> FindAllAsync(String aqsFilter)
        {
            String setting = Environment.GetEnvironmentVariable("BLUETOOTH_DEVICES") ?? String.Empty;

            List<DeviceInformation> devices = setting
                .Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(entry => new DeviceInformation(entry.Substring(entry.IndexOf('=') + 1), entry.Substring(0, Math.Max(entry.IndexOf('='), 0))))
                .ToList();

            return Task.FromResult(new DeviceInformationCollection(devices));
        }
    }

    public sealed class DeviceInformationCollection : ReadOnlyCollection<DeviceInformation>
    {
        internal DeviceInformationCollection(IList<DeviceInformation> devices) : base(devices)
        {
        }
    }
}
