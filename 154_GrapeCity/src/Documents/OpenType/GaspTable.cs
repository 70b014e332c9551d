/*
 * Holds a small table of (maximum ppem, behavior) records read from big-endian bytes and writes it
 * back unchanged into a font being built, registering its table record.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType
{
  internal class GaspTable : TableBase
  {
    private readonly ushort[] maxPpems;
    private readonly Alignment2[] behaviors;
    private readonly int nRecords;
    private readonly ushort version;

    internal unsafe GaspTable(byte* p)
    {
      // Layout: version and record count as 16-bit values, then 4 bytes per record.
      version = BigEndian.ReadUInt16BigEndian(p);
      int nRecords = BigEndian.ReadUInt16AsInt32(p + 2);
      this.nRecords = nRecords;
      maxPpems = new ushort[nRecords];
      behaviors = new Alignment2[nRecords];

      p += 4;
      for (int i = 0; i < nRecords; i++)
      {
        maxPpems[i] = BigEndian.ReadUInt16BigEndian(p);
        behaviors[i] = (Alignment2)BigEndian.ReadUInt16BigEndian(p + 2);
        p += 4;
      }
    }

    internal void Write(FontWriter writer, List<TableRecord> records)
    {
      // Offset is taken before writing, and Length is computed before padding, so it covers only
      // the table bytes.
      TableRecord record = new TableRecord { Tag = TableTag.gasp, Offset = writer.Position };

      writer.EnsureCapacityAhead(nRecords * 4 + 4);
      writer.WriteUInt16(version);
      writer.WriteInt16(nRecords);
      for (int i = 0; i < nRecords; i++)
      {
        writer.WriteUInt16(maxPpems[i]);
        writer.WriteUInt16((ushort)behaviors[i]);
      }

      record.Length = writer.Position - record.Offset;
      records.Add(record);

      writer.PadToFourBytes();
    }

    /// <summary>
    /// These return the stored arrays themselves, so changes by a caller affect this table.
    /// </summary>
    public int RangeCount => nRecords;

    public ushort[] RangeMaxPpems => maxPpems;

    public Alignment2[] Behaviors => behaviors;
  }
}
