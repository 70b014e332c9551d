/*
 * Writes values in the layout GcBinaryReader reads back: a nullable value is a boolean flag, true
 * for null, and a false flag is followed by the value itself. Enums are stored as member names
 * rather than numbers, so renaming an enum member breaks reading of data written earlier.
 */
using System;
using System.IO;
using System.Text;

namespace GrapeCity.Documents.Common
{
    internal class GcBinaryWriter : BinaryWriter
    {
        public GcBinaryWriter(Stream baseStream, Encoding encoding, bool leaveOpen) : base(baseStream, encoding, leaveOpen)
        { }

        /// <summary>
        /// Makes the base writer's 7-bit integer encoding public to callers, where values from 0 to
        /// 127 take one byte.
        /// </summary>
        public new void Write7BitEncodedInt(int value)
        {
            base.Write7BitEncodedInt(value);
        }

        public void WriteNullableString(string value)
        {
            if (value != null)
            {
                Write(false);
                Write(value);
            }
            else
            {
                Write(true);
            }
        }

        public void WriteNullableInt(int? value)
        {
            // Example: null writes one byte (true), while 5 writes a false byte then its four-byte
            // Int32, five bytes in all.
            if (value.HasValue)
            {
                Write(false);
                Write(value.Value);
            }
            else
            {
                Write(true);
            }
        }

        /// <summary>
        /// A value with no named member, such as a combination of flags, yields a null name, so its
        /// string form is written instead.
        /// </summary>
        public void WriteEnum<T>(T value) where T : struct
        {
            string s = Enum.GetName(typeof(T), value) ?? value.ToString();
            Write(s);
        }

        public void WriteNullableEnum<T>(T? value) where T : struct
        {
            if (value.HasValue)
            {
                Write(false);
                string s = Enum.GetName(typeof(T), value.Value) ?? value.Value.ToString();
                Write(s);
            }
            else
            {
                Write(true);
            }
        }
    }
}
