using System;
using GrapeCity.SharpCells.Implementation.Formulas;

namespace GrapeCity.SharpCells.Implementation.Biff.Biff8
{
	/// <summary>
	/// Steps through the tokens of a stored BIFF8 formula: each Next moves CurrentPosition to the
	/// next token's id byte and returns that id, and NonToken once the token bytes end (the data
	/// that array and memory tokens keep after them is not scanned).
	/// </summary>
	internal class FormulaScanner : Biff.FormulaScanner
	{
		public FormulaScanner(FormulaData d) : base(d)
		{
		}

		public override FormulaTokenId Next()
		{
			int position = CurrentPosition < 0 ? 0 : CurrentPosition + 1 + OperandSize(CurrentPosition);
			if (position >= Data.FormulaLength || position >= Data.Data.Length)
			{
				CurrentPosition = Data.FormulaLength;
				return FormulaTokenId.NonToken;
			}
			CurrentPosition = position;
			return (FormulaTokenId)Data.Data[position];
		}

		/// <summary>The number of bytes that follow the id byte of the token at a position.</summary>
		private int OperandSize(int position)
		{
			byte[] data = Data.Data;
			byte id = data[position];
			if (id >= 0x20)
			{
				// Operand tokens: the class bits do not change the size.
				switch (id & 0x1F | 0x20)
				{
					case 0x20: return 7;  // Array
					case 0x21: return 2;  // Func
					case 0x22: return 3;  // FuncVar
					case 0x23: return 4;  // Name
					case 0x24: return 4;  // Ref
					case 0x25: return 8;  // Area
					case 0x26: return 6;  // MemArea
					case 0x27: return 6;  // MemErr
					case 0x28: return 6;  // MemNoMem
					case 0x29: return 2;  // MemFunc
					case 0x2A: return 4;  // RefErr
					case 0x2B: return 8;  // AreaErr
					case 0x2C: return 4;  // RefN
					case 0x2D: return 8;  // AreaN
					case 0x2E: return 2;  // MemAreaN
					case 0x2F: return 2;  // MemNoMemN
					case 0x39: return 6;  // NameX
					case 0x3A: return 6;  // Ref3d
					case 0x3B: return 10; // Area3d
					case 0x3C: return 6;  // RefErr3d
					case 0x3D: return 10; // AreaErr3d
					default:
						throw new ApplicationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.GetString("FormulaReadError"), id, "formula scanner"));
				}
			}
			switch (id)
			{
				case 0x01: // Exp
				case 0x02: // Tbl
					return 4;
				case 0x17: // Str: character count, option flags, then one or two bytes a character
					return 2 + data[position + 1] * ((data[position + 2] & 1) != 0 ? 2 : 1);
				case 0x19: // Attr: flags and a word; a choose adds its jump table
					if ((data[position + 1] & 0x04) != 0)
						return 3 + (BitConverter.ToUInt16(data, position + 2) + 1) * 2;
					return 3;
				case 0x1C: // Err
				case 0x1D: // Bool
					return 1;
				case 0x1E: // Int
					return 2;
				case 0x1F: // Num
					return 8;
				default:   // operators, parentheses, missing argument
					return 0;
			}
		}
	}
}
