/*
 * Builds a Name header: identifier 0x01, a two-byte length, then the file name as big-endian
 * UTF-16 with a terminating null character.
 */
using System;
using System.Collections.Generic;

namespace Bluetooth.Services.Obex
{
    internal class NameObexHeader : IObexHeader
    {
        private List<byte> header;

        internal NameObexHeader(string fileName)
        {
            header = new List<byte>();

            header.Add(0x01); // Name

            header.Add(0x00); // Length High
            header.Add(0x00); // Length Low

            // An empty name yields only the three-byte prefix with length 3; a null name throws
            // here.
            if (!fileName.Equals(string.Empty))
            {
                // "a.txt" plus the null is six characters, or twelve bytes, so the length becomes
                // 15.
                header.AddRange(System.Text.Encoding.BigEndianUnicode.GetBytes(string.Format("{0}\0", fileName))); // Name
            }

            header[1] = Convert.ToByte((header.Count & 0xff00) >> 8);
            header[2] = Convert.ToByte(header.Count & 0xff);
        }

        public byte[] ToByteArray()
        {
            return header.ToArray();
        }
    }
}
