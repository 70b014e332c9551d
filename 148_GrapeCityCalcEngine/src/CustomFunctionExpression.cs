/*
 * Evaluates a call to a function resolved by name, handing the real work to the Function object's
 * EvaluateCore. When the arguments imply a result larger than one cell, EvaluateAsSingleCell runs
 * the function once per element. It copies the argument values into freshly allocated context
 * values, points the Arguments view at those copies, and sets the context's array offsets for each
 * row and column. It then re-evaluates the arguments that ask for it and gathers each element's
 * result into a new values array. Arguments that size the array, or that are explicit precedents,
 * get their precedent flags rewritten. Deep cloning looks the name up again in the target engine.
 */
using System;

namespace GrapeCity.CalcEngine
{
    // Excelの関数に限らず、プラグインで登録されているかもしれない任意の関数式
    internal sealed class CustomFunctionExpression : MultiArgumentsFunctionExpression
    {
        public CustomFunctionExpression(Function function, Expression[] args)
        : base(function, args)
        {
            // A function flagged as returning a reference marks this expression as an absolute
            // reference, so flag tests on the expression see it as one even when no argument holds
            // a reference.
            if ((function._flags & ExpressionFlags.Reference) == ExpressionFlags.Reference)
            {
                _exprFlags |= ExpressionFlags.AbsoluteReference;
            }
        }

        /// <summary>
        /// Only ever enlarges rowCount and columnCount, up to the size the function reports. For
        /// example, a caller at 1x1 with the function reporting 3x2 gets 3x2, and a caller already
        /// at 4x1 gets 4x2. When the function cannot compute its dimensions, the base class logic
        /// decides instead.
        /// </summary>
        private protected override void UpdateArrayDimensions(EvaluationContext context, Arguments arguments, Value[] contextValues, int startIndex, int expressionCount, ref int rowCount, ref int columnCount)
        {
            if (_function.CalculateFormulaArrayDimensions(arguments, out int fRowCount, out int fColumnCount))
            {
                if (rowCount < fRowCount)
                {
                    rowCount = fRowCount;
                }
                if (columnCount < fColumnCount)
                {
                    columnCount = fColumnCount;
                }
            }
            else
            {
                base.UpdateArrayDimensions(context, arguments, contextValues, startIndex, expressionCount, ref rowCount, ref columnCount);
            }
        }

        /// <summary>
        /// The function sees every argument at once. Any error left in the context afterwards
        /// overwrites whatever the function wrote into result.
        /// </summary>
        protected override void EvaluateAsMultiCells(EvaluationContext context, int startIndex, Value result, bool rebuild)
        {
            Arguments arguments = new Arguments(context, startIndex, ExpressionCount);
            _function.EvaluateCore(arguments, result);
            if ((byte)context._calcError != 0)
            {
                result.SetValue(context._calcError);
            }
        }

