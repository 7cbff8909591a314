/*
 * Builds the three-byte Disconnect request: opcode 0x81 with a big-endian length of 3 covering the
 * whole packet.
 */
namespace Bluetooth.Services.Obex
{
    internal class DisconnectObexHeader : IObexHeader
    {
        private byte[] header;

        internal DisconnectObexHeader()
        {
            header = new byte[3];
        }

        /// <summary>
        /// The bytes are rewritten on every call, into the same array that is returned.
        /// </summary>
        public byte[] ToByteArray()
        {
            header[0] = 0x81; // Disconnect
            header[1] = 0x00; // Length High
            header[2] = 0x03; // Length Low

            return header;
        }
    }
}
