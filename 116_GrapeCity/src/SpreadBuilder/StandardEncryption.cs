/*
 * Implements the RC4 stream cipher. SetKey builds the 256-byte permutation from a key and resets
 * the two counters. Each En_De_Crypt call then advances that shared state and XORs the input with
 * the next keystream bytes. Because XOR undoes itself, the same call both encrypts and decrypts,
 * but only if bytes are processed in the same order after the same SetKey. StandardEncryption
 * supplies random bytes from the platform's cryptographic generator.
 */
using System;
using System.Security.Cryptography;

namespace GrapeCity.SpreadBuilder
{
    internal sealed class RC4
    {
        /// <summary>
        /// The key is repeated to fill 256 bytes, so it must not be empty; a zero length makes the
        /// modulo throw.
        /// </summary>
        internal void SetKey(Byte[] key)
        {
            count_i = 0;
            count_j = 0;
            byte[] bytes = new byte[RC4.S_BOX_LENGTH];
            int length = key.Length;

            int index1;
            for (index1 = 0; index1 < RC4.S_BOX_LENGTH; ++index1)
            {
                s_box[index1] = ((byte)index1);
                bytes[index1] = key[index1 % length];
            }

            int index2 = 0;
            for (index1 = 0; index1 < RC4.S_BOX_LENGTH; ++index1)
            {
                // & 255 wraps the sum into 0..255; for example, 200 + 100 + 0 gives 44.
                index2 = ((byte)((int)s_box[index1] + (int)bytes[index1] + index2 & (int)byte.MaxValue));
                byte num = s_box[index1];
                s_box[index1] = s_box[index2];
                s_box[index2] = num;
            }
        }

        internal byte En_De_Crypt(byte input)
        {
            // + binds tighter than &, so the counter wraps from 255 to 0.
            this.count_i = count_i + 1 & (int)byte.MaxValue;
            this.count_j = count_j + (int)this.s_box[this.count_i] & (int)byte.MaxValue;
            byte num1 = this.s_box[this.count_i];
            this.s_box[this.count_i] = this.s_box[this.count_j];
            this.s_box[this.count_j] = num1;
            int index = (int)this.s_box[this.count_i] + (int)this.s_box[this.count_j] & (int)byte.MaxValue;
            return (byte)((uint)input ^ (uint)this.s_box[index]);
        }

        /// <summary>
        /// Null or empty input returns null without advancing the keystream. The loop repeats the
        /// single-byte step, so mixing both overloads continues one stream.
        /// </summary>
        internal byte[] En_De_Crypt(byte[] input)
        {
            if (input == null || input.Length == 0)
                return (byte[])null;
            byte[] numArray = new byte[input.Length];
            for (int index1 = 0; index1 < input.Length; ++index1)
            {
                this.count_i = count_i + 1 & (int)byte.MaxValue;
                this.count_j = count_j + (int)this.s_box[this.count_i] & (int)byte.MaxValue;
                byte num1 = this.s_box[this.count_i];
                this.s_box[this.count_i] = this.s_box[this.count_j];
                this.s_box[this.count_j] = num1;
                int index2 = (int)this.s_box[this.count_i] + (int)this.s_box[this.count_j] & (int)byte.MaxValue;
                numArray[index1] = (byte)((uint)input[index1] ^ (uint)this.s_box[index2]);
            }
            return numArray;
        }

        private int count_i;
        private int count_j;
        private Byte[] s_box = new Byte[RC4.S_BOX_LENGTH];
        private const int S_BOX_LENGTH = 256;
    }

    internal static class StandardEncryption
    {
        /// <summary>
        /// A length of 0 returns an empty array.
        /// </summary>
        internal static byte[] GenerateRandomBytes(int length)
        {
            byte[] buffer = new byte[length];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(buffer);
            }

            return buffer;
        }
    }
}
