/*
 * Serves as the base for function expressions with exactly one argument. EvaluateCore and
 * EvaluateRebuild both go through EvaluateCoreInternal, which evaluates the argument into an
 * operand taken from the context. It then either calls EvaluateAsMultiCells once, or calls
 * EvaluateAsSingleCells, which repeats the per-value computation for each element of the
 * argument's array. Subclasses supply that computation by overriding EvaluateAsMultiCellsCore,
 * whose default yields an empty cell, or EvaluateAsMultiCells. The reference-adjusting methods
 * share one pattern: they forward to the argument only when its flags show references or
 * dependencies, and they build a new expression only when the argument actually changed.
 */
using System;

namespace GrapeCity.CalcEngine
{
    internal abstract class OneArgumentFunctionExpression : FunctionExpression
    {
        /// <summary>
        /// The only operand. It stays null when the array constructor receives a null or empty
        /// argument list, and SetExpression replaces it.
        /// </summary>
        protected Expression Argument;

        /// <summary>
        /// The IsSingleCellFormula flag bubbles up from the argument onto this expression, on top
        /// of the flags that GetBubbleableFlags passes to the base.
        /// </summary>
        public OneArgumentFunctionExpression(Function function, Expression[] args)
        : base(function, GetBubbleableFlags(args))
        {
            if (args != null && args.Length > 0)
            {
                Argument = args[0];
                if (Argument != null && (Argument._exprFlags & ExpressionFlags.IsSingleCellFormula) != 0)
                {
                    _exprFlags |= ExpressionFlags.IsSingleCellFormula;
                }
            }
        }

        public OneArgumentFunctionExpression(Function function, Expression arg)
        : base(function, GetBubbleableFlags(arg))
        {
            Argument = arg;
            if (Argument != null && (Argument._exprFlags & ExpressionFlags.IsSingleCellFormula) != 0)
            {
                _exprFlags |= ExpressionFlags.IsSingleCellFormula;
            }
        }

        /// <summary>
        /// Asks for per-element re-evaluation when no single-cell formula is being calculated, the
        /// argument is not itself a single-cell formula, and it contains a reference. In every
        /// other case the base class decides.
        /// </summary>
        internal override bool ShouldReevaluateInSingleCell(EvaluationContext context)
        {
            if (!context._isCalculatingSingleCellFormula
                && (Argument._exprFlags & ExpressionFlags.IsSingleCellFormula) == 0
                && Argument.ContainsReference())
            {
                return true;
            }
            return base.ShouldReevaluateInSingleCell(context);
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            EvaluateCoreInternal(context, result, rebuild: false, allowSpilling: allowSpilling);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(context, result, rebuild: true);
        }

