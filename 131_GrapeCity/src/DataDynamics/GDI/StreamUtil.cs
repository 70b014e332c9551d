using System;
using System.IO;
using System.Drawing;

namespace DataDynamics.GDI
{
	internal class StreamUtil
	{
		/// <summary>
		/// textLen counts 16-bit characters, not bytes. A field with no terminator returns all
		/// textLen characters.
		/// </summary>
		public static string GetNullTermString(BinaryReader reader, int textLen)
		{
			char[] chars = new char[textLen];

			int i;

			for(i=0;i<textLen;i++)
			{
				short val = reader.ReadInt16();

				// The terminator is consumed here, so the padding loop starts at i+1. The reader
				// always advances exactly textLen 16-bit units. For example, with textLen 8 and a
				// terminator at index 3, it reads 4 values here and 4 more as padding.
				if(0==val)
					break;

				if(13==val)
					chars[i]='\r';
                else if (10 == val)
                    chars[i] = '\n';
                else
					chars[i]=(char)val;
			}

			// eat rest
			for(int j=i+1;j<textLen;j++)
			{
				reader.ReadInt16();
			}

			return new string(chars, 0, i);
		}


        public static string GetNullTermStringASCII(BinaryReader reader, int textLen)
        {
            char[] chars = new char[textLen];

            int i;

            for (i = 0; i < textLen; i++)
            {
                short val = reader.ReadByte();

                // This follows the same layout with one byte per character, so the reader advances
                // exactly textLen bytes. Each byte becomes the char of the same value, 0 to 255.
                if (0 == val)
                    break;

                if (13 == val)
                    chars[i] = '\r';
                else if (10 == val)
                    chars[i] = '\n';
                else
                    chars[i] = (char)val;
            }

            // eat rest
            for (int j = i + 1; j < textLen; j++)
            {
                reader.ReadByte();
            }

            return new string(chars, 0, i);
        }

        /// <summary>
        /// Reads a System.Drawing.Size from the current stream and advances the current position of the stream by eight bytes.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns>
        /// A System.Drawing.Size.  The base of this struct is a ValueType. 
        /// ValueTypes cannot be null.
        /// </returns>
        public static Size ReadSize(BinaryReader reader)
        {
            // Width comes before height, and each is a signed 32-bit value.
            int width = reader.ReadInt32();
            int height = reader.ReadInt32();
            return new Size(width, height);
        }
    }
}
