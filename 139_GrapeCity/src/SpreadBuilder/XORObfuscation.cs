/*
 * Computes a 16-bit password verifier from the password's bytes in Encoding.Default.
 */
using System.ComponentModel;
using System.Text;

namespace GrapeCity.SpreadBuilder
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal static class XORObfuscation
    {
        public static ushort CreatePasswordVerifier1(string pwd)
        {
            Encoding encoding = Encoding.Default;
            // Room for up to four bytes per character; the encoded bytes start at index 1, and
            // their count goes into index 0.
            byte[] bytes = new byte[(4 * pwd.Length) + 1];
            int iIlen = encoding.GetEncoder().GetBytes(pwd.ToCharArray(), 0, pwd.Length, bytes, 1, true);
            bytes[0] = (byte) iIlen;
            ushort num2 = 0;
            // Walks from the last encoded byte down to the count at index 0, rotating the 15-bit
            // value left by one and XORing in each byte. For "A" in a single-byte encoding this
            // gives 0x41, then 0x82 ^ 1 = 0x83, and the method returns 0x83 ^ 0xce4b = 0xcec8.
            for (int i = iIlen; i > -1; i--)
            {
                ushort num3 = bytes[i];
                ushort num4 = 1;
                if ((num2 & 0x4000) == 0)
                {
                    num4 = 0;
                }
                ushort num5 = (ushort) (num2 * 2);
                num5 = (ushort) (num5 & 0x7fff);
                num2 = (ushort) (((ushort) (num4 | num5)) ^ num3);
            }
            return (ushort) (num2 ^ 0xce4b);
        }
    }
}
