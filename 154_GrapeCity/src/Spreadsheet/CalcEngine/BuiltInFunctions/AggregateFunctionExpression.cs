/*
 * Evaluates the AGGREGATE and SUBTOTAL spreadsheet functions, which share this expression type and
 * are told apart by the function id. The first argument gives a function number, which is checked
 * against the allowed range (1–19 for AGGREGATE; 1–11 or 101–111 for SUBTOTAL). Every argument is
 * then evaluated into a block of context value slots, one slot per argument. That block is handed
 * either to single-cell evaluation or to EvaluateAsMultiCells, which turns the AGGREGATE option
 * (or the SUBTOTAL offset of 100) into GettingNumberOptions flags and calls the matching
 * function's Calculate. The static row helpers split a row range into runs of rows for callers
 * that honour hidden rows, and AggregateValue turns one cell value into a number.
 */
using System;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// The layout of arguments differs by function: AGGREGATE is (number, option, data...) and
    /// SUBTOTAL is (number, data...), so the first data slot is 2 or 1.
    /// </summary>
    internal sealed class AggregateFunctionExpression : MultiArgumentsFunctionExpression
    {
        /// <summary>
        /// Holds the most permissive set of number-gathering flags. EvaluateAsMultiCells starts
        /// from it and clears flags per option and function number.
        /// </summary>
        public static GettingNumberOptions AllowAllData;

        /// <summary>
        /// Turns on every "allow" and "include" flag and turns off ThrowError, so that unnarrowed
        /// evaluation keeps errors as values instead of raising them.
        /// </summary>
        static AggregateFunctionExpression()
        {
            AllowAllData.AllowLogical = true;
            AllowAllData.AllowText = true;
            AllowAllData.IncludeError = true;
            AllowAllData.AllowEmpty = true;
            AllowAllData.AllowAggregateFunctions = true;
            AllowAllData.AllowHidden = true;
            AllowAllData.ThrowError = false;
        }

        public AggregateFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {

        }

        /// <summary>
        /// The allowSpilling flag is not passed on: evaluation here always runs the non-rebuild
        /// path.
        /// </summary>
        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            EvaluateCoreInternal(context, result, false);
        }

        /// <summary>
        /// Rebuild mode evaluates the same way but also records the precedents of the arguments
        /// through MarkPrecedents.
        /// </summary>
        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(context, result, true);
        }

        /// <summary>
        /// The caller's result is first used as scratch space for the function number and option.
        /// It is overwritten with the final value only when no error was set while checking the
        /// number.
        /// </summary>
        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            // The function number is evaluated first because its value decides both the validity
            // check and how the last argument is treated.
            if (rebuild)
            {
                _arguments[0].EvaluateRebuild(context, result);
            }
            else
            {
                _arguments[0].EvaluateCore(context, result, true);
            }

            // The overloaded flag is true for AGGREGATE; any other id is handled as SUBTOTAL
            // throughout this class.
            bool overloaded = _function._functionId == BuiltinFunction.Aggregate;
            int aggregateFunctionNumber;
            // Inside a single-cell or array formula, the number may not be a plain scalar yet, so
            // it is not checked here; -1 marks it as deferred, and the raw value is copied into
            // slot 0 below.
            bool isCalculatingSingleCellFormula =
                context._isCalculatingSingleCellFormula || context.IsCalculatingArrayFormula;
            if (isCalculatingSingleCellFormula)
            {
                aggregateFunctionNumber = -1;
            }
            else
            {
                // The number is truncated to int before the check, so for AGGREGATE 19.7 becomes
                // 19 and passes, while 0 or 20 sets InvalidFormat.
                aggregateFunctionNumber = context.CastToInt(((PrimitiveValue)result).GetNumber(context, true));
                if (overloaded)
                {
                    if (aggregateFunctionNumber < 1 || aggregateFunctionNumber > 19)
                    {
                        context.Error = CalcError.InvalidFormat;
                    }
                }
                else
                {
                    // SUBTOTAL accepts 1–11 and 101–111. For example, 105 passes, while 50 or 112
                    // sets InvalidFormat.
                    if (aggregateFunctionNumber < 1 ||
                        (aggregateFunctionNumber > 11 && aggregateFunctionNumber < 101) ||
                        aggregateFunctionNumber > 111)
                    {
                        context.Error = CalcError.InvalidFormat;
                    }
                }
            }

            // When the number check failed, the arguments are not gathered or computed. In rebuild
            // mode the remaining arguments are still evaluated in the else branch below.
            if (context._calcError == CalcError.None)
            {
                int count = ExpressionCount;

                bool prevArrayFormula;
                // When the number is 14–19, short-circuiting skips the assignment inside the
                // condition, so the flag is set explicitly in the branch. Otherwise it holds
                // IsCalculatingArrayFormula, which is false in the else branch, so the loop starts
                // from false.
                if ((aggregateFunctionNumber >= 14 && aggregateFunctionNumber <= 19) ||
                    (prevArrayFormula = context.IsCalculatingArrayFormula))
                {
                    prevArrayFormula = true;
                }
                else
                {
                    for (int i = 0; i < count; i++)
                    {
                        // Any argument whose expression flags, masked to the top bits, equal the
                        // given pattern makes this evaluation count as array-formula work.
                        prevArrayFormula |= ((long)_arguments[i]._exprFlags & 0x7800000000000000L) == 0x3800000000000000L;
                    }
                }

                // The value returned by RequestSingleCellEvaluating is written back to
                // _isCalculatingSingleCellFormula on both exits below, but only when
                // prevArrayFormula is true.
                bool reqSingleCellsPrev = prevArrayFormula && context.RequestSingleCellEvaluating();

                // Reserves one slot per argument, so baseResultIndex + i holds argument i. Both
                // exits of this branch release the slots with DeallocValue(count), including when
                // EvaluateAsMultiCells returns early on an error.
                int baseResultIndex = context.AllocValue(count);
                // The caller's error is saved and cleared so that errors from each argument can be
                // detected and stored in that argument's slot. The saved error is restored before
                // computing.
                var originError = context._calcError;
                context._calcError = CalcError.None;

                // Slot 0 receives the checked number, or a copy of the raw first-argument value
                // when the check was deferred (-1).
                Value value = context.GetValue(baseResultIndex);
                if (aggregateFunctionNumber != -1)
                {
                    ((PrimitiveValue)value).SetValue(aggregateFunctionNumber);
                }
                else
                {
                    ((PrimitiveValue)value).SetValue(context, (PrimitiveValue)result);
                }

                // The IsRequiredSingleCell results are ORed across arguments; any true sends the
                // whole call to EvaluateAsSingleCell instead of the multi-cell path.
                bool isRequiredSingle = IsRequiredSingleCell(context, _arguments[0], 0, baseResultIndex);
                Value value2 = context.GetValue(baseResultIndex + 1);

                int precedentCount;
                // The precedent count is taken before the second argument is evaluated, so
                // MarkPrecedents flags only the precedents that argument added. AGGREGATE's option
                // gets IndirectArrays, while SUBTOTAL's first data range is marked as a normal
                // precedent by array.
                if (rebuild)
                {
                    precedentCount = context.PrecedentNodeLength;
                    _arguments[1].EvaluateRebuild(context, value2);
                    context.MarkPrecedents(precedentCount, overloaded ? PrecedentFlags.IndirectArrays : (PrecedentFlags.NormalPrecedent | PrecedentFlags.ByArray));
                }
                else
                {
                    _arguments[1].EvaluateCore(context, value2, true);
                }
                // The error is stored as the slot's value. Unlike in the loop below, _calcError is
                // not cleared here.
                if (context._calcError != CalcError.None)
                {
                    ((PrimitiveValue)value2).SetValue(context._calcError);
                }

                isRequiredSingle |= IsRequiredSingleCell(context, _arguments[1], 1, baseResultIndex);

                bool allowEmpty = true;

                // The count is taken again, so the later MarkPrecedents covers only the data
                // arguments from index 2 onward.
                precedentCount = context.PrecedentNodeLength;

                // For AGGREGATE, the option value is copied into result so it can be read as a
                // number. Only the options that ignore hidden rows keep allowEmpty true, and
                // allowEmpty decides whether rebuild marks the data arguments below.
                if (overloaded)
                {
                    ((PrimitiveValue)result).SetValue(context, (PrimitiveValue)value2);
                    long functionNo = context.CastToLong(((PrimitiveValue)result).GetNumber(context, true));
                    switch ((AggregateOption)(byte)functionNo)
                    {
                        case AggregateOption.IgnoreHiddenNestedAggregation:
                        case AggregateOption.IgnoreHiddenErrorNestedAggregation:
                        case AggregateOption.IgnoreHidden:
                        case AggregateOption.IgnoreHiddenError:
                            allowEmpty = true;
                            break;
                        default:
                            allowEmpty = false;
                            break;
                    }
                }
                // For AGGREGATE with a number of 14 or above, the last argument is left out of the
                // loop and evaluated afterwards. For example, AGGREGATE(14,6,A1:A10,2) has count 4
                // and end 3: the loop evaluates A1:A10, and the separate step evaluates 2.
                int end;
                if (overloaded)
                {
                    int check = context.CastToInt(
                        ((PrimitiveValue)context.GetValue(baseResultIndex)).GetNumber(context, true));
                    if (check >= 14)
                    {
                        end = count - 1;
                    }
                    else
                    {
                        end = count;
                    }
                }
                else
                {
                    end = count;
                }
                // Data arguments start at index 2 for both functions, because SUBTOTAL's index 1
                // was already handled as the second argument above.
                for (int i = 2; i < end; i++)
                {
                    value2 = context.GetValue(baseResultIndex + i);
                    if (rebuild)
                    {
                        _arguments[i].EvaluateRebuild(context, value2);
                    }
                    else
                    {
                        _arguments[i].EvaluateCore(context, value2, true);
                    }
                    // The error is stored in the argument's slot and then cleared, so one failing
                    // argument does not mark the arguments after it.
                    if (context._calcError != CalcError.None)
                    {
                        ((PrimitiveValue)value2).SetValue(context._calcError);
                        context._calcError = CalcError.None;
                    }
                    // AGGREGATE's data slots are never marked for single-cell evaluation and skip
                    // the single-cell check. SUBTOTAL checks every argument.
                    if (overloaded)
                    {
                        value2.IsSingleCellsEvaluating = false;
                    }
                    else
                    {
                        isRequiredSingle |= IsRequiredSingleCell(context, _arguments[i], i, baseResultIndex);
                    }
                }
                // The separately evaluated last argument does take part in the single-cell check,
                // which matches IsSingleCellAllowable allowing only that index for numbers 14 and
                // 15.
                if (end != count)
                {
                    value2 = context.GetValue(baseResultIndex + end);
                    if (rebuild)
                    {
                        _arguments[end].EvaluateRebuild(context, value2);
                    }
                    else
                    {
                        _arguments[end].EvaluateCore(context, value2, true);
                    }
                    if (context._calcError != CalcError.None)
                    {
                        ((PrimitiveValue)value2).SetValue(context._calcError);
                        context._calcError = CalcError.None;
                    }
                    isRequiredSingle |= IsRequiredSingleCell(context, _arguments[end], end, baseResultIndex);
                }
                // Records the precedents gathered from the data arguments. For AGGREGATE, this
                // happens only when the option ignores hidden rows, since the option switch above
                // sets allowEmpty false for the other options.
                if (allowEmpty && rebuild)
                {
                    context.MarkPrecedents(precedentCount, PrecedentFlags.NormalPrecedent | PrecedentFlags.ByArray);
                }

                // The caller's error is restored, so argument errors held in slots are not
                // reported as the call's own error.
                context._calcError = originError;
                // The single-cell path writes result directly. Slot release and the flag restore
                // are repeated here because this path returns early.
                if (isRequiredSingle)
                {
                    EvaluateAsSingleCell(context, baseResultIndex, result, rebuild);
                    context.DeallocValue(count);
                    if (prevArrayFormula)
                    {
                        context._isCalculatingSingleCellFormula = reqSingleCellsPrev;
                    }
                    return;
                }
                // The multi-cell path computes into a CellValue and then copies it into result. If
                // the number or option check inside fails, the CellValue is left unset and
                // context.Error carries the failure.
                CellValue cellValue = new CellValue();
                EvaluateAsMultiCells(context, baseResultIndex, ref cellValue, rebuild);
                ((PrimitiveValue)result).SetValue(ref cellValue);
                context.DeallocValue(count);
                if (prevArrayFormula)
                {
                    context._isCalculatingSingleCellFormula = reqSingleCellsPrev;
                }
                return;
            }
            else if (rebuild)
            {
                // When the number check failed during rebuild, the other arguments are still
                // evaluated in rebuild mode, reusing result as a throwaway target.
                for (int i = 1, count = ExpressionCount; i < count; i++)
                {
                    _arguments[i].EvaluateRebuild(context, result);
                }
            }
        }

        /// <summary>
        /// Decides per argument whether a single-cell value is acceptable. firstArgResultIndex is
        /// the slot of argument 0, or negative when the slots are not available.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex,
            int firstArgResultIndex)
        {
            // For SUBTOTAL, the number is always single-cell. Another argument qualifies only if
            // its evaluated slot is a primitive array whose first item is a reference array; the
            // first item is read without a length check.
            if (_function._functionId == BuiltinFunction.Subtotal)
            {
                if (expressionIndex == 0)
                {
                    return true;
                }
                else
                {
                    Value next = context.GetValue(firstArgResultIndex + expressionIndex);
                    if (((PrimitiveValue)next)._valueType == ValueType.PrimitiveArray &&
                        next.GetValuesArray()._items[0]._valueType == ValueType.ReferenceArray)
                    {
                        return true;
                    }
                }
                return false;
            }
            else if (expressionIndex > 1)
            {
                // When the slots exist, the number is read from slot 0, and only the last argument
                // of calls with number 14 or 15 may be single-cell. For example,
                // AGGREGATE(14,6,A1:A5,B1) allows index 3 but not index 2.
                if (firstArgResultIndex >= 0)
                {
                    int aggregateFunctionNumber = context.CastToInt(
                        ((PrimitiveValue)context.GetValue(firstArgResultIndex)).GetNumber(context, true));
                    return (aggregateFunctionNumber == 14 ||
                            aggregateFunctionNumber == 15) &&
                           expressionIndex == _arguments.Length - 1;
                }
                else
                {
                    // Without slots, the answer falls back to whether the context is already
                    // calculating a single-cell formula.
                    return context._isCalculatingSingleCellFormula;
                }
            }
            return true;

        }

        /// <summary>
        /// Decides at expression level, before any evaluation, whether an argument gets implicit
        /// intersection, so it can rely only on a literal function number.
        /// </summary>
        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            // For SUBTOTAL, only the number argument is wrapped, and only when that expression
            // already applies implicit intersection.
            if (_function._functionId == BuiltinFunction.Subtotal)
            {
                if (expressionIndex == 0 && Expression.IsAppliedImplicitIntersection(_arguments[0]))
                {
                    return true;
                }
                return false;
            }
            if (expressionIndex > 1)
            {
                int aggregateFunctionNumber;
                Expression functionNumberExpression = GetExpression(0);
                // A number that is not an integer or double literal, such as a cell reference,
                // means no data argument is wrapped.
                switch (functionNumberExpression._exprType)
                {
                        case ExpressionTypes.Integer:
                        {
                            aggregateFunctionNumber = ((IntegerExpression)functionNumberExpression).ConstantValue;
                            break;
                        }
                        case ExpressionTypes.Double:
                        {
                            // The double literal is truncated, so 15.9 counts as 15.
                            aggregateFunctionNumber = (int)((DoubleExpression)functionNumberExpression).ConstantValue;
                            break;
                        }
                        default:
                        {
                            return false;
                        }
                }
                // For 14 and 15, only the final argument may be wrapped, and the base class still
                // has to agree. Indexes 0 and 1 go straight to the base rule.
                if (aggregateFunctionNumber == 14 ||
                    aggregateFunctionNumber == 15)
                {
                    return expressionIndex == _arguments.Length - 1 && base.ShouldWrapBySingleFunction(expressionIndex);
                }
                return false;
            }
            return base.ShouldWrapBySingleFunction(expressionIndex);
        }

        /// <summary>
        /// SUBTOTAL evaluates every argument except the number as an array formula.
        /// </summary>
        internal override bool IsAlwaysEvaluatedAsArrayFormula(int expressionIndex)
        {
            if (_function._functionId == BuiltinFunction.Subtotal)
            {
                return expressionIndex != 0;
            }
            return base.IsAlwaysEvaluatedAsArrayFormula(expressionIndex);
        }

        /// <summary>
        /// Uses the same rule as the wrapping decision, so the two answers cannot differ.
        /// </summary>
        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return ShouldWrapBySingleFunction(expressionIndex);
        }

        /// <summary>
        /// Re-evaluation is needed when an argument that controls the calculation holds a
        /// reference: for SUBTOTAL the number, and for AGGREGATE the number or the option.
        /// </summary>
        internal override bool ShouldReevaluateInSingleCell(EvaluationContext context)
        {
            if (_function._functionId == BuiltinFunction.Subtotal)
            {
                return _arguments[0].ContainsReference();
            }
            return _arguments[0].ContainsReference() || _arguments[1].ContainsReference();
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex,
            ref CellValue result,
            bool rebuild)
        {
            EvaluateAsMultiCells(context, startIndex, ref result, rebuild);
        }

        /// <summary>
        /// Reads the number (and, for AGGREGATE, the option) from the filled slots, sets the
        /// number-gathering flags, and writes the selected function's value into result. Validation
        /// is repeated here because a deferred number (-1) was never checked earlier.
        /// </summary>
        private void EvaluateAsMultiCells(EvaluationContext context, int startIndex, ref CellValue result,
            bool rebuild)
        {
            // Slot startIndex holds the function number. The data slots follow at startIndex +
            // firstArgIndex.
            int aggregateFunctionNumber = context.CastToInt(((PrimitiveValue)context.GetValue(startIndex)).GetNumber(context, true));
            // Options start from the permissive template and are then narrowed. Any option value
            // that matches no case below keeps the template flags.
            GettingNumberOptions options = AllowAllData;
            int firstArgIndex;
            if (_function._functionId == BuiltinFunction.Aggregate)
            {
                long optionNumber =
                    context.CastToLong(((PrimitiveValue)context.GetValue(startIndex + 1)).GetNumber(context, true));

                // AGGREGATE accepts function numbers 1–19 and options 0–7. The option is cast to
                // byte only after this range check, so the cast cannot wrap.
                if (aggregateFunctionNumber < 1 || aggregateFunctionNumber > 19 || optionNumber < 0 || optionNumber > 7)
                {
                    context.Error = CalcError.InvalidFormat;
                    return;
                }
                switch ((AggregateOption)(byte)optionNumber)
                {
                    case AggregateOption.IgnoreNestedAggregation:
                        {
                            options.AllowAggregateFunctions = false;
                            break;
                        }
                    case AggregateOption.IgnoreHiddenNestedAggregation:
                        {
                            options.AllowHidden = false;
                            options.AllowAggregateFunctions = false;
                            break;
                        }
                    case AggregateOption.IgnoreErrorNestedAggregation:
                        {
                            options.IncludeError = false;
                            options.AllowAggregateFunctions = false;
                            break;
                        }
                    case AggregateOption.IgnoreHiddenErrorNestedAggregation:
                        {
                            options.AllowHidden = false;
                            options.IncludeError = false;
                            options.AllowAggregateFunctions = false;
                            break;
                        }
                    case AggregateOption.IgnoreHidden:
                        {
                            options.AllowHidden = false;
                            break;
                        }
                    case AggregateOption.IgnoreError:
                        {
                            options.IncludeError = false;
                            break;
                        }
                    case AggregateOption.IgnoreHiddenError:
                        {
                            options.AllowHidden = false;
                            options.IncludeError = false;
                            break;
                        }
                }
                firstArgIndex = 2;
            }
            else
            {
                // SUBTOTAL honours visibility only along the row axis and accepts references
                // inside arrays. It never counts nested aggregate results.
                options.AllowRowAxisVisibilityOnly = true;
                options.AllowReferenceInsideArray = true;
                if (aggregateFunctionNumber < 1 || (aggregateFunctionNumber > 11 && aggregateFunctionNumber < 101) || aggregateFunctionNumber > 111)
                {
                    context.Error = CalcError.InvalidFormat;
                    return;
                }
                options.AllowAggregateFunctions = false;
                // Numbers above 100 mean hidden rows are skipped, and the offset is removed. For
                // example, 109 becomes 9 with AllowHidden false.
                if (aggregateFunctionNumber > 100)
                {
                    options.AllowHidden = false;
                    aggregateFunctionNumber -= 100;
                }
                firstArgIndex = 1;
            }
            // Each case passes the first data slot and the number of data arguments. For example,
            // AGGREGATE(9,5,A1:A5,B1:B5) passes slot startIndex + 2 with a count of 2, while
            // SUBTOTAL(9,A1:A5) passes startIndex + 1 with a count of 1. A number with no case
            // leaves result unchanged.
            switch ((AggregateFunction)(byte)aggregateFunctionNumber)
            {
                case AggregateFunction.AVERAGE:
                    {
                        options.AllowOnlyReference = true;
                        options.AllowMultiReference = true;
                        result.SetValue(context,
                            AverageFunctionExpression.Calculate(context, firstArgIndex + startIndex,
                                _arguments.Length - firstArgIndex,
                                ref options, rebuild));
                        break;
                    }
                case AggregateFunction.COUNT:
                    {
                        options.AllowOnlyReference = true;
                        options.AllowMultiReference = true;
                        // COUNT drops errors, whatever the option says, because errors are not
                        // counted.
                        options.IncludeError = false;
                        result.SetValue(context,
                            CountFunctionExpression.Calculate(context, firstArgIndex + startIndex,
                                _arguments.Length - firstArgIndex, ref options, rebuild));
                        break;
                    }
                case AggregateFunction.COUNTA:
                    {
                        options.AllowOnlyReference = true;
                        options.AllowMultiReference = true;
                        // COUNTA differs from COUNT only by also counting text and logical values.
                        options.IncludeTextAndLogical = true;
                        result.SetValue(context,
                            CountFunctionExpression.Calculate(context, firstArgIndex + startIndex,
                                _arguments.Length - firstArgIndex, ref options, rebuild));
                        break;
                    }
                case AggregateFunction.MAX:
                    {
                        options.AllowOnlyReference = true;
                        options.AllowMultiReference = true;
                        result.SetValue(context,
                            MaxFunctionExpression.Calculate(context, firstArgIndex + startIndex,
                                _arguments.Length - firstArgIndex,
                                ref options));
                        break;
                    }
                case AggregateFunction.MIN:
                    {
                        options.AllowOnlyReference = true;
                        options.AllowMultiReference = true;
                        result.SetValue(context,
                            MinFunctionExpression.Calculate(context, firstArgIndex + startIndex,
                                _arguments.Length - firstArgIndex,
                                ref options));
                        break;
                    }
                case AggregateFunction.PRODUCT:
                    {
                        options.AllowOnlyReference = true;
                        result.SetValue(context,
                            ProductFunctionExpression.Calculate(context, firstArgIndex + startIndex,
                                _arguments.Length - firstArgIndex, ref options));
                        break;
                    }
                case AggregateFunction.STDEV_S:
                    {
                        options.AllowOnlyReference = true;
                        result.SetValue(context,
                            StDevFunctionExpression.Calculate(context, firstArgIndex + startIndex,
                                _arguments.Length - firstArgIndex,
                                ref options));
                        break;
                    }
                case AggregateFunction.STDEV_P:
                    {
                        options.AllowOnlyReference = true;
                        result.SetValue(context,
                            StDevPFunctionExpression.Calculate(context, firstArgIndex + startIndex,
                                _arguments.Length - firstArgIndex,
                                ref options));
                        break;
                    }
                case AggregateFunction.SUM:
                    {
                        options.AllowOnlyReference = true;
                        options.AllowMultiReference = true;
                        result.SetValue(context,
                            SumFunctionExpression.Calculate(context, firstArgIndex + startIndex,
                                _arguments.Length - firstArgIndex,
                                ref options, rebuild));
                        break;
                    }
                case AggregateFunction.VAR_S:
                    {
                        options.AllowOnlyReference = true;
                        // The last argument of VarFunctionExpression.Calculate separates the two
                        // variances: false for the sample form here, and true for the population
                        // form below.
                        result.SetValue(context,
                            VarFunctionExpression.Calculate(context, firstArgIndex + startIndex,
                                _arguments.Length - firstArgIndex,
                                ref options, false));
                        break;
                    }
                case AggregateFunction.VAR_P:
                    {
                        options.AllowOnlyReference = true;
                        result.SetValue(context,
                            VarFunctionExpression.Calculate(context, firstArgIndex + startIndex,
                                _arguments.Length - firstArgIndex,
                                ref options, true));
                        break;
                    }
                case AggregateFunction.MEDIAN:
                    {
                        options.AllowOnlyReference = true;
                        options.AllowEmpty = false;
                        // MedianFunctionExpression.Calculate needs an instance, so one is built
                        // over the same arguments. Empty values are excluded for the median.
                        MedianFunctionExpression medianExpression =
                            new MedianFunctionExpression(BuiltInDatas.GetFunction(BuiltinFunction.Median), _arguments);
                        result.SetValue(context,
                            MedianFunctionExpression.Calculate(medianExpression, context, firstArgIndex + startIndex,
                                _arguments.Length - firstArgIndex,
                                ref options));
                        break;
                    }
                // The single mode is computed through the Mode_Mult implementation.
                case AggregateFunction.MODE_SNGL:
                    {
                        options.AllowOnlyReference = true;
                        result.SetValue(context,
                            Mode_MultFunctionExpression.Calculate(context,
                                firstArgIndex + startIndex,
                                _arguments.Length - firstArgIndex,
                                ref options));
                      break;
                    }
                // This case and the ones after it take exactly one array and one k value, so
                // exactly four arguments are required. They read slots 2 and 3 directly instead of
                // through firstArgIndex, which matches only the AGGREGATE layout.
                case AggregateFunction.LARGE:
                  {
                    options.AllowMultiReference = true;
                    if (ExpressionCount != 4)
                    {
                      context.Error = CalcError.InvalidFormat;
                      return;
                    }
                    Value primitiveValue1 = context.GetValue(2 + startIndex);
                    Value primitiveValue2 = context.GetValue(3 + startIndex);
                    result.SetValue(context, LargeFunctionExpression.Calculate(context,
                        primitiveValue1,
                        primitiveValue2,
                        ref options));
                    break;
                  }
                case AggregateFunction.SMALL:
                  {
                    options.AllowMultiReference = true;
                    if (ExpressionCount != 4)
                    {
                      context.Error = CalcError.InvalidFormat;
                      return;
                    }
                    Value primitiveValue1 = context.GetValue(2 + startIndex);
                    Value primitiveValue2 = context.GetValue(3 + startIndex);
                    result.SetValue(context, SmallFunctionExpression.Calculate(context,
                        primitiveValue1,
                        primitiveValue2,
                        ref options));
                    break;
                  }
                case AggregateFunction.PERCENTILE_INC:
                  {
                    if (ExpressionCount != 4)
                    {
                      context.Error = CalcError.InvalidFormat;
                      return;
                    }

                    options.AllowMultiReference = true;
                    Value primitiveValue1 = context.GetValue(2 + startIndex);
                    Value primitiveValue2 = context.GetValue(3 + startIndex);
                    result.SetValue(context,
                      Percentile_IncFunctionExpression.Calculate(context,
                        primitiveValue1,
                        primitiveValue2,
                        ref options));
                    break;
                  }
                case AggregateFunction.QUARTILE_INC:
                  {
                    if (ExpressionCount != 4)
                    {
                      context.Error = CalcError.InvalidFormat;
                      return;
                    }

                    Value primitiveValue1 = context.GetValue(2 + startIndex);
                    Value primitiveValue2 = context.GetValue(3 + startIndex);
                    result.SetValue(context,
                      Quartile_IncFunctionExpression.Calculate(context,
                        primitiveValue1,
                        primitiveValue2,
                        ref options));
                    break;
                  }
                case AggregateFunction.PERCENTILE_EXC:
                  {
                    if (ExpressionCount != 4)
                    {
                      context.Error = CalcError.InvalidFormat;
                      return;
                    }

                    Value primitiveValue1 = context.GetValue(2 + startIndex);
                    Value primitiveValue2 = context.GetValue(3 + startIndex);
                    result.SetValue(context,
                      PERCENTILE_EXCFunctionExpression.Calculate(context,
                        primitiveValue1,
                        primitiveValue2,
                        ref options));
                    break;
                  }
                case AggregateFunction.QUARTILE_EXC:
                  {
                    if (ExpressionCount != 4)
                    {
                      context.Error = CalcError.InvalidFormat;
                      return;
                    }

                    Value primitiveValue1 = context.GetValue(2 + startIndex);
                    Value primitiveValue2 = context.GetValue(3 + startIndex);
                    result.SetValue(context,
                      Quartile_ExcFunctionExpression.Calculate(context,
                        primitiveValue1,
                        primitiveValue2,
                        ref options));
                    break;
                  }
            }
        }

        /// <summary>
        /// Prepares a row scan over row..row2. It returns the first row to read and sets nextRow2
        /// to the last row of that first run. A null layoutManager output tells NextVisibleRowRange
        /// to treat the whole range as one run.
        /// </summary>
        internal static int InitAggregateFunction(WorksheetBase worksheet, int row, int row2,
            ref GettingNumberOptions options, out int nextRow2, out LayoutManager layoutManager)
        {
            // With no worksheet or no layout manager, visibility cannot be checked, so the full
            // range is a single run.
            if (worksheet == null)
            {
                layoutManager = null;
                nextRow2 = row2;
            }
            else
            {
                layoutManager = worksheet._layoutManager;
                if (layoutManager == null)
                {
                    nextRow2 = row2;
                }
                else
                {
                    // For SUBTOTAL-style options, an active filter forces hidden rows to be
                    // skipped even for numbers 1–11.
                    if (options.AllowHidden && options.AllowRowAxisVisibilityOnly && layoutManager.IsFiltering())
                    {
                        options.AllowHidden = false;
                    }

                    // When hidden rows are allowed, the layout manager is dropped, so the caller
                    // does not split the range.
                    if (options.AllowHidden)
                    {
                        layoutManager = null;
                        nextRow2 = row2;
                    }
                    else
                    {
                        // The visibility bitmap covers row..row2, and the bit for the start row
                        // decides whether the scan moves forward to the next visibility change.
                        IntervalBitmap visibles = layoutManager.GetRowAxisVisibilityAsIntervalBitmap(row, row2, false);
                        // If no later change exists, -1 is returned and nextRow2 is -1, meaning
                        // there are no rows to read. For example, row 0 with its bit set and
                        // NextDifferenceVisibleRow(0) = 3 makes the scan start at row 3.
                        if (visibles.Get(row))
                        {
                            if ((row = layoutManager.NextDifferenceVisibleRow(row)) == -1)
                            {
                                layoutManager = null;
                                nextRow2 = -1;
                                return -1;
                            }
                        }
                        // The run ends one row before the next visibility change, capped at row2.
                        // Continuing the example, if NextDifferenceVisibleRow(3) = 6, the result
                        // is 3 and nextRow2 becomes 5.
                        int newRow2 = layoutManager.NextDifferenceVisibleRow(row);
                        if (newRow2 == -1)
                        {
                            nextRow2 = row2;
                        }
                        else
                        {
                            nextRow2 = Math.Min(newRow2 - 1, row2);
                        }
                    }
                }
            }
            return row;
        }

        /// <summary>
        /// Advances to the next run after nextRow2. It returns false when none is left within row2;
        /// otherwise it sets row to the run start and nextRow2 to the run end.
        /// </summary>
        internal static bool NextVisibleRowRange(out int row, ref int nextRow2, int row2, LayoutManager layoutManager)
        {
            // Without a layout manager, InitAggregateFunction already set nextRow2 to row2, so the
            // first call here gives row2 + 1 and returns false, which makes a single pass.
            if (layoutManager == null)
            {
                row = nextRow2 + 1;
                if (row > row2)
                {
                    return false;
                }
                nextRow2 = row2;
            }
            else
            {
                // The scan moves from the row after the current run to the next visibility change.
                // For example, with nextRow2 = 5, if NextDifferenceVisibleRow(6) returns 8 and
                // then -1, the next run is 8..row2.
                row = layoutManager.NextDifferenceVisibleRow(nextRow2 + 1);
                if (row == -1 || row > row2)
                {
                    return false;
                }
                else
                {
                    int newRow2 = layoutManager.NextDifferenceVisibleRow(row);
                    if (newRow2 == -1)
                    {
                        nextRow2 = row2;
                    }
                    else
                    {
                        nextRow2 = Math.Min(row2, newRow2 - 1);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Converts one gathered cell value to a double. Error and reference-array values set
        /// context.Error and return 0.
        /// </summary>
        internal static double AggregateValue(EvaluationContext context, ref CellValue value)
        {
            switch (value._valueType)
            {
                case ValueType.Error:
                {
                    context.Error = value._error;
                    return 0;
                }
                case ValueType.ReferenceArray:
                {
                    context.Error = CalcError.InvalidFormat;
                    return 0;
                }
                case ValueType.Number:
                {
                    return value._number;
                }
                // Dates become serial numbers according to the context's date system (Date1904)
                // and its Excel-compatibility setting.
                case ValueType.Date:
                {
                    return CalcHelper.ToNumber(value._date, context.Date1904, context.ExcelDateTimeCompatible);
                }
                case ValueType.TimeSpan:
                {
                    return CalcHelper.ToNumber(value._timeSpan);
                }
                // Any other value type, such as text, logical or empty, gives 0 without an error.
                default:
                {
                    return 0;
                }
            }
        }
    }
}
