/*
 * Serializes array-constant tokens in two parts: an 8-byte fixed part in the token stream, and the
 * cell values kept at a separate post-data position. Read jumps to context.LastPostDataPosition to
 * read the values. It then moves that mark past them, so the next array token reads its own
 * values, and returns to the token stream.
 */
using System.IO;
using GrapeCity.SharpCells.Implementation.Formulas;

namespace GrapeCity.SharpCells.Implementation.Biff.Formulas
{
    internal class ArrayFormulaTokenSerializer : PostDataFormulaTokenSerializer
    {
        public override void Write(SerializationManager manager, FormulaSerializationContext context, Token token)
        {
            BinaryWriter bw = manager.BinaryWriter;
            ArrayToken at = (ArrayToken)token;
            bw.Write((byte)at.Id);
            // The column count has only one byte, so 256 is stored as 0, and Read maps 0 back to
            // 256.
            bw.Write((byte)(at.ColumnCount == 256 ? 0 : at.ColumnCount));
            bw.Write((ushort)at.RowCount);
            // Four zero bytes pad the fixed part, and Read skips them.
            byte[] empty = new byte[4];
            bw.Write(empty);
        }

        public override Token Read(SerializationManager manager, FormulaSerializationContext context, FormulaTokenId id)
        {
            BinaryReader br = manager.BinaryReader;
            ArrayToken array = new ArrayToken();
            byte b = br.ReadByte();
            array.ColumnCount = b != 0 ? b : 256;
            array.RowCount = br.ReadUInt16();
            br.ReadBytes(4);
            ReadPostData(br, array, context);
            return array;
        }

        public override void WritePostData(BinaryWriter bw, Token token)
        {
            ArrayToken at = (ArrayToken)token;
            // There is one entry per cell, ColumnCount times RowCount, for example 6 for a 3 by 2
            // array. Each entry is a marker byte, 1 for a double and 2 otherwise, followed by the
            // value. Strings use BinaryWriter's length-prefixed form, which ReadString matches.
            for (int i = 0; i < (at.ColumnCount * at.RowCount); i++)
            {
                if (at.Array[i] is double)
                {
                    bw.Write((byte)0x01);
                    bw.Write((double)at.Array[i]);
                }
                else
                {
                    bw.Write((byte)0x02);
                    bw.Write((string)at.Array[i]);
                }
            }
        }

        private void ReadPostData(BinaryReader br, ArrayToken t, FormulaSerializationContext context)
        {
            long pos = br.BaseStream.Position;
            br.BaseStream.Position = context.LastPostDataPosition;
            for (int i = 0; i < t.ColumnCount * t.RowCount; i++)
            {
                // Any marker other than 1 is read as a string.
                if (br.ReadByte() == 0x01)
                {
                    t.Array.Add(br.ReadDouble());
                }
                else
                {
                    t.Array.Add(br.ReadString());
                }
            }
            context.LastPostDataPosition = br.BaseStream.Position;
            // Restoring the saved position lets the caller go on with the token that follows the
            // fixed part.
            br.BaseStream.Position = pos;
        }
    }
}
