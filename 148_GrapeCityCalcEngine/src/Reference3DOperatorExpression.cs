/*
 * Represents a sheet-span reference such as Sheet1:Sheet3, where the left and right children hold
 * the two end sheets. Create is the factory: once a cell or range follows the span, it folds the
 * parts into a Reference3DRangeConstantOperatorExpression; otherwise it builds a plain span node.
 * A bare span cannot be evaluated, so evaluation only reports a reference error.
 * OnReferenceSourcePositionChanged rebuilds or shrinks the span when sheets in the same workbook
 * are added, copied, moved or removed. Unparse writes the span back as text, quoting the names
 * when needed.
 */
namespace GrapeCity.CalcEngine
{
    using System;

    internal sealed class Reference3DOperatorExpression : ReferenceOperatorExpression
    {
        /// <summary>
        /// Bits kept from the current flags when a child is replaced; every other bit is rebuilt
        /// from the children's bubbleable flags in SetExpression.
        /// </summary>
        private const ExpressionFlags RetainedFlagsMask = (ExpressionFlags)(-4156555195L);

        public Reference3DOperatorExpression(Expression leftExpr, Expression rightExpr)
            : base(leftExpr, rightExpr, ExpressionTypes.Reference3D, ExpressionFlags.Reference3D)
        {
        }

        /// <summary>
        /// The casts differ by case. In the cell and range cases, leftExpr must already be a span
        /// whose two children are constant sources. In the source-operator case, leftExpr must
        /// itself be a constant source. Any other right-hand type yields a plain span node.
        /// </summary>
        public static Expression Create(Expression leftExpr, Expression rightExpr)
        {
            switch (rightExpr._exprType)
            {
                // A single cell becomes a one-cell range, e.g. A1 becomes A1:A1, so every result
                // carries a RangeReference.
                case ExpressionTypes.CellReference:
                    CellReference cellReference = ((CellReferenceExpression)rightExpr).ConstantValue;
                    var three3dOperatorExpression = (Reference3DOperatorExpression)leftExpr;
                    var rangeExpression = new Reference3DRangeConstantOperatorExpression(leftExpr,
                        rightExpr, new RangeReference(cellReference, cellReference),
                        ((ConstantExpression<IReferenceSource>)three3dOperatorExpression._leftExpr).ConstantValue,
                        ((ConstantExpression<IReferenceSource>)three3dOperatorExpression._rightExpr).ConstantValue);
                    // Whitespace moves from the children to the outer node and is cleared on the
                    // children, so it is written only once when unparsed.
                    rangeExpression._prefixWhitespace = leftExpr._prefixWhitespace;
                    leftExpr._prefixWhitespace = null;
                    rangeExpression._suffixWhitespace = rightExpr._suffixWhitespace;
                    rightExpr._suffixWhitespace = null;
                    return rangeExpression;
                case ExpressionTypes.RangeReference:
                    RangeReference rangeReference = ((RangeReferenceExpression)rightExpr).ConstantValue;
                    var three32dOperatorExpression = (Reference3DOperatorExpression)leftExpr;
                    var referenceSource2dRangeConstantOperatorExpression =
                        new Reference3DRangeConstantOperatorExpression(leftExpr, rightExpr, rangeReference,
                            ((ConstantExpression<IReferenceSource>)three32dOperatorExpression._leftExpr).ConstantValue,
                            ((ConstantExpression<IReferenceSource>)three32dOperatorExpression._rightExpr).ConstantValue);
                    referenceSource2dRangeConstantOperatorExpression._prefixWhitespace =
                        leftExpr._prefixWhitespace;
                    leftExpr._prefixWhitespace = null;
                    referenceSource2dRangeConstantOperatorExpression._suffixWhitespace =
                        rightExpr._suffixWhitespace;
                    rightExpr._suffixWhitespace = null;
                    return referenceSource2dRangeConstantOperatorExpression;
                // Here the right side is a sheet-qualified reference. Its sheet closes the span
                // with leftExpr, and its own right child becomes the reference part.
                case ExpressionTypes.SourceOperator:
                    var sourceOperatorExpression = (SourceOperatorExpression)rightExpr;
                    rightExpr = sourceOperatorExpression._rightExpr;
                    var three3dOperatorExpression1 = new Reference3DOperatorExpression(leftExpr,
                        sourceOperatorExpression._leftExpr);
                    // A constant source operator already knows its range and sheet, so both are
                    // taken directly from it.
                    if (sourceOperatorExpression is SourceConstantOperatorExpression)
                    {
                        var source2d3dRangeConstantOperatorExpression =
                            new Reference3DRangeConstantOperatorExpression(three3dOperatorExpression1,
                                rightExpr,
                                ((SourceConstantOperatorExpression)sourceOperatorExpression).
                                    _rangeRef,
                                ((ConstantExpression<IReferenceSource>)leftExpr).ConstantValue,
                                ((SourceConstantOperatorExpression)sourceOperatorExpression).
                                    _source);
                        source2d3dRangeConstantOperatorExpression._prefixWhitespace =
                            leftExpr._prefixWhitespace;
                        leftExpr._prefixWhitespace = null;
                        source2d3dRangeConstantOperatorExpression._suffixWhitespace =
                            rightExpr._suffixWhitespace;
                        rightExpr._suffixWhitespace = null;
                        return source2d3dRangeConstantOperatorExpression;
                    }

                    // Without a constant range, the range stays empty, and the second sheet comes
                    // from the source operator's left constant.
                    var source3dRangeConstantOperatorExpression =
                        new Reference3DRangeConstantOperatorExpression(three3dOperatorExpression1,
                            rightExpr, RangeReference.EmptyInternal,
                            ((ConstantExpression<IReferenceSource>)leftExpr).ConstantValue,
                            ((ConstantExpression<IReferenceSource>)sourceOperatorExpression.
                                _leftExpr).ConstantValue);
                    source3dRangeConstantOperatorExpression._prefixWhitespace =
                        leftExpr._prefixWhitespace;
                    leftExpr._prefixWhitespace = null;
                    source3dRangeConstantOperatorExpression._suffixWhitespace =
                        rightExpr._suffixWhitespace;
                    rightExpr._suffixWhitespace = null;
                    return source3dRangeConstantOperatorExpression;
                default:
                    return new Reference3DOperatorExpression(leftExpr, rightExpr);
            }
        }

