/*
 * Serializes 3D single-cell reference tokens as the id byte, a 16-bit external sheet index, then
 * the 4-byte cell (row, column, flags). Read resolves the sheet index through the workbook's
 * ExternalData and decodes the cell into Cell1.
 */
using GrapeCity.SharpCells.Implementation.Formulas;
using System.IO;
using GrapeCity.SharpCells.Implementation.ExternalData;
namespace GrapeCity.SharpCells.Implementation.Biff.Formulas
{
  internal class Ref3dFormulaTokenSerializer : FormulaTokenSerializer
  {
    public override void Write(SerializationManager manager, FormulaSerializationContext context, Token token)
    {
      BinaryWriter binaryWriter = manager.BinaryWriter;
      Ref3dToken ref3dToken = (Ref3dToken) token;
      binaryWriter.Write((byte) ref3dToken.Id);
      binaryWriter.Write((ushort) ref3dToken.ExternalReference.ExternalSheet.BiffIndex);
      // Only Cell1 is written; this token holds a single cell.
      FormulaTokenSerializerUtility.WriteCellA(binaryWriter, ref3dToken.ExternalReference.CellReference.Cell1);
    }

    public override Token Read(SerializationManager manager, FormulaSerializationContext context, FormulaTokenId id)
    {
      BinaryReader binaryReader = manager.BinaryReader;
      Ref3dToken ref3dToken = new Ref3dToken();
      ref3dToken.ExternalReference = new ExternalReference();
      ref3dToken.ExternalReference.ExternalSheet = context.Workbook.ExternalData.GetExternalSheet((int) binaryReader.ReadUInt16());
      // ReadCellA fills Cell1 in place through the ref argument.
      FormulaTokenSerializerUtility.ReadCellA(binaryReader, ref ref3dToken.ExternalReference.CellReference.Cell1);
      return (Token) ref3dToken;
    }
  }
}
