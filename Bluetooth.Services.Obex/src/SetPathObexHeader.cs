using System;
using System.Collections.Generic;

namespace Bluetooth.Services.Obex
{
    /// <summary>
    /// Builds a complete SetPath request packet, not a single header, wrapping a Name header for
    /// the target folder.
    /// </summary>
    class SetPathObexHeader : IObexHeader
    {
        private List<byte> header;

        /// <summary>Initializes a new instance of the <see cref="SetPathObexHeader"/> class.</summary>
        /// <param name="folderName">The name of the folder to change to.</param>
        internal SetPathObexHeader(string folderName)
        {
            // Start the packet.
            this.header = new List<byte>();

            // Set path opcode.
            this.header.Add(0x85);

            // Add placeholder bytes for packet length.
            this.header.Add(0x00);
            // Filled in after the Name header is appended, since its size depends on the folder
            // name.
            this.header.Add(0x00);

            // Flags.
            this.header.Add(0x00);

            // Constants.
            this.header.Add(0x00);

            // Add the name header.
            NameObexHeader nameHeader = new NameObexHeader(folderName);
            this.header.AddRange(nameHeader.ToByteArray());

            // Update length.
            this.header[1] = Convert.ToByte((this.header.Count & 0xFF00) >> 8);
            // Total packet length, big-endian across two bytes, counting opcode, length, flags,
            // constants and the Name header.
            this.header[2] = Convert.ToByte((this.header.Count & 0x00FF));
        }

        /// <summary>Returns the header as a byte array.</summary>
        public byte[] ToByteArray()
        {
            return this.header.ToArray();
        }
    }
}
