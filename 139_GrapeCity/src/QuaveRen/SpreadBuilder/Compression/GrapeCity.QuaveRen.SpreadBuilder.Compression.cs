/*
 * Builds a length-prefixed UTF-16 byte block for strings. The block is a two-byte length, a flag
 * byte always set to 1, then the characters as UTF-16 little-endian bytes. WriteString puts the
 * character count as a four-byte int before that block, and GetEncodedSize gives the block's byte
 * count without building it.
 */
namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    internal struct StringSerializer
    {
        internal static void WriteString(string text, global::System.IO.BinaryWriter writer)
        {
            writer.Write(text.Length);
            writer.Write(GetStringBytes(text));
        }

        internal static byte[] GetStringBytes(string text)
        {
            byte[] lengthBytes = global::System.BitConverter.GetBytes((ushort)text.Length);
            byte[] chars = global::System.Text.Encoding.Unicode.GetBytes(text);
            byte flags = 0;
            flags |= 1;
            // Three header bytes come before the characters, so "ab" gives 4 character bytes and a
            // 7-byte array.
            byte[] result = new byte[chars.Length + 2 + 1];
            result[0] = lengthBytes[0];
            result[1] = lengthBytes[1];
            result[2] = flags;
            chars.CopyTo((global::System.Array)result, 3);
            return result;
        }

        internal static int GetEncodedSize(string text)
        {
            if (text == null)
            {
                throw new global::System.ArgumentNullException(ResourceStrings.GetString(13273));
            }
            // This equals the array length GetStringBytes returns for the same text.
            return global::System.Text.Encoding.Unicode.GetByteCount(text) + 1 + 2;
        }
    }
}
