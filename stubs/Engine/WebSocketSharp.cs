// Stand-in for the websocket-sharp internals that src/WebSocketSharp calls: the close payload,
// the status codes, byte order and the byte helpers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace WebSocketSharp
{
    public enum ByteOrder { Little, Big }

    public enum CloseStatusCode : ushort { Normal = 1000, NoStatus = 1005 }

    public class PayloadData
    {
        public static readonly PayloadData Empty = new PayloadData(new byte[0]);
        public PayloadData(byte[] data) { ApplicationData = data; }
        public byte[] ApplicationData { get; private set; }
    }

    public static class Ext
    {
        public static T[] SubArray<T>(this T[] array, int startIndex, int length)
        {
            var sub = new T[length];
            Array.Copy(array, startIndex, sub, 0, length);
            return sub;
        }

        /// <summary>Reads two bytes given in byteOrder as an unsigned 16-bit number.</summary>
        public static ushort ToUInt16(this byte[] source, ByteOrder byteOrder)
        {
            return byteOrder == ByteOrder.Big ? (ushort)(source[0] << 8 | source[1]) : (ushort)(source[1] << 8 | source[0]);
        }

        public static string UTF8Decode(this byte[] bytes) { return Encoding.UTF8.GetString(bytes); }

        /// <summary>The code in big-endian order followed by the UTF-8 reason.</summary>
        public static byte[] Append(this ushort code, string reason)
        {
            var bytes = new List<byte> { (byte)(code >> 8), (byte)code };
            if (!string.IsNullOrEmpty(reason)) bytes.AddRange(Encoding.UTF8.GetBytes(reason));
            return bytes.ToArray();
        }
    }
}
