/*
 * Renders an IF call: the condition comes from the stack, and the true and false branches are
 * separate token lists.
 */
using System.Text;
using System.Collections;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	internal class IfOperatorToken : AttrToken
	{
		public IList TrueTokens;
		public IList FalseTokens;
		public long FalsePosition;

		public IfOperatorToken() : base( AttrType.If )
		{
		}

		public override void EvaluateString( EvaluationContext context, CultureInfo culture )
		{
			// Each branch is rendered in its own fresh context; an empty list yields an empty
			// string, giving for example IF(A1,1,).
			string truePart = Evaluator.EvaluateString( TrueTokens, context.ReferenceStyle, culture );
			string falsePart = Evaluator.EvaluateString( FalseTokens, context.ReferenceStyle, culture );
			string functionName = GetName( culture );

			StringBuilder builder = (StringBuilder)context.Stack.Pop();
			builder.Insert( 0, '(' );
			builder.Insert( 0, functionName );
			builder.Insert( 0, PreString );
			// Only the first character of the culture's list separator is used.
			builder.Append( culture.TextInfo.ListSeparator[ 0 ] );
			builder.Append( truePart );
			builder.Append( culture.TextInfo.ListSeparator[ 0 ] );
			builder.Append( falsePart );
			builder.Append( PostString );
			builder.Append( ')' );
			context.Stack.Push( builder );
		}

		public override string GetName( CultureInfo culture )
		{
			return "IF";
		}
	}
}
