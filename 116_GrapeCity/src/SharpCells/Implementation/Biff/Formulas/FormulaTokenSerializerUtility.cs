/*
 * Encodes cell and area references in a compact form. Each cell has a 16-bit row, plus a column
 * byte followed by a flags byte, in which 128 marks the row as relative and 64 marks the column as
 * relative. Areas store both rows first and then both column/flag pairs, so a cell takes 4 bytes
 * and an area 8. Reads mirror writes field for field.
 */
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.Formulas
{
  internal sealed class FormulaTokenSerializerUtility
  {
    private const byte RowRel = 128;
    private const byte ColRel = 64;

    private FormulaTokenSerializerUtility()
    {
    }

    /// <summary>
    /// Order matters: row1, row2, col1+flags1, col2+flags2, exactly as WriteAreaA emits them.
    /// </summary>
    public static void ReadAreaA(BinaryReader br, ref CellReference c)
    {
      FormulaTokenSerializerUtility.ReadRow(br, ref c.Cell1);
      FormulaTokenSerializerUtility.ReadRow(br, ref c.Cell2);
      FormulaTokenSerializerUtility.ReadCol(br, ref c.Cell1);
      FormulaTokenSerializerUtility.ReadCol(br, ref c.Cell2);
    }

    public static void ReadCellA(BinaryReader br, ref CellReference.Cell c)
    {
      FormulaTokenSerializerUtility.ReadRow(br, ref c);
      FormulaTokenSerializerUtility.ReadCol(br, ref c);
    }

    public static void WriteCellA(BinaryWriter bw, CellReference.Cell c)
    {
      FormulaTokenSerializerUtility.WriteRow(bw, c);
      FormulaTokenSerializerUtility.WriteCol(bw, c);
    }

    public static void WriteAreaA(BinaryWriter bw, CellReference c)
    {
      FormulaTokenSerializerUtility.WriteRow(bw, c.Cell1);
      FormulaTokenSerializerUtility.WriteRow(bw, c.Cell2);
      FormulaTokenSerializerUtility.WriteCol(bw, c.Cell1);
      FormulaTokenSerializerUtility.WriteCol(bw, c.Cell2);
    }

    private static void ReadCol(BinaryReader br, ref CellReference.Cell c)
    {
      // The flags byte after the column also carries the row's relative bit, so a cell's
      // Row.IsRelative is set here and not in ReadRow.
      c.Col.Index = (int) br.ReadByte();
      byte num = br.ReadByte();
      c.Row.IsRelative = ((int) num & 128) != 0;
      c.Col.IsRelative = ((int) num & 64) != 0;
    }

    private static void ReadRow(BinaryReader br, ref CellReference.Cell c)
    {
      // Only the index is set here; the row's relative flag comes later from the column's flags
      // byte.
      c.Row.Index = (int) br.ReadUInt16();
    }

    private static void WriteRow(BinaryWriter bw, CellReference.Cell c)
    {
      bw.Write((ushort) c.Row.Index);
    }

    private static void WriteCol(BinaryWriter bw, CellReference.Cell c)
    {
      // The cast keeps the low byte, so column indexes must lie in 0–255 to round-trip; 256 would
      // be written as 0.
      bw.Write((byte) c.Col.Index);
      byte num = 0;
      if (c.Row.IsRelative)
        num |= (byte) 128;
      if (c.Col.IsRelative)
        num |= (byte) 64;
      bw.Write(num);
    }
  }
}
