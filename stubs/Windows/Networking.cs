// Stand-in for the Windows Runtime type Windows.Networking.HostName, with only the members
// that this project calls.
using System;

namespace Windows.Networking
{
    /// <summary>
    /// The name or address of a host.
    /// </summary>
    public sealed class HostName
    {
        public HostName(String hostName)
        {
            RawName = hostName;
        }

        /// <summary>
        /// The name exactly as it was given.
        /// </summary>
        public String RawName { get; private set; }
    }
}
