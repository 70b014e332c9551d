/*
 * Attribute token that records a kind of whitespace and how many characters of it there are.
 */
using System;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	internal class SpaceAttrToken : AttrToken
	{
		public enum SpaceType : byte
		{
			Space = 0x00,
			Enter = 0x01,
			PreSpace = 0x02,
			PreEnter = 0x03,
			PostSpace = 0x04,
			PostEnter = 0x05,
			PreFormulaSpace = 0x06
		}

		public SpaceType Space;
		public int SpaceCount;

		public SpaceAttrToken() : base( AttrType.Space )
		{
		}

		public override void EvaluateString( EvaluationContext context, CultureInfo culture )
		{
			// Rendering throws NotSupportedException, so Evaluator fails on any token list that
			// still holds one of these tokens.
			throw new NotSupportedException();
		}

		public override string GetName( CultureInfo culture )
		{
			return string.Empty;
		}
	}
}
