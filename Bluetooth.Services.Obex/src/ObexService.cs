using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Bluetooth.Core.Services;
using Windows.Networking.Sockets;
using Windows.Storage.Streams;

namespace Bluetooth.Services.Obex
{
    /// <summary>
    /// OBEX client of one paired device: connects to its Object Push service, sends files to it
    /// and sets its folder. The outcome of each operation is reported through events.
    /// </summary>
    public class ObexService
    {
        BluetoothDevice _device;
        StreamSocket _socket;
        DataReader _dataReader;
        DataWriter _dataWriter;
        ObexServiceStates _state = ObexServiceStates.None;

        /// <summary>
        /// The smaller of this side's and the device's maximum packet length, set on connecting.
        /// </summary>
        int _maxPacketLength;

        /// <summary>
        /// Creates the service for a device that BluetoothService's search found.
        /// </summary>
        /// <param name="device">The device to send files to</param>
        public ObexService(BluetoothDevice device)
        {
            _device = device;
        }

        /// <summary>
        /// Occurs when connecting to the device fails
        /// </summary>
        public event EventHandler<ConnectionFailedEventArgs> ConnectionFailed;

        /// <summary>
        /// Occurs after each packet of a file that the device acknowledged
        /// </summary>
        public event EventHandler<DataTransferProgressedEventArgs> DataTransferProgressed;

        /// <summary>
        /// Occurs when sending a file or setting the folder fails
        /// </summary>
        public event EventHandler<DataTransferFailedEventArgs> DataTransferFailed;

        /// <summary>
        /// Opens a socket to the device and sends the OBEX Connect request.
        /// The ConnectionFailed event reports a failure.
        /// </summary>
        public async Task ConnectAsync()
        {
            try
            {
                _socket = new StreamSocket();
                await _socket.ConnectAsync(_device.DeviceHost, _device.ServiceName, _device.ProtectionLevel);
                _dataReader = new DataReader(_socket.InputStream);
                _dataWriter = new DataWriter(_socket.OutputStream);

                byte[] request = ObexHeaderGenerator.GetConnectObexHeaderByteArray();
                byte[] response = await SendAsync(request);
                EnsureResponse(response, ObexServiceResponses.Success);

                // Bytes 5 and 6 of both packets hold the maximum packet length, high byte first.
                _maxPacketLength = Math.Min(ReadUInt16(request, 5), ReadUInt16(response, 5));
                _state = ObexServiceStates.Connect;
            }
            catch (Exception e)
            {
                _socket.Dispose();
                RaiseConnectionFailedEvent(e);
            }
        }

        /// <summary>
        /// Sends a file in one PUT sequence, no packet longer than the agreed maximum.
        /// DataTransferProgressed follows each acknowledged packet; DataTransferFailed reports a
        /// failure.
        /// </summary>
        /// <param name="fileName">Name of the file on the device</param>
        /// <param name="fileData">Content of the file</param>
        public async Task SendFileAsync(string fileName, byte[] fileData)
        {
            try
            {
                EnsureConnected();

                int headersLength = new FirstPutObexHeader(fileName, new byte[0], fileData.Length).ToByteArray().Length;
                int chunkLength = Math.Min(fileData.Length, _maxPacketLength - headersLength);
                int sentLength = 0;
                IObexHeader packet = new FirstPutObexHeader(fileName, fileData.Take(chunkLength).ToArray(), fileData.Length);
                _state = ObexServiceStates.FirstPut;

                while (true)
                {
                    bool isLastPut = _state == ObexServiceStates.LastPut;
                    EnsureResponse(await SendAsync(packet.ToByteArray()), isLastPut ? ObexServiceResponses.Success : ObexServiceResponses.Continue);
                    sentLength += chunkLength;
                    if (isLastPut)
                    {
                        _state = ObexServiceStates.Connect;
                    }

                    RaiseDataTransferProgressedEvent(fileData.Length == 0 ? 100 : sentLength * 100f / fileData.Length, (uint)sentLength);

                    if (isLastPut)
                    {
                        return;
                    }
                    if (_state == ObexServiceStates.Abort)
                    {
                        EnsureResponse(await SendAsync(new AbortObexHeader().ToByteArray()), ObexServiceResponses.Success);
                        _state = ObexServiceStates.Connect;
                        return;
                    }

                    // Later packets carry only a body header after the three-byte prefix.
                    chunkLength = Math.Min(fileData.Length - sentLength, _maxPacketLength - 6);
                    byte[] chunk = fileData.Skip(sentLength).Take(chunkLength).ToArray();
                    if (sentLength + chunkLength == fileData.Length)
                    {
                        packet = new LastPutObexHeader(chunk);
                        _state = ObexServiceStates.LastPut;
                    }
                    else
                    {
                        packet = new IntermediatePutObexHeader(chunk);
                        _state = ObexServiceStates.IntermediatePut;
                    }
                }
            }
            catch (Exception e)
            {
                // The PUT sequence ends here; a connection that still stands takes new requests.
                if (_state != ObexServiceStates.None)
                {
                    _state = ObexServiceStates.Connect;
                }
                RaiseDataTransferFailedEvent(e);
            }
        }

