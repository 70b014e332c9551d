/*
 * Evaluates a sheet-span reference such as a range taken across every sheet from a first to a last
 * sheet, and keeps it correct as the workbook changes. The left operand is a
 * Reference3DOperatorExpression naming the two end sheets, and the right operand is a constant
 * cell or range reference; `_rangeRef`, `_startSource` and `_endSource` cache those values. The
 * row, column, move and swap handlers rebuild the node only when the edited sheet is the formula's
 * own sheet, and otherwise may set NeedAddToUntouchCalNode. Evaluation turns the range absolute,
 * checks it against both end sheets and every sheet between them, and can wrap it when index
 * wrapping is enabled.
 */
using System.Text;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Represents a binary operatorInfo that takes 3D reference resource and constant range expression
    /// as its operands.
    /// </summary>
    internal sealed class Reference3DRangeConstantOperatorExpression : SourceOperatorExpression
    {
        /// <summary>
        /// The cell or range taken from the right operand; a single cell is stored as a range whose
        /// two corners are equal.
        /// </summary>
        internal RangeReference _rangeRef;
        /// <summary>
        /// The two end sheets of the span, in the order written, which may be reversed; evaluation
        /// treats a null for either one as a #REF! error.
        /// </summary>
        private IReferenceSource _startSource;
        private IReferenceSource _endSource;

        public Reference3DRangeConstantOperatorExpression(Expression leftExpr, Expression rightExpr, RangeReference rangeRef, IReferenceSource startSource, IReferenceSource endSource)
            : base(leftExpr, rightExpr)
        {
            _rangeRef = rangeRef;
            _startSource = startSource;
            _endSource = endSource;
            // Only the bubbling flag bits of each operand are carried up, and Constant and
            // Reference are added, so the node counts as a constant reference.
            AddFlags((leftExpr._exprFlags & ExpressionFlags.BubbleFlagsMask) |
                (rightExpr._exprFlags & ExpressionFlags.BubbleFlagsMask) |
                ExpressionFlags.Constant |
                ExpressionFlags.Reference);
        }

        /// <summary>
        /// Mixes only the flags and the range; the sheets and the whitespace are left out, so nodes
        /// that differ only in those share a hash, and Equals tells them apart.
        /// </summary>
        public override int GetHashCode()
        {
            return MathOptimizer.ComputeHash(22,
                (int)_exprFlags,
                _rangeRef.GetHashCode());
        }

        public override bool Equals(Expression other)
        {
            if (this == other)
                return true;
            // A matching expression type and flag set is what allows the cast below to this class.
            if (_exprType == other._exprType
                && _exprFlags == other._exprFlags)
            {
                var otherExpr = (Reference3DRangeConstantOperatorExpression)other;
                // The sheet sources are compared by reference identity, and the whitespace is
                // compared with an ordinal comparison, so text that differs only in spacing is not
                // equal.
                if (_startSource == otherExpr._startSource
                    && _endSource == otherExpr._endSource
                    && _rangeRef.Equals(otherExpr._rangeRef)
                    && _leftExpr.Equals(otherExpr._leftExpr)
                    && _rightExpr.Equals(otherExpr._rightExpr)
                    && string.Equals(_prefixWhitespace, other._prefixWhitespace, System.StringComparison.Ordinal)
                    && string.Equals(_suffixWhitespace, other._suffixWhitespace, System.StringComparison.Ordinal))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Makes a shallow copy: the operands, the range and the sheet sources are shared with the
        /// original, and only the whitespace is copied across.
        /// </summary>
        protected internal override Expression Clone(FormulaEngine engine)
        {
            var result = new Reference3DRangeConstantOperatorExpression(_leftExpr, _rightExpr, _rangeRef, _startSource,
                _endSource);
            result._prefixWhitespace = _prefixWhitespace;
            result._suffixWhitespace = _suffixWhitespace;
            return result;
        }

        /// <summary>
        /// Deep-clones both operands and passes them back through Create, so Create chooses the
        /// concrete type of the copy, not this method.
        /// </summary>
        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            Expression leftOperand = _leftExpr.CloneDeeply(engine);
            Expression result = Create(engine, ref leftOperand, _rightExpr.CloneDeeply(engine));
            result._prefixWhitespace = _prefixWhitespace;
            result._suffixWhitespace = _suffixWhitespace;
            return result;
        }

        /// <summary>
        /// Shifts the right-hand reference when columns are inserted, with the sign of
        /// adjustData.ColumnCount giving the direction, because RemoveColumns reuses this method.
        /// </summary>
        internal override Expression InsertColumns(ref AdjustExpressionData adjustData)
        {
            // The reference is rewritten only when the edited sheet is the formula's own sheet and
            // the context cell has moved; in any other case the reference stays as written.
            if (adjustData.ChangingSource == adjustData.CellSource && adjustData.IsContextCellMoved())
            {
                RangeReference rangeRef;
                // A cell right operand is handled on its own; for a range, each corner is adjusted
                // separately.
                switch (_rightExpr._exprType)
                {
                    case ExpressionTypes.CellReference:
                        // An empty result means this corner was not adjusted, so the node is left
                        // as it is and control falls through to the untouched-node check.
                        var cellRef = CellReferenceExpression.InsertColumnRef3D(((ConstantExpression<CellReference>)_rightExpr).ConstantValue, ref adjustData);
                        if (cellRef.IsEmpty() == false)
                            return new Reference3DRangeConstantOperatorExpression(_leftExpr, CellReferenceExpression.Create(cellRef, _rightExpr), new RangeReference(cellRef, cellRef), _startSource, _endSource);
                        break;
                    case ExpressionTypes.RangeReference:
                        rangeRef = ((ConstantExpression<RangeReference>)_rightExpr).ConstantValue;
                        // Both corners are adjusted, and each corner whose result is not empty
                        // replaces its old value; a corner whose result is empty keeps its stored
                        // value.
                        var topLeftRef = CellReferenceExpression.InsertColumnRef3D(rangeRef._topLeft, ref adjustData);
                        var bottomRightRef = CellReferenceExpression.InsertColumnRef3D(rangeRef._bottomRight, ref adjustData);
                        if (topLeftRef.IsEmpty() == false)
                        {
                            if (bottomRightRef.IsEmpty() == false)
                            {
                                rangeRef = new RangeReference(topLeftRef, bottomRightRef);
                                return new Reference3DRangeConstantOperatorExpression(_leftExpr, RangeReferenceExpression.Create(rangeRef, _rightExpr), rangeRef, _startSource, _endSource);
                            }

                            rangeRef = new RangeReference(topLeftRef, rangeRef._bottomRight);
                            return new Reference3DRangeConstantOperatorExpression(_leftExpr, RangeReferenceExpression.Create(rangeRef, _rightExpr), rangeRef, _startSource, _endSource);
                        }

                        // The top-left corner was not adjusted, so only the bottom-right corner is
                        // replaced.
                        if (bottomRightRef.IsEmpty() == false)
                        {
                            rangeRef = new RangeReference(rangeRef._topLeft, bottomRightRef);
                            return new Reference3DRangeConstantOperatorExpression(_leftExpr, RangeReferenceExpression.Create(rangeRef, _rightExpr), rangeRef, _startSource, _endSource);
                        }

                        // Neither corner changed, so control falls through to the untouched-node
                        // check.
                        break;
                    // Any other kind of right operand is returned as it is, without going through
                    // the untouched-node check.
                    default:
                        return this;
                }
            }

            // The flag is set when there is no cell source, or when the formula's own sheet index
            // lies inside the span. For example, a span from index 4 to index 1 is reordered to
            // 1..4, so a formula on sheet 3 sets the flag.
            if (adjustData.NeedAddToUntouchCalNode == false)
            {
                if (adjustData.CellSource == null)
                {
                    adjustData.NeedAddToUntouchCalNode = true;
                }
                else if (_startSource != null && _endSource != null)
                {
                    var cellSourceRef = adjustData.CellSource.Get3DReferenceIndex();
                    var start = _startSource.Get3DReferenceIndex();
                    var end = _endSource.Get3DReferenceIndex();
                    // Sheets can be named in either order, so the bounds are sorted before the
                    // containment test.
                    if (start > end)
                        Utils.Swap(ref start, ref end);
                    if (start <= cellSourceRef && cellSourceRef <= end)
                        adjustData.NeedAddToUntouchCalNode = true;
                }
            }

            return this;
        }

        /// <summary>
        /// Reuses the insert path by negating the count: removing 3 columns passes -3. The count is
        /// restored afterwards so the caller's adjustData is left unchanged.
        /// </summary>
        internal override Expression RemoveColumns(ref AdjustExpressionData adjustData)
        {
            int columnCount = adjustData.ColumnCount;
            adjustData.ColumnCount = -columnCount;
            var result = InsertColumns(ref adjustData);
            adjustData.ColumnCount = columnCount;
            return result;
        }

        /// <summary>
        /// Works the same way as InsertColumns, but shifts rows using adjustData.RowCount, and its
        /// sign again gives the direction.
        /// </summary>
        internal override Expression InsertRows(ref AdjustExpressionData adjustData)
        {
            if (adjustData.ChangingSource == adjustData.CellSource && adjustData.IsContextCellMoved())
            {
                RangeReference rangeRef;
                CellReference cellRef, cellRef2;
                switch (_rightExpr._exprType)
                {
                    case ExpressionTypes.CellReference:
                        cellRef = CellReferenceExpression.InsertRowRef3D(((ConstantExpression<CellReference>)_rightExpr).ConstantValue, ref adjustData);
                        if (cellRef.IsEmpty() == false)
                            return new Reference3DRangeConstantOperatorExpression(_leftExpr, CellReferenceExpression.Create(cellRef, _rightExpr), new RangeReference(cellRef, cellRef), _startSource, _endSource);
                        break;
                    case ExpressionTypes.RangeReference:
                        rangeRef = ((ConstantExpression<RangeReference>)_rightExpr).ConstantValue;
                        cellRef = CellReferenceExpression.InsertRowRef3D(rangeRef._topLeft, ref adjustData);
                        cellRef2 = CellReferenceExpression.InsertRowRef3D(rangeRef._bottomRight, ref adjustData);
                        if (cellRef.IsEmpty() == false)
                        {
                            if (cellRef2.IsEmpty() == false)
                            {
                                rangeRef = new RangeReference(cellRef, cellRef2);
                                return new Reference3DRangeConstantOperatorExpression(_leftExpr, RangeReferenceExpression.Create(rangeRef, _rightExpr), rangeRef, _startSource, _endSource);
                            }

                            rangeRef = new RangeReference(cellRef, rangeRef._bottomRight);
                            return new Reference3DRangeConstantOperatorExpression(_leftExpr, RangeReferenceExpression.Create(rangeRef, _rightExpr), rangeRef, _startSource, _endSource);
                        }

                        if (cellRef2.IsEmpty() == false)
                        {
                            rangeRef = new RangeReference(rangeRef._topLeft, cellRef2);
                            return new Reference3DRangeConstantOperatorExpression(_leftExpr, RangeReferenceExpression.Create(rangeRef, _rightExpr), rangeRef, _startSource, _endSource);
                        }

                        break;
                    default:
                        return this;
                }
            }

            if (adjustData.NeedAddToUntouchCalNode == false)
            {
                if (adjustData.CellSource == null)
                {
                    adjustData.NeedAddToUntouchCalNode = true;
                }
                else
                {
                    var cellSourceRef = adjustData.CellSource.Get3DReferenceIndex();
                    if (_startSource != null && _endSource != null)
                    {
                        var start = _startSource.Get3DReferenceIndex();
                        var end = _endSource.Get3DReferenceIndex();
                        if (start > end)
                            Utils.Swap(ref start, ref end);
                        if (start <= cellSourceRef && cellSourceRef <= end)
                            adjustData.NeedAddToUntouchCalNode = true;
                    }
                }
            }

            return this;
        }

        /// <summary>
        /// Reuses the insert path by negating the count, as RemoveColumns does, and puts the
        /// original count back afterwards.
        /// </summary>
        internal override Expression RemoveRows(ref AdjustExpressionData adjustData)
        {
            int rowCount = adjustData.RowCount;
            adjustData.RowCount = -rowCount;
            var result = InsertRows(ref adjustData);
            adjustData.RowCount = rowCount;
            return result;
        }

        /// <summary>
        /// The sheet-span reference is not changed by a translate.
        /// </summary>
        internal override Expression Translate(ref AdjustExpressionData adjustData)
        {
            return this;
        }

        /// <summary>
        /// Moves the right-hand reference using MoveRef3D. Unlike the insert paths, it gathers the
        /// rebuilt node into one result so the whitespace can be copied once before it is returned.
        /// </summary>
        internal override Expression Move(ref AdjustExpressionData adjustData)
        {
            if (adjustData.ChangingSource == adjustData.CellSource
                && adjustData.IsContextCellMoved())
            {
                Expression result = null;
                RangeReference rangeRef;
                CellReference cellRef, cellRef2;

                switch (_rightExpr._exprType)
                {
                    case ExpressionTypes.CellReference:
                        cellRef = CellReferenceExpression.MoveRef3D(((ConstantExpression<CellReference>)_rightExpr).ConstantValue, ref adjustData);
                        if (cellRef.IsEmpty() == false)
                            result = new Reference3DRangeConstantOperatorExpression(_leftExpr, CellReferenceExpression.Create(cellRef, _rightExpr), new RangeReference(cellRef, cellRef), _startSource, _endSource);
                        break;

                    case ExpressionTypes.RangeReference:
                        rangeRef = ((ConstantExpression<RangeReference>)_rightExpr).ConstantValue;
                        cellRef = CellReferenceExpression.MoveRef3D(rangeRef._topLeft, ref adjustData);
                        cellRef2 = CellReferenceExpression.MoveRef3D(rangeRef._bottomRight, ref adjustData);
                        if (cellRef.IsEmpty() == false)
                        {
                            if (cellRef2.IsEmpty() == false)
                            {
                                rangeRef = new RangeReference(cellRef, cellRef2);
                                result = new Reference3DRangeConstantOperatorExpression(_leftExpr, RangeReferenceExpression.Create(rangeRef, _rightExpr), rangeRef, _startSource, _endSource);
                            }
                            else
                            {
                                rangeRef = new RangeReference(cellRef, rangeRef._bottomRight);
                                result = new Reference3DRangeConstantOperatorExpression(_leftExpr, RangeReferenceExpression.Create(rangeRef, _rightExpr), rangeRef, _startSource, _endSource);
                            }
                        }
                        else if (cellRef2.IsEmpty() == false)
                        {
                            rangeRef = new RangeReference(rangeRef._topLeft, cellRef2);
                            result = new Reference3DRangeConstantOperatorExpression(_leftExpr, RangeReferenceExpression.Create(rangeRef, _rightExpr), rangeRef, _startSource, _endSource);
                        }

                        break;
                    default:
                        return this;
                }

                // A null result means neither corner moved, so control falls to the untouched-node
                // check below.
                if (result != null)
                {
                    result._prefixWhitespace = _prefixWhitespace;
                    result._suffixWhitespace = _suffixWhitespace;
                    return result;
                }
            }

            if (adjustData.NeedAddToUntouchCalNode == false
                && adjustData.CellSource != null)
            {
                var calcSourceRef = adjustData.CellSource.Get3DReferenceIndex();
                // As in the insert paths, sources are null-checked and the bounds are ordered
                // here, so a reversed span is still treated as containing the cell.
                if (_startSource != null && _endSource != null)
                {
                    var start = _startSource.Get3DReferenceIndex();
                    var end = _endSource.Get3DReferenceIndex();
                    if (start > end)
                        Utils.Swap(ref start, ref end);
                    if (start <= calcSourceRef && calcSourceRef <= end)
                        adjustData.NeedAddToUntouchCalNode = true;
                }
            }

            return this;
        }

        /// <summary>
        /// Moves the reference in the direction of the swap. When the context cell is not in the
        /// source area, source and target are switched, Move is called, and they are switched back,
        /// so adjustData is left as it was found.
        /// </summary>
        internal override Expression Swap(ref AdjustExpressionData adjustData)
        {
            if (adjustData.ChangingSource == adjustData.CellSource
                && adjustData.IsContextCellMoved())
            {
                if (adjustData.IsContextCellInSource())
                {
                    return Move(ref adjustData);
                }

                adjustData.SwitchSourceAndTarget();
                var result = Move(ref adjustData);
                adjustData.SwitchSourceAndTarget();
                return result;
            }

            if (adjustData.NeedAddToUntouchCalNode == false
                && adjustData.CellSource != null)
            {
                var calcSourceRef = adjustData.CellSource.Get3DReferenceIndex();
                if (_startSource != null && _endSource != null)
                {
                    var start = _startSource.Get3DReferenceIndex();
                    var end = _endSource.Get3DReferenceIndex();
                    if (start > end)
                        Utils.Swap(ref start, ref end);
                    if (start <= calcSourceRef && calcSourceRef <= end)
                        adjustData.NeedAddToUntouchCalNode = true;
                }
            }

            return this;
        }

        internal override Expression OnStructuredReferenceChanged(ref AdjustExpressionData adjustData)
        {
            return this;
        }

        /// <summary>
        /// Passes the change to the left operand, the sheet pair. If the left operand comes back as
        /// the same instance, nothing changed and this node is kept.
        /// </summary>
        internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
        {
            Expression leftOperand = _leftExpr.OnReferenceSourcePositionChanged(ref adjustData);
            if (leftOperand == _leftExpr)
                return this;

            Expression result;
            // The left operand no longer has the Reference3D flag, so the node is rebuilt through
            // Create, which chooses the right shape for the new operand.
            if ((leftOperand._exprFlags & ExpressionFlags.Reference3D) == 0)
            {
                result = Create(adjustData.Engine, ref leftOperand, _rightExpr);
            }
            else
            {
                // The left operand is still a sheet pair, so the new end sheets are read from its
                // two constant operands, and the cached range is kept.
                var expr = (Reference3DOperatorExpression)leftOperand;
                result = new Reference3DRangeConstantOperatorExpression(leftOperand, _rightExpr, _rangeRef,
                    ((ConstantExpression<IReferenceSource>)expr._leftExpr).ConstantValue,
                    ((ConstantExpression<IReferenceSource>)expr._rightExpr).ConstantValue);
            }

            result._prefixWhitespace = _prefixWhitespace;
            result._suffixWhitespace = _suffixWhitespace;
            return result;
        }

        /// <summary>
        /// Both end sheets are checked first, then each sheet with an index from startIndex to
        /// endIndex; the caller passes only the sheets strictly between the ends. When startIndex
        /// is greater than endIndex, the loop is skipped.
        /// </summary>
        private bool IsValid(EvaluationContext context, ref RangeReference rangeRef, int startIndex, int endIndex)
        {
            if (context.IsValidReference(ref rangeRef, _startSource) == false)
                return false;

            if (context.IsValidReference(ref rangeRef, _endSource) == false)
                return false;

            if (startIndex <= endIndex)
            {
                // Sheets in the middle of the span are looked up through the workbook of the start
                // sheet, by index.
                var workbook = ((ICalcWorksheet)_startSource).Workbook;
                for (var index = startIndex; index <= endIndex; index++)
                {
                    var workSheet = workbook.GetReferenceSource(index);

                    // workSheet may be null if the worksheet in source is deleted.
                    if (workSheet == null || context.IsValidReference(ref rangeRef, workSheet) == false)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Wrapping is allowed only when the end sheets and every sheet between them report the
        /// same row and column counts as the start sheet.
        /// </summary>
        private bool CheckSourcesCanWrapReference(EvaluationContext context, IReferenceSource startSource, IReferenceSource endSource, int startIndex, int endIndex)
        {
            // Must have same dimension for performance reason.
            if (startSource.RowCount != endSource.RowCount
                || _startSource.ColumnCount != _endSource.ColumnCount)
                return false;

            for (var index = startIndex; index <= endIndex; index++)
            {
                var workSheet = context.GetReferenceSource(index);
                if (workSheet == null
                    || _startSource.RowCount != workSheet.RowCount
                    || _startSource.ColumnCount != workSheet.ColumnCount)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Writes a 3D reference value into result, or sets a #REF! error when an end sheet is null
        /// or when the range is invalid and cannot be wrapped.
        /// </summary>
        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            var startSource = _startSource;
            var endSource = _endSource;
            if (startSource != null && endSource != null)
            {
                // Relative parts of the range are resolved against the context cell before any
                // checks run.
                var absRangeRef = _rangeRef.ToAbsolute(context._contextRow, context._contextColumn);

                // A bottom-right row of -1 is expanded to every row of the start sheet, from 0 to
                // RowCount - 1. Otherwise, a column of -1 is expanded to every column.
                if (absRangeRef._bottomRight._row == -1)
                {
                    absRangeRef._topLeft._row = 0;
                    absRangeRef._bottomRight._row = startSource.RowCount - 1;
                }
                else if (absRangeRef._bottomRight._column == -1)
                {
                    absRangeRef._topLeft._column = 0;
                    absRangeRef._bottomRight._column = startSource.ColumnCount - 1;
                }

                int startIndex = startSource.Get3DReferenceIndex();
                int endIndex = endSource.Get3DReferenceIndex();
                // The sheet indexes and their sources are swapped together, so startSource is
                // always the lower-indexed sheet when it is passed to Set3DReference.
                if (startIndex > endIndex)
                {
                    Utils.Swap(ref startIndex, ref endIndex);
                    Utils.Swap(ref startSource, ref endSource);
                }

                // The end sheets are checked on their own inside IsValid, so only the inner sheets
                // are walked. For example, indexes 2 and 5 become 3 and 4; adjacent sheets 2 and 3
                // become 3 and 2, and the loop is skipped.
                startIndex += 1;
                endIndex -= 1;

                if (IsValid(context, ref absRangeRef, startIndex, endIndex) == false)
                {
                    // Wrapping starts again from the stored reference, not from the absolute one,
                    // and the -1 expansion is then done a second time on the wrapped range.
                    if (context._indexesWrappingEnabled && CheckSourcesCanWrapReference(context, startSource, endSource, startIndex, endIndex))
                    {
                        absRangeRef = _rangeRef;
                        CalcHelper.WrapReference(ref absRangeRef, startSource.RowCount, startSource.ColumnCount);

                        if (absRangeRef._bottomRight._row == -1)
                        {
                            absRangeRef._topLeft._row = 0;
                            absRangeRef._bottomRight._row = startSource.RowCount - 1;
                        }
                        else if (absRangeRef._bottomRight._column == -1)
                        {
                            absRangeRef._topLeft._column = 0;
                            absRangeRef._bottomRight._column = startSource.ColumnCount - 1;
                        }
                    }
                    else
                    {
                        context.Error = CalcError.Reference;
                        return;
                    }
                }

                // Set3DReference receives the sheets in index order, not in the order they were
                // written.
                result.Set3DReference(context, absRangeRef, startSource, endSource);
            }
            else
            {
                context.Error = CalcError.Reference;
            }
        }

        /// <summary>
        /// Evaluates the reference and then records it as a precedent. It is marked relative or
        /// absolute only when both corners agree on whether their row is relative; otherwise the
        /// precedent is appended unmarked.
        /// </summary>
        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCore(context, result, true);
            if (context._calcError == 0)
            {
                CellRelation relation = _rangeRef._topLeft._relation & CellRelation.RowRelative;
                if (relation == (_rangeRef._bottomRight._relation & CellRelation.RowRelative))
                {
                    // The precedent count is read before appending, so MarkPrecedents flags only
                    // the entries this append adds.
                    int precedentIndex = context.PrecedentNodeLength;
                    context.AppendPrecedent(result);
                    if (relation == CellRelation.RowRelative)
                        context.MarkPrecedents(precedentIndex, PrecedentFlags.RelativeReference);
                    else
                        context.MarkPrecedents(precedentIndex, PrecedentFlags.AbsoluteReference);
                }
                else
                {
                    context.AppendPrecedent(result);
                }
            }
        }

        /// <summary>
        /// Writes the sheet pair, then '!', then the cell or range. In A1 style the text is built
        /// from context-relative, wrapped coordinates; in R1C1 style the stored corners are written
        /// as they are.
        /// </summary>
        protected internal override void Unparse(FormulaEngine engine, StringBuilder sb)
        {
            var prefixWhitespace = _prefixWhitespace;
            if (prefixWhitespace != null)
                sb.Append(prefixWhitespace);

            ((Reference3DOperatorExpression)_leftExpr).Unparse(_startSource, _endSource, sb);

            sb.Append('!');
            // An empty range falls back to the right operand's own text.
            if (_rangeRef.IsEmpty())
            {
                _rightExpr.Unparse(engine, sb);
            }
            else if (engine._isA1Reference)
            {
                var relRange = _rangeRef.ToContextWithoutReorder(engine.ContextRow, engine.ContextColumn);
                // When exporting, wrapping uses the 1048576-row by 16384-column grid; otherwise it
                // uses the engine's own row and column counts.
                if (engine.IndexesWrappingEnabled)
                {
                    if (engine.IsExporting)
                        CalcHelper.WrapReferenceWithoutReOrder(ref relRange, 1048576, 16384);
                    else
                        CalcHelper.WrapReferenceWithoutReOrder(ref relRange, engine.RowCount, engine.ColumnCount);
                }

                if (_rightExpr._exprType != ExpressionTypes.CellReference)
                {
                    var relRange1 = relRange._topLeft;
                    var relRange2 = relRange._bottomRight;
                    // The corners are put back into top-left and bottom-right order. When both
                    // axes are reversed, or the row is reversed and the columns are equal, the
                    // whole corners are swapped.
                    if (relRange1._row > relRange2._row)
                    {
                        if (relRange1._column >= relRange2._column)
                        {
                            Utils.Swap(ref relRange1, ref relRange2);
                        }
                        else
                        {
                            // Only the rows are reversed, so only the rows are swapped. Their
                            // row-relative bits move with them; for example, corners (row 5, col
                            // 1) and (row 2, col 3) are written as (2,1):(5,3), with each row
                            // keeping its $ marker.
                            int tmp = relRange1._row;
                            relRange1._row = relRange2._row;
                            relRange2._row = tmp;
                            var relation = relRange1._relation;
                            relRange1._relation = (relRange1._relation & ~CellRelation.RowRelative) |
                                                  (relRange2._relation & CellRelation.RowRelative);
                            relRange2._relation = (relRange2._relation & ~CellRelation.RowRelative) |
                                                  (relation & CellRelation.RowRelative);
                        }
                    }
                    else if (relRange1._column > relRange2._column)
                    {
                        // Only the columns are reversed, so the columns and their column-relative
                        // bits are swapped the same way.
                        int tmp = relRange1._column;
                        relRange1._column = relRange2._column;
                        relRange2._column = tmp;
                        var relation = relRange1._relation;
                        relRange1._relation = (relRange1._relation & ~CellRelation.ColumnRelative) |
                                              (relRange2._relation & CellRelation.ColumnRelative);
                        relRange2._relation = (relRange2._relation & ~CellRelation.ColumnRelative) |
                                              (relation & CellRelation.ColumnRelative);
                    }

                    FormulaEngine.UnparseA1Reference(ref relRange1, sb);
                    sb.Append(':');
                    FormulaEngine.UnparseA1Reference(ref relRange2, sb);
                }
                else
                {
                    // A single cell is written without a colon and without reordering.
                    FormulaEngine.UnparseA1Reference(ref relRange._topLeft, sb);
                }
            }
            else
            {
                // R1C1 text is written from the stored `_rangeRef`, not from the context-relative
                // copy used in the A1 branch.
                FormulaEngine.UnparseR1C1Reference(ref _rangeRef._topLeft, sb);
                if (_rightExpr._exprType != ExpressionTypes.CellReference)
                {
                    sb.Append(':');
                    FormulaEngine.UnparseR1C1Reference(ref _rangeRef._bottomRight, sb);
                }
            }

            var suffixWhitespace = _suffixWhitespace;
            if (suffixWhitespace != null)
                sb.Append(suffixWhitespace);
        }
    }
}
