using System.Drawing;
using System.IO;

namespace DataDynamics.GDI
{
    internal class StreamUtil
    {
        /// <summary>
        /// Reads textLen UTF-16 code units and stops at the first zero. Whatever happens, exactly
        /// textLen units are consumed, so the stream lands at the end of the fixed-size field.
        /// </summary>
        public static string GetNullTermString(BinaryReader reader, int textLen)
        {
            var text = new char[textLen];
            int length = 0;
            for (length = 0; length < textLen; length++)
            {
                short tempShort = reader.ReadInt16();
                // null = string termination
                if (tempShort == (short)0)
                    break;
                // carriage return
                if (tempShort == (short)13)
                    text[length] = '\r';
                // line feed
                else if (tempShort == (short)10)
                    text[length] = '\n';
                else
                    text[length] = (char)tempShort;
            }
            // The loop starts at length + 1 because the terminating zero was already read. When no
            // terminator was found, length equals textLen and nothing more is skipped.
            for (int i = length + 1; i < textLen; i++)
                reader.ReadInt16();
            return new string(text, 0, length);
        }

        /// <summary>
        /// This is the single-byte counterpart: each byte is widened directly to a char, with no
        /// code page applied. It consumes textLen bytes in total.
        /// </summary>
        public static string GetNullTermStringASCII(BinaryReader reader, int textLen)
        {
            var text = new char[textLen];
            int length = 0;
            for (length = 0; length < textLen; length++)
            {
                short tempShort = reader.ReadByte();
                // null = string termination
                if (tempShort == (short)0)
                    break;
                // carriage return
                if (tempShort == (short)13)
                    text[length] = '\r';
                // line feed
                else if (tempShort == (short)10)
                    text[length] = '\n';
                else
                    text[length] = (char)tempShort;
            }
            // Skips the padding after the terminator so the reader stays aligned to the fixed
            // field width.
            for (int i = length + 1; i < textLen; i++)
                reader.ReadByte();
            return new string(text, 0, length);
        }

        /// <summary>
        /// Reads a single size structure from a stream.
        /// </summary>
        /// <param name="reader">A binary reader connected to a stream.</param>
        /// <returns>A size structure (Size) value that can be passed directing to a GDI function.</returns>
        public static Size ReadSize(BinaryReader reader)
        {
            // Reads a width followed by a height, 8 bytes in total.
            int cx = reader.ReadInt32();
            int cy = reader.ReadInt32();

            return new Size(cx, cy);
        }
    }
}
