/*
 * Builds and parses a sheet's drawing data, made of nested records that each start with an 8-byte
 * header: a 2-byte instance and version field, a 2-byte type and a 4-byte length. Writing lays out
 * the whole sheet's drawing in the sheet's MsoDrawingContainer once, when shapeIndex is 0, and
 * records where each shape ends. Each Write call then emits one shape's bytes plus its object or
 * chart records. Reading walks the records and keeps every shape record after a sheet's first one
 * as an UnparsedShape. It then attaches an immediately following object record to the last shape.
 */
using System;
using System.Collections;
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.Templates.Drawing
{
    internal class MsoDrawing
    {
        /// <summary>
        /// Records of these types are walked through as parents, with their children read inline
        /// rather than skipped.
        /// </summary>
        private static ushort[] containers = new ushort[] { 0xF000, 0xF002, 0xF003, 0xF005 };
        /// <summary>
        /// The flag stays false until the first shape record after a 0xF002 container has been
        /// seen, and thread-static storage keeps reads on different threads apart.
        /// </summary>
        [ThreadStatic]
        private static bool shouldAdd;
        private static void WriteCoordinateSystem(BinaryWriter bw)
        {
            // Sixteen zero bytes fill the 0x10-byte body declared for the 0xF009 record in
            // WriteGroupShape.
            bw.Write(0);
            bw.Write(0);
            bw.Write(0);
            bw.Write(0);
        }

        private static bool IsContainer(ushort id)
        {
            if (Array.IndexOf(containers, id) != -1)
            {
                return true;
            }

            return false;
        }

        private static void CheckHeader(ushort remaining)
        {
            // Every record begins with an 8-byte header, so fewer remaining bytes means the data
            // is malformed.
            if (remaining < 8)
            {
                throw new InvalidDataException();
            }
        }

        private static void CheckLength(int length, ushort remaining)
        {
            if (length < 0 || length > remaining)
            {
                throw new InvalidDataException();
            }
        }

        private static void WriteDrawingOptions(BinaryWriter bw, int n, int index)
        {
            // The count sits in the low bits and the index is shifted left by 10, so n 3 with
            // index 2 gives 3 | 2048 = 2051.
            uint options = (uint)n;

            options |= (uint)(index << 10);

            bw.Write(options);
        }

        private static void WriteMsoDrawing(MsoDrawingContainer container, ArrayList shapes, int index)
        {
            container.ResetToWrite();

            BinaryWriter bw = container.Writer;

            WriteCommonHeader(bw, 0xF | 0x0, 0xF002, 0);

            // Each Label records the offset of the 4-byte size field just written as 0, so the
            // size can be filled in after the body. Inner sizes are settled before outer ones.
            Label sizeLabel1 = new Label(bw.BaseStream.Position - 4);

            WriteCommonHeader(bw, 0x10, 0xF008, 8);

            // The value is one more than the shape count, and the extra one is the group shape
            // written below.
            bw.Write((uint)(shapes.Count + 1));

            WriteDrawingOptions(bw, shapes.Count, index);

            WriteCommonHeader(bw, 0xF | 0x0, 0xF003, 0);

            Label sizeLabel2 = new Label(bw.BaseStream.Position - 4);

            WriteGroupShape(bw, index);

            for (int i = 0; i < shapes.Count; i++)
            {
                Shape shape = (Shape)shapes[i];

                // Shapes captured by Read go back out as the raw bytes it stored, while other
                // shapes are built from their fields.
                if (shape is UnparsedShape)
                {
                    ((UnparsedShape)shape).Write(bw);
                }
                else
                {
                    WriteCommonHeader(bw, 0xF | 0x0, 0xF004, 0);

                    Label sizeLabel = new Label(bw.BaseStream.Position - 4);

                    WriteCommonHeader(bw, (ushort)shape.ShapeType, 0xF00A, 8);

                    // Built shapes take i + 1 in the low bits, which keeps them apart from the
                    // group shape, whose low bits are 0.
                    WriteDrawingOptions(bw, i + 1, index);

                    bw.Write(0x00000A00);

                    WriteOptions(bw, shape);

                    sizeLabel.WriteInt32(bw);
                }
                // The offset after each shape, whichever way it was written, is added to the
                // container in shape order.
                container.AddPosition(bw.BaseStream.Position);
            }

            sizeLabel2.WriteInt32(bw);

            sizeLabel1.WriteInt32(bw);
        }

        private static void WriteGroupShape(BinaryWriter bw, int index)
        {
            // The declared 0x28 bytes are exactly the children: an 8-byte header plus 16
            // coordinate bytes, then an 8-byte header plus 8 data bytes, for 8 + 16 + 8 + 8 = 40.
            WriteCommonHeader(bw, 0xF | 0x0, 0xF004, 0x28);

            WriteCommonHeader(bw, 0x0 | 0x1, 0xF009, 0x10);

            WriteCoordinateSystem(bw);

            WriteCommonHeader(bw, 0x2, 0xF00A, 8);

            uint i = 0;

            i |= (uint)(index << 10);

            bw.Write(i);

            i = 0x00000005;

            bw.Write(i);
        }

        private static void WriteOptions(BinaryWriter bw, Shape shape)
        {
            long start = 0;

            long ls = 0;

            if (shape.ShapeType == ShapeType.Image)
            {
                // The instance part 8 * 0x10 | 0x3 puts 8, the number of options written below,
                // above version 3.
                WriteCommonHeader(bw, 8 * 0x10 | 0x3, 0xF00B, 0);

                start = bw.BaseStream.Position - 4;

                WriteOption(bw, 0x0004, 0x00000000);

                WriteOption(bw, 0x4104, ((ImageShape)shape).ImageIndex + 1);

                WriteOption(bw, 0x0181, 0x00000000);

                WriteOption(bw, 0x01BF, 0x00000000);

                WriteOption(bw, 0x01C0, 0x00000000);

                WriteOption(bw, 0x01CB, 0x00000000);

                WriteOption(bw, 0x01CE, 0x00000000);

                WriteOption(bw, 0x01FF, 0x00000000);
            }

            // For shapes that are not images, start stays 0, and no length is back-patched.
            long position = bw.BaseStream.Position;

            // For images, start is the offset of the size field, so ls counts the bytes after it:
            // eight 6-byte options give 48.
            ls = position - start - 4;

            if (shape.ShapeType == ShapeType.Image)
            {
                bw.BaseStream.Position = start;

                bw.Write((uint)ls);

                bw.BaseStream.Position = position;
            }

            WriteClientAnchor(bw, shape);
        }

        private static void WriteClientAnchor(BinaryWriter bw, Shape shape)
        {
            // The anchor body is nine ushorts, 18 bytes, which matches the 0x12 declared here.
            WriteCommonHeader(bw, 0x0 | 0x0, 0xF010, 0x12);

            bw.Write((ushort)0);

            bw.Write((ushort)shape.FirstColumn);

            bw.Write((ushort)shape.LeftInCell);

            bw.Write((ushort)shape.FirstRow);

            bw.Write((ushort)shape.TopInCell);

            bw.Write((ushort)shape.LastColumn);

            bw.Write((ushort)shape.RightInCell);

            bw.Write((ushort)shape.LastRow);

            bw.Write((ushort)shape.BottomInCell);

            WriteCommonHeader(bw, 0x0 | 0x0, 0xF011, 0);
        }

        private static void WriteOption(BinaryWriter bw, int propertyId, int value)
        {
            bw.Write((ushort)propertyId);

            bw.Write((uint)value);
        }

        private static void WriteCommonHeader(BinaryWriter bw, int instAndVer, int type, int size)
        {
            // The header is always 8 bytes, the size that CheckHeader requires when reading.
            bw.Write((ushort)instAndVer);

            bw.Write((ushort)type);

            bw.Write((uint)size);
        }

        public static void Write(BinaryWriter bw, Sheet sheet, int shapeIndex, TemplateProcessingContext context)
        {
            MsoDrawingContainer c = sheet.MsoDrawingContainer;

            // Only the call for shapeIndex 0 rebuilds the container, so callers must start at
            // index 0, and later indices reuse that layout.
            if (shapeIndex == 0)
            {
                MsoDrawing.WriteMsoDrawing(c, sheet.ResultShapes, sheet.Index + 1);
            }

            byte[] image = c.GetRecord(shapeIndex);

            bw.Write((ushort)236);

            bw.Write((ushort)image.Length);

            bw.Write(image);

            // Chart shapes emit their kept extra records and then the chart itself. Other unparsed
            // shapes emit only their kept records, and built shapes get a new object record.
            if (sheet.ResultShapes[shapeIndex] is ChartShape)
            {
                ((UnparsedShape)sheet.ResultShapes[shapeIndex]).AdditionalRecords.Write(context.Output);

                ((ChartShape)sheet.ResultShapes[shapeIndex]).Chart.Write(context);
            }
            else if (sheet.ResultShapes[shapeIndex] is UnparsedShape)
            {
                ((UnparsedShape)sheet.ResultShapes[shapeIndex]).AdditionalRecords.Write(context.Output);
            }
            else
            {
                MsoDrawing.WriteObjRecord(shapeIndex + 1, bw);
            }
        }

        private static void WriteObjRecord(int index, BinaryWriter bw)
        {
            // This is the record id that Read looks for after the drawing. The 26 that follows is
            // the byte count of the rest: five shorts and four ints, 10 + 16 = 26.
            bw.Write((ushort)0x005D);

            bw.Write((short)26);

            bw.Write((short)21);

            bw.Write((short)0x12);

            bw.Write((short)30);

            bw.Write((short)index);

            bw.Write((ushort)24593);

            bw.Write((int)0);

            bw.Write((int)0);

            bw.Write((int)0);

            bw.Write((int)0);
        }

        public static void Read(BinaryReader br, Sheet sheet)
        {
            // Every header and body consumed is subtracted from totalSize, and the walk ends when
            // it reaches 0.
            ushort totalSize = br.ReadUInt16();

            while (totalSize > 0)
            {
                CheckHeader(totalSize);

                br.ReadUInt16();

                ushort type = br.ReadUInt16();

                int length = br.ReadInt32();

                totalSize -= 8;

                // ReadContainer runs until the whole remaining size is used, not only the
                // container's own length, so after the first container the rest of the record is
                // read inside it.
                if (IsContainer(type))
                {
                    // A sheet's drawing starts with its 0xF002 container, whose first 0xF004 (the
                    // group shape) is skipped.
                    if (type == 0xF002)
                    {
                        shouldAdd = false;
                    }
                    ReadContainer(br, sheet, ref totalSize);
                }
                else
                {
                    if (type == 0xF004)
                    {
                        // shouldAdd is kept per thread and is reset at each sheet's 0xF002
                        // container. The first 0xF004 seen in each sheet (the group shape) is skipped.
                        if (shouldAdd)
                        {
                            CheckLength(length, totalSize);

                            // Stepping back over the header keeps it with the body, so the stored
                            // bytes form a complete record that Write can emit unchanged.
                            br.BaseStream.Position -= 8;

                            sheet.Shapes.Add(new UnparsedShape(br.ReadBytes(length + 8)));

                            totalSize -= (ushort)length;
                        }

                        // A skipped shape record's body is not consumed, so its children are read
                        // as the next records. Either way, later shape records are kept.
                        shouldAdd = true;
                    }
                    else
                    {
                        CheckLength(length, totalSize);
                        byte[] data = br.ReadBytes(length);
                        totalSize -= (ushort)length;
                    }
                }
            }

            // The next 2 bytes are peeked. If they are 0x005D, that record is read whole and
            // attached to the last shape; otherwise the stream steps back so the caller sees them.
            if (br.ReadUInt16() == 0x005D)
            {
                BiffRecord rec = new BiffRecord((short)0x005D, br.ReadBytes(br.ReadUInt16()));

                ((UnparsedShape)sheet.Shapes[sheet.Shapes.Count - 1]).AdditionalRecords.Add(rec);
            }
            else
            {
                br.BaseStream.Position -= 2;
            }
        }

        private static void ReadContainer(BinaryReader br, Sheet sheet, ref ushort size)
        {
            // The size counter is shared by ref, so bytes consumed at any nesting depth are
            // deducted from the caller's total.
            while (size > 0)
            {
                CheckHeader(size);

                br.ReadUInt16();

                ushort type = br.ReadUInt16();

                int length = br.ReadInt32();

                size -= 8;

                if (IsContainer(type))
                {
                    ReadContainer(br, sheet, ref size);
                }
                else
                {
                    if (type == 0xF004)
                    {
                        if (shouldAdd)
                        {
                            CheckLength(length, size);

                            br.BaseStream.Position -= 8;

                            sheet.Shapes.Add(new UnparsedShape(br.ReadBytes(length + 8)));

                            size -= (ushort)length;
                        }
                        else
                        {
                            shouldAdd = true;
                        }
                    }
                    else
                    {
                        CheckLength(length, size);

                        byte[] data = br.ReadBytes(length);

                        size -= (ushort)length;
                    }
                }
            }
        }
    }
}
