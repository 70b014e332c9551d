using System;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal class QuotedPrintableEncoder
    {
        #region Private Fields

        private static readonly char[] HEX = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };

        #endregion Private Fields

        #region Public Methods

        /// <summary>
		/// Writes the
		/// Quoted-Printable equivalent of the specified array of 8-bit unsigned integers to a text stream.
		/// </summary>
        /// <param name="writer">The text writer.</param>
        /// <param name="sourceBytes">An array of 8-bit unsigned integers.</param>
        public static void Encode(TextWriter writer, byte[] sourceBytes)
        {
            if (sourceBytes == null)
                throw new ArgumentNullException("sourceBytes");

            // Empty input writes nothing, not even a line break.
            if (sourceBytes.Length == 0)
            {
                return;
            }

            int lineCount = 0;
            int sourceLength = sourceBytes.Length;

			var buffer = new char[3];

			for (int ctr = 0; ctr < sourceLength; ctr++)
            {
                // Cache value, because we use it multiple times
                byte currentByte = sourceBytes[ctr];

                // Check for line length
                if (lineCount == 75)
                {
                	// A soft line break, written as "=" plus CRLF, keeps each encoded line within
                	// 76 characters.
                	writer.Write("=\r\n");
                    lineCount = 0;
                }

                // Check for characters that can be output directly:
                if (((currentByte > 32) && (currentByte < 61))
                    || ((currentByte > 61) && (currentByte < 127)))
                {
                    // Write unencoded, as is and increase line counter
            		writer.Write((char)currentByte);
                    lineCount++;
                    continue;
                }
                // Check for end of line characters (CRLF) - then just pass through
                else if ((currentByte == 13) && (ctr < (sourceLength - 1)) && (sourceBytes[ctr + 1] == (byte)'\n'))
                {
            		// A CRLF pair in the source is a hard line break and is passed through; ctr++
            		// skips the LF.
            		writer.Write("\r\n");
                    lineCount = 0;
                    ctr++;
                    continue;
                }
                // Check for spaces/tabs at, that are at the end of a line...
                else if (((currentByte == 9) || (currentByte == 32)))
                {
                    // A space or tab directly before CRLF is encoded instead of written as is, so
                    // it is not lost as trailing whitespace.
                    bool endOfLineFollows = false;

                    if ((ctr < (sourceLength - 2))
                        && (sourceBytes[ctr + 1] == (byte)13)
                        && (sourceBytes[ctr + 2] == (byte)10))
                    {
                        endOfLineFollows = true;
                    }

                    // No \r\n follows the space or tab?
                    if ((lineCount < 75) && !endOfLineFollows)
                    {
                		writer.Write((char)currentByte);

                        lineCount++;
                        continue;
                    }
                }

                // All other character must be encoded
                if (lineCount > 72)
                {
            		// An encoded byte takes 3 characters, so the line is broken early to leave
            		// room for it and for the "=" of a soft break.
            		writer.Write("=\r\n");

                    // Reset line counter
                    lineCount = 0;
                }

				// Each byte is written as "=" plus two uppercase hex digits, e.g. byte 61 ('=')
				// becomes "=3D". This is why 61 is excluded from the literal range.
				buffer[0] = '=';
				buffer[1] = HEX[(int)((((uint)currentByte) >> 4) & 0x0F)];
				buffer[2] = HEX[currentByte & 0x0F];
				writer.Write(buffer);

				lineCount += 3;
            }
        }

        #endregion Public Methods
    }
}
