/*
 * Offers static shortcuts that each create a fresh connect, name, length or disconnect header and
 * return its bytes, so callers need no header objects and no state is shared between calls.
 */
namespace Bluetooth.Services.Obex
{
    internal static class ObexHeaderGenerator
    {
        internal static byte[] GetConnectObexHeaderByteArray()
        {
            return new ConnectObexHeader().ToByteArray();
        }

        internal static byte[] GetNameObexHeader(string fileName)
        {
            return new NameObexHeader(fileName).ToByteArray();
        }

        internal static byte[] GetLengthObexHeader(int objectTotalLength)
        {
            return new LengthObexHeader(objectTotalLength).ToByteArray();
        }

        internal static byte[] GetDisconnectObexHeader()
        {
            return new DisconnectObexHeader().ToByteArray();
        }
    }
}
