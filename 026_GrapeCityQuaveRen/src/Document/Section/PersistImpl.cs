/*
 * Encodes and decodes the compact header that comes before each tagged item in the binary stream.
 * The header is one 16-bit word holding the type and the low length byte. It may be followed by a
 * 16-bit type and then a 16-bit high length part, in that order on both sides.
 */
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Document.Section
{
    internal static class PersistImpl
    {
        public static void WriteTaggedItem(BinaryWriter writer, uint itemType, int recordLength)
        {
            if (itemType < 0x0000 || itemType > 0xffff)
                throw new ArgumentException("Invalid item identifier, expected 64 or above", "itemType");

            if (recordLength < 0 || recordLength >= (1 << 24))
                throw new ArgumentException("Invalid length", "length");

            // Types below 0x40 carry no length, so zero is written for them; the reader returns -1
            // for such types without reading further.
            var length = itemType >= 0x40 ? (uint)recordLength : 0;

            bool isTwoByteLength = length > byte.MaxValue;
            bool isTwoByteId = itemType >= 0x7f;

            // For example, type 0x50 with length 300 gives 0x50 | 0x80 | (44 << 8) = 0x2CD0, and
            // then 1 is written as the high part; reading adds 1 << 8 back to 44.
            ulong combined = (ushort)((uint)(isTwoByteId ? 0x7f : itemType) |
                                         (uint)(isTwoByteLength ? 1 << 7 : 0) |
                                         ((length & 0xff) << 8));
            writer.Write((ushort)combined);

            if (isTwoByteId)
                writer.Write((ushort)itemType);

            if (isTwoByteLength)
                writer.Write((ushort)(length >> 8));
        }

        public static void ReadTaggedItemType(BinaryReader reader, out uint taggedItemType, out int length)
        {
            var combined = reader.ReadUInt16();

            taggedItemType = (uint)(combined & 0x7f);
            if (taggedItemType < 64)
            {
                length = -1;
                return;
            }

            bool isTwoByteLength = (combined & 0x80) != 0;

            length = (int)((combined & 0xff00) >> 8);
            if (taggedItemType == 0x7f)
                taggedItemType = reader.ReadUInt16();
            if (isTwoByteLength)
                length += reader.ReadUInt16() << 8;
        }
    }
}
