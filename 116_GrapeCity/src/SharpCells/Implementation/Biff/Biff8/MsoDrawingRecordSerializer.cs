/*
 * Lays out a worksheet's drawing as nested records, each led by an eight-byte header (a two-byte
 * instance/version field, a two-byte type and a four-byte length), and parses such records back
 * into shapes. When writing, the call for shape 0 builds the whole drawing in the sheet's
 * MsoDrawingContainer. Every call then writes the container's record for its index under id 0xec,
 * followed by an Obj record or by an UnparsedShape's kept records. When reading, the valid 0xf004
 * records after the first in each 0xf002 container become UnparsedShape objects, and a following
 * 0x5d record, plus whatever ReadChart collects, is hung on the last shape.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.Biff8
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.IO;

    internal sealed class MsoDrawingRecordSerializer : RecordSerializer
    {
        private const int lineColorConst = 0x8000000;
        private const uint defaultShapeFlags = 0xa00;
        private const uint flipVertFlag = 0x80;
        /// <summary>
        /// These are the types ReadContainer descends into instead of skipping. The recursive call
        /// shares the caller's remaining size, so it reads on until all of that size is used, not
        /// just to the end of the container's own length.
        /// </summary>
        private static readonly ushort[] containers = new ushort[] { 0xf000, 0xf002, 0xf003, 0xf005 };
        private const int unitsPerPoint = 0x319c;
        /// <summary>
        /// Set after the first 0xf004 record in the current 0xf002 container, which is the one
        /// WriteGroupShape writes, so only later 0xf004 records become shapes. Because the field is
        /// ThreadStatic, each thread has its own flag, and the flag keeps its value between Read
        /// calls.
        /// </summary>
        [ThreadStatic]
        private static bool shouldAdd;

        public MsoDrawingRecordSerializer() : base(RecordId.MsoDrawing)
        {
        }

        private static void WriteCoordinateSystem(BinaryWriter bw)
        {
            bw.Write(0);
            bw.Write(0);
            bw.Write(0);
            bw.Write(0);
        }

        private static bool IsContainer(ushort id) =>
            (Array.IndexOf<ushort>(containers, id) != -1);

        /// <summary>
        /// Packs n into the low ten bits and index from bit 10 up: n = 3 and index = 2 give 3 |
        /// 2048 = 2051. n is ORed in unmasked, so it has to stay below 1024 to keep the two apart.
        /// </summary>
        private static void WriteDrawingOptions(BinaryWriter bw, int n, int index)
        {
            uint value = (uint) n;
            value |= ((uint) index) << 10;
            bw.Write(value);
        }

        /// <summary>
        /// Rebuilds the whole drawing in the container: an 0xf002 header, an 0xf008 record, and an
        /// 0xf003 header holding the group shape and one record per shape. The 0xf002 and 0xf003
        /// lengths go out as 0 and are filled in through their labels at the end, the inner one
        /// first.
        /// </summary>
        private static void WriteMsoDrawing(MsoDrawingContainer container, ArrayList shapes, int index)
        {
            container.ResetToWrite();
            BinaryWriter writer = container.Writer;
            WriteCommonHeader(writer, 0xf, 0xf002, 0);
            Label label = new Label(writer.BaseStream.Position - 4);
            WriteCommonHeader(writer, 0x10, 0xf008, 8);
            // Counts the shapes plus the group, so three shapes give 4. The next value is the
            // highest shape id, with the sheet index from bit 10.
            writer.Write((uint) (shapes.Count + 1));
            WriteDrawingOptions(writer, shapes.Count, index);
            WriteCommonHeader(writer, 0xf, 0xf003, 0);
            Label label2 = new Label(writer.BaseStream.Position - 4);
            WriteGroupShape(writer, index);
            for (int i = 0; i < shapes.Count; i++)
            {
                Shape shape = (Shape) shapes[i];
                if (shape is UnparsedShape)
                {
                    ((UnparsedShape) shape).Write(writer);
                }
                else
                {
                    WriteCommonHeader(writer, 0xf, 0xf004, 0);
                    Label label3 = new Label(writer.BaseStream.Position - 4);
                    // The shape type goes into the instance/version field of the 0xf00a header.
                    // The shape's id takes i + 1 in its low bits, since the group used n = 0.
                    WriteCommonHeader(writer, (ushort) shape.ShapeType, 0xf00a, 8);
                    WriteDrawingOptions(writer, i + 1, index);
                    uint num2 = 0xa00;
                    if ((shape is LineShape) && ((shape as LineShape).Flip))
                    {
                        num2 |= 0x80;
                    }
                    writer.Write(num2);
                    WriteOptions(writer, shape);
                    label3.WriteInt32(writer);
                }
                // Records one end offset per shape, unparsed ones included, in shape order. Write
                // later asks the container for GetRecord(shapeIndex).
                container.AddPosition(writer.BaseStream.Position);
            }
            label2.WriteInt32(writer);
            label.WriteInt32(writer);
        }

        private static void WriteGroupShape(BinaryWriter bw, int index)
        {
            // The length 0x28 = 40 bytes is the 0xf009 header with its 16 bytes (24) plus the
            // 0xf00a header with its 8 bytes (16).
            WriteCommonHeader(bw, 15, 0xf004, 0x28);
            WriteCommonHeader(bw, 1, 0xf009, 0x10);
            WriteCoordinateSystem(bw);
            WriteCommonHeader(bw, 2, 0xf00a, 8);
            uint value = 0;
            value |= (uint) (index << 10);
            bw.Write(value);
            bw.Write(5);
        }

        /// <summary>
        /// Writes an 0xf00b header with a zero length, then the options, then patches that length
        /// from the stream position and appends the anchor. The part of the header's first field
        /// above the low four bits equals the number of WriteOption calls that follow: 0xb3 goes
        /// with 11 and 0x83 with 8.
        /// </summary>
        private static void WriteOptions(BinaryWriter bw, Shape shape)
        {
            long num = 0L;
            switch (shape.ShapeType)
            {
                case ShapeType.Line:
                {
                    LineShape shape2 = shape as LineShape;
                    if (shape2 != null)
                    {
                        if (shape2.LineCap == ShapeLineCap.Square)
                        {
                            WriteCommonHeader(bw, 0xb3, 0xf00b, 0);
                            // num is the offset of the length field. The patch below writes
                            // position - num - 4, which is six bytes per option: 11 options give
                            // 66 and 8 give 48.
                            num = bw.BaseStream.Position - 4L;
                            WriteOption(bw, 0xbf, 0x40004);
                            WriteOption(bw, 0x17f, 0x10000);
                            WriteOption(bw, 0x1bf, 0x100000);
                            WriteOption(bw, 0x1c0, Colors.TransformIndexToBiff(shape2.ColorIndex) | 0x8000000);
                            // The line width is scaled by 12700 and rounded: 0.75 gives 9525 and
                            // 1.5 gives 19050.
                            WriteOption(bw, 0x1cb, (int) Math.Round((double) (shape2.LineWidth * 12700f)));
                            WriteOption(bw, 0x1ce, (int) shape2.LineDashing);
                            WriteOption(bw, 0x1d7, (int) shape2.LineCap);
                            WriteOption(bw, 0x1ff, 0x180018);
                            WriteOption(bw, 0x303, 0);
                            WriteOption(bw, 0xc308, 0x2a);
                            WriteOption(bw, 0x3bf, 0x20000);
                        }
                        else
                        {
                            WriteCommonHeader(bw, 0x83, 0xf00b, 0);
                            num = bw.BaseStream.Position - 4L;
                            WriteOption(bw, 0xbf, 0x80008);
                            WriteOption(bw, 0x144, 4);
                            WriteOption(bw, 0x17f, 0x10000);
                            WriteOption(bw, 0x1bf, 0x100000);
                            WriteOption(bw, 0x1c0, Colors.TransformIndexToBiff(shape2.ColorIndex) | 0x8000000);
                            WriteOption(bw, 0x1cb, (int) Math.Round((double) (shape2.LineWidth * 12700f)));
                            WriteOption(bw, 0x1ce, (int) shape2.LineDashing);
                            WriteOption(bw, 0x1ff, 0x100010);
                        }
                    }
                    break;
                }
                default:
                {
                    if (shape.ShapeType != ShapeType.Image)
                    {
                        break;
                    }
                    WriteCommonHeader(bw, 0x83, 0xf00b, 0);
                    num = bw.BaseStream.Position - 4L;
                    WriteOption(bw, 4, 0);
                    WriteOption(bw, 0x4104, ((ImageShape) shape).ImageIndex + 1);
                    WriteOption(bw, 0x181, 0);
                    WriteOption(bw, 0x1bf, 0);
                    WriteOption(bw, 0x1c0, 0);
                    WriteOption(bw, 0x1cb, 0);
                    WriteOption(bw, 0x1ce, 0);
                    WriteOption(bw, 0x1ff, 0);
                    break;
                }
            }
            long position = bw.BaseStream.Position;
            long num3 = (position - num) - 4L;
            bw.BaseStream.Position = num;
            bw.Write((uint) num3);
            bw.BaseStream.Position = position;
            WriteClientAnchor(bw, shape);
        }

        /// <summary>
        /// Writes an 0xf010 record of 0x12 = 18 bytes, which is nine ushorts: 0 for an ImageShape
        /// or 2 otherwise, then column, in-cell offset, row and in-cell offset for the first and
        /// the last corner. An empty 0xf011 record follows.
        /// </summary>
        private static void WriteClientAnchor(BinaryWriter bw, Shape shape)
        {
            WriteCommonHeader(bw, 0, 0xf010, 0x12);
            bw.Write((ushort) ((shape is ImageShape) ? 0 : 2));
            bw.Write((ushort) shape.FirstColumn);
            bw.Write((ushort) shape.LeftInCell);
            bw.Write((ushort) shape.FirstRow);
            bw.Write((ushort) shape.TopInCell);
            bw.Write((ushort) shape.LastColumn);
            bw.Write((ushort) shape.RightInCell);
            bw.Write((ushort) shape.LastRow);
            bw.Write((ushort) shape.BottomInCell);
            WriteCommonHeader(bw, 0, 0xf011, 0);
        }

        private static void WriteOption(BinaryWriter bw, int propertyId, int value)
        {
            bw.Write((ushort) propertyId);
            bw.Write((uint) value);
        }

        private static void WriteCommonHeader(BinaryWriter bw, int instAndVer, int type, int size)
        {
            bw.Write((ushort) instAndVer);
            bw.Write((ushort) type);
            bw.Write((uint) size);
        }

        public override void Write(Biff.SerializationManager manager, Context context)
        {
            WorksheetIndexedItemContext context2 = (WorksheetIndexedItemContext) context;
            Write(manager.BinaryWriter, context2.Worksheet, context2.Index);
        }

        /// <summary>
        /// Only shapeIndex 0 rebuilds the container, using the sheet's Index + 1 as the id base, so
        /// the calls must run from shape 0 upward and later ones reuse that layout. The record's
        /// length goes out as a ushort ahead of its bytes.
        /// </summary>
        private static void Write(BinaryWriter bw, WorksheetData sheet, int shapeIndex)
        {
            MsoDrawingContainer msoDrawingContainer = sheet.MsoDrawingContainer;
            if (shapeIndex == 0)
            {
                WriteMsoDrawing(msoDrawingContainer, sheet.Shapes, sheet.Index + 1);
            }
            byte[] record = msoDrawingContainer.GetRecord(shapeIndex);
            bw.Write((ushort) 0xec);
            bw.Write((ushort) record.Length);
            bw.Write(record);
            if (sheet.Shapes[shapeIndex] is UnparsedShape)
            {
                ((UnparsedShape) sheet.Shapes[shapeIndex]).AdditionalRecords.Write(bw);
            }
            else
            {
                WriteObjRecord(shapeIndex + 1, bw);
            }
        }

        public override void Read(Biff.SerializationManager manager, Context context)
        {
            WorksheetContext context2 = (WorksheetContext) context;
            Read(manager.BinaryReader, context2.Worksheet);
        }

        /// <summary>
        /// The 0x1a (26) byte length covers five shorts (10 bytes) and four zero Int32 values (16).
        /// 0x5d is the id that Read looks for after a drawing.
        /// </summary>
        private static void WriteObjRecord(int index, BinaryWriter bw)
        {
            bw.Write((ushort) 0x5d);
            bw.Write((short) 0x1a);
            bw.Write((short) 0x15);
            bw.Write((short) 0x12);
            bw.Write((short) 30);
            bw.Write((short) index);
            bw.Write((ushort) 0x6011);
            bw.Write(0);
            bw.Write(0);
            bw.Write(0);
            bw.Write(0);
        }

        /// <summary>
        /// size is read as a ushort, and ReadContainer uses all of it up. The next two bytes are
        /// then peeked: a 0x5d record is added to the last shape, which must be an UnparsedShape.
        /// Any other id is stepped back over so the caller reads it as the next record.
        /// </summary>
        private static void Read(BinaryReader br, WorksheetData sheet)
        {
            int size = br.ReadUInt16();
            ReadContainer(br, sheet, ref size);
            if (br.ReadUInt16() == 0x5d)
            {
                BiffRecord record = new BiffRecord(0x5d, br.ReadBytes(br.ReadUInt16()));
                ((UnparsedShape) sheet.Shapes[sheet.Shapes.Count - 1]).AdditionalRecords.Add(record);
                ReadChart(br, sheet, record);
            }
            else
            {
                br.BaseStream.Position -= 2L;
            }
        }

        /// <summary>
        /// The records are taken only when the Obj data has 0x15 at byte 0 and 5 at byte 4, and the
        /// next record is 0x809 with 0x20 at byte 2 of its data. That record and every later one up
        /// to and including the first with id 10 then go into the last shape's AdditionalRecords.
        /// </summary>
        private static void ReadChart(BinaryReader br, WorksheetData sheet, BiffRecord objRecord)
        {
            if (((objRecord.Data.Length > 4) && (objRecord.Data[0] == 0x15)) && (objRecord.Data[4] == 5))
            {
                short recordID = br.ReadInt16();
                if (recordID == 0x809)
                {
                    BiffRecord record2 = new BiffRecord(recordID, br.ReadBytes(br.ReadUInt16()));
                    if ((record2.Data.Length > 2) && (record2.Data[2] == 0x20))
                    {
                        ((UnparsedShape) sheet.Shapes[sheet.Shapes.Count - 1]).AdditionalRecords.Add(record2);
                        while ((recordID = br.ReadInt16()) != 10)
                        {
                            objRecord = new BiffRecord(recordID, br.ReadBytes(br.ReadUInt16()));
                            ((UnparsedShape) sheet.Shapes[sheet.Shapes.Count - 1]).AdditionalRecords.Add(objRecord);
                        }
                        objRecord = new BiffRecord(recordID, br.ReadBytes(br.ReadUInt16()));
                        ((UnparsedShape) sheet.Shapes[sheet.Shapes.Count - 1]).AdditionalRecords.Add(objRecord);
                    }
                    else
                    {
                        br.BaseStream.Position -= record2.Data.Length + 2;
                    }
                }
                else
                {
                    br.BaseStream.Position -= 2L;
                }
            }
        }

        /// <summary>
        /// Reads headers while size lasts, eight bytes each, and ignores the first header field. A
        /// counted 0xf004 record is taken whole: the reader steps back over its header and reads
        /// the header plus the body, with the body capped at what is left of size. An uncounted
        /// 0xf004 has only its header consumed, so its children are read on as ordinary records.
        /// Other records have their bodies skipped.
        /// </summary>
        private static void ReadContainer(BinaryReader br, WorksheetData sheet, ref int size)
        {
            while (size > 0)
            {
                br.ReadUInt16();
                ushort id = br.ReadUInt16();
                int num3 = br.ReadInt32();
                size -= 8;
                if (IsContainer(id))
                {
                    if (id == 0xf002)
                    {
                        shouldAdd = false;
                    }
                    ReadContainer(br, sheet, ref size);
                }
                else if (id == 0xf004)
                {
                    if (shouldAdd)
                    {
                        br.BaseStream.Position -= 8L;
                        int num4 = Math.Min(size, num3);
                        UnparsedShape item = new UnparsedShape(br.ReadBytes(num4 + 8));
                        if (item.IsValid)
                        {
                            sheet.Shapes.Add(item);
                        }
                        size -= num4;
                    }
                    else
                    {
                        shouldAdd = true;
                    }
                }
                else
                {
                    br.ReadBytes(num3);
                    size -= (ushort) num3;
                }
            }
        }
    }
}
