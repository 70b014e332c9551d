/*
 * Serves as the base for multi-argument functions whose result is built by walking the first
 * argument one slice at a time. Both evaluation paths first bind reference arguments to a
 * reference source and call StartPostProcess, which may choose row-wise processing. They take the
 * slice count from the first argument, call CanProcessStep and then ProcessStep for each slice,
 * and finish with EndPostProcess. The single-cell path also builds a per-step argument set,
 * replacing each argument allowed in single-cell mode by its element at the step index. In that
 * path, column-wise walks transpose the result array before EndPostProcess.
 */
using System;
using System.Security;

namespace GrapeCity.CalcEngine
{
    internal abstract class PostProcessMultiArgumentsFunctionExpression : MultiArgumentsFunctionExpression
    {
        public PostProcessMultiArgumentsFunctionExpression(Function function, Expression[] args)
        : base(function, args)
        {
        }

        /// <summary>
        /// Both entry points pass fixed values for the last two parameters, so allowSpilling is not
        /// forwarded.
        /// </summary>
        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            EvaluateCoreInternal(context, result, false, true, true);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(context, result, true, true, true);
        }

        protected abstract bool CanProcessStep(EvaluationContext context, Value[] stepArgs, int index, int count);

        protected virtual bool IsRequiredSynchronizeSize(int argumentIndex)
        {
            return true;
        }

