/*
 * Writes an error token as its id byte plus a one-byte error code. Read takes the byte after the
 * id and casts it back to a BoolErr value.
 */
using System.IO;
using GrapeCity.SharpCells.Implementation.Formulas;

namespace GrapeCity.SharpCells.Implementation.Biff.Formulas
{
	internal class ErrFormulaTokenSerializer : FormulaTokenSerializer
	{
		public override void Write(SerializationManager manager, FormulaSerializationContext context, Token token)
		{
			BinaryWriter binaryWriterCore = manager.BinaryWriter;
			ErrToken errToken = (ErrToken)token;
			binaryWriterCore.Write((byte)errToken.Id);
			binaryWriterCore.Write((byte)errToken.Value);
		}

		public override Token Read(SerializationManager manager, FormulaSerializationContext context, FormulaTokenId id)
		{
			return new ErrToken((BoolErr)manager.BinaryReader.ReadByte());
		}
	}
}
