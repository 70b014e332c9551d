/*
 * Holds a font's control values as signed 16-bit numbers converted from big-endian, built from a
 * managed array or from a raw pointer. It writes them back with a matching table record followed
 * by padding to four bytes.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType;

internal class CvtTable : FontTable
{
    private readonly short[] controlValues;

    internal short[] ControlValues => controlValues;

    internal unsafe CvtTable(byte[] data) : base(data, TableTag.cvt)
    {
        // Two bytes per value; an odd trailing byte is dropped, e.g. 7 bytes give 3 values.
        int count = data.Length >> 1;
        short[] array = new short[count];
        fixed (short* ptr = array)
        {
            fixed (byte* pSrc = data)
            {
                BigEndian.CopySwappingBytes(pSrc, (byte*)ptr, count);
            }
        }
        controlValues = array;
    }

    internal unsafe CvtTable(byte* data, int length) : base(data, length, TableTag.cvt)
    {
        length >>= 1;
        short[] array = new short[length];
        fixed (short* value = array)
        {
            BigEndian.CopySwappingBytes(data, (byte*)value, length);
        }
        controlValues = array;
    }

    internal void WriteTable(FontWriter writer, List<TableRecord> records)
    {
        TableRecord item = new TableRecord
        {
            Tag = TableTag.cvt,
            Offset = writer.Position
        };
        writer.WriteInt16Array(this.ControlValues);
        item.Length = writer.Position - item.Offset;
        records.Add(item);
        writer.PadToFourBytes();
    }
}
