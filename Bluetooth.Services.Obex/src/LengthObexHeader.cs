/*
 * Encodes an object's total size as a five-byte header: identifier 0xC3, then the value as four
 * big-endian bytes.
 */
using System;

namespace Bluetooth.Services.Obex
{
    internal class LengthObexHeader : IObexHeader
    {
        private byte[] header;

        internal LengthObexHeader(int length)
        {
            header = new byte[5];

            header[0] = 0xc3; // Length
            // Each byte is masked and shifted down, so 1000 becomes 0x00, 0x00, 0x03, 0xE8.
            header[1] = Convert.ToByte((length & 0xff000000) >> 24); // Length
            header[2] = Convert.ToByte((length & 0x00ff0000) >> 16);
            header[3] = Convert.ToByte((length & 0x0000ff00) >> 8);
            header[4] = Convert.ToByte(length & 0xff);
        }

        public byte[] ToByteArray()
        {
            return header;
        }
    }
}