        /// <summary>
        /// With an error already in the context, the method returns at once and leaves result
        /// untouched.
        /// </summary>
        internal override void EvaluateAsSingleCell(EvaluationContext context, int startIndex, Value result, bool rebuild)
        {
            // 単一セルに値を返す関数
            if ((byte)context._calcError != 0)
            {
                return;
            }

            // Starting at 1x1 means that, when nothing widens the size, the call takes the direct
            // single-call path below.
            int rowCount = 1;
            int columnCount = 1;
            Value[] contextValues = context.Values;
            int expressionCount = ExpressionCount;
            Arguments arguments = new Arguments(context, startIndex, expressionCount);

            UpdateArrayDimensions(context, arguments, contextValues, startIndex, expressionCount, ref rowCount, ref columnCount);

            if (rowCount == 1 && columnCount == 1)
            {
                _function.EvaluateCore(arguments, result);
            }
            else
            {
                // StartEvaluatingFormulaArray is paired with FinishEvaluatingFormulaArray at the
                // end of this branch. An error right after Start returns before any value is
                // allocated and without calling Finish.
                _function.StartEvaluatingFormulaArray(arguments);
                if ((byte)context._calcError != 0)
                {
                    return;
                }

                // Scratch copies of all arguments are allocated, and the Arguments view is
                // redirected to them. The originals at startIndex therefore stay intact and can be
                // recopied or re-evaluated for each element. contextValues is re-read after the
                // allocation, so the copies go into the array the context holds now.
                int firstValueIndex = context.AllocValue(expressionCount);
                arguments._firstValueIndex = firstValueIndex;
                contextValues = context.Values;
                for (int i = 0; i < expressionCount; i++)
                {
                    Value value = contextValues[startIndex + i];
                    contextValues[firstValueIndex + i].SetValue(context, value);
                    contextValues[firstValueIndex + i].IsSingleCellsEvaluating = value.IsSingleCellsEvaluating;

                    // 一引数の場合、基本的に単一セル評価は行われていないはず
                    if (value._valueType == ValueType.ValuesArray)
                    {
                        // Values arrays still in None mode switch to single-cell mode only for the
                        // loop and are put back to None in the cleanup loop. Arrays already in
                        // another mode are left alone.
                        ArrayConstants array = value.GetValuesArray();
                        if (array._mode == ArrayConstants.ArrayMode.None)
                        {
                            array._mode = ArrayConstants.ArrayMode.IsSingleCellsEvaluating;
                        }
                    }
                }

                // 引数に自セルの式が含まれている場合、対象のセルの配置場所に依存して無限ループにならないように
                // 配列定数の要素1つずつ式を評価する
                ArrayConstants array2 = result.CreateValuesArray(rowCount, columnCount);
                CellValue[] arr = array2.GetArrayItems();

                // Whether each argument must be re-evaluated per element is decided once, before
                // the loop. The answers sit in a pooled bool array that is given back through
                // DeallocBoolArray.
                bool[] reevaluatableArgs = context.AllocBoolArray(expressionCount, out int reevaluatableArgsIndex);
                for (int i = 0; i < expressionCount; i++)
                {
                    reevaluatableArgs[reevaluatableArgsIndex + i] = _arguments[i].ShouldReevaluateInSingleCell(context);
                }
                // The context's array offset and size fields are saved here and restored after the
                // loop, so the caller sees its own values again.
                int storedArrayRowOffset = context._arrayRowOffset;
                int storedArrayColumnOffset = context._arrayColumnOffset;
                int storedArrayRowCount = context._arrayRowCount;
                int storedArrayColumnCount = context._arrayColumnCount;
                context._arrayRowCount = rowCount;
                context._arrayColumnCount = columnCount;
                bool stackFull = false;
                // The loops run column by column but store row-major, with index = r * columnCount
                // + c. For a 2x3 result, the element at r=1, c=2 goes to slot 1*3+2 = 5. A full
                // stack stops both loops.
                for (int c = 0; c < columnCount && !stackFull; c++)
                {
                    context._arrayColumnOffset = c;
                    for (int r = 0; r < rowCount; r++)
                    {
                        context._arrayRowOffset = r;
                        int index = r * columnCount + c;
                        for (int i = 0; i < expressionCount; i++)
                        {
                            Value value = contextValues[startIndex + i];
                            Value argValue = contextValues[firstValueIndex + i];
                            // A re-evaluable argument is evaluated again at the current offsets,
                            // and any error becomes its value. Other arguments are recopied from
                            // the originals only when they hold a non-primitive value; a primitive
                            // copy made earlier is reused.
                            if (reevaluatableArgs[reevaluatableArgsIndex + i])
                            {
                                context.SetErrorDirect(CalcError.None);
                                _arguments[i].EvaluateCore(context, argValue, true);
                                if ((byte)context.Error != 0)
                                {
                                    argValue.SetValue(context.Error);
                                }
                            }
                            else if (value.IsNonPrimitiveValue())
                            {
                                argValue.SetValue(context, value);
                            }
                        }
                        // Clearing the error before each call keeps one element's error from
                        // leaking into the next.
                        context.SetErrorDirect(CalcError.None);
                        _function.EvaluateCore(arguments, result);
                        // result acts as scratch for each element. Its value is copied into the
                        // slot, and result is later overwritten by the whole array.
                        result.AssignValue(context, ref arr[index]);
                        if ((byte)context._calcError != 0)
                        {
                            // A full stack abandons the remaining elements as they were created.
                            // Any other error becomes this element's error value.
                            if (context.FullStack)
                            {
                                stackFull = true;
                                break;
                            }
                            arr[index].SetValue(context.Error);
                        }
                    }
                }

                for (int i = 0; i < expressionCount; i++)
                {
                    if (contextValues[startIndex + i]._valueType == ValueType.ValuesArray)
                    {
                        ArrayConstants array = contextValues[startIndex + i].GetValuesArray();
                        if (array._mode == ArrayConstants.ArrayMode.IsSingleCellsEvaluating)
                        {
                            array._mode = ArrayConstants.ArrayMode.None;
                        }
                    }
                    contextValues[firstValueIndex + i].ReleaseInSingleCellsEvaluating();
                }

                context.DeallocBoolArray(expressionCount);

                context._arrayRowCount = storedArrayRowCount;
                context._arrayColumnCount = storedArrayColumnCount;
                context._arrayRowOffset = storedArrayRowOffset;
                context._arrayColumnOffset = storedArrayColumnOffset;
                // The error is cleared before the finished array is stored, so a failing last
                // element does not mark the whole result as an error.
                context.SetErrorDirect(CalcError.None);
                result.SetValue(array2);
                context.DeallocValue(expressionCount);

                _function.FinishEvaluatingFormulaArray(arguments);
            }
        }

