/*
 * Expression nodes for absolute range references and for sheet names used as reference sources.
 * RangeAbsoluteReferenceExpression holds a fixed rectangle of cells. It evaluates to that
 * rectangle, registers it as a precedent during rebuild, moves or clips its bounds when rows or
 * columns are inserted or removed, transposes it, and writes it back as A1 or R1C1 text.
 * ReferenceSourceExpression wraps a resolved IReferenceSource. UndefinedReferenceSourceExpression
 * instead keeps book and sheet names with a null source, so evaluating it gives a reference error.
 * Cloning either kind re-resolves the name through the target engine, which lets a clone switch
 * between the defined and undefined forms. The adjust methods return either this node or a new
 * one, so callers must keep the returned expression.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// The debugger shows the stored range as A1 text rather than as the raw struct.
    /// </summary>
    [DebuggerDisplay("{FormulaEngine.UnparseA1Reference(ConstantValue),nq}")]
    internal sealed class RangeAbsoluteReferenceExpression : RangeReferenceExpression
    {
        /// <summary>
        /// Both constructors call ReorderAbsolute after the base has stored the reference, so every
        /// instance, including those built by the adjust methods, passes through it.
        /// </summary>
        public RangeAbsoluteReferenceExpression(ref RangeReference rangeRef)
            : base(ref rangeRef, ExpressionFlags.AbsoluteReference | ExpressionFlags.Text | ExpressionFlags.Date)
        {
            ConstantValue.ReorderAbsolute();
        }

        /// <summary>
        /// Lets the adjust methods pass a freshly built RangeReference; the ref handed to the base
        /// points at this parameter, not at any caller variable.
        /// </summary>
        public RangeAbsoluteReferenceExpression(RangeReference rangeRef)
            : base(ref rangeRef, ExpressionFlags.AbsoluteReference | ExpressionFlags.Text | ExpressionFlags.Date)
        {
            ConstantValue.ReorderAbsolute();
        }

        /// <summary>
        /// The engine argument is not used: the same range is rebuilt and the whitespace is copied
        /// so that unparsing the clone gives identical text.
        /// </summary>
        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            Expression result = new RangeAbsoluteReferenceExpression(ref ConstantValue);
            result._prefixWhitespace = this._prefixWhitespace;
            result._suffixWhitespace = this._suffixWhitespace;
            return result;
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            // Plain evaluation only fills the result; precedents are recorded by EvaluateRebuild
            // instead.
            Expression.SetAbsoluteReference(context, null, this.ConstantValue, result);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            // Works on a local copy so that SetAdjustableAbsoluteReference can change it through
            // ref without touching the stored range; the possibly adjusted copy is the one that
            // gets registered.
            RangeReference rangeRef = this.ConstantValue;
            // A precedent is appended only when the call reports success, so a failed reference
            // adds no dependency.
            if (Expression.SetAdjustableAbsoluteReference(context, null, ref rangeRef, result))
            {
                AppendPrecedent(context, context._contextRefSource, ref rangeRef);
            }
        }

        /// <summary>
        /// Registers the range with the context under the given source, using the two-argument
        /// overload for a single cell and the four-argument overload for anything larger.
        /// </summary>
        internal static void AppendPrecedent(EvaluationContext context, IReferenceSource source, ref RangeReference rangeRef)
        {
            int fromRow = rangeRef._topLeft._row;
            int fromColumn = rangeRef._topLeft._column;
            // A bottom row of int.MaxValue marks a whole column. Like a range, it is
            // registered by both corners.
            if (rangeRef._bottomRight._row == int.MaxValue)
            {
                // whole column
                context.AppendAdjustableAbsolutePrecedent__(source, fromRow, fromColumn, rangeRef._bottomRight._row, rangeRef._bottomRight._column);
            }
            else if (rangeRef.IsOneCell())
            {
                // A reference whose corners coincide is registered by its top-left corner alone.
                context.AppendAdjustableAbsolutePrecedent__(source, fromRow, fromColumn);
            }
            else
            {
                // range or whole row
                context.AppendAdjustableAbsolutePrecedent__(source, fromRow, fromColumn, rangeRef._bottomRight._row, rangeRef._bottomRight._column);
            }
        }

        /// <summary>
        /// Acts when the formula has no reference source and the change is on its own sheet, or
        /// when the change is on the referenced sheet. Example: columns 2..5 with three columns
        /// inserted at 1 become 5..8; inserted at 4 they become 2..8; inserted at 6 they stay 2..5.
        /// </summary>
        internal override Expression InsertColumns(ref AdjustExpressionData adjustData)
        {
            if ((null == adjustData.ReferenceSource && adjustData.ChangingSource == adjustData.CellSource) || adjustData.ChangingSource == adjustData.ReferenceSource)
            {
                int startColumn;
                // A start column of -1 is never shifted; the node is only flagged through
                // NeedAddToUntouchCalNode and kept.
                if ((startColumn = ConstantValue.Column) == -1)
                {
                    adjustData.NeedAddToUntouchCalNode = true;
                    return this;
                }
                else
                {
                    if (ConstantValue.Column2 >= adjustData.Column)
                    {
                        // Only a start at or right of the insertion point moves; otherwise only
                        // the end grows, widening the range.
                        if (startColumn >= adjustData.Column)
                        {
                            return new RangeAbsoluteReferenceExpression(
                                new RangeReference(
                                    ConstantValue.Row, startColumn + adjustData.ColumnCount, (CellRelation)0,
                                    ConstantValue.Row2, ConstantValue.Column2 + adjustData.ColumnCount, (CellRelation)0));
                        }
                        return new RangeAbsoluteReferenceExpression(
                            new RangeReference(
                                ConstantValue.Row, startColumn, (CellRelation)0,
                                ConstantValue.Row2, ConstantValue.Column2 + adjustData.ColumnCount, (CellRelation)0));
                    }
                }
            }
            else if (adjustData.ChangingSource == adjustData.CellSource)
            {
                // The formula's sheet changes but the range points elsewhere, so the range stays
                // as is; it is flagged only when the insertion is at or left of its last column.
                adjustData.NeedAddToUntouchCalNode |= adjustData.Column <= ConstantValue.Column2;
            }
            return this;
        }

        internal override Expression RemoveColumns(ref AdjustExpressionData adjustData)
        {
            // && binds tighter than ||, so this reads (inside a defined name and the change is on
            // the cell source) or the change is on the referenced sheet.
            if (adjustData.IsInDefinedName && (adjustData.ChangingSource == adjustData.CellSource) || adjustData.ChangingSource == adjustData.ReferenceSource)
            {
                // Start lies left of the deleted block, so the start is kept and only the end
                // column may change.
                if (ConstantValue.Column < adjustData.Column)
                {
                    int startColumn = ConstantValue.Column2;
                    if (ConstantValue.Column2 < adjustData.Column)
                    {
                        // Range ends before the block: nothing moves, and only whole-row ranges
                        // are flagged.
                        adjustData.NeedAddToUntouchCalNode |= ConstantValue.IsWholeRow;
                        return this;
                    }
                    else
                    {
                        if (ConstantValue.Column2 <= adjustData.Column2)
                        {
                            // End falls inside the block and is clipped to the column just before
                            // it. Example: 2..6 with 4..8 deleted becomes 2..3.
                            startColumn = adjustData.Column - 1;
                        }
                        else
                        {
                            // End lies beyond the block and moves left by the count. Example:
                            // 2..10 with 4..6 deleted (count 3) becomes 2..7.
                            startColumn -= adjustData.ColumnCount;
                        }
                    }
                    return
                        new RangeAbsoluteReferenceExpression(
                            new RangeReference(
                                ConstantValue.Row, ConstantValue.Column, (CellRelation)0,
                                ConstantValue.Row2, startColumn, (CellRelation)0));
                }
                else if (adjustData.Column <= ConstantValue.Column && ConstantValue.Column <= adjustData.Column2)
                {
                    if (ConstantValue.Column2 <= adjustData.Column2)
                    {
                        // Every column of the range is deleted, so the reference becomes a #NAME?
                        // error expression.
                        return ErrorExpression.Get(CalcError.Name);
                    }
                    else
                    {
                        int newStartColumn = adjustData.Column;
                        // Survivors after the block slide to its first column. Example: 5..10 with
                        // 4..6 deleted gives start 4 and end 4 + (10 - 6 - 1) = 7.
                        int newEndColumn = newStartColumn + (ConstantValue.Column2 - adjustData.Column2 - 1);
                        return
                            new RangeAbsoluteReferenceExpression(
                                new RangeReference(
                                    ConstantValue.Row, newStartColumn, 0,
                                    ConstantValue.Row2, newEndColumn, 0));
                    }
                }
                else
                {
                    // Start lies right of the block, so both ends shift left. Example: 8..9 with
                    // three columns deleted becomes 5..6.
                    return
                        new RangeAbsoluteReferenceExpression(
                            new RangeReference(
                                ConstantValue.Row, ConstantValue.Column - adjustData.ColumnCount, (CellRelation)0,
                                ConstantValue.Row2, ConstantValue.Column2 - adjustData.ColumnCount, (CellRelation)0));
                }
            }
            // Changes on unrelated sheets leave the node unchanged and unflagged.
            return this;
        }

        /// <summary>
        /// Row counterpart of InsertColumns, but gated like RemoveColumns on IsInDefinedName.
        /// Example: rows 3..4 with two rows inserted at 3 become 5..6; inserted at 4 they become
        /// 3..6.
        /// </summary>
        internal override Expression InsertRows(ref AdjustExpressionData adjustData)
        {
            if (adjustData.IsInDefinedName && (adjustData.ChangingSource == adjustData.CellSource)
                || adjustData.ChangingSource == adjustData.ReferenceSource)
            {
                int startRow;
                // A start row of -1 is handled like a start column of -1: flagged and returned
                // unchanged.
                if ((startRow = ConstantValue.Row) == -1)
                {
                    adjustData.NeedAddToUntouchCalNode = true;
                    return this;
                }
                else
                {
                    if (ConstantValue.Row2 >= adjustData.Row)
                    {
                        if (startRow >= adjustData.Row)
                        {
                            return new RangeAbsoluteReferenceExpression(
                                new RangeReference(
                                    startRow + adjustData.RowCount, ConstantValue.Column, (CellRelation)0,
                                    ConstantValue.Row2 + adjustData.RowCount, ConstantValue.Column2, (CellRelation)0));
                        }
                        return new RangeAbsoluteReferenceExpression(
                            new RangeReference(
                                startRow, ConstantValue.Column, (CellRelation)0,
                                ConstantValue.Row2 + adjustData.RowCount, ConstantValue.Column2, (CellRelation)0));
                    }
                }
            }
            else if (adjustData.ChangingSource == adjustData.CellSource)
            {
                // Flags the node when rows are inserted at or above its last row on the formula's
                // sheet while the range refers elsewhere.
                adjustData.NeedAddToUntouchCalNode |= adjustData.Row <= ConstantValue.Row2;
            }
            return this;
        }

        /// <summary>
        /// Row mirror of RemoveColumns, with the same four cases: end before the block, end clipped
        /// into the block, start inside the block, and start after the block.
        /// </summary>
        internal override Expression RemoveRows(ref AdjustExpressionData adjustData)
        {
            if (adjustData.IsInDefinedName && (adjustData.ChangingSource == adjustData.CellSource) || adjustData.ChangingSource == adjustData.ReferenceSource)
            {
                if (ConstantValue.Row < adjustData.Row)
                {
                    int startRow = ConstantValue.Row2;
                    if (ConstantValue.Row2 < adjustData.Row)
                    {
                        // Here it is whole-column ranges that get flagged when the deletion lies
                        // entirely below them.
                        adjustData.NeedAddToUntouchCalNode |= ConstantValue.IsWholeColumn;
                        return this;
                    }
                    else
                    {
                        if (ConstantValue.Row2 <= adjustData.Row2)
                        {
                            // Example: rows 1..5 with 3..9 deleted become 1..2.
                            startRow = adjustData.Row - 1;
                        }
                        else
                        {
                            startRow -= adjustData.RowCount;
                        }
                    }
                    return
                        new RangeAbsoluteReferenceExpression(
                            new RangeReference(
                                ConstantValue.Row, ConstantValue.Column, (CellRelation)0,
                                startRow, ConstantValue.Column2, (CellRelation)0));
                }
                else if (adjustData.Row <= ConstantValue.Row && ConstantValue.Row <= adjustData.Row2)
                {
                    if (ConstantValue.Row2 <= adjustData.Row2)
                    {
                        // Range fully covered by the deleted rows becomes a #NAME? error.
                        return ErrorExpression.Get(CalcError.Name);
                    }
                    else
                    {
                        int newStartRow = adjustData.Row;
                        // Example: rows 5..10 with 4..6 deleted become 4..7.
                        int newEndRow = newStartRow + (ConstantValue.Row2 - adjustData.Row2 - 1);
                        return
                            new RangeAbsoluteReferenceExpression(
                                new RangeReference(
                                    newStartRow, ConstantValue.Column, 0,
                                    newEndRow, ConstantValue.Column2, 0));
                    }
                }
                else
                {
                    // Range wholly below the deleted block moves up by the count.
                    return
                        new RangeAbsoluteReferenceExpression(
                            new RangeReference(
                                ConstantValue.Row - adjustData.RowCount, ConstantValue.Column, (CellRelation)0,
                                ConstantValue.Row2 - adjustData.RowCount, ConstantValue.Column2, (CellRelation)0));
                }
            }
            return this;
        }

        internal override Expression Translate(ref AdjustExpressionData adjustData)
        {
            RangeReference rangeRef = this.ConstantValue;
            // Transposes only when transposing is requested and the range overlaps the source
            // area; in all other cases the absolute range is returned unchanged.
            bool bTranspose = adjustData._tranpose && adjustData.IsRangeIntersectWithSource(ref rangeRef);
            if (bTranspose)
            {
                // Each corner is transposed on its own; building the result through the
                // constructor runs ReorderAbsolute on the new corners.
                rangeRef._topLeft = rangeRef._topLeft.Transpose(ref adjustData);
                rangeRef._bottomRight = rangeRef._bottomRight.Transpose(ref adjustData);
                RangeAbsoluteReferenceExpression result = new RangeAbsoluteReferenceExpression(ref rangeRef);
                result._prefixWhitespace = this._prefixWhitespace;
                result._suffixWhitespace = this._suffixWhitespace;
                return result;
            }
            return this;
        }

        /// <summary>
        /// Writes prefix whitespace, then the range text, then suffix whitespace, so parsed spacing
        /// round-trips.
        /// </summary>
        protected internal sealed override void Unparse(FormulaEngine engine, StringBuilder sb)
        {
            string _;
            if (null != (_ = this._prefixWhitespace))
            {
                sb.Append(_);
            }
            RangeAbsoluteReferenceExpression.Unparse(engine, sb, this.ConstantValue);
            if (null != (_ = this._suffixWhitespace))
            {
                sb.Append(_);
            }
        }

        /// <summary>
        /// rangeRef is a by-value copy, so the offsets applied below change only what is written,
        /// never the stored reference.
        /// </summary>
        internal static void Unparse(FormulaEngine engine, StringBuilder sb, RangeReference rangeRef)
        {
            // Context and absolute translation counts are summed. Whole rows shift only by rows
            // and whole columns only by columns. Example: offsets (2,3) move a whole row down by 2
            // and leave its columns alone.
            int rowOffset = engine.ContextTranslatedRowCount + engine.AbsTranslatedRowCount;
            int columnOffset = engine.ContextTranslatedColumnCount + engine.AbsTranslatedColumnCount;
            if (0 != rowOffset || 0 != columnOffset)
            {
                if (rangeRef.IsWholeRow)
                {
                    rangeRef.Offset(rowOffset, 0, (CellRelation)0);
                }
                else if (rangeRef.IsWholeColumn)
                {
                    rangeRef.Offset(0, columnOffset, (CellRelation)0);
                }
                else
                {
                    rangeRef.Offset(rowOffset, columnOffset, (CellRelation)0);
                }
            }
            // A1 output always writes both corners joined by a colon.
            if (engine._isA1Reference)
            {
                FormulaEngine.UnparseA1Reference(ref rangeRef._topLeft, sb);
                sb.Append(':');
                FormulaEngine.UnparseA1Reference(ref rangeRef._bottomRight, sb);
            }
            else
            {
                FormulaEngine.UnparseR1C1Reference(ref rangeRef._topLeft, sb);
                // The second corner is dropped only when both corners are equal and the range is a
                // whole row or a whole column; every other case writes first:second.
                bool bSameTopLeftBottomRight = rangeRef._topLeft.Equals(rangeRef._bottomRight);
                if (!bSameTopLeftBottomRight || (bSameTopLeftBottomRight && !rangeRef.IsWholeRow && !rangeRef.IsWholeColumn))
                {
                    sb.Append(':');
                    FormulaEngine.UnparseR1C1Reference(
                        ref rangeRef._bottomRight,
                        sb);
                }
            }
        }
    }

    /// <summary>
    /// Expression whose constant is a reference source. It evaluates to that source and is unparsed
    /// as its name.
    /// </summary>
    internal class ReferenceSourceExpression : ConstantExpression<IReferenceSource>
    {
        public ReferenceSourceExpression(IReferenceSource source)
            : base(source, ExpressionTypes.ReferenceSource, ExpressionFlags.DataReferenceSource | ExpressionFlags.Number | ExpressionFlags.Variant)
        {
        }

        /// <summary>
        /// The given flags are ORed onto the fixed ones; CloneDeeply passes the original _exprFlags
        /// back through here.
        /// </summary>
        internal ReferenceSourceExpression(IReferenceSource source, ExpressionTypes exprType, ExpressionFlags flags)
            : base(source, exprType, ExpressionFlags.DataReferenceSource | ExpressionFlags.Number | ExpressionFlags.Variant | flags)
        {
        }

        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            Expression result;
            // The source is looked up by name in the target engine rather than copied, so a clone
            // refers to that engine's sheet; if the name is not found, the clone becomes an
            // undefined source that keeps the name.
            IReferenceSource refSource = engine.ResolveReferenceSource(null, null, ConstantValue.Name);
            if (null != refSource)
            {
                result = new ReferenceSourceExpression(refSource, this._exprType, this._exprFlags);
            }
            else
            {
                result = new UndefinedReferenceSourceExpression(ConstantValue.Name);
            }
            result._prefixWhitespace = this._prefixWhitespace;
            result._suffixWhitespace = this._suffixWhitespace;
            return result;
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            // A null source, as in UndefinedReferenceSourceExpression, sets a reference error on
            // the context and leaves the result unset.
            if (null == this.ConstantValue)
            {
                context.Error = CalcError.Reference;
            }
            else
            {
                result.SetReferenceSource(this.ConstantValue);
            }
        }

        /// <summary>
        /// Rebuild handles a source exactly as evaluation does, registering no precedent.
        /// </summary>
        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            if (null == this.ConstantValue)
            {
                context.Error = CalcError.Reference;
            }
            else
            {
                result.SetReferenceSource(this.ConstantValue);
            }
        }

        /// <summary>
        /// Writes prefix whitespace, then the quoted or plain sheet name.
        /// </summary>
        protected internal override void Unparse(FormulaEngine engine, StringBuilder sb)
        {
            string _;
            if (null != (_ = this._prefixWhitespace))
            {
                sb.Append(_);
            }
            ReferenceSourceExpression.Unparse(engine, sb, this.ConstantValue);
        }

        internal static void Unparse(FormulaEngine engine, StringBuilder sb, IReferenceSource refSource)
        {
            // The name is quoted when it needs encoding or the engine demands quotes, and embedded
            // apostrophes are doubled, so Q1's becomes 'Q1''s'.
            if (RangeAbsoluteReferenceExpression.IsEncodeRequired(refSource.Name) || engine._requiredQuoteSingle)
            {
                sb.Append('\'');
                sb.Append(engine.GetReferenceSourceName(refSource).Replace("'", "''"));
                sb.Append('\'');
            }
            else
            {
                sb.Append(engine.GetReferenceSourceName(refSource));
            }
        }

        /// <summary>
        /// Equal means same type and flags, the same source instance, and ordinally equal
        /// whitespace; the cast runs only after the type and flag checks pass, because &amp;&amp;
        /// stops at the first false.
        /// </summary>
        public override bool Equals(Expression other)
        {
            if (this == other)
                return true;
            return _exprType == other._exprType
                && _exprFlags == other._exprFlags
                && ConstantValue == ((ConstantExpression<IReferenceSource>)other).ConstantValue
                && string.Equals(_prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal)
                && string.Equals(_suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal);
        }

        /// <summary>
        /// Hash mixes the type, a constant 3, the flags and the source's own hash.
        /// </summary>
        public override int GetHashCode()
        {
            return MathOptimizer.ComputeHash(
                (int)ExpressionTypes.ReferenceSource,
                3, MathOptimizer.ComputeHash((int)_exprFlags, ConstantValue.GetHashCode()));
        }

        /// <summary>
        /// Factory for a sheet name that could not be resolved.
        /// </summary>
        internal static ReferenceSourceExpression CreateUndefinedReferenceSource(string sheetName)
        {
            return new UndefinedReferenceSourceExpression(sheetName);
        }

        /// <summary>
        /// Removing the referenced worksheet turns the node into a #NAME? error; every other change
        /// keeps it.
        /// </summary>
        internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
        {
            if (adjustData.Type == AdjustType.RemoveWorksheet && adjustData.ChangingSource == ConstantValue)
            {
                return ErrorExpression.Get(CalcError.Name);
            }
            return this;
        }

        /// <summary>
        /// Indenting reuses CloneDeeply, so the name is re-resolved against the engine.
        /// </summary>
        internal override Expression CreateNewIndentExpression(FormulaEngine engine)
        {
            return CloneDeeply(engine);
        }
    }

    /// <summary>
    /// Stands in for a sheet reference that did not resolve: the base gets a null source, so
    /// evaluating it gives a reference error while the names are kept for unparsing and later
    /// resolution.
    /// </summary>
    internal sealed class UndefinedReferenceSourceExpression : ReferenceSourceExpression
    {
        /// <summary>
        /// Null when the reference named no book; Unparse and CloneDeeply branch on that.
        /// </summary>
        internal string _bookName;
        internal string _sheetName;

        public UndefinedReferenceSourceExpression(string sheetName)
            : base(null)
        {
            _sheetName = sheetName;
        }

        public UndefinedReferenceSourceExpression(string bookName, string sheetName)
            : base(null)
        {
            _bookName = bookName;
            this._sheetName = sheetName;
        }

        /// <summary>
        /// Re-resolves the book and sheet in the target engine; on success the clone becomes the
        /// source's own reference expression, so a sheet added later turns the reference into a
        /// defined one.
        /// </summary>
        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            Expression result;
            IReferenceSource refSource = engine.ResolveReferenceSource(null, this._bookName, this._sheetName);
            if (null == refSource)
            {
                result = new UndefinedReferenceSourceExpression(this._bookName, this._sheetName);
            }
            else
            {
                result = refSource.GetReferenceExpression(engine);
            }
            result._prefixWhitespace = this._prefixWhitespace;
            result._suffixWhitespace = this._suffixWhitespace;
            return result;
        }

        protected internal override void Unparse(FormulaEngine engine, StringBuilder sb)
        {
            // With a book the text is always quoted as '[book]sheet', with apostrophes doubled in
            // both parts.
            if (null != _bookName)
            {
                sb.Append('\'');
                sb.Append('[');
                sb.Append(this._bookName.Replace("'", "''"));
                sb.Append(']');
                sb.Append(this._sheetName.Replace("'", "''"));
                sb.Append('\'');
            }
            else if (RangeAbsoluteReferenceExpression.IsEncodeRequired(this._sheetName))
            {
                sb.Append('\'');
                sb.Append(this._sheetName.Replace("'", "''"));
                sb.Append('\'');
            }
            else
            {
                sb.Append(this._sheetName);
            }
        }

        public override bool Equals(Expression other)
        {
            if (this == other)
                return true;
            // Book and sheet names compare case-insensitively, so sheet1 and SHEET1 are equal;
            // whitespace must still match exactly.
            return _exprFlags == other._exprFlags
                && other is UndefinedReferenceSourceExpression
                && string.Equals(this._sheetName, ((UndefinedReferenceSourceExpression)other)._sheetName, StringComparison.OrdinalIgnoreCase)
                && string.Equals(this._bookName, ((UndefinedReferenceSourceExpression)other)._bookName, StringComparison.OrdinalIgnoreCase)
                && string.Equals(_prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal)
                && string.Equals(_suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal);
        }

        /// <summary>
        /// An undefined sheet name is never split across lines by auto-indent.
        /// </summary>
        internal override bool NeedAutoIndent(FormulaEngine engine, ref string[] autoIndentCacheStrings, Func<string, int> measureTextFunc, int indentSize, int level, int maxWidth, int formatWidthLimit)
        {
            return false;
        }

        /// <summary>
        /// Only the flags and the sheet name feed the hash; the book name is left out.
        /// </summary>
        public override int GetHashCode()
        {
            return MathOptimizer.ComputeHash(
                (int)ExpressionTypes.ReferenceSource,
                3, MathOptimizer.ComputeHash((int)_exprFlags, _sheetName.GetHashCode()));
        }
    }
}
