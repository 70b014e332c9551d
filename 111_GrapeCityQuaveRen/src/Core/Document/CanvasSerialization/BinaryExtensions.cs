/*
 * Adds length-prefixed byte-array reading and writing to BinaryReader and BinaryWriter. WriteData
 * tags non-null data with 1, followed by an Int32 length and the bytes, and ReadData turns that
 * back into an array. ReadData also accepts tag 0, a BinaryReader string returned as its UTF-8
 * bytes, and tag -1, which gives null.
 */
using System;
using System.IO;
using System.Text;

namespace GrapeCity.QuaveRen.Core.Document.CanvasSerialization
{
	internal static class BinaryExtensions
	{
        public static byte[] ReadArray(this BinaryReader reader)
        {
            int arrayLen = reader.ReadInt32();
            // A negative length marks an absent array and yields null. WriteArray never writes
            // one, because an array length is at least 0.
            if (arrayLen < 0)
                return null;
            return reader.ReadBytes(arrayLen);
        }

        public static void WriteArray(this BinaryWriter writer, byte[] array)
        {
            writer.Write(array.Length);
            writer.Write(array);
        }

        public static byte[] ReadData(this BinaryReader reader)
        {
            int type = reader.ReadInt32();

            switch (type)
            {
                case -1: // couldn't persist
                    return null;
                case 0:
                    string str = reader.ReadString();
                    byte[] chars = new UTF8Encoding().GetBytes(str);
                    return chars;
                case 1:
                    return reader.ReadArray();
                default:
                    throw new ArgumentException("Unknown type of persistance:" + type);
            }
        }

        public static void WriteData(this BinaryWriter writer, byte[] data)
        {
            if (data != null)
            {
                writer.Write(1);
                writer.WriteArray(data);
            }
            else
            {
                writer.Write(-1);
                throw new ApplicationException("Couldn't persist this resource");
            }
        }
    }
}
