using System;
using System.Collections.Generic;

namespace Bluetooth.Services.Obex
{
    /// <summary>
    /// Wraps one chunk of file data as a Body or End-of-Body header; each chunk of a PUT gets its
    /// own instance.
    /// </summary>
    class ObjectBodyObexHeader : IObexHeader
    {
        private List<byte> header;

        /// <summary>Initializes a new instance of the <see cref="ObjectBodyObexHeader"/> class.</summary>
        /// <param name="objectData">The object data to send.</param>
        /// <param name="isEndOfBody">A value indicating whether the header being constructed is an end-of-body header.</param>
        internal ObjectBodyObexHeader(byte[] objectData, bool isEndOfBody)
        {
            // Start.
            this.header = new List<byte>();

            // 0x48 or 0x49 (Body or End-of-Body)
            if (!isEndOfBody)
            {
                this.header.Add(0x48);
            }
            else
            {
                this.header.Add(0x49);
            }

            // Add placeholder bytes for packet length.
            this.header.Add(0x00); 
            // Placeholder only; overwritten below once the total size is known.
            this.header.Add(0x01);

            // Add the file data.
            this.header.AddRange(objectData);

            // Update length.
            this.header[1] = Convert.ToByte((this.header.Count & 0xFF00) >> 8);
            // Length counts the whole header, the three lead bytes included, big-endian: 300 data
            // bytes give 303, written as 0x01 0x2F. Data above 65532 bytes overflows 16 bits, and
            // only the low 16 bits of the length are written.
            this.header[2] = Convert.ToByte((this.header.Count & 0x00FF));
        }

        /// <summary>Returns the header as a byte array.</summary>
        public byte[] ToByteArray()
        {
            return this.header.ToArray();
        }
    }
}
