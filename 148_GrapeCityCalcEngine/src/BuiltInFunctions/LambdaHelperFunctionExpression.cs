/*
 * Evaluates lambda helper functions whose last argument is a lambda, or an array of lambdas,
 * applied to the values of the preceding arguments. The arguments are evaluated into a block of
 * value slots on the context's stack. The last one is then passed to EvaluateDelegate, which binds
 * the parameter values. It then either calls the subclass's per-delegate EvaluateCore once or,
 * when an argument calls for it, uses EvaluateAsSingleCell to repeat that call for each cell of a
 * broadcast grid. Subclasses supply only that per-delegate overload and can use CanUseAsArrayItem
 * to check what they store.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
	internal abstract class LambdaHelperFunctionExpression : MultiArgumentsFunctionExpression
	{
		protected LambdaHelperFunctionExpression(Function function, Expression[] args)
			: base(function, args)
		{
		}

		/// <summary>
		/// Implemented by each helper: computes the result for one delegate, reading the already
		/// evaluated arguments from the stack slots that start at startArgValueIndex, in argument
		/// order.
		/// </summary>
		private protected abstract void EvaluateCore(EvaluationContext context, int startArgValueIndex, DelegateValue @delegate, Value result, bool rebuild);

		/// <summary>
		/// Both entry points route to EvaluateCoreInternal; the rebuild flag is passed down to
		/// every argument evaluation and delegate call.
		/// </summary>
		internal sealed override void EvaluateRebuild(EvaluationContext context, Value result)
		{
			EvaluateCoreInternal(context, result, rebuild: true);
		}

		internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
		{
			EvaluateCoreInternal(context, result, rebuild: false);
		}

		private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
		{
			// A pending error stops evaluation here, before anything is allocated.
			if (context._calcError != 0)
			{
				return;
			}
			Expression[] arguments = _arguments;
			int num = arguments.Length;
			bool flag = context.IsCalculatingArrayFormula;
			// Single-cell mode is requested only inside an array formula, either because the
			// function is flagged as a single-cell formula or, in the loop below, because some
			// argument is typed as an array.
			bool flag2 = flag && (_function._flags & ExpressionFlags.IsSingleCellFormula) != 0;
			if (flag && !flag2)
			{
				for (int i = 0; i < num; i++)
				{
					if ((arguments[i]._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array)
					{
						flag2 = true;
						break;
					}
				}
			}
			// RequestSingleCellEvaluating returns the previous mode, which both exits below put
			// back when flag2 is set.
			bool isCalculatingSingleCellFormula = flag2 && context.RequestSingleCellEvaluating();
			// One slot per argument: the data arguments fill offset up to offset + num - 2, and
			// the lambda goes in the last slot.
			int offset = context.AllocValue(num);
			int num2 = num - 1;
			for (int j = 0; j < num2; j++)
			{
				Value value = context.GetValue(offset + j);
				if (rebuild)
				{
					arguments[j].EvaluateRebuild(context, value);
				}
				else
				{
					arguments[j].EvaluateCore(context, value, allowSpilling: true);
				}
				// An error in a data argument is kept as that slot's value and then cleared, so
				// the remaining arguments still evaluate and the lambda can receive the error as
				// input.
				if (context._calcError != 0)
				{
					value.SetValue(context._calcError);
					context._calcError = CalcError.None;
				}
			}
			Value value2 = context.GetValue(offset + num2);
			if (rebuild)
			{
				arguments[num2].EvaluateRebuild(context, value2);
			}
			else
			{
				arguments[num2].EvaluateCore(context, value2, allowSpilling: true);
			}
			// An error in the lambda argument itself aborts after freeing the slots and restoring
			// the mode.
			if (context._calcError != 0)
			{
				context.DeallocValue(num);
				if (flag2)
				{
					context._isCalculatingSingleCellFormula = isCalculatingSingleCellFormula;
				}
				return;
			}
			switch (value2._valueType)
			{
			case ValueType.Delegate:
				EvaluateDelegate(context, value2._delegate, offset, result, rebuild);
				break;
			// An array of lambdas produces an array of the same shape, each item being the scalar
			// result of applying that item's lambda to the same arguments.
			case ValueType.ValuesArray:
			{
				ArrayConstants valuesArray = value2.GetValuesArray();
				CellValue[] arrayItems = valuesArray.GetArrayItems();
				int rowCount = valuesArray._rowCount;
				int columnCount = valuesArray._columnCount;
				ArrayConstants valuesArray2 = result.CreateValuesArray(rowCount, columnCount);
				CellValue[] arrayItems2 = valuesArray2.GetArrayItems();
				// Scratch slot reused for every item's result and freed by the parameterless
				// DeallocValue below.
				Value value3 = context.AllocValue();
				bool completed = true;
				int itemCount = rowCount * columnCount;
				for (int k = 0; k < itemCount; k++)
				{
					// A non-delegate item or a rejected parameter count stops the loop, and the
					// result is then not replaced by the new array.
					if (arrayItems[k]._valueType != ValueType.Delegate || !EvaluateDelegate(context, arrayItems[k].Delegate, offset, value3, rebuild))
					{
						completed = false;
						break;
					}
					// Array or reference results cannot be stored as a single item, so they give
					// #VALUE!.
					switch (value3._valueType)
					{
					case ValueType.ArrayReference:
					case ValueType.ValuesArray:
					case ValueType.Reference:
					case ValueType.AdjustableReference:
					case ValueType.MultiReference:
						context._calcError = CalcError.Value;
						completed = false;
						break;
					default:
						value3.AssignValue(context, ref arrayItems2[k], true, true);
						break;
					}
					if (!completed)
					{
						break;
					}
				}
				context.DeallocValue();
				if (completed)
				{
					result.SetValue(valuesArray2);
				}
				break;
			}
			default:
			{
				// A last argument that is neither a lambda nor an array gives #VALUE!, unless a
				// data argument already holds an error; in that case the first such error, in
				// argument order, is reported instead.
				context._calcError = CalcError.Value;
				for (int i = 0; i < num2; i++)
				{
					Value value4 = context.GetValue(offset + i);
					if (value4._valueType == ValueType.Error)
					{
						context._calcError = value4._error;
						break;
					}
				}
				break;
			}
			}
			context.DeallocValue(num);
			if (flag2)
			{
				context._isCalculatingSingleCellFormula = isCalculatingSingleCellFormula;
			}
		}

		/// <summary>
		/// Returns false, with #VALUE! set, when the delegate does not accept num2 parameters. A
		/// parameter count of -1 means the parameters are not yet bound and are initialized from
		/// the argument values first; so is an eta-lambda called with another count it accepts.
		/// </summary>
		private bool EvaluateDelegate(EvaluationContext context, DelegateValue @delegate, int startIndex, Value result, bool rebuild)
		{
			Expression[] arguments = _arguments;
			int num = arguments.Length;
			int num2 = num - 1;
			int parameterCount = @delegate.ParameterCount;
			if (parameterCount == -1 || parameterCount != num2 && @delegate.IsAcceptedParameterCount(num2))
			{
				@delegate.InitializeParameters(context, startIndex, num2);
			}
			if (@delegate.IsAcceptedParameterCount(num2))
			{
				bool evaluateAsSingleCell = false;
				// If any data argument needs single-cell evaluation, the whole call goes through
				// the per-cell path.
				for (int i = 0; i < num2; i++)
				{
					evaluateAsSingleCell |= IsRequiredSingleCell(context, arguments[i], i, startIndex);
				}
				if (evaluateAsSingleCell)
				{
					EvaluateAsSingleCell(context, startIndex, @delegate, result, rebuild);
				}
				else
				{
					EvaluateCore(context, startIndex, @delegate, result, rebuild);
				}
				return true;
			}
			context.Error = CalcError.Value;
			return false;
		}

		/// <summary>
		/// Broadcasts the delegate over a grid. UpdateArrayDimensions widens rowIndex and
		/// columnIndex, which start at 1, to the row and column counts implied by the parameter
		/// values. A 1x1 grid means a single direct call.
		/// </summary>
		private void EvaluateAsSingleCell(EvaluationContext context, int startIndex, DelegateValue @delegate, Value result, bool rebuild)
		{
			int rowIndex = 1;
			int columnIndex = 1;
			Value[] values = context.Values;
			int parameterCount = @delegate.ParameterCount;
			UpdateArrayDimensions(context, null, values, startIndex, parameterCount, ref rowIndex, ref columnIndex);
			if (context._calcError != 0)
			{
				return;
			}
			if (rowIndex == 1 && columnIndex == 1)
			{
				EvaluateCore(context, startIndex, @delegate, result, rebuild);
				return;
			}
			// A second block of parameterCount slots receives copies of the arguments, so per-cell
			// values are written there and the originals stay intact. The values variable is read
			// again after the allocation so that it points at the context's current array.
			int num = context.AllocValue(parameterCount);
			values = context.Values;
			for (int i = 0; i < parameterCount; i++)
			{
				Value value = values[startIndex + i];
				values[num + i].SetValue(context, (PrimitiveValue)value);
				values[num + i].IsSingleCellsEvaluating = value.IsSingleCellsEvaluating;
				// Plain array arguments are switched to element-wise mode for the duration of the
				// loop and switched back during cleanup.
				if (value._valueType == ValueType.ValuesArray)
				{
					ArrayConstants valuesArray = value.GetValuesArray();
					if (valuesArray._mode == ArrayConstants.ArrayMode.Plain)
					{
						valuesArray._mode = ArrayConstants.ArrayMode.ElementWiseFunction;
					}
				}
			}
			Expression[] arguments = _arguments;
			ArrayConstants valuesArray2 = result.CreateValuesArray(rowIndex, columnIndex);
			CellValue[] arrayItems = valuesArray2.GetArrayItems();
			// Records, for each argument, whether it must be evaluated again for every cell.
			bool[] array = context.AllocBoolArray(parameterCount, out var allocIndex);
			for (int i = 0; i < parameterCount; i++)
			{
				array[i + allocIndex] = arguments[i].ShouldReevaluateInSingleCell(context);
			}
			// The array offsets are saved, set to the current cell during the loop, and restored
			// at the end.
			int arrayRowOffset = context._arrayRowOffset;
			int arrayColumnOffset = context._arrayColumnOffset;
			bool stopped = false;
			// Cells are visited column by column but stored row-major: in a 2x3 grid, row 1,
			// column 2 lands at index 1*3+2 = 5.
			for (int column = 0; column < columnIndex && !stopped; column++)
			{
				context._arrayColumnOffset = column;
				for (int row = 0; row < rowIndex; row++)
				{
					context._arrayRowOffset = row;
					int itemIndex = row * columnIndex + column;
					for (int k = 0; k < parameterCount; k++)
					{
						Value value2 = values[startIndex + k];
						Value value3 = values[num + k];
						// Re-evaluated arguments see the current offsets, and an error becomes
						// that slot's value; other arguments that hold non-primitive values are
						// copied into the per-cell slot again for each cell.
						if (array[k + allocIndex])
						{
							arguments[k].EvaluateCore(context, value3, allowSpilling: true);
							if (context.Error != 0)
							{
								value3.SetValue(context.Error);
								context._calcError = CalcError.None;
							}
						}
						else if (value2.IsNonPrimitiveValue())
						{
							value3.SetValue(context, (PrimitiveValue)value2);
						}
					}
					// The delegate runs on the per-cell block at num, and its result is copied
					// into the grid.
					EvaluateCore(context, num, @delegate, result, rebuild);
					result.AssignValue(context, ref arrayItems[itemIndex], false, true);
					if (context._calcError != 0)
					{
						// A per-cell error is stored in that item and cleared; the whole loop
						// stops only when the context reports FullStack.
						if (context.FullStack)
						{
							stopped = true;
							break;
						}
						arrayItems[itemIndex].SetValue(context.Error);
						context._calcError = CalcError.None;
					}
				}
			}
			// Cleanup resets arrays that are still in element-wise mode back to plain and releases
			// each per-cell slot before the block is freed.
			for (int i = 0; i < parameterCount; i++)
			{
				if (values[startIndex + i]._valueType == ValueType.ValuesArray)
				{
					ArrayConstants valuesArray3 = values[startIndex + i].GetValuesArray();
					if (valuesArray3._mode == ArrayConstants.ArrayMode.ElementWiseFunction)
					{
						valuesArray3._mode = ArrayConstants.ArrayMode.Plain;
					}
				}
				values[num + i].ReleaseInSingleCellsEvaluating();
			}
			context.DeallocBoolArray(parameterCount);
			context._arrayRowOffset = arrayRowOffset;
			context._arrayColumnOffset = arrayColumnOffset;
			// Any error left over from a stop is cleared, and the grid, as filled so far, becomes
			// the result.
			context.SetErrorDirect(CalcError.None);
			result.SetValue(valuesArray2);
			context.DeallocValue(parameterCount);
		}

		/// <summary>
		/// Every argument of a lambda helper is evaluated as an array formula, and this check never
		/// allows single-cell evaluation of an argument.
		/// </summary>
		internal override bool IsAlwaysEvaluatedAsArrayFormula(int expressionIndex)
		{
			return true;
		}

		internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
		{
			return false;
		}

		/// <summary>
		/// Checks a delegate result before it is stored as an array item. Lambdas, multi-area
		/// references and 3D references give #CALC!, and so does any array or reference larger than
		/// one cell; single-cell ones and scalars pass.
		/// </summary>
		private protected bool CanUseAsArrayItem(EvaluationContext context, Value result)
		{
			switch (result._valueType)
			{
			case ValueType.Delegate:
			case ValueType.MultiReference:
			case ValueType.Reference3D:
				context.Error = CalcError.Calc;
				return false;
			case ValueType.ValuesArray:
			case ValueType.Reference:
			case ValueType.AdjustableReference:
				if (result.GetRowCount(context) > 1 || result.GetColumnCount(context) > 1)
				{
					context.Error = CalcError.Calc;
					return false;
				}
				break;
			}
			return true;
		}
	}
}