        /// <summary>
        /// One bool per argument is allocated on the stack, which is why the method is unsafe.
        /// evaluatedResults holds the whole argument values, and stepArgs holds what CanProcessStep
        /// sees at each step.
        /// </summary>
        [SecuritySafeCritical]
        internal sealed override unsafe void EvaluateAsSingleCellWithPostProcess(EvaluationContext context, int startEvaluatedArgsIndex, Value result)
        {
            int argsCount = _arguments.Length;
            bool* loopableArgs = stackalloc bool[argsCount];
            Value[] evaluatedResults = new Value[argsCount];
            Value[] stepArgs = new Value[argsCount];
            CellValue spilledValue;

            // 1. 準備
            void ReassignArguments(int index)
            {
                // For each loopable argument, writes the element for step index into its step
                // value. A values array is read by flat index, a reference by offsetting its first
                // row in its first column, and any other value is copied whole. For example, a
                // reference starting at row 10 reads row 12 at step 2.
                for (int i = 0; i < argsCount; i++)
                {
                    if (loopableArgs[i])
                    {
                        Value argumentResult = evaluatedResults[i];
                        switch (argumentResult._valueType)
                        {
                            case ValueType.ValuesArray:
                                stepArgs[i].SetValue(ref argumentResult.GetValuesArray().GetArrayItems()[index]);
                                break;

                            case ValueType.Reference:
                            case ValueType.AdjustableReference:
                                IReferenceSource refSource = argumentResult._refSource;

                                refSource.GetValue(context, argumentResult._row + index, argumentResult._column, ref spilledValue);
                                stepArgs[i].SetValue(ref spilledValue);
                                break;

                            case ValueType.MultiReference:
                            case ValueType.Reference3D:
                                // This return leaves only the local function. The caller goes on
                                // to CanProcessStep with the Calc error set in the context.
                                context.Error = CalcError.Calc;
                                return;

                            default:
                                argumentResult.AssignValue(stepArgs[i]);
                                break;
                        }
                    }
                }
            }

            Value[] contextValues = context.Values;
            
            // 評価した引数を取得
            for (int i = 0; i < argsCount; i++)
            {
                Value argumentResult = contextValues[startEvaluatedArgsIndex + i];

                switch (argumentResult._valueType)
                {
                    case ValueType.Reference:
                    case ValueType.AdjustableReference:
                        IReferenceSource refSource = argumentResult._refSource;

                        // A reference with no source gets the context's source written back into
                        // the Value itself, so later reads through evaluatedResults see the same
                        // source.
                        if (refSource == null)
                        {
                            argumentResult._refSource = refSource = context._contextRefSource;
                        }
                        argumentResult.ApplyAccessibleReference(refSource);
                        break;
                }
                
                evaluatedResults[i] = argumentResult;

                // Loopable arguments get their own Value, refilled at each step. The others share
                // the evaluated value whole.
                if ((loopableArgs[i] = IsSingleCellAllowable(context, i, startEvaluatedArgsIndex)))
                {
                    stepArgs[i] = new Value();
                }
                else
                {
                    stepArgs[i] = argumentResult;
                }
            }

            // ポストプロセスの開始処理
            // processRows：trueの場合、行単位でループする
            bool processRows = false;

            StartPostProcess(context, evaluatedResults, result, ref processRows);

            // 結果配列のサイズを取得
            int rowCount = -1;
            int columnCount = -1;

            // A first argument that is neither an array nor a reference counts as 1x1. In that
            // case neither switch below runs a step.
            switch (evaluatedResults[0]._valueType)
            {
                case ValueType.ValuesArray:
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    rowCount = evaluatedResults[0].GetRowCount(context);
                    columnCount = evaluatedResults[0].GetColumnCount(context);
                    break;
                
                default:
                    rowCount = columnCount = 1;
                    break;
            }

            // Any error present at this point, including one raised by StartPostProcess or the
            // size queries, ends evaluation before any step runs and before EndPostProcess is
            // called.
            if ((byte)context.Error != 0)
            {
                return;
            }

            spilledValue = default;

            // 2. 処理実行
            Value argResult = stepArgs[0];
            // A row-wise walk visits rowCount rows and passes columnCount as the slice length. A
            // column-wise walk visits columnCount columns, passes rowCount, and transposes the
            // result afterwards.
            if (processRows)
            {
                switch (argResult._valueType)
                {
                    case ValueType.ValuesArray:
                        ArrayConstants arr = argResult.GetValuesArray();
                        for (int i = 0; i < rowCount; i++)
                        {
                            ReassignArguments(i);
                            if (CanProcessStep(context, stepArgs, i, columnCount))
                            {
                                ProcessStep(context, arr, i, true, result);
                            }
                        }
                        break;

                    case ValueType.Reference:
                    case ValueType.AdjustableReference:
                        IReferenceSource refSource = argResult._refSource;

                        if (refSource == null)
                        {
                            refSource = context._contextRefSource;
                        }

                        int refCol = argResult._column;
                        int refCol2 = argResult._column2;

                        for (int i = 0; i < rowCount; i++)
                        {
                            ReassignArguments(i);
                            if (CanProcessStep(context, stepArgs, i, columnCount))
                            {
                                // Row i of the reference is processed across the column span from
                                // _column to _column2.
                                int refRow = argResult._row + i;
                                ProcessStep(context, refSource, refRow, refCol, refCol2, true, result);
                            }
                        }
                        break;
                }
            }
            else
            {
                switch (argResult._valueType)
                {
                    case ValueType.ValuesArray:
                        ArrayConstants arr = argResult.GetValuesArray();
                        for (int i = 0; i < columnCount; i++)
                        {
                            ReassignArguments(i);
                            if (CanProcessStep(context, stepArgs, i, rowCount))
                            {
                                ProcessStep(context, arr, i, false, result);
                            }
                        }
                        break;

                    case ValueType.Reference:
                    case ValueType.AdjustableReference:
                        IReferenceSource refSource = argResult._refSource;

                        if (refSource == null)
                        {
                            refSource = context._contextRefSource;
                        }

                        int refRow = argResult._row;
                        int refRow2 = argResult._row2;

                        for (int i = 0; i < columnCount; i++)
                        {
                            ReassignArguments(i);
                            if (CanProcessStep(context, stepArgs, i, rowCount))
                            {
                                // Column i of the reference is processed across the row span from
                                // _row to _row2.
                                int refCol = argResult._column + i;
                                ProcessStep(context, refSource, refCol, refRow, refRow2, false, result);
                            }
                        }
                        break;
                }

                result.GetValuesArray().Transpose();
            }

            // 3. 終了処理
            EndPostProcess(context, evaluatedResults, result);
        }

