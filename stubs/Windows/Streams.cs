// Stand-in for the Windows Runtime streams (Windows.Storage.Streams), with only the members that
// this project calls.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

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
    /// A stream to read from. ReadAsync gives up to count bytes, and none at the end of the stream.
    /// </summary>
    public interface IInputStream
    {
        Task<byte[]> ReadAsync(UInt32 count);
    }

    public interface IOutputStream
    {
        Task WriteAsync(byte[] bytes);
    }

    /// <summary>
    /// Writes bytes to an output stream; StoreAsync sends what was written since the last call.
    /// </summary>
    public sealed class DataWriter
    {
        readonly IOutputStream _outputStream;
        readonly List<byte> _unstored = new List<byte>();

        public DataWriter(IOutputStream outputStream)
        {
            _outputStream = outputStream;
        }

        public void WriteBytes(byte[] value)
        {
            _unstored.AddRange(value);
        }

        public async Task<UInt32> StoreAsync()
        {
            byte[] bytes = _unstored.ToArray();
            _unstored.Clear();
            await _outputStream.WriteAsync(bytes);
            return (UInt32)bytes.Length;
        }
    }

    /// <summary>
    /// Reads values from loaded bytes; multi-byte values are big-endian, the Windows default.
    /// </summary>
    public sealed class DataReader
    {
        readonly IInputStream _inputStream;
        readonly Queue<byte> _loaded = new Queue<byte>();

        public DataReader(IInputStream inputStream)
        {
            _inputStream = inputStream;
        }

        public static DataReader FromBuffer(IBuffer buffer)
        {
            DataReader dataReader = new DataReader(null);
            foreach (byte value in buffer.ToArray())
            {
                dataReader._loaded.Enqueue(value);
            }
            return dataReader;
        }

        /// <summary>
        /// Loads count more bytes from the input stream, or fewer when it ends; returns how many.
        /// </summary>
        public async Task<UInt32> LoadAsync(UInt32 count)
        {
            UInt32 loadedCount = 0;
            while (loadedCount < count)
            {
                byte[] bytes = await _inputStream.ReadAsync(count - loadedCount);
                if (bytes.Length == 0)
                {
                    break;
                }
                foreach (byte value in bytes)
                {
                    _loaded.Enqueue(value);
                }
                loadedCount += (UInt32)bytes.Length;
            }
            return loadedCount;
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
