/*
 * Renders infix operators from postfix order: it pops two operand strings, joins them around its
 * operator symbol and pushes the result back.
 */
using System;
using System.Text;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	internal class BinaryOperatorToken : Token
	{
		public BinaryOperatorToken( FormulaTokenId id ) : base( id )
		{
		}

		public override void EvaluateString( EvaluationContext context, CultureInfo culture )
		{
			// The right operand was pushed last, so it is popped first: for tokens 1, 2, Add, s2
			// is "2", s1 is "1" and the result is "1+2".
			StringBuilder s2 = (StringBuilder)context.Stack.Pop();
			StringBuilder s1 = (StringBuilder)context.Stack.Pop();
			// PreString goes between the left operand and the symbol.
			s1.Append( PreString );
			s1.Append( GetName( culture ) );
			s1.Append( s2.ToString() );
			context.Stack.Push( s1 );
		}

		/// <summary>
		/// Intersection renders as a single space and union as a comma; any id not listed here
		/// throws ApplicationException.
		/// </summary>
		public override string GetName( CultureInfo culture )
		{
			switch ( Id )
			{
				case FormulaTokenId.Add:
					return "+";

				case FormulaTokenId.Sub:
					return "-";
				case FormulaTokenId.Mul:
					return "*";
				case FormulaTokenId.Div:
					return "/";
				case FormulaTokenId.Power:
					return "^";
				case FormulaTokenId.Concat:
					return "&";
				case FormulaTokenId.LT:
					return "<";
				case FormulaTokenId.LE:
					return "<=";
				case FormulaTokenId.EQ:
					return "=";
				case FormulaTokenId.GE:
					return ">=";
				case FormulaTokenId.GT:
					return ">";
				case FormulaTokenId.NE:
					return "<>";
				case FormulaTokenId.Isect:
					return " ";
				case FormulaTokenId.Union:
					return ",";
				case FormulaTokenId.Range:
					return ":";

				default:
					throw new ApplicationException( string.Format( CultureInfo.InvariantCulture, Resources.GetString( "InternalError" ), 0x8d, "Unknown value of Formula Token ID " + Id.ToString() ) );

			}
		}
	}
}
