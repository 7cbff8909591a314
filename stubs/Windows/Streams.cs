// Stand-in for the Windows Runtime streams (Windows.Storage.Streams), with only the members that
// this project calls.
using System;
using System.Collections.Generic;

namespace Windows.Storage.Streams
{
    /// <summary>
    /// A block of bytes. ToArray stands in for the extension that reads a Windows buffer's bytes.
    /// </summary>
    public interface IBuffer
    {
        byte[] ToArray();
    }

    /// <summary>
    /// Reads values from loaded bytes; multi-byte values are big-endian, the Windows default.
    /// </summary>
    public sealed class DataReader
    {
        readonly Queue<byte> _loaded = new Queue<byte>();

        public static DataReader FromBuffer(IBuffer buffer)
        {
            DataReader dataReader = new DataReader();
            foreach (byte value in buffer.ToArray())
            {
                dataReader._loaded.Enqueue(value);
            }
            return dataReader;
        }

        /// <summary>
        /// Throws when no loaded byte is left.
        /// </summary>
        public byte ReadByte()
        {
            return _loaded.Dequeue();
        }

        public UInt32 ReadUInt32()
        {
            UInt32 value = 0;
            for (int i = 0; i < 4; i++)
            {
                value = (value << 8) | ReadByte();
            }
            return value;
        }
    }
}
