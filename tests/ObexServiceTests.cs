/*
 * Tests run ObexService end to end against a ReceivingDevice listening on loopback, reached
 * through the device search. xUnit makes a new instance of the class for each test, so each test
 * gets its own random temp folder and empty event lists. FindDeviceAsync wires the three events
 * into _progress and _failures. The tests then check both the recorded events and the files the
 * device wrote. A maximum packet length of 1024 makes a 5000-byte file go out in several packets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Bluetooth.Services.Obex;
using ObexDevice;
using Xunit;

namespace Bluetooth.Tests
{
    public class ObexServiceTests
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly List<DataTransferProgressedEventArgs> _progress = new List<DataTransferProgressedEventArgs>();
        readonly List<Exception> _failures = new List<Exception>();

        /// <summary>
        /// Starts a receiving device, finds it through the search and makes a service for it.
        /// </summary>
        async Task<ObexService> FindDeviceAsync(int maxPacketLength = 8192, int? port = null)
        {
            // When a port is given, no device is started, so the service points at whatever
            // listens there (nothing, in the refused-connection test).
            port ??= new ReceivingDevice(_folder, maxPacketLength).Start(0);
            var (succeeded, _) = await SearchTests.SearchAsync("Phone=127.0.0.1:" + port);
            ObexService obex = new ObexService(succeeded.PairedDevices[0]);
            obex.DataTransferProgressed += (sender, e) => _progress.Add(e);
            obex.DataTransferFailed += (sender, e) => _failures.Add(e.ExceptionObject);
            obex.ConnectionFailed += (sender, e) => _failures.Add(e.ExceptionObject);
            return obex;
        }

        /// <summary>
        /// The generator is seeded with the length, so a given length always yields the same bytes.
        /// </summary>
        static byte[] Content(int length)
        {
            byte[] content = new byte[length];
            new Random(length).NextBytes(content);
            return content;
        }

        [Fact]
        public async Task SendsFilesInPacketsNoLongerThanTheDeviceTakes()
        {
            ObexService obex = await FindDeviceAsync(1024);
            byte[] large = Content(5000), small = Content(3);

            await obex.ConnectAsync();
            await obex.SendFileAsync("large.bin", large);
            // This is checked before the next file adds its own events to _progress.
            Assert.Equal((100f, 5000u), (_progress[^1].TransferInPercentage, _progress[^1].TransferInBytes));
            await obex.SendFileAsync("small.txt", small);
            await obex.DisconnectAsync();

            Assert.Empty(_failures);
            Assert.True(_progress.Count > 6);
            // A 3-byte file goes out as a first PUT carrying all 3 bytes, answered Continue, then
            // an empty final PUT; both report 100% and 3 bytes.
            Assert.Equal((100f, 3u), (_progress[^1].TransferInPercentage, _progress[^1].TransferInBytes));
            Assert.Equal(large, File.ReadAllBytes(Path.Combine(_folder, "large.bin")));
            Assert.Equal(small, File.ReadAllBytes(Path.Combine(_folder, "small.txt")));
        }

        [Fact]
        public async Task SetPathMovesTheNextFilesIntoThatFolder()
        {
            ObexService obex = await FindDeviceAsync();

            await obex.ConnectAsync();
            // The device creates Photos under its current folder; the empty name sent next takes
            // it back to its root folder.
            await obex.SetPathAsync("Photos");
            await obex.SendFileAsync("a.jpg", Content(10));
            await obex.SetPathAsync("");
            await obex.SendFileAsync("b.jpg", Content(10));

            Assert.Empty(_failures);
            Assert.True(File.Exists(Path.Combine(_folder, "Photos", "a.jpg")));
            Assert.True(File.Exists(Path.Combine(_folder, "b.jpg")));
        }

        [Fact]
        public async Task AbortFromTheFirstProgressLeavesNoFileAndKeepsTheConnection()
        {
            ObexService obex = await FindDeviceAsync(1024);
            // This handler was added after the one in FindDeviceAsync, so _progress already holds
            // the current event; a count of 1 means the first packet was acknowledged. AbortAsync
            // sets the state at once, so the loop sends Abort in place of the second packet.
            obex.DataTransferProgressed += async (sender, e) =>
            {
                if (_progress.Count == 1)
                {
                    await obex.AbortAsync();
                }
            };

            await obex.ConnectAsync();
            await obex.SendFileAsync("aborted.bin", Content(5000));
            Assert.Single(_progress);
            await obex.SendFileAsync("next.bin", Content(10));

            Assert.Empty(_failures);
            // The device writes a file only on the final PUT, and Abort clears the body it had
            // gathered.
            Assert.False(File.Exists(Path.Combine(_folder, "aborted.bin")));
            Assert.True(File.Exists(Path.Combine(_folder, "next.bin")));
        }

        [Fact]
        public async Task ConnectingWhereNothingListensRaisesConnectionFailed()
        {
            // Binding to port 0 and stopping at once yields a free port where nothing listens.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            ObexService obex = await FindDeviceAsync(port: port);

            await obex.ConnectAsync();

            Assert.IsType<System.Net.Sockets.SocketException>(Assert.Single(_failures));
        }

        [Fact]
        public async Task FailedRequestsRaiseDataTransferFailed()
        {
            ObexService obex = await FindDeviceAsync(1024);

            // Before ConnectAsync the state is None, so EnsureConnected throws before anything is
            // sent.
            await obex.SendFileAsync("early.txt", Content(10));
            Assert.IsType<InvalidOperationException>(Assert.Single(_failures));

            // A name longer than the device's maximum packet length is refused.
            await obex.ConnectAsync();
            // Encoded as UTF-16, 600 characters take 1200 bytes, more than the device's 1024, so
            // it answers BadRequest.
            await obex.SendFileAsync(new string('n', 600), Content(10));
            Assert.Contains("BadRequest", _failures[1].Message);

            // The refused PUT ends, and the connection takes the next file.
            await obex.SendFileAsync("later.txt", Content(10));
            // The refused PUT puts the state back to connected, so the next file raises no further
            // failure.
            Assert.Equal(2, _failures.Count);
            Assert.True(File.Exists(Path.Combine(_folder, "later.txt")));
        }
    }
}