        /// <summary>
        /// Sets the folder of the device that the next files land in; an empty name goes back to
        /// the root folder. DataTransferFailed reports a failure.
        /// </summary>
        /// <param name="folderName">Name of the folder</param>
        public async Task SetPathAsync(string folderName)
        {
            try
            {
                EnsureConnected();
                EnsureResponse(await SendAsync(new SetPathObexHeader(folderName).ToByteArray()), ObexServiceResponses.Success);
            }
            catch (Exception e)
            {
                RaiseDataTransferFailedEvent(e);
            }
        }

        /// <summary>
        /// Stops the file transfer in progress: the sending loop sends Abort in place of its next
        /// packet. It may be called from a DataTransferProgressed handler.
        /// </summary>
        public Task AbortAsync()
        {
            if (_state == ObexServiceStates.FirstPut || _state == ObexServiceStates.IntermediatePut)
            {
                _state = ObexServiceStates.Abort;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Sends the OBEX Disconnect request and closes the socket, whatever the device answers.
        /// </summary>
        public async Task DisconnectAsync()
        {
            if (_state == ObexServiceStates.None)
            {
                return;
            }

            try
            {
                await SendAsync(ObexHeaderGenerator.GetDisconnectObexHeader());
            }
            catch (Exception e)
            {
                RaiseConnectionFailedEvent(e);
            }
            finally
            {
                _socket.Dispose();
                _state = ObexServiceStates.None;
            }
        }

        /// <summary>
        /// Writes a packet and reads the whole response packet.
        /// </summary>
        /// <param name="packet">Packet to send</param>
        /// <returns>Response packet: its code, its two-byte length, then the rest</returns>
        private async Task<byte[]> SendAsync(byte[] packet)
        {
            _dataWriter.WriteBytes(packet);
            await _dataWriter.StoreAsync();

            byte[] response = new byte[3];
            await ReadIntoAsync(response, 0);
            Array.Resize(ref response, ReadUInt16(response, 1));
            await ReadIntoAsync(response, 3);

            return response;
        }

        /// <summary>
        /// Loads and reads bytes into the packet from the index to its end
        /// </summary>
        private async Task ReadIntoAsync(byte[] packet, int index)
        {
            uint count = (uint)(packet.Length - index);
            if (await _dataReader.LoadAsync(count) < count)
            {
                throw new IOException("The device closed the connection.");
            }

            for (int i = index; i < packet.Length; i++)
            {
                packet[i] = _dataReader.ReadByte();
            }
        }

        private void EnsureConnected()
        {
            if (_state != ObexServiceStates.Connect)
            {
                throw new InvalidOperationException("The service is not connected to the device.");
            }
        }

        /// <summary>
        /// Throws an exception that names the response when it is not the expected one
        /// </summary>
        private static void EnsureResponse(byte[] response, ObexServiceResponses expected)
        {
            if (response[0] != (byte)expected)
            {
                throw new InvalidOperationException(string.Format("The device answered {0} instead of {1}.", (ObexServiceResponses)response[0], expected));
            }
        }

        private static int ReadUInt16(byte[] packet, int index)
        {
            return (packet[index] << 8) | packet[index + 1];
        }

        /// <summary>
        /// Raises ConnectionFailed event
        /// </summary>
        /// <param name="ex">The cause of the failure</param>
        private void RaiseConnectionFailedEvent(Exception ex)
        {
            if (ConnectionFailed != null)
            {
                ConnectionFailed(this, new ConnectionFailedEventArgs(ex));
            }
        }

        /// <summary>
        /// Raises DataTransferProgressed event
        /// </summary>
        /// <param name="transferInPercentage">Sent part of the file in percent</param>
        /// <param name="transferInBytes">Sent bytes of the file</param>
        private void RaiseDataTransferProgressedEvent(float transferInPercentage, uint transferInBytes)
        {
            if (DataTransferProgressed != null)
            {
                DataTransferProgressed(this, new DataTransferProgressedEventArgs(transferInPercentage, transferInBytes));
            }
        }

        /// <summary>
        /// Raises DataTransferFailed event
        /// </summary>
        /// <param name="ex">The cause of the failure</param>
        private void RaiseDataTransferFailedEvent(Exception ex)
        {
            if (DataTransferFailed != null)
            {
                DataTransferFailed(this, new DataTransferFailedEventArgs(ex));
            }
        }
    }
}
