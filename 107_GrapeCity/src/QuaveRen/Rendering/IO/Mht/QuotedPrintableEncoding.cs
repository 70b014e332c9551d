using System;
using System.IO;

namespace GrapeCity.QuaveRen.Rendering.IO.Mht
{
    /// <summary>
    /// Encodes sourceBytes as a quoted printable string.
    /// </summary>
    internal class QuotedPrintableEncoding
    {
        /// <summary>
        /// Encode an array of bytes into a quoted-printable format.
        /// </summary>
        /// <param name="writer">The output TextWriter.</param>
        /// <param name="sourceBytes">The bytes to encode.</param>
        public static void Encode(TextWriter writer, byte[] sourceBytes)
        {
            if (sourceBytes == null)
            {
                throw new ArgumentNullException("sourceBytes");
            }
            if (sourceBytes.Length == 0)
            {
                return;
            }

            char[] escapeSequence = { '=', '0', '0' }; // =00

            int lineLength = 0;
            // This is the byte count; it is used to check that lookahead at i+1 and i+2 stays
            // inside the array.
            int sourceLines = sourceBytes.Length;
            for (int i = 0; i < sourceBytes.Length; i++)
            {
                byte character = sourceBytes[i];

                // A line full of literal characters breaks at 75 so the soft-break '=' fits inside
                // the 76-character line limit.
                if (lineLength == 75) // allow space for '=' at the end
                {
                    writer.Write("=\r\n");
                    lineLength = 0;
                }

                // Printable ASCII is written as is, except '=' (61), which must always be escaped;
                // space, tab and control bytes are handled below.
                if ((character > 32 && character < 61) ||
                    (character > 61 && character < 127))
                {
                    writer.Write((char)character);
                    lineLength++;
                }
                else if (character == 13 && i < sourceLines - 1 && sourceBytes[i + 1] == 10)
                {
                    writer.Write("\r\n");
                    lineLength = 0;
                    i++;
                }
                else 
                {
                    if (character == 9 || character == 32)
                    {
                        //Hard cut... even though space can handle a line break chopping 
                        //  in whitespace is dangerous, you could land in a CR-LF pair.
                        bool isBeforeCRLF = false;
                        // A tab or space right before CRLF is escaped, because trailing whitespace
                        // on a line may be stripped in transit.
                        if (i < sourceLines - 2 && sourceBytes[i + 1] == 13 && sourceBytes[i + 2] == 10)
                        {
                            isBeforeCRLF = true;
                        }
                        if (lineLength < 75 && isBeforeCRLF == false)
                        {
                            writer.Write((char)character);
                            lineLength++;
                            continue;
                        }
                    }

                    // An escape takes 3 characters, so past 72 a soft break is written first to
                    // keep the line within 76 characters, including the '='.
                    if (lineLength > 72) // room to add ending '='
                    {
                        writer.Write("=\r\n");
                        lineLength = 0;
                    }
                    escapeSequence[0] = '=';
                    // e.g. byte 233 (0xE9) is written as "=E9".
                    escapeSequence[1] = UpperCaseHexDigit[(character >> 4) & 15]; //top half of 8 
                    escapeSequence[2] = UpperCaseHexDigit[character & 15]; //bottom half of 8
                    lineLength += 3;
                    writer.Write(escapeSequence);
                }
            }
        }

        private static readonly char[] UpperCaseHexDigit = new char[]{ 
            '0', '1', '2', '3', '4', '5','6', '7','8','9', 'A','B', 'C','D','E', 'F' };
    }
}
