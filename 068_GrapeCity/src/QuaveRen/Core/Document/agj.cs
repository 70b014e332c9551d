/*
 * Packs a command code and an optional count into one to three 16-bit words and unpacks them
 * again. A separate helper picks resource-storage options from a document's disk-cache settings.
 */
namespace GrapeCity.QuaveRen.Core.Document.Support
{
    using GrapeCity.QuaveRen.Core.Document.ResourceStorage;
    using System;
    using System.IO;

    internal static class VariableLengthCodec
    {
        /// <summary>
        /// Commands above 0xffff, and counts outside 0 to 0xffffff, throw ArgumentException. The
        /// first word holds the command (or the escape 0x7f) in bits 0-6, an extended-count flag in
        /// bit 7, and the count's low byte in the high byte. For example, command 0x50 with count
        /// 0x1234 writes 0x34D0 and then 0x0012.
        /// </summary>
        public static void WriteVariableLength(BinaryWriter writer, uint command, int count)
        {
            if (command > 0xffff)
            {
                throw new ArgumentException(ResourceStrings.GetString(34974), ResourceStrings.GetString(35052));
            }
            if ((count < 0) || (count >= 0x1000000))
            {
                throw new ArgumentException(ResourceStrings.GetString(35047), ResourceStrings.GetString(35028));
            }
            // Commands below 0x40 carry no count, so their count is dropped.
            int length = (command >= 0x40) ? count : 0;
            bool hasExtendedCount = length > 0xff;
            bool hasExtendedCommand = command >= 0x7f;
            writer.Write((ushort)((!hasExtendedCommand ? (ulong)command : 0x7fUL) | (hasExtendedCount ? 0x80UL : 0UL) | (ulong)((length & 0xff) << 8)));
            if (hasExtendedCommand)
            {
                writer.Write((ushort)command);
            }
            if (hasExtendedCount)
            {
                writer.Write((ushort)(length >> 8));
            }
        }

        /// <summary>
        /// Mirrors the writer, reading the extended command word before the extended count word;
        /// commands below 0x40 return count -1. Reading 0x34D0 then 0x0012 gives command 0x50 and
        /// count 0x34 + 0x1200 = 0x1234.
        /// </summary>
        public static void ReadVariableLength(BinaryReader reader, out uint command, out int count)
        {
            ushort num = reader.ReadUInt16();
            command = (uint) (num & 0x7f);
            if (command >= 0x40)
            {
                bool flag = (num & 0x80) != 0;
                count = (num & 0xff00) >> 8;
                if (command == 0x7f)
                {
                    command = reader.ReadUInt16();
                }
                if (flag)
                {
                    count += reader.ReadUInt16() << 8;
                }
            }
            else
            {
                count = -1;
            }
        }
    }

    internal static class DocumentCacheExtensions
    {
        public static ResourceStorageOptions GetResourceStorageOptions<T>(this IDocument<T> document) where T: Page, new()
        {
            // A null document, or one with disk caching off, gets the no-cache defaults. Otherwise
            // it gets the defaults with the document's cache location as the directory.
            if (document != null)
            {
                if (document.CacheToDiskEnabled)
                {
                    ResourceStorageOptions defaultOptions = ResourceStorageOptions.DefaultOptions;
                    defaultOptions.CacheDirectory = document.CacheToDiskLocation;
                    return defaultOptions;
                }
            }
            return ResourceStorageOptions.DefaultOptionsNoCache;
        }
    }
}
