namespace GrapeCity.Documents.OpenType
{
    /// <summary>The RC4 stream cipher of the PDF standard security handler (revisions 2 to 4).</summary>
    internal class Rc4Cipher
    {
        private readonly byte[] state = new byte[256];
        private int x, y;

        /// <summary>Starts a new key stream from the key.</summary>
        public void ChangeKey(byte[] key) => ChangeKey(key, 0, key.Length);

        /// <summary>Starts a new key stream from count bytes of the key array, from offset on.</summary>
        public void ChangeKey(byte[] key, int offset, int count)
        {
            for (int i = 0; i < 256; i++)
                state[i] = (byte)i;
            for (int i = 0, j = 0; i < 256; i++)
            {
                j = (j + state[i] + key[offset + i % count]) & 0xff;
                byte t = state[i];
                state[i] = state[j];
                state[j] = t;
            }
            x = y = 0;
        }

        /// <summary>Encrypts or decrypts the data in place (the same operation), going on with the key stream.</summary>
        public void Process(byte[] data) => Process(data, 0, data.Length);

        public void Process(byte[] data, int offset, int count)
        {
            for (int k = offset; k < offset + count; k++)
            {
                x = (x + 1) & 0xff;
                y = (y + state[x]) & 0xff;
                byte t = state[x];
                state[x] = state[y];
                state[y] = t;
                data[k] ^= state[(state[x] + state[y]) & 0xff];
            }
        }
    }
}
