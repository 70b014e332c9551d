/*
 * Computes a 16-bit password verifier from the password's bytes in the system default encoding,
 * with the byte count stored in front of them.
 */
using System.Text;

namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	static class PasswordVerifier
	{
		public static ushort CreatePasswordVerifier1(string pwd)
		{
			Encoding enc = Encoding.Default;
			var passBytes = new byte[4 * pwd.Length + 1];
			var numBytes = (ushort)enc.GetEncoder().GetBytes(pwd.ToCharArray(), 0, pwd.Length, passBytes, 1, true);
			passBytes[0] = (byte)numBytes;

			ushort verifier = 0;
			unchecked
			{
				for (int i = numBytes; i >= 0; i--)
				{
					// Walks from the last encoded byte back to the count byte at index 0. Each
					// step rotates the low 15 bits left by one, moving bit 14 to bit 0, then XORs
					// in that byte.
					verifier = (ushort)((((verifier >> 14) & 0x0001) | ((verifier << 1) & 0x7fff))
						^ passBytes[i]);
				}
				verifier = (ushort)(verifier ^ 0xce4b);
			}
			return verifier;
		}
	}
}