        /// <summary>
        /// The context error is saved, reset to None while the argument evaluates, and then
        /// restored. An error raised by the argument therefore ends up as the operand's value, not
        /// as the context's error, and the caller's earlier error state survives.
        /// </summary>
        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild, bool allowSpilling = true)
        {
            // 現在のエラー情報を退避
            CalcError errorStored = context._calcError;
            // 配列計算されているかどうかを退避
            bool isCalculatingArrayFormulaStored = context.IsCalculatingArrayFormula;
            // 一点配列関数であることによる一時的な配列計算状態を退避
            bool arrayFormulaSingleCell = isCalculatingArrayFormulaStored && (_function._flags & ExpressionFlags.IsSingleCellFormula) != 0;
            if (isCalculatingArrayFormulaStored && !arrayFormulaSingleCell && (Argument._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array)
            {
                arrayFormulaSingleCell = true;
            }
            // 単一セル計算の要求が出ているかどうか
            bool isRequestedSingleCell = arrayFormulaSingleCell && context.RequestSingleCellEvaluating();

            // 式評価に先がけて、エラー情報を更新
            context._calcError = CalcError.None;

            // The operand comes from the context's value stack, and its index is kept for
            // IsRequiredSingleCell and AppendPrecedent. It is released by the single DeallocValue
            // below, whichever path runs.
            Value operand = context.AllocValue();
            int operandIndex = context.LastValueIndex;
            if (rebuild)
            {
                Argument.EvaluateRebuild(context, operand);
            }
            else
            {
                Argument.EvaluateCore(context, operand, true);
            }
            if ((byte)context._calcError != 0)
            {
                operand.SetValue(context._calcError);
            }

            // 式評価の完了と同時に、エラー情報を復元
            context._calcError = errorStored;

            // When a circular reference has been detected and circular references are not being
            // calculated, the function body is skipped and result is left as it was.
            if (!context._circularDetected || context._isCalculatingCircularReferences)
            {
                // The single & evaluates both sides, so IsRequiredSingleCell still runs when
                // allowSpilling is false. The single-cell path is taken only when both sides are
                // true.
                if (IsRequiredSingleCell(context, Argument, 0, operandIndex) & allowSpilling)
                {
                    EvaluateAsSingleCells(context, operand, result);
                }
                else
                {
                    // During a rebuild, a direct-reference operand evaluated as a whole records
                    // its precedent at the current end of the precedent node list.
                    if (rebuild && operand.IsDirectReferenceType())
                    {
                        AppendPrecedent(context, 0, operandIndex, operand, context.PrecedentNodeLength);
                    }
                    EvaluateAsMultiCells(context, operand, result);
                }
            }

            context.DeallocValue();

            if (arrayFormulaSingleCell)
            {
                context._isCalculatingSingleCellFormula = isRequestedSingleCell;
            }
        }

        /// <summary>
        /// Takes its dimensions from the argument. A 1x1 size falls back to the whole-value path.
        /// Any larger size builds a rowCount x colCount array, filling each element by handing the
        /// subclass a per-element copy of the operand.
        /// </summary>
        private void EvaluateAsSingleCells(EvaluationContext context, Value operand, Value result)
        {
            CalcError errorStored = context.Error;
            int rowCount = 1;
            int colCount = 1;

            Expression argument = Argument;
            argument.UpdateArrayDimensions(context, ref rowCount, ref colCount, operand);

            if (rowCount == 1 && colCount == 1)
            {
                EvaluateAsMultiCells(context, operand, result);
            }
            else
            {
                // 仕様外配列定数において、実際の式を適用するために評価時モードの設定が必要
                if (operand._valueType == ValueType.ValuesArray)
                {
                    ArrayConstants operandArray = operand.GetValuesArray();
                    if (operandArray._mode == ArrayConstants.ArrayMode.None)
                    {
                        operandArray._mode = ArrayConstants.ArrayMode.IsSingleCellsEvaluating;
                    }
                }

                // operandClone is what the subclass receives. operand itself may be overwritten by
                // re-evaluation, so the clone separates the two.
                Value operandClone = context.AllocValue();
                operandClone.SetValue(context, operand);
                operandClone.IsSingleCellsEvaluating = operand.IsSingleCellsEvaluating;

                ArrayConstants array;
                CellValue[] arr = (array = result.CreateValuesArray(rowCount, colCount)).GetArrayItems();
                bool shouldReevaluateInSingleCell;
                // An array produced by a spillable function argument is not re-evaluated per
                // element. The array already computed is used instead.
                if (operand._valueType == ValueType.ValuesArray
                    && argument._exprType == ExpressionTypes.Function
                    && ((argument._exprFlags & ExpressionFlags.Spillable) != 0))
                {
                    shouldReevaluateInSingleCell = false;
                }
                else
                {
                    shouldReevaluateInSingleCell = argument.ShouldReevaluateInSingleCell(context);
                }
                int storedArrayRowOffset = context._arrayRowOffset;
                int storedArrayColumnOffset = context._arrayColumnOffset;
                // The loops run column by column but store row-major with index = r * colCount +
                // c. For 3 rows and 2 columns, r=2, c=1 gives slot 5.
                for (int c = 0; c < colCount; c++)
                {
                    context._arrayColumnOffset = c;
                    for (int r = 0; r < rowCount; r++)
                    {
                        int index = r * colCount + c;
                        context._arrayRowOffset = r;
                        if (shouldReevaluateInSingleCell)
                        {
                            context.SetErrorDirect(CalcError.None);
                            argument.EvaluateCore(context, operand, true);
                            if ((byte)context.Error != 0)
                            {
                                operand.SetValue(context.Error);
                            }
                        }
                        // The clone is refreshed only after a re-evaluation or for a non-primitive
                        // operand. A primitive operand copied once before the loop is reused for
                        // every element.
                        if (shouldReevaluateInSingleCell || operand.IsNonPrimitiveValue())
                        {
                            operandClone.SetValue(context, operand);
                        }
                        // Each element starts from the error that was in the context on entry, not
                        // from None.
                        context.SetErrorDirect(errorStored); // コンテキストに保存されているエラーを初期化する
                        EvaluateAsMultiCellsCore(context, operandClone, ref arr[index]);

                        // An error left by the subclass replaces whatever it wrote into that
                        // element.
                        if ((byte)context.Error != 0)
                        {
                            arr[index].SetValue(context.Error);
                        }
                    }
                }

                // 仕様外配列定数の評価時モードを復元する
                if (operand._valueType == ValueType.ValuesArray)
                {
                    ArrayConstants operandArray = operand.GetValuesArray();
                    if (operandArray._mode == ArrayConstants.ArrayMode.IsSingleCellsEvaluating)
                    {
                        operandArray._mode = ArrayConstants.ArrayMode.None;
                    }
                }
                // The operand's single-cell flag is cleared here whether or not it was set before.
                operand.IsSingleCellsEvaluating = false;

                context._arrayRowOffset = storedArrayRowOffset;
                context._arrayColumnOffset = storedArrayColumnOffset;

                context.SetErrorDirect(CalcError.None); // ここで一度エラーを解除しないと、返却物をExcelが評価した時にエラーが表示される
                result.SetValue(array);
                operandClone.ReleaseInSingleCellsEvaluating();
                context.DeallocValue();
            }
        }

        /// <summary>
        /// The default per-value computation yields an empty cell. Subclasses override it to
        /// compute the real value from operand.
        /// </summary>
        protected virtual void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            context.SetEmptyCell(ref result);
        }

