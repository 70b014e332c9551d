/*
 * Trims white space from text: leading and trailing runs are dropped, and each inner run is cut to
 * its first character. For example, "  a   b " becomes "a b". The pieces are gathered in the
 * string builder shared on the context.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions {
	internal sealed class TrimFunctionExpression : OneArgumentFunctionExpression {
		public TrimFunctionExpression( Function function, Expression[] args )
			: base( function, args ) { }

		protected override void EvaluateAsMultiCellsCore( EvaluationContext context, Value operand, ref CellValue result ) {
			var text = operand.GetText( context, true );
			if( context.Error != CalcError.None ) return;

			// The builder belongs to the context, so it must be empty on entry and is reset after
			// use.
			var sb = context._stringBuilder;

			var length = text.Length;
			var index = CoreRT.IndexOfWhiteSpace( text, 0, length );
			// Text with no white space at all is returned unchanged.
			if( index == -1 ) {
				result.SetValue( context, text );
				return;
			}

			int start;
			// A leading run is skipped, and start moves to the first character that is not white
			// space.
			if( index == 0 ) {
				int i;
				do {
					i = index + 1;
					index = i;
				} while( ( i < length ) && CoreRT.IsWhiteSpace( text[index] ) );
				// Text made only of white space gives an empty string.
				if( index == length ) {
					result.SetValue( "" );
					return;
				}
				start = index;
				index++;
				index = CoreRT.IndexOfWhiteSpace( text, index, length - index );
			} else {
				start = 0;
			}
			// Trailing white space is cut by shrinking length, and the loop stops once one
			// character is left.
			while( ( length != 1 ) && CoreRT.IsWhiteSpace( text[length - 1] ) ) {
				length--;
			}
			// If no white space is left before the new end, one substring is the whole result.
			if( ( index == -1 ) || ( index >= length ) ) {
				result.SetValue( text.Substring( start, length - start ) );
				return;
			}

			do {
				index++;
				// index was moved one past a white space character, so the slice appended here
				// ends with that first white space character, and the rest of the run is skipped.
				if( CoreRT.IsWhiteSpace( text[index] ) ) {
					// 途中の空白類文字
					sb.Append( text, start, index - start );

					// 連続する空白類文字を検出
					int i;
					do {
						i = index + 1;
						index = i;
					} while( ( i < length ) && CoreRT.IsWhiteSpace( text[index] ) );

					start = index;
					index++;

					if( index >= length )
						break;

					index = CoreRT.IndexOfWhiteSpace( text, index, length - index );

					// 後続にも空白類文字がなければ、最後まで追加して終了
					if( index == -1 )
						break;
					continue;
				}

				// A single inner white space character is kept, and the search moves on to the
				// next one.
				if( ( ++index ) == length )
					break;

				index = CoreRT.IndexOfWhiteSpace( text, index, length - index );
				if( index == -1 )
					break;
			} while( index < length );

			// Appends the tail after the last run.
			if( start < length ) {
				sb.Append( text, start, length - start );
			}
			result.SetValue( context, sb.ToString() );
			// Clears the shared builder for the next caller.
			sb.Length = 0;
		}
	}
}
