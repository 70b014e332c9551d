/*
 * Derives a 16-bit password verifier by folding the password's encoded bytes and its byte count
 * through a 15-bit left rotate and XOR, then XORing the result with a fixed constant.
 */
using System.ComponentModel;

namespace GrapeCity.SpreadBuilder
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class XORObfuscation
    {
        /// <summary>
        /// Create PasswordVerifier1
        /// </summary>
        /// <param name="pwd">input password</param>
        public static ushort CreatePasswordVerifier1(string pwd)
        {
            var encoding = System.Text.Encoding.Default;

            byte[] buffer  = new byte[pwd.Length * 4 + 1];
            ushort byteNum = (ushort)encoding.GetEncoder().GetBytes(pwd.ToCharArray(), 0, pwd.Length, buffer, 1, true);

            buffer[0] = (byte)byteNum;

            ushort xor = 0;
            // Bytes are taken from last to first, ending with the count byte in buffer[0]. For "A"
            // the value goes 0x41, then 0x83, and finally 0xCEC8.
            for (int i = byteNum; i > -1; i--)
            {
                ushort encodChar = buffer[i];

                ushort highorder = 1;
                if ((xor & 0x4000) == 0)
                    highorder = 0;
                ushort low15 = (ushort)(xor *2);
                low15 &= 0x7fff;
                xor = (ushort)(((ushort) (highorder | low15)) ^ encodChar);
            }
            xor ^= 0xce4b;
            return (xor);
        }
        
    }
}
