/*
 * Implements COLUMN. With no argument it returns the 1-based column of the cell being computed,
 * shifted by the array column offset; with a reference it returns that reference's column numbers.
 * In array or single-cell evaluation, a multi-column reference yields a one-row array of all its
 * columns. Ordinary evaluation yields one number picked by the array column offset. The
 * return-type guess and UpdateArrayDimensions tell the engine when to expect an array, and the
 * rebuild path trims or remarks the precedent recorded for the argument.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class ColumnFunctionExpression : MultiArgumentsFunctionExpression
    {
        public ColumnFunctionExpression(Function function, Expression[] args) : base(function, args) { }

#region Private

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            // "COLUMN(<Reference>)" causes Implicit Intersection, but the result may be used in array formulas.
            return false;
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            // We cannot convert "{=COLUMN(<Non-Reference>)}" to "{=SINGLE(COLUMN(<Non-Reference>))}".
            return false;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            // "COLUMN(<Non-Reference>)" causes Implicit Intersection, but the result may be acceptable for "<Array>
            // INTERSECTION <Non-Reference>" when "<Array> INTERSECTION <Non-Reference>" is calculating.
            return false;
        }

        /// <summary>
        /// Guesses the result kind from the first argument's expression type: array-like arguments
        /// give Array, and everything else gives Number.
        /// </summary>
        internal override ExpressionFlags GuessReturnTypeCore()
        {
            if (_arguments == null || _arguments.Length == 0)
            {
                return ExpressionFlags.Number;     // COLUMN()
            }
            var arg = _arguments[0];
            switch (arg._exprType)
            {
            case ExpressionTypes.Function:
                var funcExpr = (FunctionExpression)arg;
                // A spillable function is taken to return an array; otherwise the function's own
                // guessed return type decides.
                if ((funcExpr.Function._flags & ExpressionFlags.Spillable) != 0)
                    return ExpressionFlags.Array;
                var flags = arg.GuessReturnType();
                switch (flags)
                {
                case ExpressionFlags.Reference:
                    if (arg._exprType == ExpressionTypes.CellReference)
                        break;
                    return ExpressionFlags.Array;
                case ExpressionFlags.Array:
                case ExpressionFlags.SpilledArray:
                    return ExpressionFlags.Array;
                default:
                    break;
                }
                break;
            // For a source operator, only the right-hand side is examined.
            case ExpressionTypes.SourceOperator:
                var rightExpr = ((BinaryOperatorExpression)arg)._rightExpr;
                switch (rightExpr._exprType)
                {
                case ExpressionTypes.RangeReference:
                    return ExpressionFlags.Array;
                case ExpressionTypes.DefinedName:
                    return GuessDefinedNameReturnType((DefinedNameExpression)rightExpr);
                default:
                    break;
                }
                break;
            case ExpressionTypes.IntersectOperator:
            case ExpressionTypes.RangeOperator:
            case ExpressionTypes.SpilledAnchor:
            case ExpressionTypes.ArrayConstants:
            case ExpressionTypes.RangeReference:
                return ExpressionFlags.Array;
            case ExpressionTypes.DefinedName:
                return GuessDefinedNameReturnType((DefinedNameExpression)arg);
            default:
                break;
            }
            return ExpressionFlags.Number;
        }

        /// <summary>
        /// Looks through a defined name to its expression. No name, no expression, a constant or a
        /// single cell reference give Number. A source operator with a range or another name on the
        /// right, or any other expression kind, gives Array.
        /// </summary>
        private static ExpressionFlags GuessDefinedNameReturnType(DefinedNameExpression nameExpr)
        {
            var definedName = nameExpr.GetDefinedName();
            if (definedName != null)
            {
                var expr = definedName.Expression;
                if (expr != null)
                {
                    switch (expr._exprType)
                    {
                    case ExpressionTypes.Empty:
                    case ExpressionTypes.Missing:
                    case ExpressionTypes.Error:
                    case ExpressionTypes.Logical:
                    case ExpressionTypes.Text:
                    case ExpressionTypes.Number:
                        break;
                    case ExpressionTypes.SourceOperator:
                        var exprRight = ((BinaryOperatorExpression)expr)._rightExpr;
                        switch (exprRight._exprType)
                        {
                        case ExpressionTypes.RangeReference:
                        case ExpressionTypes.DefinedName:
                            return ExpressionFlags.Array;
                        }
                        break;
                    case ExpressionTypes.CellReference:
                        break;
                    default:
                        return ExpressionFlags.Array;
                    }
                }
            }
            return ExpressionFlags.Number;
        }

        internal override Expression AddImplicitIntersectionOperator()
        {
            // Wraps the whole COLUMN call in an implicit intersection node.
            return new ImplicitIntersectionOperatorExpression(this);
        }

        internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
        {
            // Exported as an array only when a first argument exists and implicit intersection
            // applies to it.
            return (0 < ExpressionCount && 
                Expression.IsAppliedImplicitIntersection(_arguments[0]));
        }

        internal override void UpdateArrayDimensions(EvaluationContext context, ref int rowCount, ref int columnCount, Value result)
        {
            // With no argument inside an array formula, the expected width grows to the formula's
            // column count, because each column computes its own number from the array column
            // offset. For example, a width of 1 becomes 3 in a three-column formula.
            if (_arguments == null)     // COLUMN()
            {
                if (context.IsCalculatingArrayFormula)
                {
                    int referredColumnCount = context._arrayColumnCount;
                    if (columnCount < referredColumnCount)
                        columnCount = referredColumnCount;
                }
            }
            else
            {
                base.UpdateArrayDimensions(context, ref rowCount, ref columnCount, result);
            }
        }

        internal override void UpdateArrayDimensions(EvaluationContext context, ref int rowCount, ref int columnCount, ref int minRowCount, ref int minColumnCount, Value result)
        {
            if (_arguments == null)     // COLUMN()
            {
                if (context.IsCalculatingArrayFormula)
                {
                    int referredColumnCount = context._arrayColumnCount;
                    if (columnCount < referredColumnCount)
                        columnCount = referredColumnCount;
                    // The minimum width is also capped at the formula's column count.
                    if (minColumnCount > referredColumnCount)
                        minColumnCount = referredColumnCount;
                }
            }
            else
            {
                base.UpdateArrayDimensions(context, ref rowCount, ref columnCount, ref minRowCount, ref minColumnCount, result);
            }
        }

        /// <summary>
        /// Normal and rebuild evaluation share one path that differs only in how the argument is
        /// evaluated and how precedents are adjusted.
        /// </summary>
        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(context, result, true);
        }

        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            // If _argument is null, "COLUMN()" or "SOURCE.COLUMN()" is evaluated.
            if (_arguments == null)
            {
                // Columns are 0-based internally. For example, context column 2 with array offset
                // 1 gives 4.
                result.SetValue((double)(context._contextColumn + context._arrayColumnOffset + 1));
                return;
            }

            if (rebuild)
            {
                _arguments[0].EvaluateRebuild(context, result);
                // Resolve arg[0] according to the args of INDIRECT.
                // SOURCE.COLUMN($B$1:$B$2)->DefinedName($A$1:$A$2)->INDIRECT($A$1):OFFSET($A$1, 0, 0)
                switch (result._valueType)
                {
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    // Inspects the most recently recorded precedent node, masked to three flags.
                    // Other flag combinations leave that node as it is.
                    var index = context.PrecedentNodeLength - 1;
                    if (0 <= index)
                    {
                        switch (context.PrecedentNodes[index].Flags & 
                            (PrecedentFlags.AffectToDependencies | PrecedentFlags.Adjustable | PrecedentFlags.AnchorCell))
                        {
                        case PrecedentFlags.None:
                            // Any updates of the cell do not affect COLUMN().
                            context.PrecedentNodeLength = index;    // Remove the node that turned to be not a precedent.
                            break;
                        case PrecedentFlags.Adjustable:
                            // The cell referring to index is an argument of INDIRECT or can be an argument of INDIRECT
                            // if we change A1 or R1C1 argument.
                            // Any updates of the cell do not affect COLUMN(). So changing A1 or R1C1 argument can
                            // affect dependencies of the formula ("Additional Precedents").
                            context.MarkPrecedents(index, PrecedentFlags.ReferenceOnly);
                            break;
                        }
                    }
                    break;
                default:
                    break;
                }
            }
            else
            {
                // Ordinary evaluation lets the argument spill.
                _arguments[0].EvaluateCore(context, result, true);
            }

            if (context.Error == CalcError.None)
            {
                switch (result._valueType)
                {
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    // In array or single-cell mode, a reference wider than one column becomes a
                    // one-row array of every column number. For example, a reference at 0-based
                    // column 3 with width 2 gives {4, 5}.
                    if (context.IsCalculatingArrayFormula || context._isCalculatingSingleCellFormula)
                    {
                        var columnCount = result.GetColumnCount(context);
                        if (columnCount != 1)
                        {
                            ArrayConstants array = result.CreateValuesArray(1, columnCount);
                            var items = array.GetArrayItems();
                            for (int i = 0; i < columnCount; ++i)
                            {
                                // A negative _column makes the numbers start at 1.
                                items[i].SetValue(result._column < 0 ? (i + 1) : (result._column + i + 1));
                            }
                            result.SetValue(array);
                            break;
                        }
                    }
                    // A single-column reference gives its own 1-based column.
                    if (result.GetColumnCount(context) == 1)
                    {
                        result.SetValue(result._column < 0 ? 1 : (result._column + 1));
                    }
                    else if (context._arrayColumnOffset + 1 <= result.GetColumnCount(context))
                    {
                        result.SetValue(result._column < 0 ? (context._arrayColumnOffset + 1) : 
                            (result._column + context._arrayColumnOffset + 1));
                    }
                    else
                    {
                        context.Error = CalcError.NotAvailable;
                    }
                    break;
                case ValueType.Reference3D:
                    // 3D references give a result only when they cover a single sheet.
                    {
                        if (result.Start3DReferenceIndex != result.End3DReferenceIndex)
                        {
                            context.Error = CalcError.Value;
                            break;
                        }
                        var refObj = result._rangeReferences[0];
                        int column = refObj.Column;
                        // Array and single-cell evaluation give every column; ordinary evaluation
                        // gives the first column.
                        if (context.IsCalculatingArrayFormula || context._isCalculatingSingleCellFormula)
                        {
                            // The width comes from the first range as Column2 minus Column plus 1;
                            // the column is then made 1-based, with a negative column counted as
                            // 1.
                            int columnCount = refObj.Column2 - column + 1;
                            ArrayConstants array = result.CreateValuesArray(1, columnCount);
                            var items = array.GetArrayItems();
                            if (column < 0)
                                column = 1;
                            else
                                ++column;
                            for (int i = 0; i < columnCount; ++i)
                            {
                                items[i].SetValue(column + i);
                            }
                            result.SetValue(array);
                        }
                        else
                        {
                            result.SetValue(column < 0 ? 1 : (column + 1));
                        }
                    }
                    break;
                default:
                    // Any non-reference result, such as a values array, text or an error value,
                    // gives #REF!.
                    context.Error = CalcError.Reference;
                    break;
                }
            }
        }
#endregion
    }
}