        /// <summary>
        /// Computes into a fresh CellValue and then stores it into result; subclasses may override
        /// this for the whole-value path.
        /// </summary>
        protected virtual void EvaluateAsMultiCells(EvaluationContext context, Value operand, Value result)
        {
            CellValue cellValue = new CellValue();
            EvaluateAsMultiCellsCore(context, operand, ref cellValue);
            result.SetValue(ref cellValue);
        }

        protected internal sealed override int ExpressionCount => 1;

        protected internal sealed override void SetExpression(int index, Expression expression)
        {
            // The index is ignored because there is only one slot. The flags are rebuilt from the
            // old IsSingleCellFormula bit, the function's flags and the new argument's bubbleable
            // flags. The cached hash is invalidated because the argument changed.
            _exprFlags = (_exprFlags & ExpressionFlags.IsSingleCellFormula) | _function._flags | GetBubbleableFlags(Argument = expression);

            _cachedHashCode = false;
        }

        protected internal sealed override Expression GetExpression(int index)
        {
            return Argument;
        }

        /// <summary>
        /// The casts rely on a matching _exprType meaning that other is also a one-argument
        /// function expression. Whitespace takes part in equality.
        /// </summary>
        public override bool Equals(Expression? other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return _exprType == other._exprType
                && _exprFlags == other._exprFlags
                && _function.Equals(((FunctionExpression)other)._function)
                && Argument.Equals(((OneArgumentFunctionExpression)other).Argument)
                && string.Equals(_prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal)
                && string.Equals(_suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal);
        }

