/*
 * Base for functions with exactly three arguments, held in three fields rather than an array.
 * Evaluation runs the arguments in order into value slots allocated on the evaluation context,
 * keeping the first error seen. It then either computes once through EvaluateAsMultiCells or, when
 * an argument needs element-wise handling and spilling is allowed, goes to EvaluateAsSingleCells,
 * which calls EvaluateAsMultiCellsCore once per array element. Subclasses supply the real
 * computation by overriding EvaluateAsMultiCellsCore. The reference-adjusting methods rebuild the
 * node through the engine only when some argument comes back as a different object.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.CalcEngine
{
	internal abstract class ThreeArgumentsFunctionExpression : FunctionExpression
	{
		/// <summary>
		/// The constructor assigns only as many of these as args supplies, yet evaluation,
		/// equality, hashing and the adjust methods read all three without null checks, so each
		/// must be set before those run.
		/// </summary>
		protected internal Expression FirstArgument, SecondArgument, ThirdArgument;

		public ThreeArgumentsFunctionExpression(Function function, Expression[]? args) : base(function, GetBubbleableFlags(args))
		{
			// The single-cell flag comes from the bitwise AND of the supplied arguments' flags, so
			// it is added only if every supplied argument carries it. For example, with two
			// arguments where only the first is single-cell, the AND lacks the bit; null or empty
			// args give None.
			ExpressionFlags argsFlags = args == null ? ExpressionFlags.None :
				args.Length switch
				{
					0 => ExpressionFlags.None,
					1 => (FirstArgument = args[0])._exprFlags,
					2 => (FirstArgument = args[0])._exprFlags & (SecondArgument = args[1])._exprFlags,
					_ => (FirstArgument = args[0])._exprFlags & (SecondArgument = args[1])._exprFlags & (ThirdArgument = args[2])._exprFlags
				};
			if ((argsFlags & ExpressionFlags.IsSingleCellFormula) != 0)
				_exprFlags |= ExpressionFlags.IsSingleCellFormula;
		}

		protected internal sealed override int ExpressionCount => 3;

		/// <summary>
		/// Because &amp;&amp; binds tighter than ||, the base check runs even while a single-cell
		/// formula is being calculated. The argument checks apply only outside that mode, and only
		/// to arguments that are not themselves single-cell formulas and contain a reference.
		/// </summary>
		internal override bool ShouldReevaluateInSingleCell(EvaluationContext context)
		{
			return !context._isCalculatingSingleCellFormula &&
				(((FirstArgument._exprFlags & ExpressionFlags.IsSingleCellFormula) == 0) && FirstArgument.ContainsReference() ||
				((SecondArgument._exprFlags & ExpressionFlags.IsSingleCellFormula) == 0) && SecondArgument.ContainsReference() ||
				((ThirdArgument._exprFlags & ExpressionFlags.IsSingleCellFormula) == 0) && ThirdArgument.ContainsReference()) ||
				base.ShouldReevaluateInSingleCell(context);
		}

		protected internal sealed override void SetExpression(int index, Expression expression)
		{
			// Only the bubbleable flags of the replaced slot and its replacement are compared. If
			// they differ, the node flags are rebuilt from the Uncompleted bit, the function's
			// flags and all three arguments; otherwise the flags are left as they were.
			var expressionFlags = GetBubbleableFlags(expression);
			ExpressionFlags oldFlags;
			switch (index)
			{
				case 0:
					oldFlags = GetBubbleableFlags(FirstArgument);
					FirstArgument = expression;
					break;
				case 1:
					oldFlags = GetBubbleableFlags(SecondArgument);
					SecondArgument = expression;
					break;
				// Any index other than 0 or 1, including out-of-range values, replaces the third
				// argument.
				default:
					oldFlags = GetBubbleableFlags(ThirdArgument);
					ThirdArgument = expression;
					break;
			}
			if (oldFlags != expressionFlags)
				_exprFlags = (_exprFlags & ExpressionFlags.Uncompleted) | _function._flags | GetBubbleableFlags(FirstArgument) | GetBubbleableFlags(SecondArgument) | GetBubbleableFlags(ThirdArgument);
			_cachedHashCode = false;
		}

		/// <summary>
		/// Same index mapping as SetExpression: anything past 1 yields the third argument.
		/// </summary>
		protected internal sealed override Expression GetExpression(int index) => index switch
		{
			0 => FirstArgument,
			1 => SecondArgument,
			_ => ThirdArgument
		};

		/// <summary>
		/// Normal evaluation and rebuild share one routine. The rebuild path relies on the default
		/// allowSpilling of true and additionally records precedent positions.
		/// </summary>
		internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling) => EvaluateCoreInternal(context, result, false, allowSpilling);

		internal override void EvaluateRebuild(EvaluationContext context, Value result) => EvaluateCoreInternal(context, result, true);

		private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild, bool allowSpilling = true)
		{
			// Inside an array formula, element-wise evaluation is requested when the function
			// itself is flagged single-cell, or when any argument's value type is Array.
			bool isCalculatingArrayFormula = context.IsCalculatingArrayFormula;
			bool isCalculatingSingleCellFormula = isCalculatingArrayFormula && (_function._flags & ExpressionFlags.IsSingleCellFormula) != 0;
			if (isCalculatingArrayFormula && !isCalculatingSingleCellFormula)
			{
				if ((FirstArgument._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array ||
					(SecondArgument._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array ||
					(ThirdArgument._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array)
					isCalculatingSingleCellFormula = true;
			}
			// The value returned here is written back to the context's single-cell flag at the
			// end. When single-cell mode is not requested, the call is skipped and the flag is
			// left untouched.
			bool wasSingleCellFormula = isCalculatingSingleCellFormula && context.RequestSingleCellEvaluating();
			int firstResultPrecedentIndex = -1, secondResultPrecedentIndex = -1, thirdResultPrecedentIndex = -1;
			// The caller's error is saved and the context error is cleared around each argument,
			// so each argument's own failure is detectable. The first non-None error, which is the
			// caller's own if it had one, is kept for later.
			var error = context.Error;
			var firstValue = context.AllocValue();
			// This index is passed on as startIndex, and the later steps read the three argument
			// values at startIndex, startIndex + 1 and startIndex + 2.
			int lastValueIndex = context.LastValueIndex;
			context.SetErrorDirect(CalcError.None);
			if (rebuild)
				FirstArgument.EvaluateRebuild(context, firstValue);
			else
				FirstArgument.EvaluateCore(context, firstValue, true);
			// A failing argument stores its error as its value, so the function still receives
			// three values and the remaining arguments are still evaluated. In rebuild mode, a
			// successful argument whose value is a direct reference records the current
			// precedent-node length, so its precedent can be appended after all arguments.
			if (context.Error != CalcError.None)
			{
				if (error == CalcError.None)
					error = context.Error;
				firstValue.SetValue(context.Error);
				context.SetErrorDirect(CalcError.None);
			}
			else if (rebuild && firstValue.IsDirectReferenceType())
				firstResultPrecedentIndex = context.PrecedentNodeLength;
			var secondValue = context.AllocValue();
			if (rebuild)
				SecondArgument.EvaluateRebuild(context, secondValue);
			else
				SecondArgument.EvaluateCore(context, secondValue, true);
			if (context.Error != CalcError.None)
			{
				if (error == CalcError.None)
					error = context.Error;
				secondValue.SetValue(context.Error);
				context.SetErrorDirect(CalcError.None);
			}
			else if (rebuild && secondValue.IsDirectReferenceType())
				secondResultPrecedentIndex = context.PrecedentNodeLength;
			var thirdValue = context.AllocValue();
			if (rebuild)
				ThirdArgument.EvaluateRebuild(context, thirdValue);
			else
				ThirdArgument.EvaluateCore(context, thirdValue, true);
			if (context.Error != CalcError.None)
			{
				if (error == CalcError.None)
					error = context.Error;
				thirdValue.SetValue(context.Error);
			}
			else if (rebuild && thirdValue.IsDirectReferenceType())
				thirdResultPrecedentIndex = context.PrecedentNodeLength;
			// This line overwrites the context error with the saved first error, which is why the
			// third argument's error branch skips clearing it.
			context.SetErrorDirect(error);
			// When a circular reference was detected outside circular calculation, no result is
			// computed, but the argument slots are still released and the flag restored.
			if (!context._circularDetected || context._isCalculatingCircularReferences)
			{
				// The non-short-circuit | makes IsRequiredSingleCell run for all three arguments
				// even after one returns true. allowSpilling is tested last, so those calls happen
				// even when spilling is off.
				if ((IsRequiredSingleCell(context, FirstArgument, 0, lastValueIndex) |
					IsRequiredSingleCell(context, SecondArgument, 1, lastValueIndex) |
					IsRequiredSingleCell(context, ThirdArgument, 2, lastValueIndex)) && allowSpilling)
					EvaluateAsSingleCells(context, lastValueIndex, result);
				else
				{
					if (rebuild)
					{
						// add result precedent node after arguments(if spill this not need since the DirectInFormula not workable in ThreeArgumentsFunctionExpression spill)
						if (firstResultPrecedentIndex != -1)
							AppendPrecedent(context, 0, lastValueIndex, firstValue, firstResultPrecedentIndex);
						if (secondResultPrecedentIndex != -1)
							AppendPrecedent(context, 1, lastValueIndex, secondValue, secondResultPrecedentIndex);
						if (thirdResultPrecedentIndex != -1)
							AppendPrecedent(context, 2, lastValueIndex, thirdValue, thirdResultPrecedentIndex);
					}
					EvaluateAsMultiCells(context, lastValueIndex, result);
				}
			}
			// Frees the three argument slots allocated above. EvaluateAsSingleCells frees its own
			// three scratch slots before returning.
			context.DeallocValue(3);
			if (isCalculatingSingleCellFormula)
				context._isCalculatingSingleCellFormula = wasSingleCellFormula;
		}

		/// <summary>
		/// Takes the shared array shape from the arguments that allow element-wise evaluation. A
		/// 1x1 shape falls back to the scalar path; any other shape produces a result array of that
		/// size with one computation per element.
		/// </summary>
		private void EvaluateAsSingleCells(EvaluationContext context, int startIndex, Value result)
		{
			const int argumentCount = 3;
			var firstArgument = FirstArgument;
			var secondArgument = SecondArgument;
			var thirdArgument = ThirdArgument;
			var firstError = context.Error;
			int rowCount = 1, columnCount = 1;
			var firstValue = context.Values[startIndex];
			if (IsSingleCellAllowable(context, 0, startIndex))
				firstArgument.UpdateArrayDimensions(context, ref rowCount, ref columnCount, firstValue);
			var secondValue = context.Values[startIndex + 1];
			if (IsSingleCellAllowable(context, 1, startIndex))
				secondArgument.UpdateArrayDimensions(context, ref rowCount, ref columnCount, secondValue);
			var thirdValue = context.Values[startIndex + 2];
			if (IsSingleCellAllowable(context, 2, startIndex))
				thirdArgument.UpdateArrayDimensions(context, ref rowCount, ref columnCount, thirdValue);
			if (rowCount == 1 && columnCount == 1)
				EvaluateAsMultiCells(context, startIndex, result);
			else
			{
				// The context's array offsets are overwritten inside the loop, so they are saved
				// here and restored afterwards.
				var arrayRowOffset = context._arrayRowOffset;
				var arrayColumnOffset = context._arrayColumnOffset;
				// Three scratch slots take the argument values, and EvaluateAsMultiCellsCore reads
				// from them at dataStart. Per-element re-evaluation writes into these slots while
				// the original argument values stay in place for the next element.
				int dataStart = context.AllocValue(argumentCount);
				var values = context.Values;
				ArrayConstants valueHolder;
				var firstValueRef = values[dataStart];
				firstValueRef.SetValue(context, firstValue);
				firstValueRef.IsSingleCellsEvaluating = firstValue.IsSingleCellsEvaluating;
				// A values-array argument in mode 0 is put into mode 2 for the loop. The matching
				// step after the loop sets any mode-2 array back to 0.
				if (firstValue._valueType == ValueType.ValuesArray && (valueHolder = firstValue.GetValuesArray())._mode == 0)
					valueHolder._mode = 2;
				var secondValueRef = values[dataStart + 1];
				secondValueRef.SetValue(context, secondValue);
				secondValueRef.IsSingleCellsEvaluating = secondValue.IsSingleCellsEvaluating;
				if (secondValue._valueType == ValueType.ValuesArray && (valueHolder = secondValue.GetValuesArray())._mode == 0)
					valueHolder._mode = 2;
				var thirdValueRef = values[dataStart + 2];
				thirdValueRef.SetValue(context, thirdValue);
				thirdValueRef.IsSingleCellsEvaluating = thirdValue.IsSingleCellsEvaluating;
				if (thirdValue._valueType == ValueType.ValuesArray && (valueHolder = thirdValue.GetValuesArray())._mode == 0)
					valueHolder._mode = 2;
				// The result array is filled element by element and is assigned to result only
				// after the loop and the offset restore.
				var valueResult = result.CreateValuesArray(rowCount, columnCount);
				var valuesArray = valueResult.GetArrayItems();
				bool firstShouldReevaluateInSingleCell, secondShouldReevaluateInSingleCell, thirdShouldReevaluateInSingleCell;
				// Inside a single-cell formula, no argument is re-evaluated per element. Otherwise
				// each argument decides once, before the loop, whether it must be.
				if (!context._isCalculatingSingleCellFormula)
				{
					firstShouldReevaluateInSingleCell = firstArgument.ShouldReevaluateInSingleCell(context);
					secondShouldReevaluateInSingleCell = secondArgument.ShouldReevaluateInSingleCell(context);
					thirdShouldReevaluateInSingleCell = thirdArgument.ShouldReevaluateInSingleCell(context);
				}
				else
				{
					firstShouldReevaluateInSingleCell = false;
					secondShouldReevaluateInSingleCell = false;
					thirdShouldReevaluateInSingleCell = false;
				}
				// Columns form the outer loop and rows the inner one. The context offsets are set
				// to the current element before any argument is re-evaluated.
				for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
				{
					context._arrayColumnOffset = columnIndex;
					for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
					{
						context._arrayRowOffset = rowIndex;
						// Row-major index. For example, row 1, column 2 of a 2x3 result gives 1 *
						// 3 + 2 = 5.
						var arrayIndex = rowIndex * columnCount + columnIndex;
						// A re-evaluated argument stores any error as its value. An argument that
						// is not re-evaluated but has a non-primitive value is re-assigned from
						// the saved value before every element.
						if (firstShouldReevaluateInSingleCell)
						{
							// clear error to share error space
							context.SetErrorDirect(CalcError.None);
							firstArgument.EvaluateCore(context, firstValueRef, true);
							if (context.Error != CalcError.None)
								firstValueRef.SetValue(context.Error);
						}
						else if (firstValue.IsNonPrimitiveValue())
							firstValueRef.SetValue(context, firstValue);
						if (secondShouldReevaluateInSingleCell)
						{
							// clear error to share error space
							context.SetErrorDirect(CalcError.None);
							secondArgument.EvaluateCore(context, secondValueRef, true);
							if (context.Error != CalcError.None)
								secondValueRef.SetValue(context.Error);
						}
						else if (secondValue.IsNonPrimitiveValue())
							secondValueRef.SetValue(context, secondValue);
						if (thirdShouldReevaluateInSingleCell)
						{
							// clear error to share error space
							context.SetErrorDirect(CalcError.None);
							thirdArgument.EvaluateCore(context, thirdValueRef, true);
							if (context.Error != CalcError.None)
								thirdValueRef.SetValue(context.Error);
						}
						else if (thirdValue.IsNonPrimitiveValue())
							thirdValueRef.SetValue(context, thirdValue);
						// The caller's error is restored before each element's computation. An
						// error from that element is stored in its own cell rather than failing
						// the whole array.
						context.SetErrorDirect(firstError);
						EvaluateAsMultiCellsCore(context, dataStart, ref valuesArray[arrayIndex]);
						if (context.Error != CalcError.None)
							valuesArray[arrayIndex].SetValue(context.Error);
					}
				}
				if (firstValue._valueType == ValueType.ValuesArray && (valueHolder = firstValue.GetValuesArray())._mode == 2)
					valueHolder._mode = 0;
				firstValue.IsSingleCellsEvaluating = false;
				if (secondValue._valueType == ValueType.ValuesArray && (valueHolder = secondValue.GetValuesArray())._mode == 2)
					valueHolder._mode = 0;
				secondValue.IsSingleCellsEvaluating = false;
				if (thirdValue._valueType == ValueType.ValuesArray && (valueHolder = thirdValue.GetValuesArray())._mode == 2)
					valueHolder._mode = 0;
				thirdValue.IsSingleCellsEvaluating = false;
				context._arrayRowOffset = arrayRowOffset;
				context._arrayColumnOffset = arrayColumnOffset;
				// The context error is cleared because per-element errors already live inside the
				// array result.
				context.SetErrorDirect(CalcError.None);
				result.SetValue(valueResult);
				firstValueRef.ReleaseInSingleCellsEvaluating();
				secondValueRef.ReleaseInSingleCellsEvaluating();
				thirdValueRef.ReleaseInSingleCellsEvaluating();
				context.DeallocValue(argumentCount);
			}
		}

		/// <summary>
		/// Per-element computation that subclasses override. Without an override, every call yields
		/// a NoValue error.
		/// </summary>
		protected virtual void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result) => result.SetValue(CalcError.NoValue);

		/// <summary>
		/// Scalar path: computes once into a local CellValue from the argument slots starting at
		/// startIndex, then copies it into result.
		/// </summary>
		protected virtual void EvaluateAsMultiCells(EvaluationContext context, int startIndex, Value result)
		{
			CellValue value = default;
			EvaluateAsMultiCellsCore(context, startIndex, ref value);
			result.SetValue(ref value);
		}

		/// <summary>
		/// base.Equals runs first. Only when it passes is other cast to this type and compared
		/// argument by argument, with ordinal whitespace checks.
		/// </summary>
		public override bool Equals(Expression other)
		{
			if (ReferenceEquals(this, other)) return true;
			if (base.Equals(other))
			{
				var otherFunction = (ThreeArgumentsFunctionExpression)other;
				if (otherFunction.FirstArgument.Equals(FirstArgument) && otherFunction.SecondArgument.Equals(SecondArgument) && otherFunction.ThirdArgument.Equals(ThirdArgument) &&
					string.Equals(_prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal) && string.Equals(_suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Folds a fixed seed, the function id truncated to short, and the three arguments' cached
		/// hashes in order, so swapping arguments normally changes the hash. Whitespace is left
		/// out, which keeps equal nodes hashing alike.
		/// </summary>
		public sealed override int GetHashCode() => MathOptimizer.ComputeHash(
			MathOptimizer.ComputeHash(
				MathOptimizer.ComputeHash(
					MathOptimizer.ComputeHash(
						MathOptimizer.ComputeHash(32) + -984421561 + 12345, (short)_function._functionId),
					FirstArgument.GetCachableHashCode()), SecondArgument.GetCachableHashCode()), ThirdArgument.GetCachableHashCode());

		/// <summary>
		/// Shallow: CreateFunction receives the same three argument objects, so the clone shares
		/// its subtrees with this node.
		/// </summary>
		protected internal override Expression Clone(FormulaEngine engine)
		{
			var result = engine.CreateFunction(_function, new Expression[] { FirstArgument, SecondArgument, ThirdArgument }, false);
			result._prefixWhitespace = _prefixWhitespace;
			result._suffixWhitespace = _suffixWhitespace;
			return result;
		}

		/// <summary>
		/// Deep: each argument is cloned first, and the function is rebuilt around the copies with
		/// the same whitespace.
		/// </summary>
		internal override Expression CloneDeeply(FormulaEngine engine)
		{
			var result = engine.CreateFunction(_function,
				new Expression[] { FirstArgument.CloneDeeply(engine), SecondArgument.CloneDeeply(engine), ThirdArgument.CloneDeeply(engine) }, false);
			result._prefixWhitespace = _prefixWhitespace;
			result._suffixWhitespace = _suffixWhitespace;
			return result;
		}

		/// <summary>
		/// Only arguments whose flags mark a movable reference or external content are adjusted. If
		/// none comes back as a different object, this node is returned as is; otherwise a new node
		/// is built through the engine, here without copying this node's whitespace.
		/// </summary>
		internal override Expression InsertColumns(ref AdjustExpressionData adjustData)
		{
			var firstArgument = FirstArgument;
			// The assignment inside the condition only happens when the flag test passes;
			// otherwise firstArgument stays the original and isModified starts false.
			var isModified = (FirstArgument._exprFlags & ExpressionFlags.MoveableReferenceOrContainsExternal) != 0 && ((firstArgument = firstArgument.InsertColumns(ref adjustData)) != FirstArgument);
			var secondArgument = SecondArgument;
			if ((SecondArgument._exprFlags & ExpressionFlags.MoveableReferenceOrContainsExternal) != 0)
			{
				if ((secondArgument = secondArgument.InsertColumns(ref adjustData)) != SecondArgument)
					isModified = true;
			}
			var thirdArgument = ThirdArgument;
			if ((ThirdArgument._exprFlags & ExpressionFlags.MoveableReferenceOrContainsExternal) != 0)
			{
				if ((thirdArgument = thirdArgument.InsertColumns(ref adjustData)) != ThirdArgument)
					isModified = true;
			}
			if (!isModified) return this;
			return adjustData.Engine.CreateFunction(_function, new Expression[] { firstArgument, secondArgument, thirdArgument }, false);
		}

		/// <summary>
		/// Same change detection as InsertColumns, applying RemoveColumns to each eligible
		/// argument.
		/// </summary>
		internal override Expression RemoveColumns(ref AdjustExpressionData adjustData)
		{
			var firstArgument = FirstArgument;
			var isModified = (FirstArgument._exprFlags & ExpressionFlags.MoveableReferenceOrContainsExternal) != 0 && ((firstArgument = firstArgument.RemoveColumns(ref adjustData)) != FirstArgument);
			var secondArgument = SecondArgument;
			if ((SecondArgument._exprFlags & ExpressionFlags.MoveableReferenceOrContainsExternal) != 0)
			{
				if ((secondArgument = secondArgument.RemoveColumns(ref adjustData)) != SecondArgument)
					isModified = true;
			}
			var thirdArgument = ThirdArgument;
			if ((ThirdArgument._exprFlags & ExpressionFlags.MoveableReferenceOrContainsExternal) != 0)
			{
				if ((thirdArgument = thirdArgument.RemoveColumns(ref adjustData)) != ThirdArgument)
					isModified = true;
			}
			if (!isModified) return this;
			return adjustData.Engine.CreateFunction(_function, new Expression[] { firstArgument, secondArgument, thirdArgument }, false);
		}

		/// <summary>
		/// Same change detection as InsertColumns, applying InsertRows to each eligible argument.
		/// </summary>
		internal override Expression InsertRows(ref AdjustExpressionData adjustData)
		{
			var firstArgument = FirstArgument;
			var isModified = (FirstArgument._exprFlags & ExpressionFlags.MoveableReferenceOrContainsExternal) != 0 && ((firstArgument = firstArgument.InsertRows(ref adjustData)) != FirstArgument);
			var secondArgument = SecondArgument;
			if ((SecondArgument._exprFlags & ExpressionFlags.MoveableReferenceOrContainsExternal) != 0)
			{
				if ((secondArgument = secondArgument.InsertRows(ref adjustData)) != SecondArgument)
					isModified = true;
			}
			var thirdArgument = ThirdArgument;
			if ((ThirdArgument._exprFlags & ExpressionFlags.MoveableReferenceOrContainsExternal) != 0)
			{
				if ((thirdArgument = thirdArgument.InsertRows(ref adjustData)) != ThirdArgument)
					isModified = true;
			}
			if (!isModified) return this;
			return adjustData.Engine.CreateFunction(_function, new Expression[] { firstArgument, secondArgument, thirdArgument }, false);
		}

		/// <summary>
		/// Same change detection as InsertColumns, applying RemoveRows to each eligible argument.
		/// </summary>
		internal override Expression RemoveRows(ref AdjustExpressionData adjustData)
		{
			var firstArgument = FirstArgument;
			var isModified = (FirstArgument._exprFlags & ExpressionFlags.MoveableReferenceOrContainsExternal) != 0 && ((firstArgument = firstArgument.RemoveRows(ref adjustData)) != FirstArgument);
			var secondArgument = SecondArgument;
			if ((SecondArgument._exprFlags & ExpressionFlags.MoveableReferenceOrContainsExternal) != 0)
			{
				if ((secondArgument = secondArgument.RemoveRows(ref adjustData)) != SecondArgument)
					isModified = true;
			}
			var thirdArgument = ThirdArgument;
			if ((ThirdArgument._exprFlags & ExpressionFlags.MoveableReferenceOrContainsExternal) != 0)
			{
				if ((thirdArgument = thirdArgument.RemoveRows(ref adjustData)) != ThirdArgument)
					isModified = true;
			}
			if (!isModified) return this;
			return adjustData.Engine.CreateFunction(_function, new Expression[] { firstArgument, secondArgument, thirdArgument }, false);
		}

		/// <summary>
		/// Same change detection as InsertColumns, but a rebuilt node keeps this node's leading and
		/// trailing whitespace.
		/// </summary>
		internal override Expression Translate(ref AdjustExpressionData adjustData)
		{
			var firstArgument = FirstArgument;
			var isModified = (FirstArgument._exprFlags & ExpressionFlags.MoveableReferenceOrContainsExternal) != 0 && ((firstArgument = firstArgument.Translate(ref adjustData)) != FirstArgument);
			var secondArgument = SecondArgument;
			if ((SecondArgument._exprFlags & ExpressionFlags.MoveableReferenceOrContainsExternal) != 0)
			{
				if ((secondArgument = secondArgument.Translate(ref adjustData)) != SecondArgument)
					isModified = true;
			}
			var thirdArgument = ThirdArgument;
			if ((ThirdArgument._exprFlags & ExpressionFlags.MoveableReferenceOrContainsExternal) != 0)
			{
				if ((thirdArgument = thirdArgument.Translate(ref adjustData)) != ThirdArgument)
					isModified = true;
			}
			if (!isModified) return this;
			var newExpr = adjustData.Engine.CreateFunction(_function, new Expression[] { firstArgument, secondArgument, thirdArgument }, false);
			newExpr._prefixWhitespace = _prefixWhitespace;
			newExpr._suffixWhitespace = _suffixWhitespace;
			return newExpr;
		}

		/// <summary>
		/// Same as Translate: a rebuilt node carries over this node's whitespace.
		/// </summary>
		internal override Expression Move(ref AdjustExpressionData adjustData)
		{
			var firstArgument = FirstArgument;
			var isModified = (FirstArgument._exprFlags & ExpressionFlags.MoveableReferenceOrContainsExternal) != 0 && ((firstArgument = firstArgument.Move(ref adjustData)) != FirstArgument);
			var secondArgument = SecondArgument;
			if ((SecondArgument._exprFlags & ExpressionFlags.MoveableReferenceOrContainsExternal) != 0)
			{
				if ((secondArgument = secondArgument.Move(ref adjustData)) != SecondArgument)
					isModified = true;
			}
			var thirdArgument = ThirdArgument;
			if ((ThirdArgument._exprFlags & ExpressionFlags.MoveableReferenceOrContainsExternal) != 0)
			{
				if ((thirdArgument = thirdArgument.Move(ref adjustData)) != ThirdArgument)
					isModified = true;
			}
			if (!isModified) return this;
			var newExpr = adjustData.Engine.CreateFunction(_function, new Expression[] { firstArgument, secondArgument, thirdArgument }, false);
			newExpr._prefixWhitespace = _prefixWhitespace;
			newExpr._suffixWhitespace = _suffixWhitespace;
			return newExpr;
		}

		/// <summary>
		/// Same change detection as InsertColumns. A rebuilt node is created without copying the
		/// whitespace.
		/// </summary>
		internal override Expression Swap(ref AdjustExpressionData adjustData)
		{
			var firstArgument = FirstArgument;
			var isModified = (FirstArgument._exprFlags & ExpressionFlags.MoveableReferenceOrContainsExternal) != 0 && ((firstArgument = firstArgument.Swap(ref adjustData)) != FirstArgument);
			var secondArgument = SecondArgument;
			if ((SecondArgument._exprFlags & ExpressionFlags.MoveableReferenceOrContainsExternal) != 0)
			{
				if ((secondArgument = secondArgument.Swap(ref adjustData)) != SecondArgument)
					isModified = true;
			}
			var thirdArgument = ThirdArgument;
			if ((ThirdArgument._exprFlags & ExpressionFlags.MoveableReferenceOrContainsExternal) != 0)
			{
				if ((thirdArgument = thirdArgument.Swap(ref adjustData)) != ThirdArgument)
					isModified = true;
			}
			if (!isModified) return this;
			return adjustData.Engine.CreateFunction(_function, new Expression[] { firstArgument, secondArgument, thirdArgument }, false);
		}
	}
}
