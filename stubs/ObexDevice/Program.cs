// Stand-in for the Bluetooth device (a phone) that receives the pushed files: an OBEX Object Push
// server over TCP on 127.0.0.1, for tries and tests on a machine with no Bluetooth.
// Usage: ObexDevice PORT FOLDER [MAX_PACKET_LENGTH]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace ObexDevice
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            ReceivingDevice device = new ReceivingDevice(args[1], args.Length > 2 ? int.Parse(args[2]) : 8192);
            Console.WriteLine("listening on 127.0.0.1:{0}, saving into {1}", device.Start(int.Parse(args[0])), args[1]);
            await Task.Delay(Timeout.Infinite);
        }
    }

    /// <summary>
    /// Receives files into a folder, one connection at a time or several.
    /// </summary>
    public sealed class ReceivingDevice
    {
        const byte Continue = 0x90, Success = 0xA0, BadRequest = 0xC0;

        readonly string _folder;
        readonly int _maxPacketLength;

        public ReceivingDevice(string folder, int maxPacketLength)
        {
            _folder = Path.GetFullPath(folder);
            _maxPacketLength = maxPacketLength;
            Directory.CreateDirectory(_folder);
        }

        /// <summary>
        /// Listens on 127.0.0.1 at the port (0 for a free one) and returns the port.
        /// </summary>
        public int Start(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            _ = AcceptAsync(listener);
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        async Task AcceptAsync(TcpListener listener)
        {
            while (true)
            {
                _ = ServeAsync(await listener.AcceptTcpClientAsync());
            }
        }

        async Task ServeAsync(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                string folder = _folder;
                string name = null;
                MemoryStream body = new MemoryStream();

                for (byte[] packet = await ReadPacketAsync(stream); packet != null; packet = await ReadPacketAsync(stream))
                {
                    byte answer = Success;
                    if (packet.Length > _maxPacketLength)
                    {
                        answer = BadRequest;
                    }
                    else if (packet[0] == 0x80 && packet[3] >> 4 == 1) // Connect of OBEX 1.x; another version is refused
                    {
                        await stream.WriteAsync(new byte[] { Success, 0x00, 0x07, 0x10, 0x00, (byte)(_maxPacketLength >> 8), (byte)_maxPacketLength });
                        continue;
                    }
                    else if (packet[0] == 0x02 || packet[0] == 0x82) // Put, Put final
                    {
                        name = ReadHeaders(packet, 3, body) ?? name;
                        if (packet[0] == 0x02)
                        {
                            answer = Continue;
                        }
                        else
                        {
                            File.WriteAllBytes(Path.Combine(folder, name), body.ToArray());
                            Console.WriteLine("received {0} ({1} bytes)", name, body.Length);
                            body.SetLength(0);
                            name = null;
                        }
                    }
                    else if (packet[0] == 0x85) // SetPath: flags and constants, then the Name header
                    {
                        string folderName = ReadHeaders(packet, 5, body);
                        folder = string.IsNullOrEmpty(folderName) ? _folder : Directory.CreateDirectory(Path.Combine(folder, folderName)).FullName;
                    }
                    else if (packet[0] == 0xFF) // Abort
                    {
                        body.SetLength(0);
                        name = null;
                    }
                    else if (packet[0] != 0x81) // anything but Disconnect
                    {
                        answer = BadRequest;
                    }

                    await stream.WriteAsync(new byte[] { answer, 0x00, 0x03 });
                    if (packet[0] == 0x81 && answer == Success)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the headers from the index on: appends Body and End-of-Body data to the body and
        /// returns the Name, if any. The two high bits of a header's id give its length: a
        /// two-byte length follows for text and byte sequences, else it is 2 or 5 bytes long.
        /// </summary>
        static string ReadHeaders(byte[] packet, int index, MemoryStream body)
        {
            string name = null;
            while (index < packet.Length)
            {
                byte id = packet[index];
                int length = id >= 0xC0 ? 5 : id >= 0x80 ? 2 : (packet[index + 1] << 8) | packet[index + 2];
                if (id == 0x01)
                {
                    name = Encoding.BigEndianUnicode.GetString(packet, index + 3, length - 3).TrimEnd('\0');
                }
                else if (id == 0x48 || id == 0x49)
                {
                    body.Write(packet, index + 3, length - 3);
                }
                index += length;
            }
            return name;
        }

        /// <summary>
        /// Reads one packet: opcode, two-byte length, then the rest; null when the client has gone.
        /// </summary>
        static async Task<byte[]> ReadPacketAsync(NetworkStream stream)
        {
            byte[] packet = new byte[3];
            if (await stream.ReadAtLeastAsync(packet, 3, false) < 3)
            {
                return null;
            }
            Array.Resize(ref packet, Math.Max(3, (packet[1] << 8) | packet[2]));
            await stream.ReadExactlyAsync(packet, 3, packet.Length - 3);
            return packet;
        }
    }
}