        /// <summary>
        /// Combines a fixed seed, the function id cut to 16 bits, and the argument's cachable hash.
        /// Whitespace is left out, so expressions that differ only in whitespace hash alike, which
        /// is still consistent with Equals.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(32) + 1103515245 + 12345, (short)(ushort)_function._functionId), Argument.GetCachableHashCode());
        }

        /// <summary>
        /// The clone is rebuilt through the engine but shares the same Argument instance.
        /// CloneDeeply clones the argument as well.
        /// </summary>
        protected internal override Expression Clone(FormulaEngine engine)
        {
            Expression expressionClone = engine.CreateFunction(_function, new Expression[] { Argument });
            expressionClone._prefixWhitespace = _prefixWhitespace;
            expressionClone._suffixWhitespace = _suffixWhitespace;
            return expressionClone;
        }

        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            Expression expressionClone = engine.CreateFunction(_function, new Expression[] { Argument.CloneDeeply(engine) });
            expressionClone._prefixWhitespace = _prefixWhitespace;
            expressionClone._suffixWhitespace = _suffixWhitespace;
            return expressionClone;
        }

        internal override Expression InsertColumns(ref AdjustExpressionData adjustData)
        {
            // If the argument has none of these flags, nothing inside it can move, and this is
            // returned unchanged. A changed argument yields a new expression, while an unchanged
            // one yields this, so callers can detect a change by reference. The remaining adjust
            // methods follow the same pattern.
            const ExpressionFlags exprFlags = ExpressionFlags.AbsoluteReference
                                              | ExpressionFlags.RelativeReference
                                              | ExpressionFlags.StructuredReference
                                              | ExpressionFlags.Spillable
                    | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency
                | ExpressionFlags.StructuredWorksheetReference;

            if ((Argument._exprFlags & exprFlags) != 0)
            {
                Expression newExpression = Argument.InsertColumns(ref adjustData);
                if (!ReferenceEquals(Argument, newExpression))
                {
                    return adjustData.Engine.CreateFunction(_function, new Expression[] { newExpression });
                }

                return this;
            }
            else
            {
                return this;
            }
        }

        internal override Expression RemoveColumns(ref AdjustExpressionData adjustData)
        {
            const ExpressionFlags exprFlags = ExpressionFlags.AbsoluteReference
                                               | ExpressionFlags.RelativeReference
                                               | ExpressionFlags.StructuredReference
                                               | ExpressionFlags.Spillable
                    | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency
                | ExpressionFlags.StructuredWorksheetReference;

            if ((Argument._exprFlags & exprFlags) != 0)
            {
                Expression newExpression = Argument.RemoveColumns(ref adjustData);
                if (!ReferenceEquals(Argument, newExpression))
                {
                    return adjustData.Engine.CreateFunction(_function, new Expression[] { newExpression });
                }

                return this;
            }
            else
            {
                return this;
            }
        }

        internal override Expression InsertRows(ref AdjustExpressionData adjustData)
        {
            const ExpressionFlags exprFlags = ExpressionFlags.AbsoluteReference
                                              | ExpressionFlags.RelativeReference
                                              | ExpressionFlags.StructuredReference
                                              | ExpressionFlags.Spillable
                    | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency
                | ExpressionFlags.StructuredWorksheetReference;

            if ((Argument._exprFlags & exprFlags) != 0)
            {
                Expression newExpression = Argument.InsertRows(ref adjustData);
                if (!ReferenceEquals(Argument, newExpression))
                {
                    return adjustData.Engine.CreateFunction(_function, new Expression[] { newExpression });
                }

                return this;
            }
            else
            {
                return this;
            }
        }

        internal override Expression RemoveRows(ref AdjustExpressionData adjustData)
        {
            const ExpressionFlags exprFlags = ExpressionFlags.AbsoluteReference
                                               | ExpressionFlags.RelativeReference
                                               | ExpressionFlags.StructuredReference
                                               | ExpressionFlags.Spillable
                    | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency
                | ExpressionFlags.StructuredWorksheetReference;

            if ((Argument._exprFlags & exprFlags) != 0)
            {
                Expression newExpression = Argument.RemoveRows(ref adjustData);
                if (!ReferenceEquals(Argument, newExpression))
                {
                    return adjustData.Engine.CreateFunction(_function, new Expression[] { newExpression });
                }

                return this;
            }
            else
            {
                return this;
            }
        }

        internal override Expression Translate(ref AdjustExpressionData adjustData)
        {
            const ExpressionFlags exprFlags = ExpressionFlags.AbsoluteReference
                                              | ExpressionFlags.RelativeReference
                                              | ExpressionFlags.StructuredReference
                                              | ExpressionFlags.Spillable
                    | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency
                | ExpressionFlags.StructuredWorksheetReference;

            if ((Argument._exprFlags & exprFlags) != 0)
            {
                Expression newExpression = Argument.Translate(ref adjustData);
                if (!ReferenceEquals(Argument, newExpression))
                {
                    // Translate and Move copy the whitespace onto the rebuilt expression. The
                    // other adjust methods here create it without doing so.
                    var result = adjustData.Engine.CreateFunction(_function, new Expression[] { newExpression });
                    result._prefixWhitespace = _prefixWhitespace;
                    result._suffixWhitespace = _suffixWhitespace;
                    return result;
                }

                return this;
            }
            else
            {
                return this;
            }
        }

        internal override Expression Move(ref AdjustExpressionData adjustData)
        {
            const ExpressionFlags exprFlags = ExpressionFlags.AbsoluteReference
                                              | ExpressionFlags.RelativeReference
                                              | ExpressionFlags.StructuredReference
                                              | ExpressionFlags.Spillable
                    | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency
                | ExpressionFlags.StructuredWorksheetReference;

            if ((Argument._exprFlags & exprFlags) != 0)
            {
                Expression newExpression = Argument.Move(ref adjustData);
                if (!ReferenceEquals(Argument, newExpression))
                {
                    var result = adjustData.Engine.CreateFunction(_function, new Expression[] { newExpression });
                    result._prefixWhitespace = _prefixWhitespace;
                    result._suffixWhitespace = _suffixWhitespace;
                    return result;
                }

                return this;
            }
            else
            {
                return this;
            }
        }

        internal override Expression Swap(ref AdjustExpressionData adjustData)
        {
            const ExpressionFlags exprFlags = ExpressionFlags.AbsoluteReference
                                              | ExpressionFlags.RelativeReference
                                              | ExpressionFlags.StructuredReference
                                              | ExpressionFlags.Spillable
                    | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency
                | ExpressionFlags.StructuredWorksheetReference;

            if ((Argument._exprFlags & exprFlags) != 0)
            {
                Expression newExpression = Argument.Swap(ref adjustData);
                if (!ReferenceEquals(Argument, newExpression))
                {
                    return adjustData.Engine.CreateFunction(_function, new Expression[] { newExpression });
                }

                return this;
            }
            else
            {
                return this;
            }
        }
    }
}
