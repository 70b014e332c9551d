/*
 * Escapes and unescapes double quotes inside formula string literals.
 */
using System;
using GrapeCity.SharpCells.Implementation.Formulas.Parsing;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	internal sealed class FormulaUtility
	{
		private FormulaUtility()
		{ }

		public static string EncodeStringLiteral( string s )
		{
			// Each quote is doubled, so He said "hi" becomes He said ""hi"".
			return s.Replace( "\"", "\"\"" );
		}

		public static string DecodeStringLiteral( string s )
		{
			return s.Replace( "\"\"", "\"" );
		}
	}
}
