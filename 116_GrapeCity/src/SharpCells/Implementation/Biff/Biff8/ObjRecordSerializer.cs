/*
 * Writes a fixed Obj record for the shape at the context's Index: a 0x1a (26) byte length over
 * five shorts and four zero Int32 values. Index + 1 is the fourth short, so shape 0 is written as
 * 1, the same bytes MsoDrawingRecordSerializer.WriteObjRecord produces.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.Biff8
{
    using System;
    using System.IO;

    internal sealed class ObjRecordSerializer : RecordSerializer
    {
        public ObjRecordSerializer() : base(RecordId.Obj)
        {
        }

        public override void Write(Biff.SerializationManager manager, Context context)
        {
            WorksheetIndexedItemContext context2 = (WorksheetIndexedItemContext) context;
            BinaryWriter binaryWriter = manager.BinaryWriter;
            binaryWriter.Write(this.Id);
            binaryWriter.Write((short) 0x1a);
            binaryWriter.Write((short) 0x15);
            binaryWriter.Write((short) 0x12);
            binaryWriter.Write((short) 30);
            binaryWriter.Write((short) (context2.Index + 1));
            binaryWriter.Write((ushort) 0x6011);
            binaryWriter.Write(0);
            binaryWriter.Write(0);
            binaryWriter.Write(0);
            binaryWriter.Write(0);
        }
    }
}
