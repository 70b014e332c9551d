/*
 * Handles attribute tokens, whose first data byte selects a subtype. Read dispatches on that byte
 * to one reader per subtype. Most readers only consume their data bytes and return a marker token.
 * The choose and if readers turn stored offsets into absolute stream positions, and the space
 * reader also pushes its token onto a stack in the context. Write supports only the sum subtype
 * and throws for every other subtype.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.SharpCells.Implementation.Formulas;

namespace GrapeCity.SharpCells.Implementation.Biff.Formulas
{
	internal class AttrFormulaTokenSerializer : FormulaTokenSerializer
	{
		public override void Write(SerializationManager manager, FormulaSerializationContext context, Token token)
		{
			AttrToken attrToken = (AttrToken)token;
			if (attrToken.Attr == AttrToken.AttrType.Sum)
			{
				WriteSum(manager, context, attrToken);
				return;
			}
			throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("FormulaWriteError"), token.Id.ToString(), "AttrToken = " + attrToken.ToString()));
		}

		public override Token Read(SerializationManager manager, FormulaSerializationContext context, FormulaTokenId id)
		{
			AttrToken.AttrType attrType = (AttrToken.AttrType)manager.BinaryReader.ReadByte();
			switch (attrType)
			{
				case AttrToken.AttrType.Semi:
					return ReadSemi(manager, context);
				case AttrToken.AttrType.Goto:
					return ReadGoto(manager, context);
				case AttrToken.AttrType.Choose:
					return ReadChoose(manager, context);
				case AttrToken.AttrType.If:
					return ReadIf(manager, context);
				case AttrToken.AttrType.Space:
					return ReadSpace(manager, context);
				case AttrToken.AttrType.Sum:
					return ReadSum(manager, context);
				case AttrToken.AttrType.Empty:
				case AttrToken.AttrType.Baxcel:
					// Empty and Baxcel are recognized but rejected with a read error, while
					// unlisted values fall through to an internal error.
					throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("FormulaReadError"), string.Empty, "AttrType = " + attrType.ToString()));
				default:
					throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("InternalError"), 109, "AttrType = " + attrType.ToString()));
			}
		}

		private Token ReadSemi(SerializationManager manager, FormulaSerializationContext context)
		{
			SpaceAttrToken result = new SpaceAttrToken();
			// The two data bytes are read and thrown away so the stream stays aligned on the next
			// token.
			manager.BinaryReader.ReadUInt16();
			return result;
		}

		private Token ReadGoto(SerializationManager manager, FormulaSerializationContext context)
		{
			SpaceAttrToken result = new SpaceAttrToken();
			manager.BinaryReader.ReadUInt16();
			return result;
		}

		private ChooseOperatorToken ReadChoose(SerializationManager manager, FormulaSerializationContext context)
		{
			ChooseOperatorToken chooseOperatorToken = new ChooseOperatorToken();
			BinaryReader binaryReader = manager.BinaryReader;
			ushort num = binaryReader.ReadUInt16();
			// The count field is one less than the number of offsets stored. Each offset is
			// relative to the position just after the count. For example, a count of 2 read ending
			// at 100 gives three offsets, and offsets 6, 9 and 12 become 106, 109 and 112.
			chooseOperatorToken.Positions = new long[num + 1];
			long position = binaryReader.BaseStream.Position;
			for (int i = 0; i < chooseOperatorToken.Positions.Length; i++)
			{
				ushort num2 = binaryReader.ReadUInt16();
				chooseOperatorToken.Positions[i] = position + (long)num2;
			}
			return chooseOperatorToken;
		}

		private Token ReadIf(SerializationManager manager, FormulaSerializationContext context)
		{
			IfOperatorToken ifOperatorToken = new IfOperatorToken();
			ifOperatorToken.FalsePosition = manager.BinaryReader.ReadUInt16();
			// The offset is made absolute by adding the stream position just after the offset
			// field, so an offset of 20 read ending at 50 gives 70.
			ifOperatorToken.FalsePosition = ifOperatorToken.FalsePosition + manager.BinaryReader.BaseStream.Position;
			return ifOperatorToken;
		}

		private Token ReadSpace(SerializationManager manager, FormulaSerializationContext context)
		{
			SpaceAttrToken spaceAttrToken = new SpaceAttrToken();
			spaceAttrToken.Space = (SpaceAttrToken.SpaceType)manager.BinaryReader.ReadByte();
			spaceAttrToken.SpaceCount = manager.BinaryReader.ReadByte();
			// The token is also kept on the context's stack so it can be retrieved there later.
			context.SpaceTokensStack.Push(spaceAttrToken);
			return spaceAttrToken;
		}

		private Token ReadSum(SerializationManager manager, FormulaSerializationContext context)
		{
			// Two data bytes are skipped; the sum token carries no data.
			manager.BinaryReader.ReadInt16();
			return new SumAttrToken();
		}

		private void WriteSum(SerializationManager manager, FormulaSerializationContext context, AttrToken token)
		{
			BinaryWriter binaryWriter = manager.BinaryWriter;
			// Four bytes go out: two single bytes and a zero ushort. This matches a read of one
			// byte by the caller, one type byte in Read and the two bytes ReadSum skips.
			binaryWriter.Write((byte)25);
			binaryWriter.Write((byte)16);
			binaryWriter.Write((ushort)0);
		}
	}
}
