/*
 * Reads a WMF header field by field in stream order; the widths add up to 2 + 2 + 2 + 4 + 2 + 4 +
 * 2 = 18 bytes, the value of RecordSize. The Type cast keeps values other than Memory and DiskFile
 * as they are, because C# enums accept any short.
 */
using System;
using System.IO;

namespace DataDynamics.GDI.Metafiles.WMF
{
    internal class WmfHeader
    {
        internal enum WmfType : short
        {
            Memory   = 0x0001,
            DiskFile = 0x0002
        }

        public static WmfHeader Read(BinaryReader reader)
        {
            var header = new WmfHeader()
            {
                Type = (WmfType) reader.ReadInt16(),
                HeaderSize = reader.ReadInt16(),
                Version = reader.ReadInt16(),
                Size = reader.ReadInt32(),
                NoObjects = reader.ReadInt16(),
                MaxRecord = reader.ReadInt32(),
                NoParameters = reader.ReadInt16()
            };
            return header;
        }

        public static readonly int RecordSize = 18;

        public WmfType Type;
        public short HeaderSize;
        public short Version;
        public int Size;
        public short NoObjects;
        public int MaxRecord;
        public short NoParameters;
    }
}
