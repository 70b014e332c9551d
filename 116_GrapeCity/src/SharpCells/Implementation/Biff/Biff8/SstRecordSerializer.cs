/*
 * Writes the workbook's shared string table and reads it back. Write first gathers the distinct
 * strings of all label cells into the context's Sst list, counting every such cell. It then writes
 * the strings as UTF-16 into one record with id 0xfc followed by as many records with id 60 as the
 * size limits require. Read gets the joined record data from ByteSplitter and reads the strings in
 * order into Sst.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.Biff8
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.IO;
    using System.Text;

    internal sealed class SstRecordSerializer : RecordSerializer
    {
        public SstRecordSerializer() : base(RecordId.Sst)
        {
        }

        public override void Read(Biff.SerializationManager manager, Context context)
        {
            WorkbookContext context2 = (WorkbookContext) context;
            ByteSplitter splitter = new ByteSplitter();
            BinaryReader reader = new BinaryReader(new MemoryStream(splitter.ReadStrings(manager.BinaryReader, (ushort) this.Id)));
            // The total count is skipped. Only the unique count bounds the loop, which also stops
            // at the end of the data.
            reader.ReadUInt32();
            uint num = reader.ReadUInt32();
            for (int i = 0; (i < num) && (reader.BaseStream.Position < reader.BaseStream.Length); i++)
            {
                context2.Sst.Add(Utility.ReadN2UnicodeString(reader));
            }
        }

        public override void Write(Biff.SerializationManager manager, Context context)
        {
            WorkbookContext context2 = (WorkbookContext) context;
            BuildSst(context2);
            WriteSst(manager, context2);
        }

        /// <summary>
        /// Cells are visited sheet by sheet and row by row. A value enters Sst only the first time
        /// it is seen, but every cell counts: cells "a", "b", "a" give StringsCount 3 and Sst ["a",
        /// "b"].
        /// </summary>
        private static void BuildSst(WorkbookContext wbc)
        {
            uint num = 0;
            foreach (SheetData data in wbc.Workbook.Sheets)
            {
                if (data.Type == SheetType.Worksheet)
                {
                    foreach (SortedList<int, Cell> row in ((WorksheetData) data).InternalRows)
                    {
                        foreach (Cell cell in row.Values)
                        {
                            if ((cell.CellType == CellType.Label) || (cell.CellType == CellType.LabelSst))
                            {
                                num++;
                                if (!wbc.Sst.Contains((string) cell.Value))
                                {
                                    wbc.Sst.Add((string) cell.Value);
                                }
                            }
                        }
                    }
                }
            }
            wbc.StringsCount = num;
        }

        private static void WriteSst(Biff.SerializationManager manager, WorkbookContext wbc)
        {
            int num6 = 0;
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            wbc.StringPositions.Add((long) writer.BaseStream.Position);
            byte[] buffer = null;
            bool flag = false;
            bool flag2 = true;
            MemoryStream output = new MemoryStream(0x2023);
            int index = 0;
            // num4 caps a record body at 0x2017 for the first record, whose 8 bytes of counts take
            // room, and at 0x201f, 8 more, after that.
            int num4 = 0x2017;
            StringEnumerator enumerator = wbc.Sst.GetEnumerator();
            if (enumerator.MoveNext())
            {
                string current = enumerator.Current;
                num6 = (short) current.Length;
                buffer = Encoding.Unicode.GetBytes(current);
                index = 0;
            }
            while (!flag)
            {
                if ((buffer != null) && (index < buffer.Length))
                {
                    // A string's first piece gets its character count and flag 1. A piece carried
                    // into a new record gets only the flag byte.
                    if (index == 0)
                    {
                        output.WriteByte((byte) num6);
                        output.WriteByte((byte) (num6 >> 8));
                        output.WriteByte(1);
                    }
                    else
                    {
                        output.WriteByte(1);
                    }
                    int count = (int) Math.Min((long) (buffer.Length - index), num4 - output.Position);
                    // The count is trimmed to an even number so no two-byte character is split
                    // between records. With 10 bytes of room and 30 left, 10 go here and 20 follow
                    // a flag byte in the next record.
                    if ((count > 0) && ((count % 2) != 0))
                    {
                        count--;
                    }
                    output.Write(buffer, index, count);
                    index += count;
                }
                bool flag3 = false;
                if (buffer == null)
                {
                    flag3 = true;
                }
                else if (index == buffer.Length)
                {
                    flag3 = true;
                }
                if (flag3)
                {
                    flag = !enumerator.MoveNext();
                    if (!flag)
                    {
                        string str2 = enumerator.Current;
                        buffer = Encoding.Unicode.GetBytes(str2);
                        index = 0;
                        num6 = (short) str2.Length;
                    }
                }
                // A record is flushed once its body is within 5 bytes of num4, or when the strings
                // run out.
                if ((output.Position >= (num4 - 5)) | flag)
                {
                    if (flag2)
                    {
                        writer.Write((ushort) 0xfc);
                        writer.Write((short) (8L + output.Position));
                        // The first record carries the cell count and the distinct count ahead of
                        // its data, which is why its length is 8 + output.Position. With no
                        // strings at all, only this record is written, with length 8.
                        writer.Write(wbc.StringsCount);
                        writer.Write(wbc.Sst.Count);
                        num4 = 0x201f;
                        flag2 = false;
                    }
                    else
                    {
                        writer.Write((ushort) 60);
                        writer.Write((short) output.Position);
                    }
                    writer.Write(output.GetBuffer(), 0, (int) output.Position);
                    output.Position = 0L;
                }
            }
            // The whole table reaches the manager's writer only once it is complete.
            manager.BinaryWriter.Write(stream.ToArray());
        }
    }
}
