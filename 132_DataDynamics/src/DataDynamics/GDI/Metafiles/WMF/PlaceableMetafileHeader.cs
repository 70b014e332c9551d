/*
 * Holds the fields of a placeable metafile header that follow its four-byte key. Read consumes 2 +
 * 8 + 2 + 4 + 2 = 18 bytes, which with the key makes Size 22, and it does not read the key, so the
 * caller must already have consumed it.
 */
using System.IO;

namespace DataDynamics.GDI.Metafiles.WMF
{
    internal class PlaceableMetafileHeader
    {
        public static PlaceableMetafileHeader Read(BinaryReader reader)
        {
            var header = new PlaceableMetafileHeader
            {
                Hmf = reader.ReadInt16(),
                BoundingBox = PWMFRect16.Read(reader),
                Inch = reader.ReadInt16(),
                Reserved = reader.ReadUInt32(),
                Checksum = reader.ReadUInt16()
            };
            return header;
        }

        private PlaceableMetafileHeader()
        {
        }

        /// <summary>
        /// MetafileReader compares the first uint of a stream with this key.
        /// </summary>
        public static readonly uint Key = 0x9AC6CDD7;
        public static readonly int Size = 22;
        
        public short Hmf;
        public PWMFRect16 BoundingBox;
        public short Inch;
        public uint Reserved;
        public ushort Checksum;
    }
}
