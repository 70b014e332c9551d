/*
 * Writes and reads a sheet-protection record whose only varying part is a 16-bit flag word.
 * GetFlags gathers the worksheet's protection settings into bits 1 to 0x4000, and Read turns the
 * same bits back into arguments to SetProtection.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.Biff8
{
    using System.IO;

    internal sealed class SheetProtectionRecordSerializer : RecordSerializer
    {
        public SheetProtectionRecordSerializer() : base(RecordId.SheetProtection)
        {
        }

        public override void Write(Biff.SerializationManager manager, Context context)
        {
            BinaryWriter binaryWriter = manager.BinaryWriter;
            WorksheetContext context2 = (WorksheetContext) context;
            binaryWriter.Write(this.Id);
            // The length 0x17 = 23 bytes is 0x867 (2), nine zero bytes, the eight fixed bytes, the
            // flags (2) and a closing zero short (2).
            binaryWriter.Write((short) 0x17);
            binaryWriter.Write((ushort) 0x867);
            byte[] buffer = new byte[9];
            binaryWriter.Write(buffer);
            byte[] buffer2 = new byte[] { 0, 2, 0, 1, 0xff, 0xff, 0xff, 0xff };
            binaryWriter.Write(buffer2);
            binaryWriter.Write(this.GetFlags(context2.Worksheet));
            binaryWriter.Write((ushort) 0);
        }

        public override void Read(Biff.SerializationManager manager, Context context)
        {
            BinaryReader binaryReader = manager.BinaryReader;
            WorksheetContext context2 = (WorksheetContext) context;
            short count = binaryReader.ReadInt16();
            // 0x13 = 19 bytes is the 2 + 9 + 8 that Write puts before the flags. Whatever follows
            // the flags is skipped using the length, which is 2 bytes for a record that Write
            // produced.
            binaryReader.ReadBytes(0x13);
            count = (short) (count - 0x13);
            ushort num2 = binaryReader.ReadUInt16();
            count = (short) (count - 2);
            binaryReader.ReadBytes(count);
            // After the null, the arguments take the bits in the order 1, 0x400, 2, 0x4000, then 4
            // up to 0x2000 with 0x400 left out. This order differs from the ascending one in
            // GetFlags, so the two lists have to change together.
            context2.Worksheet.SetProtection(null, (num2 & 1) != 0, (num2 & 0x400) != 0, (num2 & 2) != 0, (num2 & 0x4000) != 0, (num2 & 4) != 0, (num2 & 8) != 0, (num2 & 0x10) != 0, (num2 & 0x20) != 0, (num2 & 0x40) != 0, (num2 & 0x80) != 0, (num2 & 0x100) != 0, (num2 & 0x200) != 0, (num2 & 0x800) != 0, (num2 & 0x1000) != 0, (num2 & 0x2000) != 0);
        }

        /// <summary>
        /// Sets one bit per setting: ProtectDrawingObjects, ProtectScenarios, ProtectContents and
        /// ProtectionMode on 1, 2, 0x400 and 0x4000, and the Allow options on the rest. For
        /// example, allowing only sorting and filtering gives 0x800 | 0x1000 = 0x1800.
        /// </summary>
        private ushort GetFlags(WorksheetData ws)
        {
            ushort num = 0;
            if (ws.ProtectDrawingObjects)
            {
                num = (ushort) (num | 1);
            }
            if (ws.ProtectScenarios)
            {
                num = (ushort) (num | 2);
            }
            if (ws.Protection.AllowFormattingCells)
            {
                num = (ushort) (num | 4);
            }
            if (ws.Protection.AllowFormattingColumns)
            {
                num = (ushort) (num | 8);
            }
            if (ws.Protection.AllowFormattingRows)
            {
                num = (ushort) (num | 0x10);
            }
            if (ws.Protection.AllowInsertingColumns)
            {
                num = (ushort) (num | 0x20);
            }
            if (ws.Protection.AllowInsertingRows)
            {
                num = (ushort) (num | 0x40);
            }
            if (ws.Protection.AllowInsertingHyperlinks)
            {
                num = (ushort) (num | 0x80);
            }
            if (ws.Protection.AllowDeletingColumns)
            {
                num = (ushort) (num | 0x100);
            }
            if (ws.Protection.AllowDeletingRows)
            {
                num = (ushort) (num | 0x200);
            }
            if (ws.ProtectContents)
            {
                num = (ushort) (num | 0x400);
            }
            if (ws.Protection.AllowSorting)
            {
                num = (ushort) (num | 0x800);
            }
            if (ws.Protection.AllowFiltering)
            {
                num = (ushort) (num | 0x1000);
            }
            if (ws.Protection.AllowUsingPivotTables)
            {
                num = (ushort) (num | 0x2000);
            }
            if (ws.ProtectionMode)
            {
                num = (ushort) (num | 0x4000);
            }
            return num;
        }
    }
}
