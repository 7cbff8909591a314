namespace Bluetooth.Services.Obex
{
    internal class ConnectObexHeader : IObexHeader
    {
        private byte[] header;

        internal ConnectObexHeader()
        {
            header = new byte[7];
        }

        public byte[] ToByteArray()
        {
            header[0] = 0x80; // Connect
            header[1] = 0x00; // Length High
            header[2] = 0x07; // Length Low
            // Version byte (OBEX 1.0), then flags byte; the total stays at 7 bytes, matching the
            // length field.
            header[3] = 0x10;
            header[4] = 0x00;
            // Big-endian maximum packet length, high byte first: 32 and 0 give 32 * 256 = 8192
            // bytes.
            header[5] = 32; // Max packet length
            header[6] = 0; // Max packet length

            return header;
        }
    }
}
