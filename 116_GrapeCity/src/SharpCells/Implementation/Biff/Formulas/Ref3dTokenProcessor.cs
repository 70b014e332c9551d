/*
 * Edits a 3D cell reference in place inside a raw formula byte array. At position come two bytes
 * of external sheet index, followed by the 4-byte cell. Each property access wraps the shared
 * array in a new MemoryStream, so reads decode the current bytes and writes go straight into the
 * array. Update shifts the cell only when the given sheet is the same object as ExternalSheet,
 * which must be assigned first.
 */
using System.IO;
using GrapeCity.SharpCells.Implementation.ExternalData;
using GrapeCity.SharpCells.Implementation.Formulas;
namespace GrapeCity.SharpCells.Implementation.Biff.Formulas
{
  internal class Ref3dTokenProcessor : IToken3dProcessor
  {
    private byte[] formula;
    private int position;
    /// <summary>
    /// Not read from the array; it stays null until set, so Update with a non-null sheet does
    /// nothing until ExternalSheet is assigned.
    /// </summary>
    private ExternalSheet externalSheet;

    public Ref3dTokenProcessor(byte[] formula, int position)
    {
      this.formula = formula;
      this.position = position;
    }

    public ExternalSheet ExternalSheet
    {
      get
      {
        return this.externalSheet;
      }
      set
      {
        this.externalSheet = value;
        // Assigning the sheet also writes its BIFF index into the array.
        this.ExternSheetIndex = this.externalSheet.BiffIndex;
      }
    }

    public int ExternSheetIndex
    {
      get
      {
        return (int) System.BitConverter.ToUInt16(this.formula, this.position);
      }
      set
      {
        // A MemoryStream over an existing array writes into that array and cannot grow, so
        // position + 2 must lie within it.
        new BinaryWriter((Stream) new MemoryStream(this.formula))
        {
          BaseStream = {
            Position = ((long) this.position)
          }
        }.Write((ushort) value);
      }
    }

    private CellReference.Cell Ref
    {
      get
      {
        BinaryReader binaryReader = new BinaryReader((Stream) new MemoryStream(this.formula));
        // Skips the two-byte sheet index that precedes the cell.
        binaryReader.BaseStream.Position = (long) (this.position + 2);
        CellReference.Cell c = new CellReference.Cell();
        FormulaTokenSerializerUtility.ReadCellA(binaryReader, ref c);
        return c;
      }
      set
      {
        BinaryWriter bw = new BinaryWriter((Stream) new MemoryStream(this.formula));
        bw.BaseStream.Position = (long) (this.position + 2);
        FormulaTokenSerializerUtility.WriteCellA(bw, value);
      }
    }

    public void Update(CellReference cellReference, ShiftDirection shift, bool grow, ExternalSheet updated)
    {
      // Compares references, so a different ExternalSheet instance for the same sheet is ignored.
      if ((object) updated != (object) this.ExternalSheet)
        return;
      CellReference.Cell cell = this.Ref;
      cell.Update(cellReference, shift, grow);
      // The shifted cell must be written back, because Ref returns a value decoded from the bytes
      // and not a view of them.
      this.Ref = cell;
    }
  }
}
