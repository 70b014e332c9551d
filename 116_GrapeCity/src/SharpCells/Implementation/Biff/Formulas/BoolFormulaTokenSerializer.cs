/*
 * Writes a boolean token as its id byte plus a value byte of 1 or 0. Read takes the byte after the
 * id, and any nonzero byte counts as true.
 */
using System.IO;
using GrapeCity.SharpCells.Implementation.Formulas;

namespace GrapeCity.SharpCells.Implementation.Biff.Formulas
{
	internal class BoolFormulaTokenSerializer : FormulaTokenSerializer
	{
		public override void Write(SerializationManager manager, FormulaSerializationContext context, Token token)
		{
			BinaryWriter binaryWriterCore = manager.BinaryWriter;
			BoolToken boolToken = (BoolToken)token;
			binaryWriterCore.Write((byte)boolToken.Id);
			binaryWriterCore.Write((byte)((!boolToken.Value) ? ((byte)0) : ((byte)1)));
		}

		public override Token Read(SerializationManager manager, FormulaSerializationContext context, FormulaTokenId id)
		{
			return new BoolToken(manager.BinaryReader.ReadByte() != 0);
		}
	}
}
