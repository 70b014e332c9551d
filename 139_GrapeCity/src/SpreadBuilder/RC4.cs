/*
 * RC4 stream cipher: SetKey builds the 256-byte permutation from the key and resets both counters.
 * Each En_De_Crypt call then XORs bytes with the next keystream bytes. Encrypting and decrypting
 * are the same operation. State carries over between calls, so a given key followed by the same
 * run of bytes always yields the same keystream. SetKey must run before any En_De_Crypt.
 */
namespace GrapeCity.SpreadBuilder
{
    internal sealed class RC4
    {
        private int count_i;
        private int count_j;
        private const int S_BOX_LENGTH = 0x100;
        /// <summary>
        /// Key scheduling: the key is repeated to fill 256 bytes, and these bytes drive 256 swaps
        /// of the identity table. An empty key throws DivideByZeroException at the modulo.
        /// </summary>
        internal void SetKey(byte[] key)
        {
            this.count_i = 0;
            this.count_j = 0;
            byte[] buffer = new byte[256];
            int length = key.Length;
            for (int i = 0; i < 0x100; i++)
            {
                this.s_box[i] = (byte) i;
                buffer[i] = key[i % length];
            }
            int index = 0;
            for (int j = 0; j < 0x100; j++)
            {
                index = (byte) (((index + this.s_box[j]) + buffer[j]) & 0xff);
                byte num4 = this.s_box[j];
                this.s_box[j] = this.s_box[index];
                this.s_box[index] = num4;
            }
        }

        /// <summary>
        /// One keystream step: advance i, add s_box[i] to j, swap the two entries, and XOR the
        /// input with the entry at their sum modulo 256.
        /// </summary>
        internal byte En_De_Crypt(byte input)
        {
            this.count_i = (this.count_i + 1) & 0xff;
            this.count_j = (this.count_j + this.s_box[this.count_i]) & 0xff;
            byte num = this.s_box[this.count_i];
            this.s_box[this.count_i] = this.s_box[this.count_j];
            this.s_box[this.count_j] = num;
            int index = (this.s_box[this.count_i] + this.s_box[this.count_j]) & 0xff;
            return (byte) (input ^ this.s_box[index]);
        }

        /// <summary>
        /// The same step inlined over the array. Returns null for null or empty input and writes
        /// into a new array, leaving the input unchanged.
        /// </summary>
        internal byte[] En_De_Crypt(byte[] input)
        {
            if ((input == null) || (input.Length == 0))
            {
                return null;
            }
            byte[] buffer = new byte[input.Length];
            for (int i = 0; i < input.Length; i++)
            {
                this.count_i = (this.count_i + 1) & 0xff;
                this.count_j = (this.count_j + this.s_box[this.count_i]) & 0xff;
                byte num3 = this.s_box[this.count_i];
                this.s_box[this.count_i] = this.s_box[this.count_j];
                this.s_box[this.count_j] = num3;
                int index = (this.s_box[this.count_i] + this.s_box[this.count_j]) & 0xff;
                buffer[i] = (byte) (input[i] ^ this.s_box[index]);
            }
            return buffer;
        }

        private byte[] s_box = new byte[0x100];
        public RC4()
        {
        }
    }
}
