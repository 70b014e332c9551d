/*
 * Reads back values in the layout GcBinaryWriter produces: a nullable value starts with a boolean
 * that is true for null, and only a false flag is followed by the value. Values must be read in
 * the order and with the methods used to write them.
 */
using System;
using System.IO;
using System.Text;

namespace GrapeCity.Documents.Common
{
    internal class GcBinaryReader : BinaryReader
    {
        public GcBinaryReader(Stream baseStream, Encoding encoding, bool leaveOpen) : base(baseStream, encoding, leaveOpen)
        {
        }

        public new int Read7BitEncodedInt()
        {
            return base.Read7BitEncodedInt();
        }

        public string ReadNullableString()
        {
            if (ReadBoolean()) return null;
            else return ReadString();
        }

        public int? ReadNullableInt()
        {
            if (ReadBoolean()) return null;
            else return ReadInt32();
        }

        public T ReadEnum<T>() where T : struct
        {
            string s = ReadString();
            // Enum.Parse also accepts the comma-separated names that a flags combination's string
            // form gives, and an unknown name throws ArgumentException.
            object o = Enum.Parse(typeof(T), s);
            return (T)o;
        }

        public T? ReadNullableEnum<T>() where T : struct
        {
            if (ReadBoolean()) return null;
            string s = ReadString();
            object o = Enum.Parse(typeof(T), s);
            return (T)o;
        }
    }
}
