/*
 * Skips the record on reading through EatRecord. On writing, it lists each sheet's Index as a
 * short after a length of two bytes per sheet, so three sheets give 6.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.Biff8
{
    using System;
    using System.IO;

    internal sealed class TabIdRecordSerializer : RecordSerializer
    {
        public TabIdRecordSerializer() : base(RecordId.TabId)
        {
        }

        public override void Read(Biff.SerializationManager manager, Context context)
        {
            RecordSerializer.EatRecord(manager);
        }

        public override void Write(Biff.SerializationManager manager, Context context)
        {
            WorkbookContext context2 = (WorkbookContext) context;
            BinaryWriter binaryWriter = manager.BinaryWriter;
            binaryWriter.Write(this.Id);
            binaryWriter.Write((short) (2 * context2.Workbook.Sheets.Count));
            for (int i = 0; i < context2.Workbook.Sheets.Count; i++)
            {
                // Sheets are listed in collection order, each by its own Index.
                binaryWriter.Write((short) context2.Workbook.Sheets[i].Index);
            }
        }
    }
}