        public sealed override int GetHashCode()
        {
            // Combines the node type, the current flags and both child hashes, so two spans over
            // the same sheets hash alike.
            return MathOptimizer.ComputeHash(
                MathOptimizer.ComputeHash((int)ExpressionTypes.Reference3D,
                    (int)(long)_exprFlags),
                MathOptimizer.ComputeHash(_leftExpr.GetHashCode(), _rightExpr.GetHashCode()));
        }

        protected internal sealed override string Symbol
        {
            get { return ":"; }
        }

        /// <summary>
        /// Index 0 replaces the left child and any other index replaces the right. The flags are
        /// then rebuilt from the retained bits plus both children's bubbleable flags.
        /// </summary>
        protected internal sealed override void SetExpression(int index, Expression expression)
        {
            if (index == 0)
            {
                _exprFlags = (_exprFlags & RetainedFlagsMask) |
                             Expression.GetBubbleableFlags(_leftExpr = expression) |
                             Expression.GetBubbleableFlags(_rightExpr);
            }
            else
            {
                _exprFlags = (_exprFlags & RetainedFlagsMask) |
                             Expression.GetBubbleableFlags(_leftExpr) |
                             Expression.GetBubbleableFlags(_rightExpr = expression);
            }

            // Any cached hash is marked stale because a child has changed.
            _cachedHashCode = false;
        }

        /// <summary>
        /// Shallow copy: the children are shared with this node, and only the whitespace is copied.
        /// </summary>
        protected internal override Expression Clone(FormulaEngine engine)
        {
            return new Reference3DOperatorExpression(_leftExpr, _rightExpr)
            {
                _prefixWhitespace = _prefixWhitespace, _suffixWhitespace = _suffixWhitespace
            };
        }

        /// <summary>
        /// Unlike Clone, this clones both children, so edits to the copy do not reach this node's
        /// subtrees.
        /// </summary>
        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            return new Reference3DOperatorExpression(_leftExpr.CloneDeeply(engine),
                _rightExpr.CloneDeeply(engine))
            {
                _prefixWhitespace = _prefixWhitespace, _suffixWhitespace = _suffixWhitespace
            };
        }

        internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1,
            Value operand2, ref CellValue result)
        {
        }

        /// <summary>
        /// A sheet span with no cell or range part has no value, so it always yields a reference
        /// error.
        /// </summary>
        internal override void EvaluateCore(EvaluationContext context, Value result,
            bool allowSpilling)
        {
            context.Error = CalcError.Reference;
        }

        /// <summary>
        /// The error is set, but both end sheets are still visited as precedents, so dependency
        /// tracking records them.
        /// </summary>
        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            context.Error = CalcError.Reference;
            _leftExpr.EvaluatePrecedents(context, result);
            _rightExpr.EvaluatePrecedents(context, result);
        }

        /// <summary>
        /// The left child must be a constant source and the right a ReferenceSourceExpression, or
        /// the casts throw.
        /// </summary>
        protected internal override void Unparse(FormulaEngine engine, System.Text.StringBuilder sb)
        {
            string prefixWhitespace = _prefixWhitespace;
            if (prefixWhitespace != null)
            {
                sb.Append(prefixWhitespace);
            }

            Unparse(((ConstantExpression<IReferenceSource>)_leftExpr).ConstantValue,
                ((ReferenceSourceExpression)_rightExpr).ConstantValue,
                sb);
        }

        /// <summary>
        /// When a source is null, the name comes from the undefined-source expression's stored
        /// sheet name. The book name comes from the left side only.
        /// </summary>
        internal void Unparse(IReferenceSource firstSource, IReferenceSource secondSource,
            System.Text.StringBuilder sb)
        {
            string sheetName = firstSource != null
                ? firstSource.Name
                : ((UndefinedReferenceSourceExpression)_leftExpr)._sheetName;
            string sheetName2 = secondSource != null
                ? secondSource.Name
                : ((UndefinedReferenceSourceExpression)_rightExpr)._sheetName;
            string text = string.Empty;
            // A book prefix is used only when the left sheet belongs to an external workbook; a
            // local span is written without one.
            if (firstSource != null)
            {
                var worksheet = (ICalcWorksheet)firstSource;
                if (worksheet.IsExternal())
                {
                    text = worksheet.Workbook.Name;
                }
            }
            else
            {
                text = ((UndefinedReferenceSourceExpression)_leftExpr)._bookName;
            }

            // If any name needs encoding, the whole span is wrapped in one pair of quotes with
            // inner quotes doubled. For example, book B, sheets O'Hara and Data give
            // '[B]O''Hara:Data'.
            if (IsEncodeRequired(sheetName) || IsEncodeRequired(sheetName2) ||
                !string.IsNullOrEmpty(text) && IsEncodeRequired(text))
            {
                sb.Append('\'');
                if (!string.IsNullOrEmpty(text))
                {
                    sb.Append('[');
                    sb.Append(text.Replace("'", "''"));
                    sb.Append(']');
                }

                sb.Append(sheetName.Replace("'", "''"));
                sb.Append(':');
                sb.Append(sheetName2.Replace("'", "''"));
                sb.Append('\'');
            }
            else if (!string.IsNullOrEmpty(text))
            {
                sb.Append('[');
                sb.Append(text);
                sb.Append(']');
                sb.Append(sheetName);
                sb.Append(':');
                sb.Append(sheetName2);
            }
            else
            {
                sb.Append(sheetName);
                sb.Append(':');
                sb.Append(sheetName2);
            }
        }

        /// <summary>
        /// Column is the position of the sheet being changed. It returns this when nothing changes,
        /// a rebuilt node when something does, or a #REF! error when the whole span is removed.
        /// </summary>
        internal override Expression OnReferenceSourcePositionChanged(
            ref AdjustExpressionData adjustData)
        {
            Expression expression = null;
            int column = adjustData.Column;
            var referenceSource =
                (ICalcWorksheet)((ConstantExpression<IReferenceSource>)_leftExpr).ConstantValue;
            // Only changes in the span's own workbook can shift its end sheets.
            if (ReferenceEquals(referenceSource.Workbook, adjustData.ChangingSource.Workbook))
            {
                int index = referenceSource.Get3DReferenceIndex();
                IReferenceSource constantValue =
                    ((ConstantExpression<IReferenceSource>)_rightExpr).ConstantValue;
                // A missing right sheet gets int.MaxValue, so after sorting it stays at the upper
                // end.
                int otherIndex = (constantValue == null)
                    ? 2147483647
                    : constantValue.Get3DReferenceIndex();
                // Ordering the ends lets the cases below test index <= column <= otherIndex,
                // whatever order the sheets were written in.
                if (index > otherIndex)
                {
                    int temp = index;
                    index = otherIndex;
                    otherIndex = temp;
                }

                switch (adjustData.Type)
                {
                    case AdjustType.CopyWorksheet:
                    case AdjustType.AddWorksheet:
                        // A new sheet is inside the span only if it lands strictly after the left
                        // end and at or before the right end. For a span at 2..4, a sheet added at
                        // 3 rebuilds the node, while one added at 2 leaves it unchanged.
                        if ((index < column) && (column <= otherIndex))
                        {
                            // Same children, but a new node is returned so the caller sees that
                            // the span changed.
                            expression = Create(_leftExpr, _rightExpr);
                        }

                        break;
                    case AdjustType.MoveWorksheet:
                    {
                        // A span of one sheet that moves keeps naming that same sheet.
                        if (index == otherIndex)
                        {
                            break;
                        }

                        if (index > otherIndex)
                        {
                            int temp = index;
                            index = otherIndex;
                            otherIndex = temp;
                        }

                        // Moving the left end makes the sheet at index + 1 the new left end. Each
                        // EnterContext is paired with ExitContext before leaving the case.
                        if (index == column)
                        {
                            adjustData.EvaluationContext.EnterContext(referenceSource, 0, 0, true);
                            expression = Create(
                                new ReferenceSourceExpression(
                                    adjustData.EvaluationContext.GetReferenceSource(index + 1)),
                                _rightExpr);
                            adjustData.EvaluationContext.ExitContext(true);
                            break;
                        }

                        // This mirrors the left case: the sheet at otherIndex - 1 becomes the new
                        // right end.
                        if (otherIndex == column)
                        {
                            adjustData.EvaluationContext.EnterContext(constantValue, 0, 0, true);
                            expression = Create(_leftExpr,
                                new ReferenceSourceExpression(
                                    adjustData.EvaluationContext.GetReferenceSource(otherIndex - 1)));
                            adjustData.EvaluationContext.ExitContext(true);
                            break;
                        }

                        int toColumn = adjustData.ToColumn;
                        // The span is rebuilt if the sheet leaves from inside it or lands inside
                        // it.
                        if (((index <= column) && (column <= otherIndex)) ||
                            ((index <= toColumn) && (toColumn <= otherIndex)))
                        {
                            expression = Create(_leftExpr, _rightExpr);
                        }

                        break;
                    }
                    case AdjustType.RemoveWorksheet:
                        // Removing the left end advances it one sheet. For a span at 2..3,
                        // removing 2 gives index 3, which equals otherIndex, so the result is just
                        // the single sheet at 3.
                        if (index == column)
                        {
                            // A span whose only sheet is removed has nothing left to refer to.
                            if (index == otherIndex)
                            {
                                return ErrorExpression.Get(CalcError.Reference);
                            }

                            adjustData.EvaluationContext.EnterContext(referenceSource, 0, 0, true);
                            index++;
                            expression = new ReferenceSourceExpression(
                                adjustData.EvaluationContext.GetReferenceSource(index));
                            if (index != otherIndex)
                            {
                                expression = Create(expression, _rightExpr);
                            }

                            adjustData.EvaluationContext.ExitContext(true);
                            break;
                        }

                        // Removing the right end moves it back one sheet, collapsing to a single
                        // sheet when it meets the left end.
                        if (otherIndex == column)
                        {
                            adjustData.EvaluationContext.EnterContext(constantValue, 0, 0, true);
                            otherIndex--;
                            expression =
                                new ReferenceSourceExpression(
                                    adjustData.EvaluationContext.GetReferenceSource(otherIndex));
                            if (index != otherIndex)
                            {
                                expression = Create(_leftExpr, expression);
                            }

                            adjustData.EvaluationContext.ExitContext(true);
                            break;
                        }

                        // Removing an interior sheet keeps both ends, but the span is rebuilt.
                        if ((index <= column) && (column <= otherIndex))
                        {
                            expression = Create(_leftExpr, _rightExpr);
                        }

                        break;
                }
            }

            if (expression == null)
            {
                return this;
            }

            // The replacement takes this node's whitespace so the formula text keeps its spacing.
            expression._prefixWhitespace = _prefixWhitespace;
            expression._suffixWhitespace = _suffixWhitespace;
            return expression;
        }
    }
}
