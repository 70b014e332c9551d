/*
 * Writes and reads the worksheet's vertical page breaks, three shorts each: column, first row and
 * last row.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.Biff8
{
    using System;
    using System.IO;

    internal class VPageBreakRecordSerializer : RecordSerializer
    {
        public VPageBreakRecordSerializer() : base(RecordId.VerticalPageBreaks)
        {
        }

        public override void Write(Biff.SerializationManager manager, Context context)
        {
            WorksheetContext context2 = (WorksheetContext) context;
            BinaryWriter binaryWriter = manager.BinaryWriter;
            System.Collections.ArrayList vPageBreaks = context2.Worksheet.VPageBreaks;
            // No record is written at all when there are no breaks.
            if (vPageBreaks.Count > 0)
            {
                // The record id 0x1a is written directly here. The length is the count's 2 bytes
                // plus 6 per break, so two breaks give 14.
                binaryWriter.Write((short) 0x1a);
                binaryWriter.Write((short) (2 + (vPageBreaks.Count * 6)));
                binaryWriter.Write((short) vPageBreaks.Count);
                foreach (VPageBreak columnBreak in vPageBreaks)
                {
                    binaryWriter.Write((short) columnBreak.Column);
                    binaryWriter.Write((short) columnBreak.FirstRow);
                    binaryWriter.Write((short) columnBreak.LastRow);
                }
            }
        }

        public override void Read(Biff.SerializationManager manager, Context context)
        {
            WorksheetContext context2 = (WorksheetContext) context;
            BinaryReader binaryReader = manager.BinaryReader;
            // The length is skipped; the count alone drives the loop.
            binaryReader.ReadInt16();
            int num = binaryReader.ReadInt16();
            // Breaks are appended to whatever VPageBreaks already holds.
            for (int i = 0; i < num; i++)
            {
                int column = binaryReader.ReadInt16();
                int firstRow = binaryReader.ReadInt16();
                int lastRow = binaryReader.ReadInt16();
                context2.Worksheet.VPageBreaks.Add(new VPageBreak(column, firstRow, lastRow));
            }
        }
    }
}
