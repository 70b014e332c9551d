/*
 * Reads and writes the screen tip of a hyperlink. Read attaches the tip to the last hyperlink in
 * the worksheet's list, so this record has to come after the hyperlink it belongs to. Write emits
 * a record only when the tip is not empty.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.Biff8
{
    using System;
    using System.IO;

    internal sealed class QuicktipRecordSerializer : RecordSerializer
    {
        public QuicktipRecordSerializer() : base(RecordId.Quicktip)
        {
        }

        public override void Read(Biff.SerializationManager manager, Context context)
        {
            WorksheetContext context2 = (WorksheetContext) context;
            BinaryReader binaryReader = manager.BinaryReader;
            // num is the record length and position is the start of its data. After the tip, the
            // bytes still left, num - (num2 - position), are skipped: a 30-byte record with 22
            // bytes used leaves 8.
            short num = binaryReader.ReadInt16();
            long position = binaryReader.BaseStream.Position;
            binaryReader.ReadInt16();
            // The cell range is read only to move past it.
            this.ReadAreaAddress(binaryReader);
            ((Hyperlink) context2.Worksheet.Hyperlinks[context2.Worksheet.Hyperlinks.Count - 1]).ScreenTip = Utility.ReadUnicodeStringCharsZeroTerminated(binaryReader);
            long num2 = binaryReader.BaseStream.Position;
            binaryReader.ReadBytes((int) ((num - num2) + position));
        }

        private WorksheetData.AreaAddress ReadAreaAddress(BinaryReader br) =>
            new WorksheetData.AreaAddress(br.ReadInt16(), br.ReadInt16(), br.ReadInt16(), br.ReadInt16());

        public override void Write(Biff.SerializationManager manager, Context context)
        {
            BinaryWriter binaryWriter = manager.BinaryWriter;
            WorksheetIndexedItemContext context2 = (WorksheetIndexedItemContext) context;
            Hyperlink link = (Hyperlink) context2.Worksheet.Hyperlinks[context2.Index];
            if (link.ScreenTip.Length > 0)
            {
                binaryWriter.Write(this.Id);
                Label label = new Label(binaryWriter.BaseStream.Position);
                binaryWriter.Write((short) 0);
                // The id is written again as the first data field, which is the short that Read
                // skips.
                binaryWriter.Write(this.Id);
                this.WriteHyperlinkRangeAddress(binaryWriter, link);
                Utility.WriteUnicodeStringChars(binaryWriter, link.ScreenTip);
                // A zero short after the characters ends the tip.
                binaryWriter.Write((short) 0);
                label.WriteInt16(binaryWriter);
            }
        }

        /// <summary>
        /// Rows come first, then columns, in the same order that Read passes the four shorts to
        /// AreaAddress.
        /// </summary>
        private void WriteHyperlinkRangeAddress(BinaryWriter bw, Hyperlink hlink)
        {
            CellReference location = hlink.Location;
            bw.Write((short) location.Cell1.Row.Index);
            bw.Write((short) location.Cell2.Row.Index);
            bw.Write((short) location.Cell1.Col.Index);
            bw.Write((short) location.Cell2.Col.Index);
        }
    }
}
