/*
 * Represents a function call with an argument array and drives its evaluation. EvaluateCore and
 * EvaluateRebuild both go through EvaluateCoreInternal. That method evaluates every argument into
 * a block of context value slots and then either computes one result through EvaluateAsMultiCells
 * or calls EvaluateAsSingleCell, which repeats the per-cell computation over a rows-by-columns
 * grid and collects an array. Subclasses plug in through virtual hooks for validation, precedent
 * tracking, grid sizing and the per-cell computation. The same argument array also backs equality,
 * hashing, cloning and the row, column, move and swap adjustments, which build a new node through
 * the engine only when some argument actually changes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Subclasses supply the computation by overriding EvaluateAsMultiCellsCore (one CellValue) or
    /// EvaluateAsMultiCells (one Value); the base versions of both produce an empty cell.
    /// </summary>
    internal abstract class MultiArgumentsFunctionExpression : FunctionExpression
    {
        /// <summary>
        /// Argument expressions in call order. Null stands for a call without arguments:
        /// ExpressionCount then reports 0 and every adjustment method returns the node unchanged.
        /// Replacements go through SetExpression so that flags and the cached hash stay in step.
        /// </summary>
        internal Expression[]? _arguments;

        /// <summary>
        /// The base receives the bubbleable flags of all arguments, and the node additionally
        /// becomes single-cell only when every argument carries IsSingleCellFormula. A non-null
        /// args is read at index 0 first, so it must contain at least one expression.
        /// </summary>
        public MultiArgumentsFunctionExpression(Function function, Expression[]? args)
            : base(function, GetBubbleableFlags(args))
        {
            if ((_arguments = args) != null)
            {
                var a0 = args[0]._exprFlags;
                if ((a0 & ExpressionFlags.IsSingleCellFormula) != 0)
                {
                    // Stops at the first argument without the flag. For example, with arguments
                    // flagged, flagged and unflagged, the return at i = 2 leaves the node without
                    // IsSingleCellFormula, although _arguments is already stored.
                    for (int i = 1, end = args.Length; i < end; i++)
                    {
                        if ((args[i]._exprFlags & ExpressionFlags.IsSingleCellFormula) == 0)
                        {
                            return;
                        }
                    }
                    _exprFlags |= ExpressionFlags.IsSingleCellFormula;
                }
            }
        }

        /// <summary>
        /// Tells EvaluateAsSingleCell whether this node must be recomputed for each grid cell.
        /// Outside single-cell evaluation, any argument that is not itself single-cell yet contains
        /// a reference forces recomputation; otherwise the base rule decides.
        /// </summary>
        internal override bool ShouldReevaluateInSingleCell(EvaluationContext context)
        {
            if (!context._isCalculatingSingleCellFormula)
            {
                var arguments = _arguments;
                // ExpressionCount is 0 for a null argument array, so this loop is skipped and the
                // array is never read.
                for (int i = 0, count = ExpressionCount; i < count; i++)
                {
                    if ((arguments[i]._exprFlags & ExpressionFlags.IsSingleCellFormula) == 0 && arguments[i].ContainsReference())
                    {
                        return true;
                    }
                }
            }
            return base.ShouldReevaluateInSingleCell(context);
        }

        /// <summary>
        /// Plain evaluation: no precedent tracking and no post-processing, and the caller's
        /// spilling permission is passed through.
        /// </summary>
        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            EvaluateCoreInternal(context, result, false, false, allowSpilling);
        }
        /// <summary>
        /// Rebuild evaluation records precedents while evaluating and always allows spilling.
        /// </summary>
        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(context, result, true, false, true);
        }
        /// <summary>
        /// Hook called during rebuild right after argument argIndex has added precedent nodes,
        /// which occupy positions fromIndex up to toIndexExclusive. It is not called when the
        /// argument added none, and the base does nothing.
        /// </summary>
        private protected virtual void ProcessArgumentPrecedents(EvaluationContext context, int argIndex, Value argumentResult, int fromIndex, int toIndexExclusive)
        {
        }

        /// <summary>
        /// Shared evaluation path. It decides whether to enter single-cell mode, evaluates each
        /// argument into freshly allocated slots, restores the caller's pending error, and then
        /// reports invalid arguments, evaluates per cell, or evaluates once. postProcess picks
        /// EvaluateAsSingleCellWithPostProcess over EvaluateAsSingleCell. The slots and the
        /// single-cell flag are released at the exit label on every path, including the FullStack
        /// exit.
        /// </summary>
        [SecuritySafeCritical]
        private unsafe protected void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild, bool postProcess=false, bool allowSpilling=true)
        {
            int exprCount = ExpressionCount;
            bool isCalculatingArray = context.IsCalculatingArrayFormula;

            // Inside an array formula, single-cell mode is entered when the function itself is
            // flagged, or, in the loop below, when any argument's value type is Array.
            bool isCalculatingSingleCellFormula = isCalculatingArray && (_function._flags & ExpressionFlags.IsSingleCellFormula) != 0;

            if (isCalculatingArray && !isCalculatingSingleCellFormula)
            {
                for (int i = 0; i < exprCount; i++)
                {
                    // Only the value-type bits are compared, so a single argument typed Array
                    // switches the whole call into single-cell mode even when the function flag is
                    // absent.
                    isCalculatingSingleCellFormula |= (_arguments![i]._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array;
                }
            }

            // The value returned by RequestSingleCellEvaluating is kept and restored at the exit.
            // When single-cell mode is not needed, the request is skipped and nothing is restored.
            bool oldSingleCellValue = isCalculatingSingleCellFormula && context.RequestSingleCellEvaluating();
            // Read after any request above, so it reflects the mode the arguments will be
            // evaluated in.
            bool isCalculatingCell = !context._isCalculatingSingleCellFormula;

            // One slot per argument, where slot offset + i receives the value of argument i;
            // DeallocValue(exprCount) at the exit frees the block.
            int offset = context.AllocValue(exprCount);
            // The caller's pending error is set aside so each argument starts from None and a
            // failure belongs to that argument alone; it is put back after the loop.
            var calcError = context._calcError;
            bool requiredSingleCell = false;
            context._calcError = CalcError.None;
            // Per-argument precedent marker for ProcessPrecedents: -1 means nothing to append, and
            // any other value is the PrecedentNodeLength recorded after a rebuild produced a
            // direct reference.
            int* p = stackalloc int[exprCount];
            for (int i = 0; i != exprCount; i++)
            {
                var val = context.GetValue(offset + i);
                var arg = _arguments![i];
                // For argument positions the subclass enforces as vectors, single-cell mode is
                // switched on only while that argument is evaluated and switched off afterwards.
                // This happens only when the call is not already in single-cell mode.
                bool resetSingleCellFormula = isCalculatingCell && IsEnforedVector(i);
                if (resetSingleCellFormula)
                {
                    context._isCalculatingSingleCellFormula = true;
                }
                if (rebuild)
                {
                    // Comparing the precedent counts before and after shows whether this argument
                    // added precedents. For example, 4 before and 6 after hands positions 4 and 5
                    // to ProcessArgumentPrecedents.
                    int precedentLength = context.PrecedentNodeLength;
                    arg.EvaluateRebuild(context, val);
                    int precedentLength2 = context.PrecedentNodeLength;
                    if (precedentLength != precedentLength2)
                    {
                        ProcessArgumentPrecedents(context, i, val, precedentLength, precedentLength2);
                    }
                }
                else
                {
                    // Arguments are always evaluated with spilling allowed, independent of this
                    // call's allowSpilling.
                    arg.EvaluateCore(context, val, true);
                }

                // An argument error becomes that argument's value instead of aborting the call,
                // and the context error is cleared for the next argument. On a full stack the
                // evaluation is abandoned and result is not written.
                if (context._calcError != CalcError.None)
                {
                    if (context.FullStack)
                    {
                        goto label;
                    }
                    val.SetValue(context._calcError);
                    context._calcError = CalcError.None;

                    p[i] = -1;
                }
                else if (rebuild && val.IsDirectReferenceType())
                {
                    p[i] = context.PrecedentNodeLength;
                }
                else
                {
                    p[i] = -1;
                }

                // One argument requiring per-cell evaluation is enough to make the whole call
                // require it.
                requiredSingleCell |= IsRequiredSingleCell(context, arg, i, offset);

                if (resetSingleCellFormula)
                {
                    context._isCalculatingSingleCellFormula = false;
                }
            }
            // Puts back the error saved before the loop, so argument errors do not replace the
            // caller's pending error.
            context._calcError = calcError;

            // When the subclass rejects the arguments, result is written only if per-cell
            // evaluation was required. A 1x1 grid puts the error back on the context, and a larger
            // grid becomes an array filled with the error; for example, a 3-row, 2-column grid
            // yields six error cells.
            if (!IsValidArguments(context, offset))
            {
                if (requiredSingleCell)
                {
                    var error = context.Error;
                    // The error is cleared while the grid is sized. It is restored only in the 1x1
                    // case, because in the array case the filled cells carry it.
                    context.SetErrorDirect(CalcError.None);

                    int rowCount = 1;
                    int colCount = 1;
                    UpdateArrayDimensions(context, null, context.Values, offset, exprCount, ref rowCount, ref colCount);

                    if (rowCount == 1 && colCount == 1)
                    {
                        context.SetErrorDirect(error);
                    }
                    else
                    {
                        var array = result.CreateValuesArray(rowCount, colCount);
                        var value = new CellValue(error);
                        array.Fill(0, 0, rowCount - 1, colCount - 1, value);
                        result.SetValue(array);
                    }
                }
            }
            else if(!context._circularDetected || context._isCalculatingCircularReferences)
            {
                // Per-cell evaluation needs both an argument demanding it and permission to spill;
                // otherwise the call is evaluated once.
                if (requiredSingleCell && allowSpilling)
                {
                    if (postProcess)
                    {
                        EvaluateAsSingleCellWithPostProcess(context, offset, result);
                    }
                    else
                    {
                        EvaluateAsSingleCell(context, offset, result, rebuild);
                    }
                }
                else
                {
                    // Argument precedents are appended only on this single-evaluation path; the
                    // per-cell path does not use the markers in p.
                    if (rebuild)
                    {
                        ProcessPrecedents(context, offset, exprCount, p);
                    }
                    EvaluateAsMultiCells(context, offset, result, rebuild);

                    // A successful rebuild whose result is itself a direct reference also
                    // registers that reference as a precedent.
                    if (rebuild && context._calcError == CalcError.None)
                    {
                        if (result.IsDirectReferenceType())
                        {
                            context.AppendPrecedent(result);
                        }
                    }
                }

            }

        // Common exit for normal completion and the FullStack jump: it frees the argument slots
        // and restores the saved single-cell flag.
        label:;
            context.DeallocValue(exprCount);
            if (isCalculatingSingleCellFormula)
            {
                context._isCalculatingSingleCellFormula = oldSingleCellValue;
            }
        }

        /// <summary>
        /// Visits the arguments in order and appends precedents only for positive markers. The -1
        /// markers set for errors and non-reference values are skipped, as is a zero length. Each
        /// call receives the argument's slot value and its recorded precedent length.
        /// </summary>
        [SecuritySafeCritical]
        private protected virtual unsafe void ProcessPrecedents(EvaluationContext context, int startIndex, int exprCount, int* precedentLengths)
        {
            for (int i = 0; i != exprCount; i++)
            {
                int precedentLength = precedentLengths[i];
                if (precedentLength > 0)
                {
                    AppendPrecedent(context, i, startIndex, context.GetValue(startIndex + i), precedentLength);
                }
            }
        }

        /// <summary>
        /// Validation hook run after all arguments are evaluated; returning false skips the
        /// function's computation. The base accepts any arguments.
        /// </summary>
        private protected virtual bool IsValidArguments(EvaluationContext context, int startIndex)
        {
            return true;
        }

        /// <summary>
        /// Post-processing variant of per-cell evaluation. Subclasses that pass postProcess must
        /// override it, because the base only stores a NotImplemented error.
        /// </summary>
        internal virtual void EvaluateAsSingleCellWithPostProcess(EvaluationContext context, int startIndex, Value result)
        {
            result.SetValue(CalcError.NotImplemented);
        }

        /// <summary>
        /// Widens rowCount and columnCount so they cover every argument value marked for
        /// single-cell evaluation, and each argument expression applies its own size rule. Callers
        /// start both counts at 1.
        /// </summary>
        private protected virtual void UpdateArrayDimensions(EvaluationContext context, Arguments? arguments, Value[] contextValues, int startIndex, int expressionCount, ref int rowCount, ref int columnCount)
        {
            for (int i = 0; i < expressionCount; i++)
            {
                var val = contextValues[startIndex + i];
                if (val.IsSingleCellsEvaluating)
                {
                    _arguments![i].UpdateArrayDimensions(context, ref rowCount, ref columnCount, val);
                }
            }
        }

        /// <summary>
        /// Computes the function once per cell of a grid sized from the arguments and returns the
        /// cells as an array. A 1x1 grid falls back to a single evaluation. Otherwise the argument
        /// values are copied into a second slot block, and for each cell the arguments that need it
        /// are re-evaluated with the context's array offsets pointing at that cell.
        /// EvaluateAsMultiCellsCore then fills the cell.
        /// </summary>
        internal virtual void EvaluateAsSingleCell(EvaluationContext context, int startIndex, Value result, bool rebuild)
        {
            // The error current on entry is reapplied before each cell is computed, so every cell
            // starts from the same state.
            var error = context.Error;

            int rowCount = 1;
            int colCount = 1;
            var contextValues = context.Values;
            int exprCount = ExpressionCount;

            UpdateArrayDimensions(context, null, contextValues, startIndex, exprCount, ref rowCount, ref colCount);

            if (rowCount == 1 && colCount == 1)
            {
                EvaluateAsMultiCells(context, startIndex, result, rebuild);

                //initialized in multicell evaluating but cannot use it in withpostprocess mode.
                if (result._valueType == ValueType.ValuesArray)
                {
                    // A 1x1 array result is collapsed into its only cell, so the caller receives a
                    // scalar.
                    ref CellValue cell = ref result._valuesArray._items[0];
                    result.SetValue(ref cell);
                }
                return;
            }

            // A second slot block holds per-cell working copies of the arguments. The originals at
            // startIndex stay intact so they can be copied again for each cell.
            int localOffset = context.AllocValue(exprCount);
            // Values is read again after the allocation so that both blocks are addressed through
            // the context's current array.
            contextValues = context.Values;
            for (int i = 0; i < exprCount; i++)
            {
                var rval = contextValues[startIndex + i];
                contextValues[localOffset + i].SetValue(context, (PrimitiveValue)rval);
                contextValues[localOffset + i].IsSingleCellsEvaluating = rval.IsSingleCellsEvaluating;

                // Argument arrays still in Normal mode are marked LocalArray for the duration of
                // the loop; the cleanup below switches every LocalArray argument array back to
                // Normal.
                if (rval._valueType == ValueType.ValuesArray)
                {
                    var arr = rval._valuesArray;
                    if (arr._mode == ArrayConstants.ArrayMode.Normal)
                        arr._mode = ArrayConstants.ArrayMode.LocalArray;
                }
            }

            // Nested evaluations run in single-cell mode, and the previous flag is restored after
            // the loop.
            bool oldSingleCellValue = context.RequestSingleCellEvaluating();

            var arguments = this._arguments;

            var array = result.CreateValuesArray(rowCount, colCount);
            var values = array.GetArrayItems();

            // Which arguments must be recomputed per cell is decided once, before any offsets are
            // set, and the answers are kept in a bool block freed at the end.
            var singleCellReevaluates = context.AllocBoolArray(exprCount, out int reevalOffset);
            for (int i = 0; i < exprCount; i++)
            {
                singleCellReevaluates[i + reevalOffset] = arguments![i].ShouldReevaluateInSingleCell(context);
            }
            // The caller's array offsets are saved and restored after the loop, because each cell
            // overwrites them.
            int arrayRowOffset = context._arrayRowOffset;
            int arrayColOffset = context._arrayColumnOffset;
            // Cells are visited column by column but stored row-major. In a 2-row, 3-column grid,
            // the cell at row 1, column 2 goes to index 1 * 3 + 2 = 5.
            for (int col = 0; col < colCount; col++)
            {
                context._arrayColumnOffset = col;
                for (int row = 0; row < rowCount; row++)
                {
                    context._arrayRowOffset = row;

                    int valueOffset = row * colCount + col;

                    //calculate of the current value of the another range.
                    for (int i = 0; i < exprCount; i++)
                    {
                        var rVal = contextValues[startIndex + i];
                        var lVal = contextValues[localOffset + i];
                        // Re-evaluated arguments start from a cleared error, and a failure is
                        // stored as the argument's value for this cell.
                        if (singleCellReevaluates[i + reevalOffset])
                        {
                            context.SetErrorDirect(CalcError.None);
                            arguments[i].EvaluateCore(context, lVal, true);

                            if (context.Error != CalcError.None)
                            {
                                lVal.SetValue(context.Error);
                            }
                        }
                        else if (rVal.IsNonPrimitiveValue())
                        {
                            // Non-primitive values that are not re-evaluated are converted again
                            // through the context, which now carries the current cell's offsets.
                            // Primitive values keep the copy made before the loop.
                            lVal.SetValue(context, (PrimitiveValue)rVal);
                        }
                    }

                    // Each cell's computation starts from the error that was current on entry.
                    context.SetErrorDirect(error);
                    EvaluateAsMultiCellsCore(context, localOffset, ref values[valueOffset], rebuild);

                    // A cell error is stored in that cell and the loop continues. Only a full
                    // stack stops the loop, and the remaining cells are then not computed.
                    if (context._calcError != CalcError.None)
                    {
                        if (context.FullStack)
                        {
                            goto label;
                        }
                        values[valueOffset].SetValue(context.Error);
                    }
                }
            }
        label:

            context._isCalculatingSingleCellFormula = oldSingleCellValue;

            //reset flags
            for (int i = 0; i < exprCount; i++)
            {
                // Cleanup runs after normal completion and after the full-stack exit alike:
                // argument arrays go back to Normal mode and the working copies are released.
                if (contextValues[startIndex + i]._valueType == ValueType.ValuesArray)
                {
                    var arr = contextValues[startIndex + i].GetValuesArray();
                    //array is created in this expression
                    if (arr._mode == ArrayConstants.ArrayMode.LocalArray)
                    {
                        arr._mode = ArrayConstants.ArrayMode.Normal;
                    }
                }
                contextValues[localOffset + i].ReleaseInSingleCellsEvaluating();
            }
            // Releases the bool block, restores the caller's array offsets, clears the error and
            // publishes the grid, then frees the working slots. Per-cell errors remain only inside
            // the cells.
            context.DeallocBoolArray(exprCount);
            context._arrayRowOffset = arrayRowOffset;
            context._arrayColumnOffset = arrayColOffset;
            context.SetErrorDirect(CalcError.None);
            result.SetValue(array);
            context.DeallocValue(exprCount);
        }

        /// <summary>
        /// Per-cell computation hook that reads the arguments from the slots at startIndex; the
        /// base yields an empty cell.
        /// </summary>
        protected virtual void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            context.SetEmptyCell(ref result);
        }
        /// <summary>
        /// Single evaluation built on EvaluateAsMultiCellsCore: the cell is computed into a local
        /// CellValue and then copied into result.
        /// </summary>
        protected virtual void EvaluateAsMultiCells(EvaluationContext context, int startIndex, Value result, bool rebuild)
        {
            var cell = new CellValue();
            EvaluateAsMultiCellsCore(context, startIndex, ref cell, rebuild);
            result.SetValue(ref cell);
        }

        /// <summary>
        /// 0 when there is no argument array.
        /// </summary>
        protected internal sealed override int ExpressionCount
        {
            get { return _arguments == null ? 0 : _arguments.Length; }
        }

        /// <summary>
        /// Replaces one argument. Node flags are recomputed only when the bubbleable flags of the
        /// old and new argument differ. The recomputation keeps the Uncompleted bit and combines
        /// the function's flags with those of all arguments, and the cached hash is always
        /// invalidated.
        /// </summary>
        protected internal override void SetExpression(int index, Expression expression)
        {
            var oldFlags = GetBubbleableFlags(_arguments![index]);
            var newFlags = GetBubbleableFlags(expression);
            _arguments[index] = expression;
            if (oldFlags != newFlags)
            {
                _exprFlags = (_exprFlags & ExpressionFlags.Uncompleted) | _function._flags | GetBubbleableFlags(_arguments);
            }
            _cachedHashCode = false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected internal sealed override Expression GetExpression(int index)
        {
            return _arguments![index];
        }

        /// <summary>
        /// Structural equality requires the same expression type, identical flags, an equal
        /// function, pairwise-equal arguments in the same order, and identical surrounding
        /// whitespace compared ordinally. The casts to FunctionExpression and
        /// MultiArgumentsFunctionExpression rely on equal expression types.
        /// </summary>
        public override bool Equals(Expression other)
        {
            if (this == other)
            {
                return true;
            }
            if (this._exprType != other._exprType)
            {
                return false;
            }
            if (this._exprFlags != other._exprFlags)
            {
                return false;
            }
            var thisFunc = this._function;
            var otherFunc = ((FunctionExpression)other)._function;
            if (thisFunc.Equals(otherFunc))
            {
                var thisArgs = this._arguments;
                var otherArgs = ((MultiArgumentsFunctionExpression)other)._arguments;
                // Two calls without an argument array are equal; a null array never equals a
                // non-null one, even an empty one.
                if (thisArgs == null)
                {
                    return otherArgs == null;
                }
                else if (otherArgs == null)
                {
                    return false;
                }
                int thisCount = thisArgs.Length;
                if (thisCount == otherArgs.Length)
                {
                    for (int i = 0; i < thisCount; i++)
                    {
                        if (!thisArgs[i].Equals(otherArgs[i]))
                        {
                            return false;
                        }
                    }
                    if (string.Equals(this._prefixWhitespace, other._prefixWhitespace,
                        StringComparison.Ordinal)
                        && string.Equals(this._suffixWhitespace, other._suffixWhitespace,
                        StringComparison.Ordinal))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Combines a fixed seed, the argument count, the function id narrowed to short, and each
        /// argument's cachable hash in order. The unrolled cases for 1 to 6 arguments fold exactly
        /// as the default loop does. Whitespace is not hashed, which stays consistent with Equals
        /// because Equals only adds conditions.
        /// </summary>
        public override int GetHashCode()
        {
            var count = ExpressionCount;
            // Without arguments the count is left out of the seed.
            if (count == 0)
            {
                return MathOptimizer.ComputeHash(952761817, (int)(short)_function._functionId);
            }
            var hashCode = MathOptimizer.ComputeHash(952761817 + MathOptimizer.ComputeHash(count), (int)(short)_function._functionId);
            switch (count)
            {
                case 1:
                    hashCode = MathOptimizer.ComputeHash(hashCode, _arguments![0].GetCachableHashCode());
                    break;
                case 2:
                    hashCode = MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(hashCode, _arguments![0].GetCachableHashCode()), _arguments[1].GetCachableHashCode());
                    break;
                case 3:
                    hashCode = MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(hashCode, _arguments![0].GetCachableHashCode()), _arguments[1].GetCachableHashCode()), _arguments[2].GetCachableHashCode());
                    break;
                case 4:
                    hashCode = MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(hashCode, _arguments![0].GetCachableHashCode()), _arguments[1].GetCachableHashCode()), _arguments[2].GetCachableHashCode()), _arguments[3].GetCachableHashCode());
                    break;
                case 5:
                    hashCode = MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(hashCode, _arguments![0].GetCachableHashCode()), _arguments[1].GetCachableHashCode()), _arguments[2].GetCachableHashCode()), _arguments[3].GetCachableHashCode()), _arguments[4].GetCachableHashCode());
                    break;
                case 6:
                    hashCode = MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(hashCode, _arguments![0].GetCachableHashCode()), _arguments[1].GetCachableHashCode()), _arguments[2].GetCachableHashCode()), _arguments[3].GetCachableHashCode()), _arguments[4].GetCachableHashCode()), _arguments[5].GetCachableHashCode());
                    break;
                default:
                    for (int i = 0; i < count; i++)
                    {
                        hashCode = MathOptimizer.ComputeHash(hashCode, _arguments![i].GetCachableHashCode());
                    }
                    break;
            }
            return hashCode;
        }

        /// <summary>
        /// Shallow clone: the engine builds a new node over a new array that shares the argument
        /// expressions, with the same whitespace. A node without arguments returns itself.
        /// </summary>
        protected internal override Expression Clone(FormulaEngine engine)
        {
            if (_arguments != null)
            {
                int count = _arguments.Length;
                var newArgs = new Expression[count];
                Array.Copy(_arguments, 0, newArgs, 0, count);
                var e = (FunctionExpression)engine.CreateFunction(_function, newArgs, false);
                e._prefixWhitespace = _prefixWhitespace;
                e._suffixWhitespace = _suffixWhitespace;
                return e;
            }
            return this;
        }
        /// <summary>
        /// Deep clone: every argument is cloned recursively. Unlike Clone, a node without arguments
        /// still yields a new instance.
        /// </summary>
        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            if (_arguments != null)
            {
                int count = _arguments.Length;
                var newArgs = new Expression[count];
                var oldArgs = _arguments;
                for (int i = 0; i < count; i++)
                {
                    newArgs[i] = oldArgs[i].CloneDeeply(engine);
                }
                var e = (FunctionExpression)engine.CreateFunction(_function, newArgs, false);
                e._prefixWhitespace = _prefixWhitespace;
                e._suffixWhitespace = _suffixWhitespace;
                return e;
            }
            else
            {
                var e = (FunctionExpression)engine.CreateFunction(_function, null, false);
                e._prefixWhitespace = _prefixWhitespace;
                e._suffixWhitespace = _suffixWhitespace;
                return e;
            }
        }
        /// <summary>
        /// Column insertion. Arguments without any reference, dependency or spill flag are not
        /// adjusted, so the first loop looks for the first flagged argument; if there is none, the
        /// node is returned without allocating. From that index on, flagged arguments are adjusted
        /// and the rest copied. DuplicateCore builds a new node only if some argument came back as
        /// a different object.
        /// </summary>
        internal override Expression InsertColumns(ref AdjustExpressionData adjustData)
        {
            if (this._arguments == null)
            {
                return this;
            }
            int i = 0, end = this._arguments.Length;
            for (; i < end; i++)
            {
                if ((this._arguments[i]._exprFlags & 
                    (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | 
                    ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | 
                    ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != 0)
                {
                    goto label;
                }
            }
            return this;

        label:
            var argList = new Expression[end];
            // Arguments before the first flagged one are copied unchanged. For example, with flags
            // only on argument 2, indexes 0 and 1 are copied and adjustment starts at 2.
            if (i > 0)
            {
                Array.Copy(this._arguments, argList, i);
            }
            var modified = false;
            for (; i < end; i++)
            {
                if ((this._arguments[i]._exprFlags &
                    (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference |
                    ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference |
                    ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != 0)
                {
                    argList[i] = this._arguments[i].InsertColumns(ref adjustData);
                    // Identity comparison: an argument that returns itself counts as unchanged.
                    if (argList[i] != this._arguments[i])
                    {
                        modified = true;
                    }
                }
                else
                {
                    argList[i] = this._arguments[i];
                }
            }
            return modified ? DuplicateCore(ref adjustData, argList) : this;
        }
        /// <summary>
        /// Same scan and rebuild rule as InsertColumns, applied with RemoveColumns.
        /// </summary>
        internal override Expression RemoveColumns(ref AdjustExpressionData adjustData)
        {
            if (this._arguments == null)
            {
                return this;
            }
            int i = 0, end = this._arguments.Length;
            for (; i < end; i++)
            {
                if ((this._arguments[i]._exprFlags &
                    (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference |
                    ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | 
                    ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != 0)
                {
                    goto label;
                }
            }
            return this;

        label:
            var argList = new Expression[end];
            if (i > 0)
            {
                Array.Copy(this._arguments, argList, i);
            }
            var modified = false;
            for (; i < end; i++)
            {
                if ((this._arguments[i]._exprFlags &
                    (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference |
                    ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference |
                    ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != 0)
                {
                    argList[i] = this._arguments[i].RemoveColumns(ref adjustData);
                    if (argList[i] != this._arguments[i])
                    {
                        modified = true;
                    }
                }
                else
                {
                    argList[i] = this._arguments[i];
                }
            }
            return modified ? DuplicateCore(ref adjustData, argList) : this;
        }
        /// <summary>
        /// Same scan and rebuild rule as InsertColumns, applied with InsertRows.
        /// </summary>
        internal override Expression InsertRows(ref AdjustExpressionData adjustData)
        {
            if (this._arguments == null)
            {
                return this;
            }
            int i = 0, end = this._arguments.Length;
            for (; i < end; i++)
            {
                if ((this._arguments[i]._exprFlags &
                    (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference |
                    ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | 
                    ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != 0)
                {
                    goto label;
                }
            }
            return this;

        label:
            var argList = new Expression[end];
            if (i > 0)
            {
                Array.Copy(this._arguments, argList, i);
            }
            var modified = false;
            for (; i < end; i++)
            {
                if ((this._arguments[i]._exprFlags &
                    (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference |
                    ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | 
                    ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != 0)
                {
                    argList[i] = this._arguments[i].InsertRows(ref adjustData);
                    if (argList[i] != this._arguments[i])
                    {
                        modified = true;
                    }
                }
                else
                {
                    argList[i] = this._arguments[i];
                }
            }
            return modified ? DuplicateCore(ref adjustData, argList) : this;
        }
        /// <summary>
        /// Same scan and rebuild rule as InsertColumns, applied with RemoveRows.
        /// </summary>
        internal override Expression RemoveRows(ref AdjustExpressionData adjustData)
        {
            if (this._arguments == null)
            {
                return this;
            }
            int i = 0, end = this._arguments.Length;
            for (; i < end; i++)
            {
                if ((this._arguments[i]._exprFlags &
                    (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference |
                    ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference |
                    ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != 0)
                {
                    goto label;
                }
            }
            return this;

        label:
            var argList = new Expression[end];
            if (i > 0)
            {
                Array.Copy(this._arguments, argList, i);
            }
            var modified = false;
            for (; i < end; i++)
            {
                if ((this._arguments[i]._exprFlags &
                    (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference |
                    ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference |
                    ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != 0)
                {
                    argList[i] = this._arguments[i].RemoveRows(ref adjustData);
                    if (argList[i] != this._arguments[i])
                    {
                        modified = true;
                    }
                }
                else
                {
                    argList[i] = this._arguments[i];
                }
            }
            return modified ? DuplicateCore(ref adjustData, argList) : this;
        }
        /// <summary>
        /// Same scan and rebuild rule as InsertColumns, applied with Translate.
        /// </summary>
        internal override Expression Translate(ref AdjustExpressionData adjustData)
        {
            if (this._arguments == null)
            {
                return this;
            }
            int i = 0, end = this._arguments.Length;
            for (; i < end; i++)
            {
                if ((this._arguments[i]._exprFlags &
                    (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference |
                    ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | 
                    ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != 0)
                {
                    goto label;
                }
            }
            return this;

        label:
            var argList = new Expression[end];
            if (i > 0)
            {
                Array.Copy(this._arguments, argList, i);
            }
            var modified = false;
            for (; i < end; i++)
            {
                if ((this._arguments[i]._exprFlags &
                    (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference |
                    ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | 
                    ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != 0)
                {
                    argList[i] = this._arguments[i].Translate(ref adjustData);
                    if (argList[i] != this._arguments[i])
                    {
                        modified = true;
                    }
                }
                else
                {
                    argList[i] = this._arguments[i];
                }
            }
            return modified ? DuplicateCore(ref adjustData, argList) : this;
        }
        /// <summary>
        /// Same scan and rebuild rule as InsertColumns, applied with Move.
        /// </summary>
        internal override Expression Move(ref AdjustExpressionData adjustData)
        {
            if (this._arguments == null)
            {
                return this;
            }
            int i = 0, end = this._arguments.Length;
            for (; i < end; i++)
            {
                if ((this._arguments[i]._exprFlags &
                    (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference |
                    ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference |
                    ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != 0)
                {
                    goto label;
                }
            }
            return this;

        label:
            var argList = new Expression[end];
            if (i > 0)
            {
                Array.Copy(this._arguments, argList, i);
            }
            var modified = false;
            for (; i < end; i++)
            {
                if ((this._arguments[i]._exprFlags &
                    (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference |
                    ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | 
                    ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != 0)
                {
                    argList[i] = this._arguments[i].Move(ref adjustData);
                    if (argList[i] != this._arguments[i])
                    {
                        modified = true;
                    }
                }
                else
                {
                    argList[i] = this._arguments[i];
                }
            }
            return modified ? DuplicateCore(ref adjustData, argList) : this;
        }

        /// <summary>
        /// Builds the replacement node for the adjustment methods through the engine and keeps this
        /// node's whitespace; subclasses may override it.
        /// </summary>
        private protected virtual Expression DuplicateCore(ref AdjustExpressionData adjustData, Expression[] expressions)
        {
            var result = (FunctionExpression)adjustData.Engine.CreateFunction(this._function, expressions, false);
            result._prefixWhitespace = this._prefixWhitespace;
            result._suffixWhitespace = this._suffixWhitespace;
            return result;
        }

        /// <summary>
        /// Same scan and rebuild rule as InsertColumns, applied with Swap.
        /// </summary>
        internal override Expression Swap(ref AdjustExpressionData adjustData)
        {
            if (this._arguments == null)
            {
                return this;
            }
            int i = 0, end = this._arguments.Length;
            for (; i < end; i++)
            {
                if ((this._arguments[i]._exprFlags &
                    (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference |
                    ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | 
                    ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != 0)
                {
                    goto label;
                }
            }
            return this;

        label:
            var argList = new Expression[end];
            if (i > 0)
            {
                Array.Copy(this._arguments, argList, i);
            }
            var modified = false;
            for (; i < end; i++)
            {
                if ((this._arguments[i]._exprFlags &
                    (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference |
                    ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | 
                    ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable)) != 0)
                {
                    argList[i] = this._arguments[i].Swap(ref adjustData);
                    if (argList[i] != this._arguments[i])
                    {
                        modified = true;
                    }
                }
                else
                {
                    argList[i] = this._arguments[i];
                }
            }
            return modified ? DuplicateCore(ref adjustData, argList) : this;
        }

        /// <summary>
        /// Looks at arguments from startArgIndex onward. The first one guessed as a reference,
        /// multi-reference, array or spilled array makes the result Array; otherwise, including
        /// when startArgIndex is at or past the end, the node's own value-type bits are returned.
        /// For example, with startArgIndex 1 and arguments guessed as Array, a plain value and
        /// Reference, argument 0 is ignored and argument 2 yields Array.
        /// </summary>
        internal ExpressionFlags GuessReturnTypeFromArgs(int startArgIndex)
        {
            var args = _arguments!;
            for (var i = startArgIndex; i < ExpressionCount; i++)
            {
                var type = args[i].GuessReturnType();
                switch (type)
                {
                    case ExpressionFlags.Reference:
                    case ExpressionFlags.MultiReference:
                    case ExpressionFlags.Array:
                    case ExpressionFlags.SpilledArray:
                        return ExpressionFlags.Array;
                }
            }

            return _exprFlags & ExpressionFlags.ValueTypeMask;
        }
    }
}
