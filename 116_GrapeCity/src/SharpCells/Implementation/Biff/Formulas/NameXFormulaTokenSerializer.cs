/*
 * Serializes external-name tokens as the id byte, the external sheet's BIFF index, the name's BIFF
 * index and a zero word. Read resolves the two indexes through the workbook's ExternalData and
 * keeps the given id on the token.
 */
using GrapeCity.SharpCells.Implementation.Formulas;
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.Formulas
{
  internal class NameXFormulaTokenSerializer : FormulaTokenSerializer
  {
    public override void Write(SerializationManager manager, FormulaSerializationContext context, Token token)
    {
      BinaryWriter binaryWriter = manager.BinaryWriter;
      NameXToken nameXToken = (NameXToken) token;
      binaryWriter.Write((byte) nameXToken.Id);
      binaryWriter.Write((ushort) nameXToken.ExternalName.Sheet.BiffIndex);
      binaryWriter.Write((ushort) nameXToken.ExternalName.BiffIndex);
      binaryWriter.Write((ushort) 0);
    }

    public override Token Read(SerializationManager manager, FormulaSerializationContext context, FormulaTokenId id)
    {
      BinaryReader binaryReader = manager.BinaryReader;
      int sheetIndex = (int) binaryReader.ReadUInt16();
      int index = (int) binaryReader.ReadUInt16();
      // The third field is read only to move the stream past it.
      int num = (int) binaryReader.ReadInt16();
      return (Token) new NameXToken(id)
      {
        ExternalName = context.Workbook.ExternalData.GetExternalName(sheetIndex, index)
      };
    }
  }
}
