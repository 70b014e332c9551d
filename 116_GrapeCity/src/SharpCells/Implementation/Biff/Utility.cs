/*
 * Static helpers shared by the record serializers for length-prefixed ANSI and UTF-16 strings, RK
 * number encoding, book-name encoding and cell ranges. Unicode string readers parse a count, then
 * an option byte whose 0x01 bit selects two bytes per character and whose 0x08 bit adds trailing
 * 4-byte runs, then the characters. The byte-count helpers peek at that same layout without moving
 * the stream. ANSI helpers use the current culture's ANSI code page, so their bytes depend on the
 * machine's culture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class Utility
	{
		internal const short MaxUsernameByteCount = 109;

		private Utility()
		{
		}

		public static void WriteN4UnicodeNoCompressionStringZeroTerminated(BinaryWriter bw, string s)
		{
			bw.Write(s.Length + 1);
			WriteUnicodeStringChars(bw, s);
			bw.Write((short)0);
		}

		public static string ReadN4UnicodeString(BinaryReader br)
		{
			int count = br.ReadInt32();
			byte[] bytes = br.ReadBytes(count * 2);
			// The count includes the terminator, so the last two bytes are dropped; a count of 0
			// makes the length negative and GetString throws.
			return Encoding.Unicode.GetString(bytes, 0, bytes.Length - 2);
		}

		public static string ReadN4UnicodeStringSizeInBytes(BinaryReader br)
		{
			int count = br.ReadInt32();
			byte[] bytes = br.ReadBytes(count);
			return Encoding.Unicode.GetString(bytes, 0, bytes.Length - 2);
		}

		public static void WriteN4UnicodeNoCompressionStringZeroTerminatedSizeInBytes(BinaryWriter bw, string s)
		{
			// Counts bytes, not characters: "ab" gives 2*(2+1) = 6, which
			// ReadN4UnicodeStringSizeInBytes expects.
			bw.Write(2 * (s.Length + 1));
			WriteUnicodeStringChars(bw, s);
			bw.Write((short)0);
		}

		public static void WriteAnsiString(BinaryWriter bw, string s)
		{
			byte[] bytes = Encoding.GetEncoding(CultureInfo.CurrentCulture.TextInfo.ANSICodePage).GetBytes(s);
			bw.Write(bytes);
		}

		public static string ReadAnsiString(BinaryReader br, int size)
		{
			Encoding encoding = Encoding.GetEncoding(CultureInfo.CurrentCulture.TextInfo.ANSICodePage);
			byte[] bytes = br.ReadBytes(size);
			return encoding.GetString(bytes);
		}

		public static string ReadN1AnsiString(BinaryReader br)
		{
			Encoding encoding = Encoding.GetEncoding(CultureInfo.CurrentCulture.TextInfo.ANSICodePage);
			int count = br.ReadByte();
			byte[] bytes = br.ReadBytes(count);
			return encoding.GetString(bytes);
		}

		public static void WriteN1AnsiString(BinaryWriter bw, string s)
		{
			byte[] bytes = Encoding.GetEncoding(CultureInfo.CurrentCulture.TextInfo.ANSICodePage).GetBytes(s);
			bw.Write((byte)bytes.Length);
			bw.Write(bytes);
		}

		public static void WriteN2AnsiString(BinaryWriter bw, string s)
		{
			byte[] bytes = Encoding.GetEncoding(CultureInfo.CurrentCulture.TextInfo.ANSICodePage).GetBytes(s);
			bw.Write((ushort)bytes.Length);
			bw.Write(bytes);
		}

		public static int AnsiCountBytes(string s)
		{
			return Encoding.GetEncoding(CultureInfo.CurrentCulture.TextInfo.ANSICodePage).GetByteCount(s);
		}

		public static void WriteUnicodeStringChars(BinaryWriter bw, string s)
		{
			bw.Write(Encoding.Unicode.GetBytes(s));
		}

		public static void WriteUnicodeCompressionStringChars(BinaryWriter bw, string s)
		{
			// Keeps only the low byte of each UTF-16 unit: "AB" (41 00 42 00) becomes 41 42.
			// Callers must first check that every high byte is zero, as WriteUserName does through
			// UnicodeStringBytesCount.
			byte[] value = ((IEnumerable<byte>)Encoding.Unicode.GetBytes(s)).Where((byte item, int index) => index % 2 == 0).ToArray();
			bw.Write(value);
		}

		public static string ReadUnicodeStringCharsZeroTerminated(BinaryReader br)
		{
			short num;
			ArrayList arrayList = new ArrayList();
			// Reads 16-bit units up to a zero unit, which is consumed but not returned; a leading
			// zero gives an empty string.
			while ((num = br.ReadInt16()) != 0)
			{
				arrayList.Add(num);
			}
			string text = string.Empty;
			short[] array = (short[])arrayList.ToArray(typeof(short));
			for (int i = 0; i < array.Length; i++)
			{
				text += ((char)array[i]).ToString();
			}
			return text;
		}

		public static string ReadUnicodeStringChars(BinaryReader br, short size, byte compression)
		{
			byte[] array;
			int num = 0;
			if ((compression & 8) != 0)
			{
				// The 0x08 bit means a run count precedes the characters; its 4-byte runs are
				// skipped after them.
				num = br.ReadInt16();
			}
			if ((compression & 1) != 0)
			{
				array = br.ReadBytes(size * 2);
			}
			else
			{
				// One byte per character: each byte is widened with a zero high byte, so size 3
				// reads 3 bytes and decodes 6.
				array = new byte[size * 2];
				for (int i = 0; i < size; i++)
				{
					array[i * 2 + 1] = 0;
					array[i * 2] = br.ReadByte();
				}
			}
			br.ReadBytes(num * 4);
			return Encoding.Unicode.GetString(array);
		}

		public static string ReadN1UnicodeString(BinaryReader br)
		{
			byte size = br.ReadByte();
			byte compression = br.ReadByte();
			return ReadUnicodeStringChars(br, size, compression);
		}

		public static void WriteN1UnicodeString(BinaryWriter bw, string s)
		{
			bw.Write((byte)s.Length);
			bw.Write((byte)1);
			WriteUnicodeStringChars(bw, s);
		}

		public static string ReadN2UnicodeString(BinaryReader br)
		{
			short size = br.ReadInt16();
			byte compression = br.ReadByte();
			return ReadUnicodeStringChars(br, size, compression);
		}

		public static void WriteN2UnicodeString(BinaryWriter bw, string s)
		{
			bw.Write((ushort)s.Length);
			bw.Write((byte)1);
			WriteUnicodeStringChars(bw, s);
		}

		public static void WriteUnicodeString(BinaryWriter bw, string s)
		{
			WriteN2UnicodeString(bw, s);
		}

		internal static void WriteUserName(BinaryWriter bw, string username, int maxByteCount, bool doPadding)
		{
			bool compression;
			// Cuts the name to what fits in maxByteCount, using one byte per character when all
			// the kept characters have a zero high byte.
			int num = UnicodeStringBytesCount(username, maxByteCount, out int charCount, out compression);
			username = username.Substring(0, charCount);
			bw.Write((ushort)charCount);
			if (compression)
			{
				bw.Write((byte)0);
				WriteUnicodeCompressionStringChars(bw, username);
			}
			else
			{
				bw.Write((byte)1);
				WriteUnicodeStringChars(bw, username);
			}
			if (doPadding)
			{
				// Padding counts only character bytes, not the 3-byte header: with a limit of 109,
				// "Bob" gets 106 spaces.
				for (; num < maxByteCount; num++)
				{
					bw.Write((byte)32);
				}
			}
		}

		public static int UnicodeCountBytes(string s)
		{
			return Encoding.Unicode.GetByteCount(s);
		}

		public static int UnicodeStringBytesCount(string s, int maxByteCount, out int charCount, out bool compression)
		{
			byte[] bytes = Encoding.Unicode.GetBytes(s);
			int num = Math.Min(maxByteCount, s.Length);
			compression = true;
			charCount = num;
			for (int i = 0; i < num; i++)
			{
				if (bytes[2 * i + 1] != 0)
				{
					compression = false;
					break;
				}
			}
			if (!compression)
			{
				// Two bytes per character, so half as many fit: a limit of 109 keeps at most 54
				// characters, or 108 bytes.
				charCount = Math.Min(maxByteCount / 2, s.Length);
				num = charCount * 2;
			}
			return num;
		}

		public static double RkToDouble(int rk)
		{
			double num = 0.0;
			// When bit 1 is set, the upper 30 bits are a signed integer, e.g. 402 >> 2 = 100; with
			// bit 0 also set (403) the result is divided to 1.0.
			if ((rk & 2L) != 0)
			{
				num = rk >> 2;
			}
			else
			{
				// Otherwise the value with its two flag bits cleared becomes the high 32 bits of a
				// double whose low half is zero; on a little-endian machine 0x3FF00000 gives 1.0.
				byte[] bytes = BitConverter.GetBytes((int)(rk & 0xFFFFFFFCu));
				byte[] array = new byte[8];
				Array.Clear(array, 0, 4);
				Array.Copy(bytes, 0, array, 4, 4);
				num = BitConverter.ToDouble(array, 0);
			}
			if ((rk & 1) != 0)
			{
				num /= 100.0;
			}
			return num;
		}

		public static RkType GetRkType(double d)
		{
			// Tries the forms in this order and returns the first that passes; the last two test
			// the value times 100, which matches the division by 100 in RkToDouble.
			if (LowOrder34IsZero(d))
			{
				return RkType.Number;
			}
			if (Is30BitInteger(d))
			{
				return RkType.Integer;
			}
			if (LowOrder34IsZero(d * 100.0))
			{
				return RkType.Number100;
			}
			if (Is30BitInteger(d * 100.0))
			{
				return RkType.Integer100;
			}
			return RkType.NonRk;
		}

		private static bool LowOrder34IsZero(double d)
		{
			return (BitConverter.ToInt32(BitConverter.GetBytes(d), 4) & 0xFFFC0000) == 0;
		}

		private static bool Is30BitInteger(double d)
		{
			int num = (int)d;
			// The top three bits must be clear, so only 0 to 2^29-1 pass; negatives are rejected.
			if ((num & 0xE0000000u) == 0)
			{
				// The cast truncates, so comparing back rejects fractions: 2.5 becomes 2 and
				// fails.
				return (double)num == d;
			}
			return false;
		}

		public static string ReadN2AnsiString(BinaryReader br)
		{
			Encoding encoding = Encoding.GetEncoding(CultureInfo.CurrentCulture.TextInfo.ANSICodePage);
			int count = br.ReadUInt16();
			byte[] bytes = br.ReadBytes(count);
			return encoding.GetString(bytes);
		}

		public static string EncodeBookName(string name)
		{
			name = name.Replace("]", "");
			name = name.Replace("[", "");
			if (name.Length == 0)
			{
				return "\u0004";
			}
			if (name == "\u0004")
			{
				return name;
			}
			return "\u0001" + name;
		}

		public static string DecodeBookName(string name)
		{
			if (name[0] == '\u0001')
			{
				name = name.Substring(1);
				name = name.Replace("\u0003", "\\");
				name = name.Replace("\u0004", "..\\");
			}
			return "[" + name + "]";
		}

		public static int N1UnicodeStringBytesCount(BinaryReader br)
		{
			// Peeks at the string: the position is restored so it can then be read normally, and
			// the added 1 covers the length byte.
			long position = br.BaseStream.Position;
			int result = UnicodeStringBytesCount(br.ReadByte(), br) + 1;
			br.BaseStream.Position = position;
			return result;
		}

		public static int N2UnicodeStringBytesCount(BinaryReader br)
		{
			long position = br.BaseStream.Position;
			// Same as the 1-byte version, with a 2-byte length added instead.
			int result = UnicodeStringBytesCount(br.ReadInt16(), br) + 2;
			br.BaseStream.Position = position;
			return result;
		}

		private static int UnicodeStringBytesCount(int len, BinaryReader br)
		{
			byte b = br.ReadByte();
			// Starts at 1 for the option byte, adds 2 for a run count plus 4 per run when 0x08 is
			// set, then adds 1 or 2 bytes per character. Length 5 with flag 0x01 gives 1+10 = 11,
			// and N2UnicodeStringBytesCount adds 2 for 13.
			int num = 1;
			if ((b & 8) != 0)
			{
				num += 2 + br.ReadInt16() * 4;
			}
			if ((b & 1) != 0)
			{
				num += len * 2;
			}
			else
			{
				num += len;
			}
			return num;
		}

		public static CellReference ReadCellReference(BinaryReader br)
		{
			// Reads four unsigned 16-bit values and pairs the first with the third and the second
			// with the fourth.
			int num = br.ReadUInt16();
			int num2 = br.ReadUInt16();
			int row = br.ReadUInt16();
			int col = br.ReadUInt16();
			return new CellReference(new CellReference.Cell(row, num), new CellReference.Cell(col, num2));
		}

		public static void WriteCellReference(BinaryWriter bw, CellReference cr)
		{
			// Writes both row indexes, then both column indexes, each as an unsigned 16-bit value.
			bw.Write((ushort)cr.Cell1.Row.Index);
			bw.Write((ushort)cr.Cell2.Row.Index);
			bw.Write((ushort)cr.Cell1.Col.Index);
			bw.Write((ushort)cr.Cell2.Col.Index);
		}
	}
}
