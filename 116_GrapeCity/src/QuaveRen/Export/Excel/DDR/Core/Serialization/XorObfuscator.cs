/*
 * Computes a 16-bit password verifier. The password is encoded with Encoding.Default, which varies
 * by platform, and its byte count is stored in front. The bytes are then folded from last to first
 * with a 15-bit left rotation and an XOR, followed by a final XOR with a constant.
 */
using System;
using System.Text;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Serialization
{
	internal static class XorObfuscator
	{
		public static ushort CreatePasswordVerifier1(string pwd)
		{
			var encoding = Encoding.Default;
			// Four bytes per character plus one leaves room for multi-byte encodings and for the
			// leading count byte.
			var encodedPasswordLen = (UInt16)(pwd.Length*4 + 1);
			var encodedPassword = new byte[encodedPasswordLen];
			var bytesWritten = (UInt16)encoding.GetEncoder().GetBytes(pwd.ToCharArray(), 0,
															 pwd.Length, encodedPassword, 1,
															 true);
			encodedPassword[0] = (byte)bytesWritten;

			UInt16 result = 0;
			// The loop includes index 0, so the count byte is folded in too. For abc in a
			// single-byte code page, the bytes are processed as c, b, a, then 3.
			for (int i = bytesWritten;
				 i > -1;
				 i--)
			{
				UInt16 c1 = encodedPassword[i];
				UInt16 t1;
				if (   // we'll go no higher than 15 bits
					0 != (0x4000 & result))
					t1 = 1;
				else
					t1 = 0;
				// Bit 14 is carried to bit 0 through t1, while the bit the shift pushes into
				// position 15 is cleared, so the value is rotated within 15 bits.
				UInt16 t = (UInt16)(result << 1);
				t &= 0x7fff; //ignore the overflow bit 

				result = (UInt16)((UInt16)(t1 | t) ^ c1);
			}
			result ^= 0xce4b;

			return result;
		}
	}
}
