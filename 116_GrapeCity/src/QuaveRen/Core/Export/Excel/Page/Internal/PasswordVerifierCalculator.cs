/*
 * Computes a 16-bit password verifier from the password's bytes in the system default encoding.
 * The bytes are prefixed with their count and processed from last to first with a 15-bit rotate
 * and XOR, and a fixed constant is XORed in at the end.
 */
using System.Text;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal static class PasswordVerifierCalculator
    {
        public static ushort CreatePasswordVerifier1(string pwd)
        {
            var encoding = Encoding.Default;
            // Reserves up to 4 bytes per character plus index 0 for the byte count. For example,
            // "ab" in a single-byte encoding gives byteCount 2, with the bytes at indices 1 and 2.
            byte[] passwordBytes = new byte[4 * pwd.Length + 1];
            ushort byteCount = (ushort)encoding.GetEncoder().GetBytes(pwd.ToCharArray(), 0, pwd.Length, passwordBytes, 1, true);
            passwordBytes[0] = (byte)byteCount;
            ushort verifier = 0;
            // Walks from the last password byte down to index 0, so the length byte is folded in
            // last. Each step rotates the 15-bit value left by one, moving bit 14 to bit 0, then
            // XORs in the byte.
            for (int index = byteCount; index > -1; index--)
            {
                ushort currentByte = passwordBytes[index];
                ushort highBit = 1;
                if ((verifier & 0x4000) == 0)
                {
                    highBit = 0;
                }
                ushort shifted = (ushort)(verifier * 0x2);
                shifted &= unchecked((ushort)0x7FFF);
                verifier = (ushort)((ushort)(highBit | shifted) ^ currentByte);
            }

            verifier ^= unchecked((ushort)0xCE4B);

            return verifier;
        }
    }
}
