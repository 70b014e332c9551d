/*
 * Serializes memory-area tokens MemArea, MemAreaN and MemFunc, each carrying a 16-bit length.
 * MemArea also has four placeholder bytes before the length. Its rectangle list lives in a
 * post-data block stored after the token stream. Read pulls that block from
 * context.LastPostDataPosition and advances it, so blocks are consumed in token order. Write emits
 * only the token part; rectangles go out separately through WritePostData, which must be called in
 * the same token order.
 */
using GrapeCity.SharpCells.Implementation.Formulas;
using System;
using System.Globalization;
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.Formulas
{
  internal class MemFormulaTokenSerializer : PostDataFormulaTokenSerializer
  {
    public override void Write(SerializationManager manager, FormulaSerializationContext context, Token token)
    {
      BinaryWriter binaryWriter = manager.BinaryWriter;
      binaryWriter.Write((byte) token.Id);
      switch (token.Id)
      {
        case FormulaTokenId.MemArea:
          // The literal 0 is an int, so this writes four zero bytes, matching the four bytes Read
          // skips.
          binaryWriter.Write(0);
          binaryWriter.Write(((MemAreaToken) token).reflen);
          break;
        case FormulaTokenId.MemAreaN:
          binaryWriter.Write(((MemAreaToken) token).reflen);
          break;
        case FormulaTokenId.MemFunc:
          binaryWriter.Write(((MemFuncToken) token).reflen);
          break;
        default:
          throw new ArgumentException(string.Format((IFormatProvider) CultureInfo.InvariantCulture, Resources.GetString("FormulaWriteError"), (object) token.Id, (object) nameof (MemFormulaTokenSerializer)));
      }
    }

    /// <summary>
    /// Each rectangle takes 6 bytes: first and last row as 16-bit values, then first and last
    /// column as single bytes, the same layout WriteRectangle produces.
    /// </summary>
    private MemAreaToken.Rectangle ReadRectangle(BinaryReader br)
    {
      MemAreaToken.Rectangle rectangle;
      rectangle.FirstRow = br.ReadUInt16();
      rectangle.LastRow = br.ReadUInt16();
      rectangle.FirstColumn = br.ReadByte();
      rectangle.LastColumn = br.ReadByte();
      return rectangle;
    }

    private void WriteRectangle(BinaryWriter bw, MemAreaToken.Rectangle rect)
    {
      bw.Write(rect.FirstRow);
      bw.Write(rect.LastRow);
      bw.Write(rect.FirstColumn);
      bw.Write(rect.LastColumn);
    }

    public override Token Read(SerializationManager manager, FormulaSerializationContext context, FormulaTokenId id)
    {
      BinaryReader binaryReader = manager.BinaryReader;
      switch (id)
      {
        case FormulaTokenId.MemArea:
          // Skips the four placeholder bytes that Write fills with zeros.
          binaryReader.ReadBytes(4);
          MemAreaToken tkn = new MemAreaToken(binaryReader.ReadUInt16());
          // Only MemArea pulls rectangles from the post-data area; MemAreaN and MemFunc carry just
          // the length.
          this.ReadPostData(binaryReader, tkn, context);
          return (Token) tkn;
        case FormulaTokenId.MemAreaN:
          return (Token) new MemAreaToken(binaryReader.ReadUInt16());
        case FormulaTokenId.MemFunc:
          return (Token) new MemFuncToken(binaryReader.ReadUInt16());
        default:
          throw new ArgumentException(string.Format((IFormatProvider) CultureInfo.InvariantCulture, Resources.GetString("FormulaReadToken"), (object) id, (object) nameof (MemFormulaTokenSerializer)));
      }
    }

    /// <summary>
    /// Writes the rectangle count, then each rectangle. The block must be emitted in the order the
    /// tokens appear, because ReadPostData consumes blocks sequentially.
    /// </summary>
    public override void WritePostData(BinaryWriter bw, Token token)
    {
      MemAreaToken memAreaToken = (MemAreaToken) token;
      bw.Write(memAreaToken.RectNum);
      for (int index = 0; index < memAreaToken.RectNum; ++index)
        this.WriteRectangle(bw, (MemAreaToken.Rectangle) memAreaToken.RectanglesArray[index]);
    }

    /// <summary>
    /// Jumps to the saved post-data offset and reads the count and rectangles. It then stores the
    /// new offset for the next MemArea token and restores the stream so token parsing resumes where
    /// it was. For example, with an offset of 100 and 2 rectangles it reads 2 + 2×6 = 14 bytes and
    /// leaves the offset at 114.
    /// </summary>
    public void ReadPostData(BinaryReader br, MemAreaToken tkn, FormulaSerializationContext context)
    {
      long position = br.BaseStream.Position;
      br.BaseStream.Position = context.LastPostDataPosition;
      tkn.RectNum = br.ReadUInt16();
      for (int index = 0; index < tkn.RectNum; ++index)
        tkn.RectanglesArray.Add((object) this.ReadRectangle(br));
      context.LastPostDataPosition = br.BaseStream.Position;
      // Restoring the position is required, or the next token would be read from inside the
      // post-data area.
      br.BaseStream.Position = position;
    }
  }
}
