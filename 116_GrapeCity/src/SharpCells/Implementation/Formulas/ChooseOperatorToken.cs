/*
 * Renders a CHOOSE call: the index expression comes from the stack, and each choice is a separate
 * token list that is rendered on its own.
 */
using System;
using System.Text;
using System.Collections;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	internal class ChooseOperatorToken : AttrToken
	{
		public long[] Positions;
		public ArrayList TokensArrays = new ArrayList();

		public ChooseOperatorToken() : base( AttrType.Choose )
		{
		}

		public override void EvaluateString( EvaluationContext context, CultureInfo culture )
		{
			// The popped index text becomes the first argument; for example, A1 with choices 10
			// and 20 and a comma separator gives CHOOSE(A1,10,20).
			StringBuilder builder = (StringBuilder)context.Stack.Pop();
			builder.Insert( 0, '(' );
			builder.Insert( 0, GetName( culture ) );
			builder.Insert( 0, PreString );
			builder.Append( culture.TextInfo.ListSeparator[ 0 ] );
			for ( int i = 0 ; i < TokensArrays.Count ; )
			{
				// Each choice is rendered in a fresh context, so its stack never mixes with this
				// one; only the first character of the list separator is used.
				builder.Append( Evaluator.EvaluateString( (IList)TokensArrays[ i ], context.ReferenceStyle, culture ) );
				if ( ++i < TokensArrays.Count )
					builder.Append( culture.TextInfo.ListSeparator[ 0 ] );
			}
			builder.Append( PostString );
			builder.Append( ')' );
			context.Stack.Push( builder );
		}

		public override string GetName( CultureInfo culture )
		{
			return "CHOOSE";
		}
	}
}
