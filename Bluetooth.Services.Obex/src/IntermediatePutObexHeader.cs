/*
 * Builds a non-final Put packet that carries only a body header, for chunks sent between the first
 * and last packets.
 */
using System;
using System.Collections.Generic;

namespace Bluetooth.Services.Obex
{
    internal class IntermediatePutObexHeader : IObexHeader
    {
        private List<byte> header;

        internal IntermediatePutObexHeader(byte[] objectData)
        {
            header = new List<Byte>();

            header.Add(0x02); // Put
            header.Add(0x00); // Length High
            header.Add(0x00); // Length Low

            // Passes false to the body header, as FirstPutObexHeader does, while LastPutObexHeader
            // passes true.
            header.AddRange(new ObjectBodyObexHeader(objectData, false).ToByteArray());

            // Patches the placeholder with the packet's full size, with the opcode and length
            // bytes included.
            header[1] = Convert.ToByte((header.Count & 0xff00) >> 8);
            header[2] = Convert.ToByte(header.Count & 0xff);
        }

        public byte[] ToByteArray()
        {
            return header.ToArray();
        }
    }
}
