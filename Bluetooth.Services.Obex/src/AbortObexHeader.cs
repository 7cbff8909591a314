/*
 * Holds a fixed three-byte Abort request: opcode 0xFF, then a big-endian 16-bit length of 3
 * covering the whole packet.
 */
namespace Bluetooth.Services.Obex
{
    internal class AbortObexHeader : IObexHeader
    {
        private byte[] header;

        internal AbortObexHeader()
        {
            header = new byte[3];

            header[0] = 0xFF; // Abort

            header[1] = 0x00; // Length High
            header[2] = 0x03; // Length Low
        }

        public byte[] ToByteArray()
        {
            // Returns the stored array itself, so every caller shares one buffer.
            return header;
        }
    }
}