        /// <summary>
        /// An argument that evaluated to an error sets the context error and returns before
        /// StartPostProcess runs. CanProcessStep receives the whole evaluated arguments, with no
        /// per-step copies. The walk always goes by column, and processRows is only passed through
        /// to ProcessStep and decides whether the result is transposed.
        /// </summary>
        protected override void EvaluateAsMultiCells(EvaluationContext context, int startIndex, Value result, bool rebuild)
        {
            int argsCount = _arguments.Length;
            Value[] evaluatedResults = new Value[argsCount];
            Value[] contextValues = context.Values;

            // 1. 準備
            // 評価した引数を取得
            for (int i = 0; i < argsCount; i++)
            {
                Value argumentResult = contextValues[startIndex + i];
                switch (argumentResult._valueType)
                {
                    case ValueType.Reference:
                    case ValueType.AdjustableReference:
                        {
                            IReferenceSource refSource = argumentResult._refSource;
                            if (refSource == null)
                            {
                                argumentResult._refSource = refSource = context._contextRefSource;
                            }
                            argumentResult.ApplyAccessibleReference(refSource);
                            break;
                        }
                    case ValueType.Error:
                        {
                            context.Error = argumentResult._error;
                            return;
                        }
                }

                evaluatedResults[i] = argumentResult;
            }

            // ポストプロセスの開始処理
            // processRows：trueの場合、行単位でループする
            bool processRows = false;

            StartPostProcess(context, evaluatedResults, result, ref processRows);

            // 結果配列のサイズを取得
            int rowCount = -1;
            int columnCount = -1;
            switch (evaluatedResults[0]._valueType)
            {
                case ValueType.ValuesArray:
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    rowCount = evaluatedResults[0].GetRowCount(context);
                    columnCount = evaluatedResults[0].GetColumnCount(context);
                    break;
                default:
                    rowCount = columnCount = 1;
                    break;
            }

            if ((byte)context.Error != 0)
            {
                return;
            }

            // 2. 処理実行
            Value argResult = evaluatedResults[0];
            switch (argResult._valueType)
            {
                case ValueType.ValuesArray:
                    {
                        ArrayConstants arr = argResult.GetValuesArray();
                        for (int i = 0; i < columnCount; i++)
                        {
                            if (CanProcessStep(context, evaluatedResults, i, rowCount))
                            {
                                ProcessStep(context, arr, i, processRows, result);
                            }
                        }
                        break;
                    }
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    {
                        IReferenceSource refSource = argResult._refSource;
                        if (refSource == null)
                        {
                            refSource = context._contextRefSource;
                        }
                        int refRow = argResult._row;
                        int refRow2 = argResult._row2;
                        for (int i = 0; i < columnCount; i++)
                        {
                            if (CanProcessStep(context, evaluatedResults, i, rowCount))
                            {
                                int refCol = argResult._column + i;
                                ProcessStep(context, refSource, refCol, refRow, refRow2, processRows, result);
                            }
                        }
                        break;
                    }
            }

            if (!processRows)
            {
                result.GetValuesArray().Transpose();
            }

            // 3. 終了処理
            EndPostProcess(context, evaluatedResults, result);
        }

        /// <summary>
        /// Processes slice index of an array argument; isRow says whether that slice is a row or a
        /// column.
        /// </summary>
        protected abstract void ProcessStep(EvaluationContext context, ArrayConstants array, int index, bool isRow, Value result);

        /// <summary>
        /// At the call sites, processingIndex is the row or column being processed. index and
        /// index2 bound the span on the other axis.
        /// </summary>
        protected abstract void ProcessStep(EvaluationContext context, IReferenceSource source, int processingIndex, int index, int index2, bool isRow, Value result);

        /// <summary>
        /// Runs before the sizes are read. Setting processRows to true makes the single-cell path
        /// walk rows and skip the final transpose.
        /// </summary>
        protected virtual void StartPostProcess(EvaluationContext context, Value[] evaluatedArgs, Value result, ref bool processRows)
        {
            // 処理なし
        }

        protected virtual void EndPostProcess(EvaluationContext context, Value[] evaluatedArgs, Value result)
        {
            // 処理なし
        }
    }
}