        /// <summary>
        /// Precedent nodes in the range [fromIndex, toIndexExclusive) are changed only for
        /// array-sizing arguments and explicit-precedent arguments. Each node keeps its other
        /// flags, loses CaseSensitiveReference and gains the chosen flags. An empty range, or any
        /// other kind of argument, leaves the nodes unchanged. The do/while relies on the outer
        /// check that the range is not empty.
        /// </summary>
        private protected override void ProcessArgumentPrecedents(EvaluationContext context, int argIndex, Value argumentResult, int fromIndex, int toIndexExclusive)
        {
            if (fromIndex != toIndexExclusive)
            {
                PrecedentFlags flags;
                if (_function.IsArrayParameter(argIndex))
                {
                    // 配列のサイズを決めるための引数。セル参照の先行指示に、行・列の非表示状態依存情報を付与
                    switch (_function.GetVisibilityDependent(argIndex, _arguments.Length))
                    {
                        case Function.VisibilityDependent.Rows:
                            flags = GrapeCity.CalcEngine.PrecedentFlags.AbsoluteReference | GrapeCity.CalcEngine.PrecedentFlags.RowVisibility | GrapeCity.CalcEngine.PrecedentFlags.NotAllowRangeDependency;
                            break;
                        case Function.VisibilityDependent.Columns:
                            flags = GrapeCity.CalcEngine.PrecedentFlags.AbsoluteReference | GrapeCity.CalcEngine.PrecedentFlags.ColumnVisibility | GrapeCity.CalcEngine.PrecedentFlags.NotAllowRangeDependency;
                            break;
                        case Function.VisibilityDependent.Both:
                            flags = GrapeCity.CalcEngine.PrecedentFlags.AbsoluteReference | GrapeCity.CalcEngine.PrecedentFlags.RowVisibility | GrapeCity.CalcEngine.PrecedentFlags.ColumnVisibility | GrapeCity.CalcEngine.PrecedentFlags.NotAllowRangeDependency;
                            break;
                        default:
                            // IsArrayParameter()==true であれば、ここにくるケースは生じない筈。旧Capsule 版の挙動を残す。
                            flags = GrapeCity.CalcEngine.PrecedentFlags.AbsoluteReference | GrapeCity.CalcEngine.PrecedentFlags.NotAllowRangeDependency;
                            break;
                    }
                }
                else if (_function.IsExplicitPrecedent(argIndex))
                {
                    // OFFSET式などのように、引数全体を参照指示で括るフラグ
                    flags = GrapeCity.CalcEngine.PrecedentFlags.AbsoluteReference | GrapeCity.CalcEngine.PrecedentFlags.NoImplicitIntersection | GrapeCity.CalcEngine.PrecedentFlags.NotAllowRangeDependency;
                }
                else
                {
                    return;
                }

                PrecedentNode[] pNodes = context.PrecedentNodes;
                // 先行指示ノードに、引数単位の情報を設定する
                do
                {
                    // PrecedentFlags.CaseSensitiveReference を降ろす
                    pNodes[fromIndex].Flags = (pNodes[fromIndex].Flags & ~PrecedentFlags.CaseSensitiveReference) | flags;
                }
                while (++fromIndex != toIndexExclusive);
            }
        }

        /// <summary>
        /// This is the complement of IsAlwaysEvaluatedAsArrayFormula: an argument index is allowed
        /// in single-cell mode exactly when it is not forced to array evaluation.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            // 配列のサイズを確定するために参照する引数だけ、単一セル評価で処理することを抑制する
            return !_function.IsArrayParameter(expressionIndex);
        }

        internal override bool IsAlwaysEvaluatedAsArrayFormula(int expressionIndex)
        {
            // 配列のサイズを確定するために参照する引数は除く
            return _function.IsArrayParameter(expressionIndex);
        }

        /// <summary>
        /// The arguments are cloned first, and the name is then resolved against the target engine.
        /// If the name is unknown there, or that function rejects the argument count, the result
        /// becomes an UnknownFunctionExpression that keeps the name and the cloned arguments. The
        /// whitespace is carried over in both cases.
        /// </summary>
        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            Expression other;
            Expression[] args = _arguments;
            Expression[] clonedExpressions;
            int count;
            if (args == null)
            {
                count = 0;
                clonedExpressions = null;
            }
            else
            {
                count = args.Length;
                clonedExpressions = new Expression[count];

                for (int i = 0; i < count; i++)
                {
                    clonedExpressions[i] = args[i].CloneDeeply(engine);
                }
            }
            Function function = engine.ResolveFunctionByResolvers(_function.Name);
            if (!ReferenceEquals(function, Function.UnknownFunction.Default) && function.IsAcceptedArgumentCount(count))
            {
                other = new CustomFunctionExpression(function, clonedExpressions);
            }
            else
            {
                other = new UnknownFunctionExpression(new Function.UnknownFunction(_function.Name), clonedExpressions);
            }
            other._prefixWhitespace = _prefixWhitespace;
            other._suffixWhitespace = _suffixWhitespace;
            return other;
        }
    }
}
