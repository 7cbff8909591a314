/*
 * Builds the opening Put packet of a transfer: the Put opcode, a two-byte length placeholder, then
 * the Name, Length and Body headers, after which the placeholder is patched to the total size.
 */
using System;
using System.Collections.Generic;

namespace Bluetooth.Services.Obex
{
    internal class FirstPutObexHeader : IObexHeader
    {
        private List<Byte> header;

        internal FirstPutObexHeader(string fileName, byte[] objectData, int objectTotalLength)
        {
            header = new List<Byte>();

            header.Add(0x02); // Put
            header.Add(0x00); // Length High
            header.Add(0x00); // Length Low

            header.AddRange(new NameObexHeader(fileName).ToByteArray());
            header.AddRange(new LengthObexHeader(objectTotalLength).ToByteArray());
            header.AddRange(new ObjectBodyObexHeader(objectData, false).ToByteArray());

            // The size is only known once all headers are appended, so the placeholders are
            // overwritten big-endian; a 300-byte packet gives 0x01 and 0x2C.
            header[1] = Convert.ToByte((header.Count & 0xff00) >> 8);
            header[2] = Convert.ToByte(header.Count & 0xff);
        }

        public byte[] ToByteArray()
        {
            return header.ToArray();
        }
    }
}
