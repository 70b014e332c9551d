/*
 * Reads and writes big-endian integers (most significant byte first), the byte order TrueType font
 * data uses, in byte arrays and on streams. Every method is static and indexes the array directly,
 * so a position too near the end throws IndexOutOfRangeException.
 */
namespace DataDynamics.JaldaFen.Ttf
{
	using System;
	using System.IO;

	// Motorola type numbers
	// refer to TrueType specification section "Data Types".
	class Mot
	{
		public static ushort GetUSHORT(byte[] data, int bytePos)
		{
			return (ushort)((data[bytePos] << 8) | data[bytePos + 1]);
		}
		public static void SetUSHORT(byte[] data, int bytePos, ushort val)
		{
			data[bytePos] = (byte)((val >> 8) & 0xff);
			data[bytePos + 1] = (byte)(val & 0xff);
		}
		public static void WriteUSHORT(Stream stm, ushort val)
		{
			stm.WriteByte((byte)((val >> 8) & 0xff));
			stm.WriteByte((byte)(val & 0xff));
		}
		public static void WriteSHORT(Stream stm, short val)
		{
			// val >> 8 shifts in sign bits for a negative short, but the mask keeps only one byte,
			// so -2 writes FF FE.
			stm.WriteByte((byte)((val >> 8) & 0xff));
			stm.WriteByte((byte)(val & 0xff));
		}
		public static void SetULONG(byte[] data, int bytePos, uint val)
		{
			data[bytePos] = (byte)((val >> 24) & 0xff);
			data[bytePos + 1] = (byte)((val >> 16) & 0xff);
			data[bytePos + 2] = (byte)((val >> 8) & 0xff);
			data[bytePos + 3] = (byte)(val & 0xff);
		}
		public static short GetSHORT(byte[] data, int bytePos)
		{
			// The cast to short keeps the low 16 bits, so a first byte of 0x80 or more gives a
			// negative value: bytes FF FE read as -2.
			return (short)((data[bytePos] << 8) | data[bytePos + 1]);
		}
		public static uint GetULONG(byte[] data, int bytePos)
		{
			return (uint)data[bytePos] << 24 |
			(uint)data[bytePos + 1] << 16 |
			(uint)data[bytePos + 2] << 8 |
			(uint)data[bytePos + 3];
		}
		public static int GetLONG(byte[] data, int bytePos)
		{
			// Bytes are promoted to int before shifting, so a first byte of 0x80 or more sets the
			// sign bit: FF FF FF FF reads as -1.
			return (int)(data[bytePos] << 24 |
				data[bytePos + 1] << 16 |
				data[bytePos + 2] << 8 |
				data[bytePos + 3]);
		}
		public static UInt64 GetUINT64(byte[] data, int bytePos)
		{
			int hi = (int)(data[bytePos] << 24 |
				  data[bytePos + 1] << 16 |
				  data[bytePos + 2] << 8 |
				  data[bytePos + 3]);
			UInt32 lo = (uint)data[bytePos + 4] << 24 |
				(uint)data[bytePos + 5] << 16 |
				(uint)data[bytePos + 6] << 8 |
				(uint)data[bytePos + 7];

			// Casting hi through uint keeps its bit pattern before widening, so the sign does not
			// spread into the upper half: bytes 00 00 00 01 00 00 00 02 give 0x0000000100000002.
			return ((UInt64)(uint)hi << 32) | lo;
		}
	}
}
