// Stand-in for the Windows Runtime sockets (Windows.Networking.Sockets), with only the members
// that this project calls.
namespace Windows.Networking.Sockets
{
    public enum SocketProtectionLevel
    {
        PlainSocket
    }
}
