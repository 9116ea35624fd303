/*
 * Reads big-endian numbers from a BinaryReader: each value is read in the reader's own order and
 * then passed to ByteOrder.Swap. Each call advances the stream by the size of its type.
 */
using System;
using System.IO;

namespace TORRIFEN.Extensions
{
	public static class BinaryReaderExtension
	{
		public static short ReadBeInt16(this BinaryReader reader)
		{
			return ByteOrder.Swap(reader.ReadInt16());
		}
		
		public static int ReadBeInt32(this BinaryReader reader)
		{
			return ByteOrder.Swap(reader.ReadInt32());
		}
		
		public static long ReadBeInt64(this BinaryReader reader)
		{
			return ByteOrder.Swap(reader.ReadInt64());
		}
		
		public static ushort ReadBeUInt16(this BinaryReader reader)
		{
			return ByteOrder.Swap(reader.ReadUInt16());
		}
		
		public static uint ReadBeUInt32(this BinaryReader reader)
		{
			return ByteOrder.Swap(reader.ReadUInt32());
		}
		
		public static ulong ReadBeUInt64(this BinaryReader reader)
		{
			return ByteOrder.Swap(reader.ReadUInt64());
		}
		
		public static float ReadBeSingle(this BinaryReader reader)
		{
			// Reads four raw bytes and reverses them only on a little-endian host, so BitConverter
			// receives them in host order.
			byte[] bytes = new byte[4];
			reader.Read(bytes, 0, 4);
			
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
			}
			
			return BitConverter.ToSingle(bytes, 0);
		}

		public static double ReadBeDouble(this BinaryReader reader)
		{
			return ByteOrder.Swap(reader.ReadDouble());
		}
	}
}
