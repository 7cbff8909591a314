/*
 * Builds the final Put packet, opcode 0x82, holding one body header built with true, then writes
 * the packet size into bytes 1 and 2.
 */
using System;
using System.Collections.Generic;

namespace Bluetooth.Services.Obex
{
    internal class LastPutObexHeader : IObexHeader
    {
        private List<Byte> header;

        internal LastPutObexHeader(byte[] objectData)
        {
            header = new List<byte>();

            header.Add(0x82); // Put final
            header.Add(0x00); // Length High
            header.Add(0x00); // Length Low

            header.AddRange(new ObjectBodyObexHeader(objectData, true).ToByteArray());

            // The length is big-endian and counts the three leading bytes; a 4-byte body header
            // gives 7, stored as 0x00, 0x07.
            header[1] = Convert.ToByte((header.Count & 0xff00) >> 8);
            header[2] = Convert.ToByte(header.Count & 0xff);
        }

        public byte[] ToByteArray()
        {
            return header.ToArray();
        }
    }
}
