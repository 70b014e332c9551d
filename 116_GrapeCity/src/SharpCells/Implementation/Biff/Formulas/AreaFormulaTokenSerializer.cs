/*
 * Writes and reads 2-D area tokens as a class-adjusted id byte followed by the area. On reading,
 * it picks the token type from the id that the caller has already consumed.
 */
using System;
using System.Globalization;
using System.IO;
using GrapeCity.SharpCells.Implementation.Formulas;

namespace GrapeCity.SharpCells.Implementation.Biff.Formulas
{
	internal class AreaFormulaTokenSerializer : FormulaTokenSerializer
	{
		public override void Write(SerializationManager manager, FormulaSerializationContext context, Token token)
		{
			BinaryWriter bw = manager.BinaryWriter;
			AreaToken area = (AreaToken)token;
			// The low five bits of the id are kept and 0x20 is added, which gives the reference
			// form. The array and value forms add a further 0x20 or 0x40. For example, an id of
			// 0x25 gives 0x25, 0x45 or 0x65.
			byte id = (byte)(((byte)area.Id & 0x1F) + 0x20);
			switch (area.TokenClass)
			{
				case TokenClass.Reference:
					bw.Write(id);
					break;
				case TokenClass.Array:
					bw.Write((byte)(id + 0x20));
					break;
				case TokenClass.Value:
					bw.Write((byte)(id + 0x40));
					break;
				default:
					throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("InternalError"), 106, "Token class is " + area.TokenClass.ToString()));
			}
			FormulaTokenSerializerUtility.WriteAreaA(bw, area.CellReference);
		}

		public override Token Read(SerializationManager manager, FormulaSerializationContext context, FormulaTokenId id)
		{
			BinaryReader br = manager.BinaryReader;
			CellReference cr = CellReference.Empty;
			FormulaTokenSerializerUtility.ReadAreaA(br, ref cr);
			return CreateToken(id, cr);
		}

		/// <summary>
		/// Each group of three ids, the plain, V and A forms, maps to one token type. Only the cell
		/// reference is set, and any id outside the nine listed throws.
		/// </summary>
		private Token CreateToken(FormulaTokenId id, CellReference cr)
		{
			switch (id)
			{
				case FormulaTokenId.Area:
				case FormulaTokenId.AreaV:
				case FormulaTokenId.AreaA:
					return new AreaToken() { CellReference = cr };
				
				case FormulaTokenId.AreaN:
				case FormulaTokenId.AreaNV:
				case FormulaTokenId.AreaNA:
					return new AreaNToken() { CellReference = cr };

				case FormulaTokenId.AreaErr:
				case FormulaTokenId.AreaErrV:
				case FormulaTokenId.AreaErrA:
					return new AreaErrToken() { CellReference = cr };

				default:
					throw new ArgumentOutOfRangeException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("InternalError"), 107, "AreaTokenSerializer can't create token " + id.ToString()));
			}
		}
	}
}
