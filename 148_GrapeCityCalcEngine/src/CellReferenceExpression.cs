/*
 * Models a single-cell reference node in a formula expression tree, wrapping a CellReference whose
 * relation says which of its row and column are fixed and which are offsets from the formula's own
 * cell. Evaluation hands the stored reference to base-class helpers. The adjustment methods
 * (insert, remove, move, swap, translate) each take an AdjustExpressionData by ref and return this
 * when nothing changes, a rebuilt node from Create when the stored values shift, or a Reference
 * error node when the target is deleted or no longer valid. Throughout, relative axes become sheet
 * positions by adding ContextRow and ContextColumn, and become offsets again by adding their
 * negations. Unparse writes the node as A1 or R1C1 text with its original whitespace around it.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// The debugger view shows the wrapped reference's _row, _column and _position fields directly,
    /// without expanding ConstantValue by hand.
    /// </summary>
    [DebuggerDisplay("Reference: ({ConstantValue._row}, {ConstantValue._column}) and {ConstantValue._position.ToString()}")]
    internal class CellReferenceExpression : ConstantExpression<CellReference>
    {
        /// <summary>
        /// Builds the node directly as the non-absolute type; paths that may hold an absolute
        /// reference go through Create so that the absolute subclass is chosen. The flags combine
        /// the fixed CellReference flag with whatever GetRefExpressionFlags reports for this
        /// particular reference.
        /// </summary>
        internal CellReferenceExpression(CellReference cell) : base(cell, ExpressionTypes.CellReference, ExpressionFlags.CellReference | cell.GetRefExpressionFlags())
        {
        }

        /// <summary>
        /// Returns a fresh node over the same ConstantValue with both whitespace strings copied, so
        /// unparsing the clone reproduces the original text; the engine argument is not consulted
        /// for a single reference.
        /// </summary>
        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            Expression clone = new CellReferenceExpression(ConstantValue);
            clone._prefixWhitespace = _prefixWhitespace;
            clone._suffixWhitespace = _suffixWhitespace;
            return clone;
        }

        /// <summary>
        /// A lone cell reference is never written out as an array, whatever the context cell.
        /// </summary>
        internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
        {
            return false;
        }

        /// <summary>
        /// Factory used by every adjustment path: an Absolute relation yields a
        /// CellAbsoluteReferenceExpression and any other relation the base type. Passing the old
        /// node as whitespaceExpr carries its prefix and suffix whitespace onto the replacement, so
        /// Create(newRef, this) keeps the original spacing after a reference shifts. With null,
        /// both strings keep their defaults.
        /// </summary>
        public static CellReferenceExpression Create(CellReference cell, Expression whitespaceExpr = null)
        {
            CellReferenceExpression refExpr;
            if (cell._relation == CellRelation.Absolute)
            {
                refExpr = new CellAbsoluteReferenceExpression(cell);
            }
            else
            {
                refExpr = new CellReferenceExpression(cell);
            }

            if (whitespaceExpr != null)
            {
                refExpr._prefixWhitespace = whitespaceExpr._prefixWhitespace;
                refExpr._suffixWhitespace = whitespaceExpr._suffixWhitespace;
            }

            return refExpr;
        }

        /// <summary>
        /// Resolution is delegated to SetReference with the stored reference; allowSpilling is not
        /// used here.
        /// </summary>
        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            SetReference(context, ConstantValue, result);
        }

        /// <summary>
        /// Used while rebuilding dependencies: the resolved cell is recorded as a precedent only
        /// when SetAdjustableReference reports success. The sheet comes from result._refSource,
        /// falling back to the context's own source when that is null.
        /// </summary>
        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            if (SetAdjustableReference(context, ConstantValue, result))
            {
                // Relations ordered at or after RowRelative in CellRelation are logged as relative
                // precedents, except inside a CSE array formula, where the plain adjustable form
                // is used instead. Relations ordered earlier are logged as absolute precedents.
                if (ConstantValue._relation >= CellRelation.RowRelative)
                {
                    if (context._isCalculatingCseArrayFormula)
                        context.AppendAdjustablePrecedent__(result._refSource ?? context._contextRefSource, result._row, result._column);
                    else
                        context.AppendAdjustableRelativePrecedent__(result._refSource ?? context._contextRefSource, result._row, result._column);
                }
                else
                {
                    context.AppendAdjustableAbsolutePrecedent__(result._refSource ?? context._contextRefSource, result._row, result._column);
                }
            }
        }

        /// <summary>
        /// Exactly one cell is referenced, and the sealed override keeps subclasses from changing
        /// that.
        /// </summary>
        internal sealed override int GetReferenceCount()
        {
            return 1;
        }

        /// <summary>
        /// Two nodes match only when they have the same expression type, equal CellReference values
        /// and ordinally identical whitespace, so " A1" and "A1" compare unequal. The cast relies
        /// on a matching _exprType meaning that other is a CellReferenceExpression.
        /// </summary>
        public sealed override bool Equals(Expression other)
        {
            if (ReferenceEquals(this, other))
                return true;

            return _exprType == other._exprType
                && ConstantValue.Equals(((CellReferenceExpression)other).ConstantValue)
                && string.Equals(_prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal)
                && string.Equals(_suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal);
        }

        /// <summary>
        /// Reference text is a leaf and never asks for auto-indentation, whatever the width limits.
        /// </summary>
        internal override bool NeedAutoIndent(FormulaEngine engine, ref string[] autoIndentCacheStrings, Func<string, int> measureTextFunc,
            int indentSize, int level, int maxWidth, int formatWidthLimit)
        {
            return false;
        }

        /// <summary>
        /// The hash nests ComputeHash over the type tag, the relation, the column and the row, in
        /// that order. Whitespace is not hashed, and the type tag is the fixed CellReference value
        /// rather than _exprType.
        /// </summary>
        public override int GetHashCode()
        {
            return MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(MathOptimizer.ComputeHash((int)ExpressionTypes.CellReference,
                (int)ConstantValue._relation), ConstantValue._column), ConstantValue._row);
        }

        /// <summary>
        /// A plain cell reference has nothing to rewrite when a structured reference changes.
        /// </summary>
        internal sealed override Expression OnStructuredReferenceChanged(ref AdjustExpressionData adjustData)
        {
            return this;
        }

        /// <summary>
        /// A change in the reference source's position leaves the node as it is.
        /// </summary>
        internal sealed override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
        {
            return this;
        }

        /// <summary>
        /// Computes a moved reference for the 3D helpers. It returns CellReference.EmptyInternal
        /// when neither axis changed, so callers can tell "unchanged" apart from a new value. Only
        /// axes whose relative bit is set are touched, and only when the matching translated count
        /// is non-zero. The stored offset plus the context gives the sheet position, which is
        /// compared with the move position to see which ends lie on which side.
        /// </summary>
        internal static CellReference MoveRef3D(CellReference ConstantValue, ref AdjustExpressionData adjustData)
        {
            int column = ConstantValue._column;
            int translatedColumns = adjustData.TranslatedColumns;

            if (translatedColumns != 0 && ((ConstantValue._relation & CellRelation.ColumnRelative) != 0))
            {
                int position = adjustData.Column;
                // Example: offset 4 with context column 1 gives sheet column 5. With Column 3 and
                // TranslatedColumns 2, the target is at or past the position but the context is
                // not, so the offset grows to 6.
                int refColumn = column + adjustData.ContextColumn;

                // Target before the position: only a context at or past it changes the offset,
                // shrinking it by the translated count. When both lie before the position, nothing
                // changes.
                if (refColumn < position)
                {
                    if (adjustData.ContextColumn >= position)
                        column -= translatedColumns;
                }
                else
                {
                    // Target at or past the position: the offset grows when the context is before
                    // the position and shrinks when the context is at or past it too.
                    if (adjustData.ContextColumn < position)
                        column += translatedColumns;
                    else
                        column -= translatedColumns;
                }
            }

            int row = ConstantValue._row;
            int translatedRows = adjustData.TranslatedRows;

            // Rows follow the same four-way rule as columns, using Row, ContextRow and
            // TranslatedRows.
            if (translatedRows != 0 && ((ConstantValue._relation & CellRelation.RowRelative) != 0))
            {
                int position = adjustData.Row;
                int refRow = row + adjustData.ContextRow;

                if (refRow < position)
                {
                    if (adjustData.ContextRow >= position)
                        row -= translatedRows;
                }
                else
                {
                    if (adjustData.ContextRow < position)
                        row += translatedRows;
                    else
                        row -= translatedRows;
                }
            }

            // EmptyInternal is the "unchanged" signal for callers, returned instead of an
            // identical new reference.
            if (row == ConstantValue._row && column == ConstantValue._column)
                return CellReference.EmptyInternal;

            return new CellReference(row, column, ConstantValue._relation);
        }

        /// <summary>
        /// Column-insertion counterpart for 3D references. By ColumnCount, the offset shrinks when
        /// only the context is at or past the insertion column, grows when only the target is, and
        /// shrinks when both are.
        /// </summary>
        internal static CellReference InsertColumnRef3D(CellReference ConstantValue, ref AdjustExpressionData adjustData)
        {
            int column = ConstantValue._column;
            int position = adjustData.Column;

            if ((ConstantValue._relation & CellRelation.ColumnRelative) != 0)
            {
                int refColumn = column + adjustData.ContextColumn;

                if (refColumn < position)
                {
                    // Target and context both left of the insertion: nothing changes, which is
                    // signalled by EmptyInternal.
                    if (adjustData.ContextColumn >= position)
                        column -= adjustData.ColumnCount;
                    else
                        return CellReference.EmptyInternal;
                }
                else
                {
                    if (adjustData.ContextColumn < position)
                        column += adjustData.ColumnCount;
                    else
                        column -= adjustData.ColumnCount;
                }
            }
            else
            {
                // An absolute column does not follow an insertion in this helper, so EmptyInternal
                // is returned at once.
                return CellReference.EmptyInternal;
            }

            return new CellReference(ConstantValue._row, column, ConstantValue._relation);
        }

        /// <summary>
        /// Row version of InsertColumnRef3D with the same branches, using Row, ContextRow and
        /// RowCount and keeping the column as stored.
        /// </summary>
        internal static CellReference InsertRowRef3D(CellReference ConstantValue, ref AdjustExpressionData adjustData)
        {
            int row = ConstantValue._row;
            int position = adjustData.Row;

            if ((ConstantValue._relation & CellRelation.RowRelative) != 0)
            {
                int refRow = row + adjustData.ContextRow;

                if (refRow < position)
                {
                    if (adjustData.ContextRow >= position)
                        row -= adjustData.RowCount;
                    else
                        return CellReference.EmptyInternal;
                }
                else
                {
                    if (adjustData.ContextRow < position)
                        row += adjustData.RowCount;
                    else
                        row -= adjustData.RowCount;
                }
            }
            else
            {
                return CellReference.EmptyInternal;
            }

            return new CellReference(row, ConstantValue._column, ConstantValue._relation);
        }

        /// <summary>
        /// Acts only when the formula lives in a defined name, or when columns are inserted on the
        /// sheet of the reference or of the formula cell; on any other sheet the node is untouched.
        /// Every path that shifts the column ends in Create with this, so the whitespace is kept.
        /// </summary>
        internal override Expression InsertColumns(ref AdjustExpressionData adjustData)
        {
            if (adjustData.IsInDefinedName || adjustData.ChangingSource == adjustData.ReferenceSource
                || adjustData.ChangingSource == adjustData.CellSource)
            {
                int column = ConstantValue._column;
                int position = adjustData.Column;

                // With IgnoreColumnRelative set, relative columns are left alone. Only an absolute
                // column at or right of the insertion, on the reference's own sheet, moves right
                // by ColumnCount.
                if (adjustData.IgnoreColumnRelative)
                {
                    if (column >= position && (ConstantValue._relation & CellRelation.ColumnRelative) == 0
                        && adjustData.ChangingSource == adjustData.ReferenceSource)
                    {
                        column += adjustData.ColumnCount;
                    }
                    else
                    {
                        return this;
                    }
                }
                else
                {
                    // For a relative column the stored value is an offset from ContextColumn, so
                    // what matters is whether the insertion falls before the target, before the
                    // formula cell, or before both.
                    if ((ConstantValue._relation & CellRelation.ColumnRelative) != 0)
                    {
                        if (adjustData.ChangingSource == adjustData.ReferenceSource)
                        {
                            int contextColumn = adjustData.ContextColumn;
                            // Both ends are on the changing sheet: column + contextColumn is the
                            // target's sheet column.
                            if (adjustData.ChangingSource == adjustData.CellSource)
                            {
                                // Target at or past the insertion. If the insertion is right of
                                // the formula cell, only the target shifts and the offset grows.
                                // Otherwise both shift together, the offset stays, and
                                // NeedAddToUntouchCalNode is raised on adjustData for the caller
                                // to read.
                                if (position <= column + contextColumn)
                                {
                                    if (position > contextColumn)
                                    {
                                        column += adjustData.ColumnCount;
                                    }
                                    else
                                    {
                                        adjustData.NeedAddToUntouchCalNode = true;
                                        return this;
                                    }
                                }
                                else
                                {
                                    // Target before the insertion: nothing moves if the formula
                                    // cell is also before it; otherwise only the formula cell
                                    // shifts right and the offset shrinks. Example: context 5 and
                                    // offset -3 (target 2), with two columns inserted at 4, gives
                                    // -5, matching context 7 and target 2.
                                    if (position > contextColumn)
                                        return this;
                                    else
                                        column -= adjustData.ColumnCount;
                                }
                            }
                            else
                            {
                                // Only the reference's sheet is changing and the formula sits
                                // elsewhere: when the target is at or past the insertion, it
                                // shifts right and the offset grows.
                                if (position > column + contextColumn)
                                    return this;

                                column += adjustData.ColumnCount;
                            }
                        }
                        else if (adjustData.ChangingSource == adjustData.CellSource)
                        {
                            // Only the formula's sheet is changing: an insertion at or left of the
                            // formula cell moves the formula right, so the offset shrinks by
                            // ColumnCount.
                            if (position > adjustData.ContextColumn)
                                return this;

                            column -= adjustData.ColumnCount;
                        }
                        else
                        {
                            return this;
                        }
                    }
                    else if (column >= position && adjustData.ChangingSource == adjustData.ReferenceSource)
                    {
                        // An absolute column shifts only when it is at or past the insertion and
                        // the insertion is on the reference's own sheet.
                        column += adjustData.ColumnCount;
                    }
                    else
                    {
                        return this;
                    }
                }

                return Create(new CellReference(ConstantValue._row, column, ConstantValue._relation), this);
            }
            else
            {
                return this;
            }
        }

        /// <summary>
        /// Removal covers columns Column through Column2 inclusive and shifts later columns left by
        /// ColumnCount. The same sheet filter as in InsertColumns applies, and a target inside the
        /// span becomes a Reference error node. Here the local contextColumn holds the target's
        /// sheet column (stored offset plus ContextColumn), not the formula cell's column.
        /// </summary>
        internal override Expression RemoveColumns(ref AdjustExpressionData adjustData)
        {
            if (adjustData.IsInDefinedName || adjustData.ChangingSource == adjustData.ReferenceSource
                || adjustData.ChangingSource == adjustData.CellSource)
            {
                int column = ConstantValue._column;
                int contextColumn = ConstantValue._column + adjustData.ContextColumn;

                // In IgnoreColumnRelative mode, only absolute columns on the reference's own sheet
                // react: they move left when past Column2 and become an error when inside the
                // span.
                if (adjustData.IgnoreColumnRelative)
                {
                    if ((ConstantValue._relation & CellRelation.ColumnRelative) == 0
                        && adjustData.ChangingSource == adjustData.ReferenceSource)
                    {
                        if (column > adjustData.Column2)
                        {
                            column -= adjustData.ColumnCount;
                        }
                        else
                        {
                            if (adjustData.Column <= column)
                                return ErrorExpression.Get(CalcError.Reference);

                            return this;
                        }
                    }
                    else
                    {
                        return this;
                    }
                }
                else
                {
                    if (ConstantValue.IsColumnRelative())
                    {
                        // Formula and target share a sheet, or a defined name is being adjusted on
                        // the formula's sheet: the result depends on which of the two sit before,
                        // inside or after the span.
                        if ((adjustData.IsInDefinedName && adjustData.ChangingSource == adjustData.CellSource)
                            || adjustData.CellSource == adjustData.ReferenceSource)
                        {
                            // Target left of the span: the offset grows only when the formula cell
                            // is right of the span and slides left. Example: context 10 and offset
                            // -8 (target 2), with columns 4 to 6 removed and ColumnCount 3, gives
                            // -5, matching context 7 and target 2.
                            if (contextColumn < adjustData.Column)
                            {
                                if (adjustData.ContextColumn > adjustData.Column2)
                                    column += adjustData.ColumnCount;
                                else
                                    return this;
                            }
                            else
                            {
                                // A target inside the span is deleted. A target and formula cell
                                // both right of it slide together, so the offset stays and
                                // NeedAddToUntouchCalNode is raised. Otherwise only the target
                                // slides left and the offset shrinks.
                                if (adjustData.Column <= contextColumn && contextColumn <= adjustData.Column2)
                                    return ErrorExpression.Get(CalcError.Reference);

                                if (adjustData.ContextColumn > adjustData.Column2)
                                {
                                    adjustData.NeedAddToUntouchCalNode = true;
                                    return this;
                                }

                                column -= adjustData.ColumnCount;
                            }
                        }
                        else if (adjustData.ChangingSource == adjustData.ReferenceSource)
                        {
                            // Only the reference's sheet is changing. After the in-span case has
                            // returned, contextColumn > Column can only mean that the target is
                            // right of Column2, so it slides left.
                            if (adjustData.Column <= contextColumn && contextColumn <= adjustData.Column2)
                                return ErrorExpression.Get(CalcError.Reference);

                            if (contextColumn > adjustData.Column)
                                column -= adjustData.ColumnCount;
                            else
                                return this;
                        }
                        else if (adjustData.ChangingSource == adjustData.CellSource
                            && adjustData.Column2 < adjustData.ContextColumn)
                        {
                            // Only the formula's sheet is changing and the whole span lies left of
                            // the formula cell: the formula slides left, so the offset grows.
                            column += adjustData.ColumnCount;
                        }
                        else
                        {
                            return this;
                        }
                    }
                    else
                    {
                        // Absolute column: only removals on the reference's own sheet matter.
                        // After the span it slides left, inside the span it becomes an error, and
                        // before the span it stays.
                        if (adjustData.ChangingSource != adjustData.ReferenceSource)
                            return this;

                        if (ConstantValue._column > adjustData.Column2)
                        {
                            column -= adjustData.ColumnCount;
                        }
                        else
                        {
                            if (adjustData.Column <= ConstantValue._column && ConstantValue._column <= adjustData.Column2)
                                return ErrorExpression.Get(CalcError.Reference);

                            return this;
                        }
                    }
                }

                return Create(new CellReference(ConstantValue._row, column, ConstantValue._relation), this);
            }
            else
            {
                return this;
            }
        }

        /// <summary>
        /// Row counterpart of InsertColumns with identical branching, using Row, ContextRow,
        /// RowCount and IgnoreRowRelative; the column is kept as stored.
        /// </summary>
        internal override Expression InsertRows(ref AdjustExpressionData adjustData)
        {
            if (adjustData.IsInDefinedName || adjustData.ChangingSource == adjustData.ReferenceSource
                || adjustData.ChangingSource == adjustData.CellSource)
            {
                int row = ConstantValue._row;
                int position = adjustData.Row;

                if (adjustData.IgnoreRowRelative)
                {
                    if (row >= adjustData.Row && (ConstantValue._relation & CellRelation.RowRelative) == 0
                        && adjustData.ChangingSource == adjustData.ReferenceSource)
                    {
                        row += adjustData.RowCount;
                    }
                    else
                    {
                        return this;
                    }
                }
                else
                {
                    if ((ConstantValue._relation & CellRelation.RowRelative) != 0)
                    {
                        if (adjustData.ChangingSource == adjustData.ReferenceSource)
                        {
                            int contextRow = adjustData.ContextRow;
                            if (adjustData.ChangingSource == adjustData.CellSource)
                            {
                                // Same cases as for columns: the target moving alone grows the
                                // offset, both moving together raises NeedAddToUntouchCalNode, and
                                // the formula moving alone shrinks the offset.
                                if (position <= row + contextRow)
                                {
                                    if (position > contextRow)
                                    {
                                        row += adjustData.RowCount;
                                    }
                                    else
                                    {
                                        adjustData.NeedAddToUntouchCalNode = true;
                                        return this;
                                    }
                                }
                                else
                                {
                                    if (position > contextRow)
                                        return this;
                                    else
                                        row -= adjustData.RowCount;
                                }
                            }
                            else
                            {
                                if (position > row + contextRow)
                                    return this;

                                row += adjustData.RowCount;
                            }
                        }
                        else if (adjustData.ChangingSource == adjustData.CellSource)
                        {
                            // This test reads adjustData.Row directly, the same value already held
                            // in position.
                            if (adjustData.Row > adjustData.ContextRow)
                                return this;

                            row -= adjustData.RowCount;
                        }
                        else
                        {
                            return this;
                        }
                    }
                    else if (row >= adjustData.Row && adjustData.ChangingSource == adjustData.ReferenceSource)
                    {
                        row += adjustData.RowCount;
                    }
                    else
                    {
                        return this;
                    }
                }

                return Create(new CellReference(row, ConstantValue._column, ConstantValue._relation), this);
            }
            else
            {
                return this;
            }
        }

        /// <summary>
        /// Row counterpart of RemoveColumns: rows Row through Row2 are removed, later rows slide up
        /// by RowCount, and a target inside the span yields a Reference error node.
        /// </summary>
        internal override Expression RemoveRows(ref AdjustExpressionData adjustData)
        {
            if (adjustData.IsInDefinedName || adjustData.ChangingSource == adjustData.ReferenceSource
                || adjustData.ChangingSource == adjustData.CellSource)
            {
                int row = ConstantValue._row;

                if (adjustData.IgnoreRowRelative)
                {
                    if ((ConstantValue._relation & CellRelation.RowRelative) == 0
                        && adjustData.ChangingSource == adjustData.ReferenceSource)
                    {
                        if (row > adjustData.Row2)
                        {
                            row -= adjustData.RowCount;
                        }
                        else
                        {
                            if (adjustData.Row <= row)
                                return ErrorExpression.Get(CalcError.Reference);

                            return this;
                        }
                    }
                    else
                    {
                        return this;
                    }
                }
                else
                {
                    if ((ConstantValue._relation & CellRelation.RowRelative) != 0)
                    {
                        // contextRow is the target's sheet row (stored offset plus ContextRow) and
                        // is computed only for relative rows.
                        int contextRow = ConstantValue._row + adjustData.ContextRow;
                        if ((adjustData.IsInDefinedName && adjustData.ChangingSource == adjustData.CellSource)
                            || adjustData.CellSource == adjustData.ReferenceSource)
                        {
                            // Target above the span: the offset grows only when the formula cell
                            // lies below Row2 and slides up.
                            if (contextRow < adjustData.Row)
                            {
                                if (adjustData.ContextRow > adjustData.Row2)
                                    row += adjustData.RowCount;
                                else
                                    return this;
                            }
                            else
                            {
                                if (adjustData.Row <= contextRow && contextRow <= adjustData.Row2)
                                    return ErrorExpression.Get(CalcError.Reference);

                                if (adjustData.ContextRow > adjustData.Row2)
                                {
                                    adjustData.NeedAddToUntouchCalNode = true;
                                    return this;
                                }

                                row -= adjustData.RowCount;
                            }
                        }
                        else if (adjustData.ChangingSource == adjustData.ReferenceSource)
                        {
                            // After in-span targets have returned, contextRow > Row means that the
                            // target lies below Row2 and slides up.
                            if (adjustData.Row <= contextRow && contextRow <= adjustData.Row2)
                                return ErrorExpression.Get(CalcError.Reference);

                            if (contextRow > adjustData.Row)
                                row -= adjustData.RowCount;
                            else
                                return this;
                        }
                        else if (adjustData.ChangingSource == adjustData.CellSource
                            && adjustData.Row2 < adjustData.ContextRow)
                        {
                            // The removed rows all lie above the formula cell on the formula's
                            // sheet, so the formula moves up and the offset grows.
                            row += adjustData.RowCount;
                        }
                        else
                        {
                            return this;
                        }
                    }
                    else
                    {
                        if (adjustData.ChangingSource != adjustData.ReferenceSource)
                            return this;

                        if (ConstantValue._row > adjustData.Row2)
                        {
                            row -= adjustData.RowCount;
                        }
                        else
                        {
                            if (adjustData.Row <= ConstantValue._row && ConstantValue._row <= adjustData.Row2)
                                return ErrorExpression.Get(CalcError.Reference);

                            return this;
                        }
                    }
                }

                return Create(new CellReference(row, ConstantValue._column, ConstantValue._relation), this);
            }
            else
            {
                return this;
            }
        }

        /// <summary>
        /// Resolves the reference at its context and checks that the result still fits the
        /// reference sheet. It returns this when the result is valid, because relative values are
        /// offsets that carry over unchanged, and otherwise a Reference error node that keeps the
        /// whitespace. Only a confirmed transpose builds a new node.
        /// </summary>
        internal override Expression Translate(ref AdjustExpressionData adjustData)
        {
            CellReference cellReference;
            // _tranpose only requests transposition; it is confirmed below against the source
            // area.
            bool shouldTranspose = adjustData._tranpose;
            if (shouldTranspose)
            {
                // we just need to transpose if the reference is in source, not cell
                CellReference relCell = ConstantValue.ToRelative(adjustData.ContextSourceRow, adjustData.ContextSourceColumn);
                shouldTranspose = adjustData.IsCellInSource(relCell.Row, relCell.Column);
                if (shouldTranspose)
                    cellReference = ConstantValue.Transpose(ref adjustData);
                else
                    cellReference = ConstantValue.ToRelative(adjustData.ContextRow, adjustData.ContextColumn);
            }
            else
                cellReference = ConstantValue.ToRelative(adjustData.ContextRow, adjustData.ContextColumn);

            // In wrapping mode the relative axes may wrap, so only a fixed axis is range-checked.
            // A ColumnRelative reference checks its row and a RowRelative one its column, and a
            // fully Relative one is always kept. Absolute references skip the switch and reach the
            // validity test below.
            if (adjustData.IndexesWrappingEnabled)
            {
                switch (ConstantValue._relation)
                {
                    case CellRelation.ColumnRelative:
                        if (cellReference._row >= 0 && cellReference._row < adjustData.ReferenceSource.RowCount)
                            return this;
                        return ErrorExpression.Get(CalcError.Reference, _prefixWhitespace, _suffixWhitespace);
                    case CellRelation.RowRelative:
                        if (cellReference._column >= 0 && cellReference._column < adjustData.ReferenceSource.ColumnCount)
                            return this;
                        return ErrorExpression.Get(CalcError.Reference, _prefixWhitespace, _suffixWhitespace);
                    case CellRelation.Relative:
                        return this;
                }
            }

            // IsAbsoluteValid judges the resolved position against the reference sheet.
            if (cellReference.IsAbsoluteValid(adjustData.ReferenceSource))
            {
                if (shouldTranspose)
                {
                    // A transposed cell is turned back into offsets by subtracting the context.
                    // Create gets no whitespace source here, so both strings are copied by hand.
                    var result = Create(cellReference.ToRelative(-adjustData.ContextRow, -adjustData.ContextColumn));
                    result._prefixWhitespace = _prefixWhitespace;
                    result._suffixWhitespace = _suffixWhitespace;
                    return result;
                }
                else
                {
                    return this;
                }

            }
            // Any resolved position the reference sheet rejects becomes a Reference error node
            // that keeps the surrounding whitespace.
            return ErrorExpression.Get(CalcError.Reference, _prefixWhitespace, _suffixWhitespace);
        }

        /// <summary>
        /// Moves a source area to a target area by TranslatedRows and TranslatedColumns. The result
        /// depends on whether the referenced cell and the formula cell lie in the moved source. If
        /// both move, relative offsets stay and only fixed axes shift. If only the target moves,
        /// its whole position shifts. If only the formula moves, the offset is recomputed from the
        /// moved context.
        /// </summary>
        internal sealed override Expression Move(ref AdjustExpressionData adjustData)
        {
            // isContextCellInSource is true only when SkipContextCellAdjust is off, the formula's
            // sheet is the changing one, and the formula cell lies inside the moved source area.
            bool isContextCellInSource = !adjustData.SkipContextCellAdjust
                && (adjustData.CellSource == adjustData.ChangingSource && adjustData.IsCellInSource(adjustData.ContextRow, adjustData.ContextColumn));

            // When the reference's own sheet is changing, the target's sheet position is found
            // first. A target outside the source but inside the destination on that sheet becomes
            // a Reference error node.
            if (adjustData.ChangingSource == adjustData.ReferenceSource)
            {
                var cellRef = ConstantValue;

                // Skip the universal references when the range is moving.
                if (cellRef._relation != CellRelation.Absolute && (adjustData.IgnoreColumnRelative || adjustData.IgnoreRowRelative))
                {
                    return this;
                }

                // the relative reference might point to a position that is out of bounds of source before translation
                cellRef = ConstantValue.ToRelative(adjustData.ContextRow, adjustData.ContextColumn);
                if (adjustData.IsCellInSource(cellRef._row, cellRef._column)) // REF is in source (not target)
                {
                    if (isContextCellInSource)
                    {
                        // Both REF and CONTEXT are in source, CONTEXT is not in target
                        if (ConstantValue._relation != CellRelation.Relative || adjustData.ChangingSource != adjustData.CellSource)
                        {
                            // Fixed axes follow the move, while relative axes keep their offsets
                            // because both of their ends moved together. Absolute shifts both
                            // axes, ColumnRelative only the row and RowRelative only the column.
                            switch (ConstantValue._relation)
                            {
                                case CellRelation.Absolute:
                                    cellRef.Offset(adjustData.TranslatedRows, adjustData.TranslatedColumns);
                                    break;
                                case CellRelation.ColumnRelative:
                                    cellRef.Offset(adjustData.TranslatedRows, 0);
                                    break;
                                case CellRelation.RowRelative:
                                    cellRef.Offset(0, adjustData.TranslatedColumns);
                                    break;
                            }

                            // Subtracting the original context turns the relative axes back into
                            // offsets, unchanged by the move.
                            Expression result = Create(cellRef.ToRelative(-adjustData.ContextRow, -adjustData.ContextColumn), this);
                            result._prefixWhitespace = _prefixWhitespace;
                            result._suffixWhitespace = _suffixWhitespace;
                            return result;
                        }
                        else if (adjustData.ChangingSource != adjustData.TargetSource)
                        {
                            // A fully Relative reference whose formula sits on the same sheet is
                            // rebuilt with its offsets unchanged, but only when the changing sheet
                            // is not the target sheet; otherwise this is returned at the end.
                            return Create(cellRef.ToRelative(-adjustData.ContextRow, -adjustData.ContextColumn), this);
                        }
                    }
                    else if (adjustData.CellSource != adjustData.ChangingSource
                        || adjustData.IsInDefinedName
                        || !adjustData.IsCellInTarget(adjustData.ContextRow, adjustData.ContextColumn))
                    {
                        // REF is in source (not target), CONTEXT is neither in source nor in target
                        cellRef.Offset(adjustData.TranslatedRows, adjustData.TranslatedColumns);

                        // The target moved and the formula did not, so the full translation is
                        // applied and the reference may be wrapped as an external range for the
                        // target sheet. The whitespace is set on this node before any sheet prefix
                        // wraps it.
                        Expression result = RangeReferenceExpression.CreateExternalRangeReferenceIfNeeded(ref adjustData,
                            Create(cellRef.ToRelative(-adjustData.ContextRow, -adjustData.ContextColumn), this), adjustData.TargetSource);
                        result._prefixWhitespace = _prefixWhitespace;
                        result._suffixWhitespace = _suffixWhitespace;

                        // When the move lands on another sheet, the result is prefixed with
                        // TargetSourceExpression unless it already came back as a SourceOperator
                        // node.
                        if (adjustData.TargetSource != adjustData.ChangingSource
                            && result._exprType != ExpressionTypes.SourceOperator)
                        {
                            Expression sourceOperatorExpr = adjustData.TargetSourceExpression;
                            result = SourceOperatorExpression.Create(adjustData.Engine, ref sourceOperatorExpr, result);
                        }
                        return result;
                    }
                }
                else
                {
                    // REF is neither in source nor in target
                    if (adjustData.ChangingSource == adjustData.TargetSource && adjustData.IsCellInTarget(cellRef._row, cellRef._column))
                        return ErrorExpression.Get(CalcError.Reference);

                    // The formula moved but the target stayed, so the new offset is the target's
                    // sheet position minus the moved context. Example: context row 5 and offset 3
                    // (target 8), with TranslatedRows 10, give 8 - 15 = -7.
                    if (isContextCellInSource)
                    {
                        Expression result = RangeReferenceExpression.CreateExternalRangeReferenceIfNeeded(ref adjustData,
                            Create(cellRef.ToRelative(-(adjustData.ContextRow + adjustData.TranslatedRows), -(adjustData.ContextColumn + adjustData.TranslatedColumns)), this));
                        result._prefixWhitespace = _prefixWhitespace;
                        result._suffixWhitespace = _suffixWhitespace;
                        return result;
                    }
                }
            }
            else
            {
                // REF is neither in source nor in target
                if (isContextCellInSource)
                {
                    // The reference's sheet is not changing, so only the formula's move matters,
                    // and the offset is recomputed against the moved context in the same way.
                    CellReference absoluteRef = ConstantValue.ToRelative(adjustData.ContextRow, adjustData.ContextColumn);
                    Expression result = RangeReferenceExpression.CreateExternalRangeReferenceIfNeeded(ref adjustData,
                        Create(absoluteRef.ToRelative(-(adjustData.ContextRow + adjustData.TranslatedRows), -(adjustData.ContextColumn + adjustData.TranslatedColumns)), this));

                    result._prefixWhitespace = _prefixWhitespace;
                    result._suffixWhitespace = _suffixWhitespace;
                    return result;
                }
            }
            return this;
        }

        /// <summary>
        /// Exchanges two equal-sized blocks: rows Row to Row + RowCount and columns Column to
        /// Column + ColumnCount, end exclusive, and a block of the same size at ToRow and ToColumn.
        /// A target in one block maps into the other, and a formula cell in one block moves to the
        /// other. Each relative axis is then re-expressed as the new target minus the new context.
        /// </summary>
        internal override Expression Swap(ref AdjustExpressionData adjustData)
        {
            if (adjustData.ChangingSource == adjustData.ReferenceSource)
            {
                int row2 = adjustData.Row + adjustData.RowCount;
                int column2 = adjustData.Column + adjustData.ColumnCount;

                int toRow2 = adjustData.ToRow + adjustData.RowCount;
                int toColumn2 = adjustData.ToColumn + adjustData.ColumnCount;

                // cellRef is the target's sheet position, which the block tests below use.
                var cellRef = ConstantValue.ToRelative(adjustData.ContextRow, adjustData.ContextColumn);

                if (adjustData.ChangingSource == adjustData.CellSource)
                {
                    // The formula cell lies in the first block, so its new position is the context
                    // minus Row plus ToRow, and likewise for columns.
                    if (adjustData.ContextRow >= adjustData.Row && adjustData.ContextRow < row2
                            && adjustData.ContextColumn >= adjustData.Column && adjustData.ContextColumn < column2)
                    {
                        // The target lies in the second block and moves the other way, so a
                        // relative axis becomes (target - ToRow + Row) - (ContextRow - Row +
                        // ToRow). A fixed axis just takes the mapped target.
                        if (cellRef._row >= adjustData.ToRow && cellRef._column >= adjustData.ToColumn
                                && cellRef._row < toRow2 && cellRef._column < toColumn2)
                        {
                            switch (cellRef._relation)
                            {
                                case CellRelation.ColumnRelative:
                                    return Create(new CellReference(cellRef._row + adjustData.Row - adjustData.ToRow,
                                        cellRef._column - adjustData.ToColumn + adjustData.Column - (adjustData.ContextColumn - adjustData.Column + adjustData.ToColumn),
                                        CellRelation.ColumnRelative), this);

                                case CellRelation.RowRelative:
                                    return Create(new CellReference(cellRef._row - adjustData.ToRow + adjustData.Row - (adjustData.ContextRow - adjustData.Row + adjustData.ToRow),
                                        cellRef._column + adjustData.Column - adjustData.ToColumn,
                                        CellRelation.RowRelative), this);

                                case CellRelation.Relative:
                                    return Create(new CellReference(cellRef._row - adjustData.ToRow + adjustData.Row - (adjustData.ContextRow - adjustData.Row + adjustData.ToRow),
                                        cellRef._column - adjustData.ToColumn + adjustData.Column - (adjustData.ContextColumn - adjustData.Column + adjustData.ToColumn),
                                        CellRelation.Relative), this);

                                default:
                                    return Create(new CellReference(cellRef._row + adjustData.Row - adjustData.ToRow,
                                        cellRef._column + adjustData.Column - adjustData.ToColumn,
                                        CellRelation.Absolute), this);
                            }
                        }
                        else
                        {
                            // The target lies outside the second block and stays put, so the
                            // relative offset is the target minus the moved context and fixed axes
                            // keep the sheet position. Absolute references have no case here and
                            // fall through to the block checks below.
                            switch (cellRef._relation)
                            {
                                case CellRelation.ColumnRelative:
                                    return Create(new CellReference(cellRef._row,
                                        cellRef._column - (adjustData.ToColumn + adjustData.ContextColumn - adjustData.Column),
                                        CellRelation.ColumnRelative), this);

                                case CellRelation.RowRelative:
                                    return Create(new CellReference(cellRef._row - (adjustData.ToRow + adjustData.ContextRow - adjustData.Row),
                                        cellRef._column,
                                        CellRelation.RowRelative), this);

                                case CellRelation.Relative:
                                    return Create(new CellReference(cellRef._row - (adjustData.ToRow + adjustData.ContextRow - adjustData.Row),
                                        cellRef._column - (adjustData.ToColumn + adjustData.ContextColumn - adjustData.Column),
                                        CellRelation.Relative), this);
                            }
                        }
                    }
                    else if (adjustData.ContextRow >= adjustData.ToRow && adjustData.ContextRow < toRow2
                            && adjustData.ContextColumn >= adjustData.ToColumn && adjustData.ContextColumn < toColumn2)
                    {
                        // The formula cell lies in the second block and moves to the first, so the
                        // same arithmetic applies with Row/Column and ToRow/ToColumn exchanged.
                        if (cellRef._row >= adjustData.Row && cellRef._column >= adjustData.Column
                                && cellRef._row < row2 && cellRef._column < column2)
                        {
                            switch (cellRef._relation)
                            {
                                case CellRelation.ColumnRelative:
                                    return Create(new CellReference(cellRef._row + adjustData.ToRow - adjustData.Row,
                                        cellRef._column - adjustData.Column + adjustData.ToColumn - (adjustData.ContextColumn - adjustData.ToColumn + adjustData.Column),
                                        CellRelation.ColumnRelative), this);

                                case CellRelation.RowRelative:
                                    return Create(new CellReference(cellRef._row - adjustData.Row + adjustData.ToRow - (adjustData.ContextRow - adjustData.ToRow + adjustData.Row),
                                        cellRef._column + adjustData.ToColumn - adjustData.Column,
                                        CellRelation.RowRelative), this);

                                case CellRelation.Relative:
                                    return Create(new CellReference(cellRef._row - adjustData.Row + adjustData.ToRow - (adjustData.ContextRow - adjustData.ToRow + adjustData.Row),
                                        cellRef._column - adjustData.Column + adjustData.ToColumn - (adjustData.ContextColumn - adjustData.ToColumn + adjustData.Column),
                                        CellRelation.Relative), this);

                                default:
                                    return Create(new CellReference(cellRef._row + adjustData.ToRow - adjustData.Row,
                                        cellRef._column + adjustData.ToColumn - adjustData.Column,
                                        CellRelation.Absolute), this);
                            }
                        }
                        else
                        {
                            switch (cellRef._relation)
                            {
                                case CellRelation.ColumnRelative:
                                    return Create(new CellReference(cellRef._row,
                                        cellRef._column - (adjustData.Column + adjustData.ContextColumn - adjustData.ToColumn),
                                        CellRelation.ColumnRelative), this);

                                case CellRelation.RowRelative:
                                    return Create(new CellReference(cellRef._row - (adjustData.Row + adjustData.ContextRow - adjustData.ToRow),
                                        cellRef._column,
                                        CellRelation.RowRelative), this);

                                case CellRelation.Relative:
                                    return Create(new CellReference(cellRef._row - (adjustData.Row + adjustData.ContextRow - adjustData.ToRow),
                                        cellRef._column - (adjustData.Column + adjustData.ContextColumn - adjustData.ToColumn),
                                        CellRelation.Relative), this);
                            }
                        }
                    }
                }

                // Reached when the formula cell lies in neither block or on another sheet, or for
                // an absolute reference that fell through. A target in either block maps to the
                // other, and relative axes are measured from the unmoved ContextRow and
                // ContextColumn; a target in neither block is returned as is.
                if (cellRef._row >= adjustData.Row && cellRef._column >= adjustData.Column
                        && cellRef._row < row2 && cellRef._column < column2)
                {
                    switch (cellRef._relation)
                    {
                        case CellRelation.ColumnRelative:
                            return Create(new CellReference(cellRef._row - adjustData.Row + adjustData.ToRow,
                                cellRef._column - (adjustData.Column + adjustData.ContextColumn - adjustData.ToColumn),
                                CellRelation.ColumnRelative), this);

                        case CellRelation.RowRelative:
                            return Create(new CellReference(cellRef._row - (adjustData.Row + adjustData.ContextRow - adjustData.ToRow),
                                cellRef._column - adjustData.Column + adjustData.ToColumn,
                                CellRelation.RowRelative), this);

                        case CellRelation.Relative:
                            return Create(new CellReference(cellRef._row - (adjustData.Row + adjustData.ContextRow - adjustData.ToRow),
                                cellRef._column - (adjustData.Column + adjustData.ContextColumn - adjustData.ToColumn),
                                CellRelation.Relative), this);

                        default:
                            return Create(new CellReference(cellRef._row - adjustData.Row + adjustData.ToRow,
                                cellRef._column - adjustData.Column + adjustData.ToColumn,
                                CellRelation.Absolute), this);
                    }
                }
                else if (cellRef._row >= adjustData.ToRow && cellRef._column >= adjustData.ToColumn
                        && cellRef._row < toRow2 && cellRef._column < toColumn2)
                {
                    switch (cellRef._relation)
                    {
                        case CellRelation.ColumnRelative:
                            return Create(new CellReference(cellRef._row - adjustData.ToRow + adjustData.Row,
                                cellRef._column - (adjustData.ToColumn + adjustData.ContextColumn - adjustData.Column),
                                CellRelation.ColumnRelative), this);

                        case CellRelation.RowRelative:
                            return Create(new CellReference(cellRef._row - (adjustData.ToRow + adjustData.ContextRow - adjustData.Row),
                                cellRef._column - adjustData.ToColumn + adjustData.Column,
                                CellRelation.RowRelative), this);

                        case CellRelation.Relative:
                            return Create(new CellReference(cellRef._row - (adjustData.ToRow + adjustData.ContextRow - adjustData.Row),
                                cellRef._column - (adjustData.ToColumn + adjustData.ContextColumn - adjustData.Column),
                                CellRelation.Relative), this);

                        default:
                            return Create(new CellReference(cellRef._row - adjustData.ToRow + adjustData.Row,
                                cellRef._column - adjustData.ToColumn + adjustData.Column,
                                CellRelation.Absolute), this);
                    }
                }
            }
            else if (adjustData.ChangingSource == adjustData.CellSource && adjustData.IsContextCellMoved())
            {
                // Only the formula's sheet is changing and IsContextCellMoved reports that its
                // cell moved. Relative axes shift by the translated counts, which are added when
                // the context lies in the target block and subtracted otherwise. An Absolute
                // reference has no case and reaches the final return this.
                if (adjustData.IsCellInTarget(adjustData.ContextRow, adjustData.ContextColumn))
                {
                    switch (ConstantValue._relation)
                    {
                        case CellRelation.ColumnRelative:
                            return Create(ConstantValue.Translate(0, adjustData.TranslatedColumns), this);
                        case CellRelation.RowRelative:
                            return Create(ConstantValue.Translate(adjustData.TranslatedRows, 0), this);
                        case CellRelation.Relative:
                            return Create(ConstantValue.Translate(adjustData.TranslatedRows, adjustData.TranslatedColumns), this);
                    }
                }
                else
                {
                    switch (ConstantValue._relation)
                    {
                        case CellRelation.ColumnRelative:
                            return Create(ConstantValue.Translate(0, -adjustData.TranslatedColumns), this);
                        case CellRelation.RowRelative:
                            return Create(ConstantValue.Translate(-adjustData.TranslatedRows, 0), this);
                        case CellRelation.Relative:
                            return Create(ConstantValue.Translate(-adjustData.TranslatedRows, -adjustData.TranslatedColumns), this);
                    }
                }
            }
            return this;
        }

        /// <summary>
        /// Writes the prefix whitespace, the reference text and the suffix whitespace, skipping
        /// either whitespace string when it is null.
        /// </summary>
        protected internal override void Unparse(FormulaEngine engine, StringBuilder sb)
        {
            var whitespace = _prefixWhitespace;
            if (whitespace != null)
                sb.Append(whitespace);

            Unparse(engine, sb, ConstantValue);

            whitespace = _suffixWhitespace;
            if (whitespace != null)
                sb.Append(whitespace);
        }

        /// <summary>
        /// Formats one reference in the engine's current style. A1 text needs sheet positions, so
        /// relative axes get ContextRow or ContextColumn added, plus TranslatedRowCount or
        /// TranslatedColumnCount when exporting and the engine's reference source is not the
        /// exported worksheet. Fixed axes are shifted by the context and absolute translation
        /// counts. R1C1 text keeps relative axes as offsets and shifts only the fixed axes.
        /// </summary>
        internal static void Unparse(FormulaEngine engine, StringBuilder sb, CellReference cellRef)
        {
            if (engine._isA1Reference)
            {
                // A RowCount or ColumnCount of zero falls back to these built-in sizes for
                // wrapping.
                int maxRowHeight = engine.RowCount == 0 ? 1048576 : engine.RowCount;
                int maxColumnWidth = engine.ColumnCount == 0 ? 16384 : engine.ColumnCount;

                bool isExportingCell = engine.IsExporting;

                switch (cellRef._relation)
                {
                    case CellRelation.ColumnRelative:
                        if (isExportingCell && engine.ReferenceSource != engine._cellExportedWorksheet)
                            cellRef = new CellReference(cellRef._row + engine.ContextTranslatedRowCount + engine.AbsTranslatedRowCount,
                                cellRef._column + engine.ContextColumn + engine.TranslatedColumnCount, CellRelation.ColumnRelative);
                        else
                            cellRef = new CellReference(cellRef._row + engine.ContextTranslatedRowCount + engine.AbsTranslatedRowCount,
                                cellRef._column + engine.ContextColumn, CellRelation.ColumnRelative);

                        // Wrapping folds an out-of-range column back into the grid. While
                        // exporting, the fixed width is added or subtracted once. Otherwise a
                        // modulo by the engine width is used; for example, width 100 turns 250
                        // into 50 and -3 into -3 % 100 + 100 = 97.
                        if (engine.IndexesWrappingEnabled)
                        {
                            if (isExportingCell)
                            {
                                if (cellRef._column >= 16384)
                                    cellRef._column -= 16384;
                                else if (cellRef._column < 0)
                                    cellRef._column += 16384;
                            }
                            else if (cellRef._column >= maxColumnWidth)
                                cellRef._column %= maxColumnWidth;
                            else if (cellRef._column < 0)
                                cellRef._column = cellRef._column % maxColumnWidth + maxColumnWidth;
                        }

                        break;
                    case CellRelation.RowRelative:
                        if (isExportingCell && engine.ReferenceSource != engine._cellExportedWorksheet)
                            cellRef = new CellReference(cellRef._row + engine.ContextRow + engine.TranslatedRowCount,
                                cellRef._column + engine.ContextTranslatedColumnCount + engine.AbsTranslatedColumnCount, CellRelation.RowRelative);
                        else
                            cellRef = new CellReference(cellRef._row + engine.ContextRow,
                                cellRef._column + engine.ContextTranslatedColumnCount + engine.AbsTranslatedColumnCount, CellRelation.RowRelative);

                        // The same wrapping rule is applied to the row, using the row sizes.
                        if (engine.IndexesWrappingEnabled)
                        {
                            if (isExportingCell)
                            {
                                if (cellRef._row >= 1048576)
                                    cellRef._row -= 1048576;
                                else if (cellRef._row < 0)
                                    cellRef._row += 1048576;
                            }
                            else if (cellRef._row >= maxRowHeight)
                                cellRef._row %= maxRowHeight;
                            else if (cellRef._row < 0)
                                cellRef._row = cellRef._row % maxRowHeight + maxRowHeight;
                        }
                        break;
                    case CellRelation.Relative:
                        if (isExportingCell && engine.ReferenceSource != engine._cellExportedWorksheet)
                            cellRef = new CellReference(cellRef._row + engine.ContextRow + engine.TranslatedRowCount,
                                cellRef._column + engine.ContextColumn + engine.TranslatedColumnCount, CellRelation.Relative);
                        else
                            cellRef = new CellReference(cellRef._row + engine.ContextRow,
                                cellRef._column + engine.ContextColumn, CellRelation.Relative);

                        // A fully relative reference wraps both axes independently under the same
                        // rules.
                        if (engine.IndexesWrappingEnabled)
                        {
                            if (isExportingCell)
                            {
                                if (cellRef._row >= 1048576)
                                    cellRef._row -= 1048576;
                                else if (cellRef._row < 0)
                                    cellRef._row += 1048576;

                                if (cellRef._column >= 16384)
                                    cellRef._column -= 16384;
                                else if (cellRef._column < 0)
                                    cellRef._column += 16384;
                            }
                            else
                            {
                                if (cellRef._row >= maxRowHeight)
                                    cellRef._row %= maxRowHeight;
                                else if (cellRef._row < 0)
                                    cellRef._row = cellRef._row % maxRowHeight + maxRowHeight;

                                if (cellRef._column >= maxColumnWidth)
                                    cellRef._column %= maxColumnWidth;
                                else if (cellRef._column < 0)
                                    cellRef._column = cellRef._column % maxColumnWidth + maxColumnWidth;
                            }
                        }
                        break;
                    default:
                        // An absolute reference only takes the context and absolute translation
                        // counts on both axes before being written.
                        cellRef = cellRef.Translate(engine.ContextTranslatedRowCount + engine.AbsTranslatedRowCount,
                            engine.ContextTranslatedColumnCount + engine.AbsTranslatedColumnCount);
                        break;
                }

                FormulaEngine.UnparseA1Reference(ref cellRef, sb);
            }
            else
            {
                // In R1C1 mode, fixed axes move by the combined translation counts, and a Relative
                // reference is left as stored. When both counts are zero, the reference is written
                // as it is.
                int translatedRows = engine.ContextTranslatedRowCount + engine.AbsTranslatedRowCount;
                int translatedColumns = engine.ContextTranslatedColumnCount + engine.AbsTranslatedColumnCount;
                if (translatedRows != 0 || translatedColumns != 0)
                {
                    switch (cellRef._relation)
                    {
                        case CellRelation.ColumnRelative:
                            cellRef = cellRef.Translate(translatedRows, 0);
                            break;
                        case CellRelation.RowRelative:
                            cellRef = cellRef.Translate(0, translatedColumns);
                            break;
                        case CellRelation.Relative:
                            break;
                        default:
                            cellRef = cellRef.Translate(translatedRows, translatedColumns);
                            break;
                    }
                    FormulaEngine.UnparseR1C1Reference(ref cellRef, sb);
                }
                else
                {
                    FormulaEngine.UnparseR1C1Reference(ref cellRef, sb);
                }
            }
        }

        /// <summary>
        /// Resolves the reference against the given row and column. When the resulting cell lies
        /// inside the worksheet, it returns that cell's display number format id and sets
        /// isFromCell. Targets outside the sheet, including negative ones, give 0 with isFromCell
        /// false.
        /// </summary>
        internal override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
        {
            var absCell = ConstantValue.ToAbsolute(row, column);
            int cellRefRow = absCell.Row;
            int cellRefColumn = absCell.Column;
            if (cellRefRow >= 0 && cellRefRow < worksheet.RowCount && cellRefColumn >= 0 && cellRefColumn < worksheet.ColumnCount)
            {
                isFromCell = true;
                return worksheet.GetDisplayNumberFormatId(cellRefRow, cellRefColumn);
            }

            isFromCell = false;
            return 0;
        }

        /// <summary>
        /// A single cell reference is returned as it is rather than being wrapped in an implicit
        /// intersection operator.
        /// </summary>
        internal override Expression AddImplicitIntersectionOperator()
        {
            return this;
        }
    }
}
