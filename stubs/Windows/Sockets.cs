// Stand-in for the Windows Runtime sockets (Windows.Networking.Sockets), with only the members
// that this project calls. A StreamSocket is a TCP connection.
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;
using Windows.Storage.Streams;

namespace Windows.Networking.Sockets
{
    public enum SocketProtectionLevel
    {
        PlainSocket
    }

    public sealed class StreamSocket : IDisposable
    {
        readonly TcpClient _client = new TcpClient();

        public IInputStream InputStream { get; private set; }

        public IOutputStream OutputStream { get; private set; }

        /// <summary>
        /// Connects over TCP to the host and the port given as service name; the stand-in's
        /// connection is plain whatever the protection level.
        /// </summary>
        public async Task ConnectAsync(HostName remoteHostName, String remoteServiceName, SocketProtectionLevel protectionLevel)
        {
            await _client.ConnectAsync(remoteHostName.RawName, int.Parse(remoteServiceName));
            SocketStream stream = new SocketStream(_client.GetStream());
            InputStream = stream;
            OutputStream = stream;
        }

        public void Dispose()
        {
            _client.Dispose();
        }

        sealed class SocketStream : IInputStream, IOutputStream
        {
            readonly Stream _stream;

            internal SocketStream(Stream stream)
            {
                _stream = stream;
            }

            public async Task<byte[]> ReadAsync(UInt32 count)
            {
                byte[] bytes = new byte[count];
                Array.Resize(ref bytes, await _stream.ReadAsync(bytes, 0, bytes.Length));
                return bytes;
            }

            public Task WriteAsync(byte[] bytes)
            {
                return _stream.WriteAsync(bytes, 0, bytes.Length);
            }
        }
    }
}
