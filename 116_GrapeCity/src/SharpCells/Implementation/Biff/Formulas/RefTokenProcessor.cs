/*
 * Edits a 4-byte cell reference in place inside a formula byte array at the given position. Each
 * read decodes the bytes through FormulaTokenSerializerUtility, and each write encodes back into
 * the same array through a new MemoryStream. Update and ConvertToAbsolute both read the cell,
 * change it and write it back.
 */
using GrapeCity.SharpCells.Implementation.Formulas;
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.Formulas
{
  internal class RefTokenProcessor : ITokenProcessor
  {
    private byte[] formula;
    private int position;

    public RefTokenProcessor(byte[] formula, int position)
    {
      this.formula = formula;
      this.position = position;
    }

    private CellReference.Cell Ref
    {
      get
      {
        BinaryReader binaryReader = new BinaryReader((Stream) new MemoryStream(this.formula));
        binaryReader.BaseStream.Position = (long) this.position;
        CellReference.Cell c = new CellReference.Cell();
        FormulaTokenSerializerUtility.ReadCellA(binaryReader, ref c);
        return c;
      }
      set
      {
        BinaryWriter bw = new BinaryWriter((Stream) new MemoryStream(this.formula));
        bw.BaseStream.Position = (long) this.position;
        FormulaTokenSerializerUtility.WriteCellA(bw, value);
      }
    }

    public void Update(CellReference cellReference, ShiftDirection shift, bool grow)
    {
      CellReference.Cell cell = this.Ref;
      cell.Update(cellReference, shift, grow);
      // The result must be written back, because Ref yields a decoded value rather than a view of
      // the bytes.
      this.Ref = cell;
    }

    /// <summary>
    /// Adds the base cell's index to each relative part. For example, a relative column 2 with base
    /// column 5 becomes absolute column 7. Parts that are not relative keep their index.
    /// </summary>
    public void ConvertToAbsolute(CellReference.Cell baseCell)
    {
      CellReference.Cell cell = this.Ref;
      if (cell.Col.IsRelative)
      {
        cell.Col.IsAbsolute = true;
        cell.Col.Index += baseCell.Col.Index;
      }
      if (cell.Row.IsRelative)
      {
        cell.Row.IsAbsolute = true;
        cell.Row.Index += baseCell.Row.Index;
      }
      this.Ref = cell;
    }
  }
}
