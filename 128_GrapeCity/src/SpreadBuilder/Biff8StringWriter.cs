using GrapeCity.QuaveRen.Export.Excel.AR;
using System;
using System.IO;
using System.Text;

namespace GrapeCity.SpreadBuilder
{
    /// <summary>
    /// The Biff8StringWriter helper struct provides static functions needed when writing a
    /// BIFF8 unicode string.
    /// </summary>
    ///<seealso cref="Encoding"/>
    ///<seealso cref="BinaryWriter"/>
    internal struct Biff8StringWriter
    {
        /// <summary>
        /// Writes a string in BIFF8 format to a specified binary writer.
        /// </summary>
        /// <param name="theString">The string to be written; not null</param>
        /// <param name="binWriter">The binary writer where to store the stream; not null</param>
        internal static void WriteBiff8UnicodeString( string theString, BinaryWriter binWriter)
        {
            // The string length first written in 4 bytes
            binWriter.Write(theString.Length);

            // Encode the string
            byte[] uniByte = GetBiff8UnicodeStringBytes(theString);

            // The int written above is a 4-byte character count. These bytes then carry their own
            // 2-byte length and option byte, so the length appears twice in the stream.
            binWriter.Write(uniByte);
        }

        /// <summary>
        /// Gets the BIFF8 bytes content of a string with the string length written
        /// as the first two bytes.
        /// </summary>
        /// <param name="theString">The string from which to calculate the byte count; not null.</param>
        /// <returns>The byte representation of the string.</returns>
        /// <remarks>
        /// <para>The byte array consists of: 
        ///     StringLength(2bytes) | StringOptions(1byte) | ByteString(n bytes)
        /// </para>
        /// </remarks>
        internal static byte[] GetBiff8UnicodeStringBytes(string theString)
        {
            // The string unicode encoded
            byte[] stringBytes;

            // The string length to be writen
            byte[] stringLength = BitConverter.GetBytes((ushort)theString.Length);

            // UTF-16 little-endian, two bytes per character. The length above is cast to ushort,
            // so only its low 16 bits are kept.
            stringBytes = System.Text.Encoding.Unicode.GetBytes(theString);

            // Write the option byte
            byte stringOptions = 0;

            // After using OpenOffice2.2 for unicode strings w/length greater than 256
            // We must indicate unicode with this option byte
            stringOptions = (byte)(stringOptions | 1);

            // Composing the entire unicode string

            // The allocation for a unicode string
            byte[] destinationBytes = new byte[stringBytes.Length + 2 + 1];

            // The string length
            destinationBytes[0] = stringLength[0];
            // BitConverter uses host byte order; on a little-endian machine byte 0 is the low
            // byte.
            destinationBytes[1] = stringLength[1];
            // The option byte followed by the String length
            destinationBytes[2] = stringOptions;
            // The string value written 3 positions after the beginning
            // of the byte array
            stringBytes.CopyTo(destinationBytes, 3);

            // Example for "ab": 02 00 | 01 | 61 00 62 00, which is 7 bytes in all.
            return destinationBytes;
        }

        /// <summary>
        /// Gets the number of bytes needed to store a <see cref="String"/> in a BIFF8 unicode format.
        /// </summary>
        /// <param name="theString">The string for which the byte count is calculated; not null.</param>
        /// <returns>The number of bytes needed for storing the string in a BIFF8 unicode format.</returns>
        /// <exception cref="ArgumentNullException">
        /// thrown when <paramref name="theString"/> is <text>null</text>.
        /// </exception>
        internal static int GetBiff8UnicodeStringByteCount(String theString)
        {
            // Only this method checks for null; the other two read Length directly.
            if (theString == null)
                throw new ArgumentNullException(Resources.THESTRING, Resources.ARGUMENTCANNOTBENULL);

            // Must match the array length from GetBiff8UnicodeStringBytes: 2 length bytes, 1
            // option byte, then 2 bytes per character, so "ab" gives 7. The 4-byte prefix from
            // WriteBiff8UnicodeString is not counted.
            return System.Text.Encoding.Unicode.GetByteCount(theString) + 1 + 2;
        }
    }
}
