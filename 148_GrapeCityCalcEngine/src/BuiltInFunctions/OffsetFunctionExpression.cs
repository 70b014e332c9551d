/*
 * Evaluates a function that shifts a reference. The first argument must yield a reference, and the
 * next two give row and column offsets. An optional fourth and fifth give height and width, which
 * otherwise come from the reference itself. EvaluateCoreInternal evaluates the arguments into
 * scratch values taken from the context and calls CalculateCore once. When spilled arrays are on
 * and the offsets are arrays, it calls CalculateCore once per row and column offset pair instead
 * and collects the references into an array. CalculateCore moves the origin, applies the size and
 * checks the bounds. ShouldExportAsArray and GuessReturnTypeCore apply the same test on constant
 * arguments before evaluation.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    using System;
    using ValueType = GrapeCity.CalcEngine.ValueType;

    internal sealed class OffsetFunctionExpression : MultiArgumentsFunctionExpression
    {
        public OffsetFunctionExpression(Function function, Expression[] args) : base(function, args) { }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex) => false;

        /// <summary>
        /// The first argument is kept out of single-function wrapping and implicit intersection so
        /// that it stays a whole reference; the other arguments follow the base rules.
        /// </summary>
        internal override bool ShouldWrapBySingleFunction(int expressionIndex) => (expressionIndex != 0) && base.ShouldWrapBySingleFunction(expressionIndex);

        internal override bool IsAppliedImplicitIntersection(int expressionIndex) => (expressionIndex != 0) && base.IsAppliedImplicitIntersection(expressionIndex);

        /// <summary>
        /// Returns false only when a one-cell result is certain from the syntax: three arguments
        /// with a direct cell reference first, or an integer constant height of 1 with either an
        /// integer constant width of 1 or no fifth argument. An empty size argument returns true at
        /// once. A non-constant size leaves its value at 0, which also gives true, and so does
        /// height 1 with width 2.
        /// </summary>
        internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
        {
            var arguments = _arguments;
            int num = ExpressionCount;
            int num2 = 0;
            int num3 = 0;
            switch (num)
            {
                case 3:
                    if (arguments[0]._exprType == ExpressionTypes.CellReference)
                    {
                        return false;
                    }
                    break;
                case 4:
                case 5:
                    {
                        if (num == 5)
                        {
                            var exprType2 = arguments[4]._exprType;
                            if (exprType2 == ExpressionTypes.Empty)
                            {
                                return true;
                            }

                            if (exprType2 == ExpressionTypes.Integer)
                            {
                                num3 = ((IntegerExpression)arguments[4]).ConstantValue;
                            }
                        }

                        var exprType = arguments[3]._exprType;
                        if (exprType == ExpressionTypes.Empty)
                        {
                            return true;
                        }

                        if (exprType == ExpressionTypes.Integer)
                        {
                            num2 = ((IntegerExpression)arguments[3]).ConstantValue;
                        }

                        break;
                    }
            }

            if (num2 == 1 && (num3 == 1 || num == 4))
            {
                return false;
            }

            return true;
        }

        internal override Expression AddImplicitIntersectionOperator() => new ImplicitIntersectionOperatorExpression(this);

        /// <summary>
        /// Makes the same choice as ShouldExportAsArray, Variant where that returns false and
        /// Reference where it returns true, except that a source operator in front of the first
        /// argument is looked through to its right-hand expression.
        /// </summary>
        internal override ExpressionFlags GuessReturnTypeCore()
        {
            var arguments = _arguments;
            int num = ExpressionCount;
            int num2 = 0;
            int num3 = 0;
            switch (num)
            {
                case 3:
                    {
                        SourceOperatorExpression sourceOperatorExpression = null;
                        var exprType = arguments[0]._exprType;
                        if (exprType == ExpressionTypes.SourceOperator)
                        {
                            sourceOperatorExpression = (SourceOperatorExpression)arguments[0];
                            exprType = sourceOperatorExpression._rightExpr._exprType;
                        }

                        if (exprType == ExpressionTypes.CellReference)
                        {
                            return ExpressionFlags.Variant;
                        }

                        break;
                    }
                case 4:
                case 5:
                    {
                        if (num == 5)
                        {
                            var exprType3 = arguments[4]._exprType;
                            if (exprType3 == ExpressionTypes.Empty)
                            {
                                return ExpressionFlags.Reference;
                            }

                            if (exprType3 == ExpressionTypes.Integer)
                            {
                                num3 = ((IntegerExpression)arguments[4]).ConstantValue;
                            }
                        }

                        var exprType2 = arguments[3]._exprType;
                        if (exprType2 == ExpressionTypes.Empty)
                        {
                            return ExpressionFlags.Reference;
                        }

                        if (exprType2 == ExpressionTypes.Integer)
                        {
                            num2 = ((IntegerExpression)arguments[3]).ConstantValue;
                        }

                        break;
                    }
            }

            if (num2 == 1 && (num3 == 1 || num == 4))
            {
                return ExpressionFlags.Variant;
            }

            return ExpressionFlags.Reference;
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling) => EvaluateCoreInternal(context, result, rebuild: false);

        internal override void EvaluateRebuild(EvaluationContext context, Value result) => EvaluateCoreInternal(context, result, rebuild: true);

        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            int startIndex = 0;
            // The value taken here is written back to _isCalculatingSingleCellFormula at the end
            // whenever an array formula is being calculated.
            bool flag = context.IsCalculatingArrayFormula && context.RequestSingleCellEvaluating();
            if (rebuild)
            {
                // Only the address of the first argument is used, so the precedents it adds,
                // counted from this length, are marked reference-only where possible.
                startIndex = context.PrecedentNodeLength;
                _arguments[0].EvaluateRebuild(context, result);
                context.MarkPrecedentsAsReferenceOnlyIfPossible(startIndex);
            }
            else
            {
                _arguments[0].EvaluateCore(context, result, allowSpilling: true);
            }

            // A non-reference first argument ends with a value error before any scratch values are
            // allocated.
            if ((result._valueType != ValueType.Reference) && (result._valueType != ValueType.AdjustableReference))
            {
                context.Error = CalcError.Value;
            }
            else
            {
                var reference = result.GetReference();
                // A reference with no source of its own is bounded by the context's source.
                var referenceSource = result.ReferenceSource ?? context._contextRefSource;
                // Two scratch slots hold the row and column offsets; DeallocValue(2) below
                // releases them whichever way evaluation ends.
                int num2 = context.AllocValue(2);
                Value value = context.GetValue(num2);
                if (rebuild)
                {
                    // startIndex moves past the first argument's precedents, so the MarkPrecedents
                    // calls below cover only the offset and size arguments.
                    startIndex = context.PrecedentNodeLength;
                    _arguments[1].EvaluateRebuild(context, value);
                }
                else
                {
                    _arguments[1].EvaluateCore(context, value, allowSpilling: true);
                }

                Value value2 = context.GetValue(num2 + 1);
                if (rebuild)
                {
                    _arguments[2].EvaluateRebuild(context, value2);
                }
                else
                {
                    _arguments[2].EvaluateCore(context, value2, allowSpilling: true);
                }

                bool succeeded = true;
                int reverseCount = 0;
                // The height argument is evaluated into result, which serves as scratch until the
                // final reference overwrites it. Without that argument, the reference's row count
                // is used. A Row of -1 takes the source's row count instead, and if Column is also
                // -1 there is no size to inherit, so the result is a reference error.
                if (_arguments.Length >= 4 && _arguments[3]._exprType != ExpressionTypes.Empty)
                {
                    if (rebuild)
                    {
                        _arguments[3].EvaluateRebuild(context, result);
                    }
                    else
                    {
                        _arguments[3].EvaluateCore(context, result, allowSpilling: true);
                    }

                    reverseCount = context.CastToInt(result.GetNumber(context));
                }
                else if (reference.Row != -1)
                {
                    reverseCount = reference.RowCount;
                }
                else if (reference.Column == -1)
                {
                    if (rebuild)
                    {
                        context.MarkPrecedents(startIndex, PrecedentFlags.AffectToDependencies);
                    }

                    context.Error = CalcError.Reference;
                    succeeded = false;
                }
                else
                {
                    reverseCount = referenceSource.RowCount;
                }

                int reverseCount2 = 0;
                if (succeeded)
                {
                    // Width follows the same rules as height, with rows and columns swapped.
                    if (_arguments.Length == 5 && _arguments[4]._exprType != ExpressionTypes.Empty)
                    {
                        if (rebuild)
                        {
                            _arguments[4].EvaluateRebuild(context, result);
                        }
                        else
                        {
                            _arguments[4].EvaluateCore(context, result, allowSpilling: true);
                        }

                        reverseCount2 = context.CastToInt(result.GetNumber(context));
                    }
                    else if (reference.Column != -1)
                    {
                        reverseCount2 = reference.ColumnCount;
                    }
                    else if (reference.Row == -1)
                    {
                        if (rebuild)
                        {
                            context.MarkPrecedents(startIndex, PrecedentFlags.AffectToDependencies);
                        }

                        context.Error = CalcError.Reference;
                        succeeded = false;
                    }
                    else
                    {
                        reverseCount2 = referenceSource.ColumnCount;
                    }
                }

                if (succeeded)
                {
                    int HandlerCount;
                    int HandlerCount2 = value2.GetHorizontalCount(context);
                    // One computation is enough when spilling is off or both offsets are single
                    // values. Otherwise the result is an array with one row per vertical row
                    // offset and one column per horizontal column offset. Row offsets {0;1;2} with
                    // column offsets {0,1} give a three-by-two array of references.
                    if (!context._enableSpilledArray || ((HandlerCount = value.GetVerticalCount(context)) == 1 && HandlerCount2 == 1))
                    {
                        CalculateCore(context, value, value2, referenceSource, reference, startIndex, reverseCount2, reverseCount, result, rebuild);
                    }
                    else
                    {
                        var arrayConstants = result.CreateValuesArray(HandlerCount, HandlerCount2);
                        int num3 = context.AllocValue(3);
                        var value3 = context.GetValue(num3);
                        var value4 = context.GetValue(num3 + 1);
                        var value5 = context.GetValue(num3 + 2);
                        for (int i = 0; i < HandlerCount; i++)
                        {
                            // Row offset i is read from column 0 and column offset j from row 0,
                            // and every pair goes through CalculateCore.
                            value.GetArrayItem(context, i, 0, value3);
                            for (int j = 0; j < HandlerCount2; j++)
                            {
                                value2.GetArrayItem(context, 0, j, value4);
                                CalculateCore(context, value3, value4, referenceSource, reference, startIndex, reverseCount2, reverseCount, value5, rebuild);
                                // A failed item becomes a value error in its own cell, whatever
                                // the actual error was, and the context error is cleared so the
                                // remaining items still compute.
                                if (context._calcError == CalcError.None)
                                {
                                    if (value5._valueType == ValueType.Reference)
                                    {
                                        arrayConstants.GetArrayItemRef(i, j).SetReference(value5);
                                    }
                                    else
                                    {
                                        value5.AssignArrayItem(context, i, j, ref arrayConstants.GetArrayItemRef(i, j));
                                    }
                                }
                                else
                                {
                                    arrayConstants.SetArrayItem(i, j, CalcError.Value);
                                    context._calcError = CalcError.None;
                                }
                            }
                        }

                        context.DeallocValue(3);
                        result.SetValue(arrayConstants);
                    }
                }

                context.DeallocValue(2);
            }

            // In rebuild mode the resulting reference is appended as a precedent too.
            if (rebuild)
            {
                context.AppendPrecedent(result);
            }

            if (context.IsCalculatingArrayFormula)
            {
                context._isCalculatingSingleCellFormula = flag;
            }
        }

        /// <summary>
        /// Width and Height arrive already cast to int, and a zero in either is a reference error.
        /// Every failure sets context.Error and leaves result untouched.
        /// </summary>
        private void CalculateCore(EvaluationContext context, Value rowsValue, Value columnsValue, IReferenceSource refSource, RangeReference rangeRef, int index, int Width, int Height, Value result, bool rebuild)
        {
            int num = context.CastToInt(rowsValue.GetNumber(context));
            int num2 = context.CastToInt(columnsValue.GetNumber(context));
            int num3;
            // A Row or Column of -1 leaves that axis unbound, so the offset itself becomes the
            // start index there. On a bound axis, a start below 0 marks the precedents as
            // affecting dependencies before the reference error.
            if (rangeRef.Row == -1)
            {
                num3 = -1;
            }
            else
            {
                num3 = rangeRef.Row + num;
                if (num3 < 0)
                {
                    context.MarkPrecedents(index, PrecedentFlags.AffectToDependencies);
                    context.Error = CalcError.Reference;
                    return;
                }
            }

            int num4;
            if (rangeRef.Column == -1)
            {
                num4 = -1;
            }
            else
            {
                num4 = rangeRef.Column + num2;
                if (num4 < 0)
                {
                    context.MarkPrecedents(index, PrecedentFlags.AffectToDependencies);
                    context.Error = CalcError.Reference;
                    return;
                }
            }

            if (num3 == -1)
            {
                num3 = num;
            }

            if (num4 == -1)
            {
                num4 = num2;
            }

            if (rebuild)
            {
                context.MarkPrecedents(index, PrecedentFlags.AffectToDependencies);
            }

            // The start must lie between 0 and the source's size; a start equal to the size passes
            // here, and for a positive size the end check below catches it.
            if (num3 < 0 || num3 > refSource.RowCount || num4 < 0 || num4 > refSource.ColumnCount || Width == 0 || Height == 0)
            {
                context.Error = CalcError.Reference;
                return;
            }

            int num5;
            // A positive height runs down from the start, and a negative one ends at the start and
            // runs up. Start row 4 with height 3 covers rows 4 to 6, and with height -3 covers
            // rows 2 to 4.
            if (Height > 0)
            {
                num5 = ((num3 + Height) - 1);
                if (num5 >= refSource.RowCount)
                {
                    context.Error = CalcError.Reference;
                    return;
                }
            }
            else
            {
                num5 = num3;
                num3 = num5 + (Height + 1);
                if (num3 < 0)
                {
                    context.Error = CalcError.Reference;
                    return;
                }
            }

            int num6;
            // Columns follow the same rule, with Width in place of Height.
            if (Width > 0)
            {
                num6 = ((num4 + Width) - 1);
                if (num6 >= refSource.ColumnCount)
                {
                    context.Error = CalcError.Reference;
                    return;
                }
            }
            else
            {
                num6 = num4;
                num4 = num6 + (Width + 1);
                if (num4 < 0)
                {
                    context.Error = CalcError.Reference;
                    return;
                }
            }

            // The new range is built from first row, first column, last row and last column, and
            // keeps the original reference source.
            rangeRef = new RangeReference(num3, num4, num5, num6);
            result.SetReference(rangeRef, refSource);
        }
    }
}
