/*
 * Swaps the rows and columns of its single argument. Evaluation first switches the context into
 * single-cell evaluating mode, keeps the previous flag, and restores it at the end. Inside an
 * array formula, the array offsets are swapped before the argument is evaluated and swapped back
 * after it. Arrays and references are transposed there only when single-cell mode was already on
 * or spilling is enabled; otherwise the value is assigned back as it is. Outside an array formula,
 * a reference becomes a transposed value array only inside a defined name, and is otherwise read
 * down to a value.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions {
	internal sealed class TransposeFunctionExpression : OneArgumentFunctionExpression {
		public TransposeFunctionExpression( Function function, Expression[] args )
			: base( function, args ) { }

		/// <summary>
		/// The argument is never reduced to a single cell, so the whole array or range reaches the
		/// transposition.
		/// </summary>
		internal override bool IsSingleCellAllowable( EvaluationContext context, int expressionIndex, int firstArgResultIndex ) {
			return false;
		}

		/// <summary>
		/// An argument already guessed to return an array is not wrapped; every other type falls
		/// back to the base rule.
		/// </summary>
		internal override bool ShouldWrapBySingleFunction( int expressionIndex ) {
			var arg = this.GetExpression( expressionIndex );
			var type = arg.GuessReturnType();
			if( type == ExpressionFlags.Array )
				return false;
			return base.ShouldWrapBySingleFunction( expressionIndex );
		}

		internal override void EvaluateCore( EvaluationContext context, Value result, bool allowSpilling ) {
			this.EvaluateCoreInternal( context, result, false );
		}

		internal override void EvaluateRebuild( EvaluationContext context, Value result ) {
			this.EvaluateCoreInternal( context, result, true );
		}

		/// <summary>
		/// rebuild only chooses between EvaluateRebuild and EvaluateCore for the argument; the
		/// transposition after it is the same for both.
		/// </summary>
		private void EvaluateCoreInternal( EvaluationContext context, Value result, bool rebuild ) {
			var saved_IsCalculatingSingleCell = context.RequestSingleCellEvaluating();

			if( context.IsCalculatingArrayFormula ) {
				// The argument is evaluated with row and column offsets exchanged, and the second
				// swap after the switch undoes it; every case below ends in break rather than
				// return, so that second swap is always reached.
				context.SwapArrayOffsets();
				if( rebuild ) Argument.EvaluateRebuild( context, result );
				else Argument.EvaluateCore( context, result, true );
				switch( result.ValueType ) {
				case ValueType.Logical:
				case ValueType.Number:
				case ValueType.DateTime:
				case ValueType.TimeSpan:
				case ValueType.Text:
				case ValueType.Error:
					break;
				case ValueType.ValuesArray: {
						// The array is transposed only if single-cell mode was already on before
						// this call, or spilling is enabled.
						if( saved_IsCalculatingSingleCell || context._enableSpilledArray ) {
							var array = result.GetValuesArray();
							// An array with _mode 0 is transposed in place; any other mode is
							// copied into a new array of the same row and column counts, and that
							// copy is transposed and stored in result.
							if( array._mode == 0 ) {
								array.Transpose();
							} else {
								var transposed = result.CreateValuesArray( array._rowCount, array._columnCount );
								array.CopyTo( transposed );
								transposed.Transpose();
								result.SetValue( transposed );
							}
						} else {
							// Without single-cell mode or spilling, the array is assigned back
							// into result untransposed.
							result.AssignValue( context, result, true );
						}
						break;
					}
				case ValueType.Reference:
				case ValueType.AdjustableReference: {
						// An error raised while evaluating the reference leaves result as it is.
						if( context.Error != CalcError.None )
							break;
						if( saved_IsCalculatingSingleCell || context._enableSpilledArray ) {
							// The referenced cells are read into a new array sized to the
							// reference, which is then transposed and replaces the reference in
							// result.
							var reference = result.GetAccessibleReference( context );
							var values = result.CreateValuesArray( reference.RowCount, reference.ColumnCount );
							context.GetValues( result.ReferenceSource, ref reference, values );
							values.Transpose();
							result.SetValue( values );
						} else {
							result.AssignValue( context, result, true );
						}
						break;
					}
				case ValueType.Reference3D:
					context.Error = CalcError.Reference;
					break;
				default:
					context.Error = CalcError.Value;
					break;
				}
				context.SwapArrayOffsets();
			} else {
				if( rebuild ) Argument.EvaluateRebuild( context, result );
				else Argument.EvaluateCore( context, result, true );
				switch( result.ValueType ) {
				// A multi-area reference gives #VALUE and a 3D reference gives #REF; other
				// primitive results pass through untouched.
				case ValueType.MultiReference:
					context.Error = CalcError.Value;
					break;
				case ValueType.Reference:
				case ValueType.AdjustableReference:
					if( context.Error != CalcError.None )
						break;
					// Only inside a defined name is a reference turned into a transposed array
					// here; elsewhere ReadValueFromNonPrimitive reduces it to a plain value.
					if( context._isInDefinedName ) {
						var reference = result.GetAccessibleReference( context );
						var values = result.CreateValuesArray( reference.RowCount, reference.ColumnCount );
						context.GetValues( result.ReferenceSource, ref reference, values );
						values.Transpose();
						result.SetValue( values );
					} else {
						result.ReadValueFromNonPrimitive( context, false );
					}
					break;
				case ValueType.ValuesArray:
					// Transpose(result) returns the array, which is stored back into result.
					result.SetValue( result.GetValuesArray().Transpose( result ) );
					break;
				case ValueType.Reference3D:
					context.Error = CalcError.Reference;
					break;
				}
			}

			// Restores the flag saved by RequestSingleCellEvaluating, so the caller's mode is the
			// same after this call.
			context._isCalculatingSingleCellFormula = saved_IsCalculatingSingleCell;
		}

		/// <summary>
		/// Because this reports an array, a TRANSPOSE nested as the argument of another TRANSPOSE
		/// is not wrapped by ShouldWrapBySingleFunction.
		/// </summary>
		internal override ExpressionFlags GuessReturnTypeCore() {
			return ExpressionFlags.Array;
		}
	}
}
