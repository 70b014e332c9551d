/*
 * Trims blank rows and columns from the edges of a range or value array. The first argument is the
 * range. The optional second and third arguments are the row and column trim modes, each a bit set
 * of leading (1) and trailing (2), and each defaults to 3 (both) when missing or empty. For
 * worksheet references the bounds are narrowed by asking the storage for the next and previous
 * non-empty column and row. The result is a smaller reference, while the full original range is
 * recorded as a precedent. When no non-empty cell is found, the result is #REF.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions {
	internal sealed class TrimRangeFunctionExpression : MultiArgumentsFunctionExpression {
		const int TRIM_MODE_NONE = 0;
		internal const int TRIM_MODE_LEADING = 1;
		internal const int TRIM_MODE_TRAILING = 2;
		internal const int TRIM_MODE_BOTH = TRIM_MODE_LEADING | TRIM_MODE_TRAILING;

		public TrimRangeFunctionExpression( Function function, Expression[] args )
			: base( function, args ) { }

		/// <summary>
		/// Only the range argument must stay a whole range; the mode arguments may be reduced to
		/// single cells.
		/// </summary>
		internal override bool IsSingleCellAllowable( EvaluationContext context, int expressionIndex, int firstArgResultIndex ) {
			return expressionIndex != 0;
		}

		internal sealed override bool ShouldWrapBySingleFunction( int expressionIndex ) {
			return false;
		}

		/// <summary>
		/// Evaluates into a pooled temporary Value, then assigns it to result; AllocValue and
		/// DeallocValue must stay paired.
		/// </summary>
		protected override void EvaluateAsMultiCellsCore( EvaluationContext context, int startIndex, ref CellValue result, bool rebuild ) {
			var work = context.AllocValue();
			this.EvaluateAsMultiCells( context, startIndex, work, rebuild );
			work.AssignValue( context, ref result, true, true );
			context.DeallocValue();
		}

		protected override void EvaluateAsMultiCells( EvaluationContext context, int startIndex, Value result, bool rebuild ) {
			var rangeValue = context.GetValue( startIndex );

			int rowTrimMode = TRIM_MODE_BOTH;
			int colTrimMode = TRIM_MODE_BOTH;
			var exprCount = this.ExpressionCount;
			Value modeValue;
			// With one argument both modes stay 3. For example, TRIMRANGE(r, 2) trims only
			// trailing rows, but still trims columns at both ends.
			switch( exprCount ) {
			case 2:
				modeValue = context.GetValue( startIndex + 1 );
				if( modeValue.ValueType != ValueType.Empty ) {
					rowTrimMode = context.CastToInt( modeValue.GetNumber( context, true ) );
				}
				break;
			case 3:
				modeValue = context.GetValue( startIndex + 1 );
				if( modeValue.ValueType != ValueType.Empty ) {
					rowTrimMode = context.CastToInt( modeValue.GetNumber( context, true ) );
				}
				var modeValue2 = context.GetValue( startIndex + 2 );
				if( modeValue2.ValueType != ValueType.Empty ) {
					colTrimMode = context.CastToInt( modeValue2.GetNumber( context, true ) );
				}
				break;
			}

			Evaluate( context, rangeValue, rowTrimMode, colTrimMode, result );
		}

		internal static void Evaluate( EvaluationContext context, Value rangeValue, int rowTrimMode, int colTrimMode, Value result ) {
			// Modes of 0 and 0 return the input untouched.
			if( rowTrimMode == TRIM_MODE_NONE && colTrimMode == TRIM_MODE_NONE ) {
				result.SetValue( context, rangeValue );
				return;
			}

			switch( rangeValue.ValueType ) {
			case ValueType.ValuesArray: {
				// A null from Trim means nothing remains, which is reported as #REF.
				var array = rangeValue.GetValuesArray().Trim( rowTrimMode, colTrimMode );
				if( array == null ) {
					context.Error = CalcError.Reference;
					return;
				}
				result.SetValue( array );
				return;
			}
			case ValueType.Reference:
			case ValueType.AdjustableReference: {
				var reference = rangeValue.GetAccessibleReference( context );
				var refSource = rangeValue.GetReferenceSource( context, 0 );
				// Only references whose source is an IWorksheetDataStorage are narrowed; any other
				// source falls through and is returned unchanged.
				if( refSource is IWorksheetDataStorage storage ) {
					var row1 = reference.Row;
					var row2 = reference.Row2;
					var col1 = reference.Column;
					var col2 = reference.Column2;

					// Columns are narrowed first across the full row span. Each search starts one
					// column outside the current edge and is bounded by the opposite edge; -1
					// means every column is empty.
					if( ( colTrimMode & TRIM_MODE_LEADING ) != 0 ) {
						var col = storage.NextNonEmptyColumn( row1, row2, col1 - 1, col2 );
						if( col == -1 ) {
							context.Error = CalcError.Reference;
							return;
						}
						col1 = col;
					}

					if( ( colTrimMode & TRIM_MODE_TRAILING ) != 0 ) {
						var col = storage.PreviousNonEmptyColumn( row1, row2, col2 + 1, col1 );
						if( col == -1 ) {
							context.Error = CalcError.Reference;
							return;
						}
						col2 = col;
					}

					// Rows are searched only within the column span already narrowed above.
					if( ( rowTrimMode & TRIM_MODE_LEADING ) != 0 ) {
						var row = storage.NextNonEmptyRow( col1, col2, row1 - 1, row2 );
						if( row == -1 ) {
							context.Error = CalcError.Reference;
							return;
						}
						row1 = row;
					}

					if( ( rowTrimMode & TRIM_MODE_TRAILING ) != 0 ) {
						var row = storage.PreviousNonEmptyRow( col1, col2, row2 + 1, row1 );
						if( row == -1 ) {
							context.Error = CalcError.Reference;
							return;
						}
						row2 = row;
					}

					// The precedent covers the original, untrimmed area, since a change to a
					// trimmed-off cell can move the bounds.
					context.AppendPrecedent( refSource, reference.Row, reference.Column, reference.Row2, reference.Column2, PrecedentFlags.AffectToDependencies | PrecedentFlags.AbsoluteReference );
					result.SetReference( row1, col1, row2, col2, refSource );
					return;
				}
				break;
			}
			}
			// Any other value type, and a reference without worksheet storage, is returned
			// unchanged.
			result.SetValue( context, rangeValue );
		}
	}
}
