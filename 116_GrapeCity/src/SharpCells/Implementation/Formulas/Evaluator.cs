/*
 * Turns a postfix token list into formula text: each token pushes or pops StringBuilders on the
 * stack of a fresh context.
 */
using System;
using System.Collections;
using System.Text;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	internal sealed class Evaluator
	{
		public static string EvaluateString( IList tokens, ReferenceStyle rs, CultureInfo culture )
		{
			return EvaluateString( tokens, rs, 0, tokens.Count, culture );
		}

		public static string EvaluateString( IList tokens, ReferenceStyle rs, int start, int count, CultureInfo culture )
		{
			EvaluationContext context = new EvaluationContext();
			context.CurrentToken = start;
			context.ReferenceStyle = rs;

			// Only tokens from start up to start + count - 1 run; the rest of the list is ignored.
			while ( context.CurrentToken < start + count )
			{
				( (Token)tokens[ context.CurrentToken ] ).EvaluateString( context, culture );
				context.CurrentToken++;
			}

			// The top builder is the result; an empty range leaves the stack empty and gives an
			// empty string.
			if ( context.Stack.Count > 0 )
				return ( (StringBuilder)context.Stack.Pop() ).ToString();
			return string.Empty;
		}
	}
}
