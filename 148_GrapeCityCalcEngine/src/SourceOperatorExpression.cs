/*
 * Represents a formula qualifier of the form `source!reference`. The left operand names a
 * worksheet, workbook or other reference source, and the right operand (a cell, range, defined
 * name, table reference or other expression) is resolved against it. The static Create factory
 * decides the node type for each operand pair. Qualified cells and ranges become constant operator
 * nodes, unknown sources become error nodes, and some qualifiers are folded away entirely. The
 * adjust methods (insert or remove rows and columns, move, swap, translate, sheet copy) recurse
 * into the right operand while `ContextSource` in the shared `AdjustExpressionData` is temporarily
 * switched to the left source, then rebuild through Create when anything changed. Unparse and the
 * evaluation methods follow the same left-then-right order, and whitespace around the pair lives
 * on the outer node rather than on its operands.
 */
using System;
using System.Text;

namespace GrapeCity.CalcEngine;

/// <summary>
/// Create builds this class only in its fallback cases. Qualified cells, ranges, errors, defined
/// names and 3D ranges are given other node types, so a node of this class usually holds operands
/// that Create could not specialise.
/// </summary>
internal class SourceOperatorExpression : ReferenceOperatorExpression
{
    /// <summary>
    /// Every instance gets the SourceOperator type and the DataReferenceSource flag, whatever its
    /// operands are.
    /// </summary>
    internal SourceOperatorExpression(Expression leftExpr, Expression rightExpr)
        : base(leftExpr, rightExpr, ExpressionTypes.SourceOperator, ExpressionFlags.DataReferenceSource)
    {
    }

    protected internal sealed override string Symbol
    {
        // The separator text for this operator; Unparse below appends the same character directly.
        get { return "!"; }
    }

    public override int GetHashCode()
    {
        // The hash combines two parts: type and flags, then the two operand hashes. Two nodes with
        // equal flags and operands whose hashes match therefore hash equally, whatever their
        // whitespace.
        return MathOptimizer.ComputeHash(
            MathOptimizer.ComputeHash((int)ExpressionTypes.SourceOperator, (int)_exprFlags),
            MathOptimizer.ComputeHash(_leftExpr.GetHashCode(), _rightExpr.GetHashCode()));
    }

    protected internal override Expression Clone(FormulaEngine engine)
    {
        // This is a shallow copy: both operands are shared with the original, and the engine
        // argument is not used. The constructor does not set whitespace, so it is copied by hand.
        Expression expression = new SourceOperatorExpression(_leftExpr, _rightExpr);
        expression._prefixWhitespace = _prefixWhitespace;
        expression._suffixWhitespace = _suffixWhitespace;
        return expression;
    }

    internal override Expression CloneDeeply(FormulaEngine engine)
    {
        // A deep clone clones the left operand first, because its result decides the source
        // against which the right operand is cloned and rebuilt.
        Expression leftExpr = _leftExpr.CloneDeeply(engine);
        // If the cloned source turned into an error, that error expression replaces the whole
        // pair. The right operand and this node's whitespace are dropped.
        if (leftExpr._exprType == ExpressionTypes.CalcError)
        {
            return leftExpr;
        }
        // From here on, the left clone is assumed to be a reference-source constant.
        IReferenceSource oldSource = engine.ReferenceSource;
        engine.ReferenceSource = ((ConstantExpression<IReferenceSource>)leftExpr).ConstantValue;
        // C# evaluates arguments left to right, so `_rightExpr.CloneDeeply` runs after
        // `engine.ReferenceSource` was switched above. The right operand is cloned, and Create is
        // called, with the left source as the current source.
        leftExpr = SourceOperatorExpression.Create(engine, ref leftExpr, _rightExpr.CloneDeeply(engine));
        // The engine's previous source is restored only after Create, so the rest of the formula
        // is cloned against the original source again.
        engine.ReferenceSource = oldSource;
        // Create moves whitespace from the operands to its result. This node's own whitespace is
        // copied on top so that the clone keeps the outer spacing.
        leftExpr._prefixWhitespace = _prefixWhitespace;
        leftExpr._suffixWhitespace = _suffixWhitespace;
        return leftExpr;
    }

    /// <summary>
    /// Column insertion touches only the right operand. The left source never shifts, but the right
    /// operand must be adjusted in the coordinate space of that source. The result is a new node
    /// only when the right operand changed; otherwise `this` is returned, so unaffected formulas
    /// keep their existing tree.
    /// </summary>
    internal override Expression InsertColumns(ref AdjustExpressionData adjustData)
    {
        // A defined name on the right is adjusted without switching the context source (see the
        // else branch below).
        if (_rightExpr._exprType != ExpressionTypes.DefinedName)
        {
            // Only a reference-source constant on the left is handled. Any other left operand,
            // such as a 3D operator or an error, leaves the node unchanged.
            if (_leftExpr._exprType == ExpressionTypes.ReferenceSource)
            {
                // Without the ExternalReference flag, the source is local to the workbook set.
                if ((_leftExpr._exprFlags & ExpressionFlags.ExternalReference) == 0)
                {
                    IReferenceSource source = ((ConstantExpression<IReferenceSource>)_leftExpr).ConstantValue;
                    // The right operand is adjusted in three cases: the change happens on this
                    // node's own source; the change happens on the sheet that holds the formula
                    // cell; or the right operand contains a defined name, whose definition may
                    // point anywhere.
                    if (((object)adjustData.ChangingSource == (object)source) ||
                        ((object)adjustData.ChangingSource == (object)adjustData.CellSource) ||
                        _rightExpr.ContainsDefinedName())
                    {
                        // The value of `ReferenceSource` is saved before the switch and written
                        // back into `ContextSource` after the recursive call. The `ref` parameter
                        // shares these fields with the caller, so leaving the switched value would
                        // make later siblings adjust against the wrong sheet.
                        IReferenceSource previousSource = adjustData.ReferenceSource;
                        adjustData.ContextSource = source;
                        Expression rightExpr = _rightExpr.InsertColumns(ref adjustData);
                        adjustData.ContextSource = previousSource;
                        // Reference identity is compared. An unchanged right operand comes back as
                        // the same object.
                        if ((object)rightExpr != (object)_rightExpr)
                        {
                            // `_leftExpr` is passed by ref because Create may replace the left
                            // operand, and it moves the operand's prefix whitespace onto the new
                            // node.
                            return SourceOperatorExpression.Create(adjustData.Engine, ref _leftExpr, rightExpr);
                        }
                    }
                }
                else
                {
                    // For an external source, the worksheet is taken from the left operand. When
                    // the left is not a worksheet (for example a workbook), it is taken from the
                    // sheet that owns the table of a structured reference.
                    ICalcWorksheet sheet = ((ConstantExpression<IReferenceSource>)_leftExpr).ConstantValue as ICalcWorksheet;
                    if (sheet == null && _rightExpr._exprType == ExpressionTypes.StructuredReference)
                    {
                        sheet = ((StructuredReferenceExpression)_rightExpr).StructuredObject.ReferenceSource as ICalcWorksheet;
                    }
                    // `IsReferredTo` decides whether the external sheet corresponds to the
                    // changing source. The other two triggers are the same as in the local branch.
                    if (((sheet != null) && sheet.IsReferredTo(adjustData.ChangingSource)) ||
                        ((object)adjustData.ChangingSource == (object)adjustData.CellSource) ||
                        _rightExpr.ContainsDefinedName())
                    {
                        IReferenceSource previousSource = adjustData.ReferenceSource;
                        // The context is the associated local worksheet when one exists, otherwise
                        // the external sheet itself. It is null when no worksheet could be found.
                        adjustData.ContextSource = (IReferenceSource)sheet?.AssociatedWorksheet ?? sheet;
                        Expression rightExpr = _rightExpr.InsertColumns(ref adjustData);
                        adjustData.ContextSource = previousSource;
                        if ((object)rightExpr != (object)_rightExpr)
                        {
                            return SourceOperatorExpression.Create(adjustData.Engine, ref _leftExpr, rightExpr);
                        }
                    }
                }
            }
        }
        else
        {
            // A defined name is adjusted with the caller's context unchanged. The name keeps its
            // own scope and is not read inside the qualifying source.
            Expression rightExpr = _rightExpr.InsertColumns(ref adjustData);
            if ((object)rightExpr != (object)_rightExpr)
            {
                return SourceOperatorExpression.Create(adjustData.Engine, ref _leftExpr, rightExpr);
            }
        }
        return this;
    }

    /// <summary>
    /// Same flow as InsertColumns, with the same triggers and the same context switch. The one
    /// difference is in the external branch below.
    /// </summary>
    internal override Expression RemoveColumns(ref AdjustExpressionData adjustData)
    {
        if (_rightExpr._exprType != ExpressionTypes.DefinedName)
        {
            if (_leftExpr._exprType == ExpressionTypes.ReferenceSource)
            {
                if ((_leftExpr._exprFlags & ExpressionFlags.ExternalReference) == 0)
                {
                    IReferenceSource source = ((ConstantExpression<IReferenceSource>)_leftExpr).ConstantValue;
                    if (((object)adjustData.ChangingSource == (object)source) ||
                        ((object)adjustData.ChangingSource == (object)adjustData.CellSource) ||
                        _rightExpr.ContainsDefinedName())
                    {
                        IReferenceSource previousSource = adjustData.ReferenceSource;
                        adjustData.ContextSource = source;
                        Expression rightExpr = _rightExpr.RemoveColumns(ref adjustData);
                        adjustData.ContextSource = previousSource;
                        if ((object)rightExpr != (object)_rightExpr)
                        {
                            return SourceOperatorExpression.Create(adjustData.Engine, ref _leftExpr, rightExpr);
                        }
                    }
                }
                else
                {
                    // The left source is kept in a local so that it can serve as the context when
                    // no worksheet is found.
                    IReferenceSource source = ((ConstantExpression<IReferenceSource>)_leftExpr).ConstantValue;
                    ICalcWorksheet sheet = source as ICalcWorksheet;
                    if (sheet == null && _rightExpr._exprType == ExpressionTypes.StructuredReference)
                    {
                        sheet = ((StructuredReferenceExpression)_rightExpr).StructuredObject.ReferenceSource as ICalcWorksheet;
                    }
                    if (((sheet != null) && sheet.IsReferredTo(adjustData.ChangingSource)) ||
                        ((object)adjustData.ChangingSource == (object)adjustData.CellSource) ||
                        _rightExpr.ContainsDefinedName())
                    {
                        IReferenceSource previousSource = adjustData.ReferenceSource;
                        // If no worksheet was found, the context becomes the left operand's source
                        // rather than null. Otherwise it is the associated worksheet, falling back
                        // to the sheet itself.
                        adjustData.ContextSource = sheet == null ? source : (IReferenceSource)sheet.AssociatedWorksheet ?? sheet;
                        Expression rightExpr = _rightExpr.RemoveColumns(ref adjustData);
                        adjustData.ContextSource = previousSource;
                        if ((object)rightExpr != (object)_rightExpr)
                        {
                            return SourceOperatorExpression.Create(adjustData.Engine, ref _leftExpr, rightExpr);
                        }
                    }
                }
            }
        }
        else
        {
            Expression rightExpr = _rightExpr.RemoveColumns(ref adjustData);
            if ((object)rightExpr != (object)_rightExpr)
            {
                return SourceOperatorExpression.Create(adjustData.Engine, ref _leftExpr, rightExpr);
            }
        }
        return this;
    }

    /// <summary>
    /// Same flow as InsertColumns, applied to row insertion. In the external branch, the context
    /// falls back to the sheet itself and can be null.
    /// </summary>
    internal override Expression InsertRows(ref AdjustExpressionData adjustData)
    {
        if (_rightExpr._exprType != ExpressionTypes.DefinedName)
        {
            if (_leftExpr._exprType == ExpressionTypes.ReferenceSource)
            {
                if ((_leftExpr._exprFlags & ExpressionFlags.ExternalReference) == 0)
                {
                    IReferenceSource source = ((ConstantExpression<IReferenceSource>)_leftExpr).ConstantValue;
                    if (((object)adjustData.ChangingSource == (object)source) ||
                        ((object)adjustData.ChangingSource == (object)adjustData.CellSource) ||
                        _rightExpr.ContainsDefinedName())
                    {
                        IReferenceSource previousSource = adjustData.ReferenceSource;
                        adjustData.ContextSource = source;
                        Expression rightExpr = _rightExpr.InsertRows(ref adjustData);
                        adjustData.ContextSource = previousSource;
                        if ((object)rightExpr != (object)_rightExpr)
                        {
                            return SourceOperatorExpression.Create(adjustData.Engine, ref _leftExpr, rightExpr);
                        }
                    }
                }
                else
                {
                    ICalcWorksheet sheet = ((ConstantExpression<IReferenceSource>)_leftExpr).ConstantValue as ICalcWorksheet;
                    if (sheet == null && _rightExpr._exprType == ExpressionTypes.StructuredReference)
                    {
                        sheet = ((StructuredReferenceExpression)_rightExpr).StructuredObject.ReferenceSource as ICalcWorksheet;
                    }
                    if (((sheet != null) && sheet.IsReferredTo(adjustData.ChangingSource)) ||
                        ((object)adjustData.ChangingSource == (object)adjustData.CellSource) ||
                        _rightExpr.ContainsDefinedName())
                    {
                        IReferenceSource previousSource = adjustData.ReferenceSource;
                        adjustData.ContextSource = (IReferenceSource)sheet?.AssociatedWorksheet ?? sheet;
                        Expression rightExpr = _rightExpr.InsertRows(ref adjustData);
                        adjustData.ContextSource = previousSource;
                        if ((object)rightExpr != (object)_rightExpr)
                        {
                            return SourceOperatorExpression.Create(adjustData.Engine, ref _leftExpr, rightExpr);
                        }
                    }
                }
            }
        }
        else
        {
            Expression rightExpr = _rightExpr.InsertRows(ref adjustData);
            if ((object)rightExpr != (object)_rightExpr)
            {
                return SourceOperatorExpression.Create(adjustData.Engine, ref _leftExpr, rightExpr);
            }
        }
        return this;
    }

    /// <summary>
    /// Same flow as RemoveColumns, applied to row removal.
    /// </summary>
    internal override Expression RemoveRows(ref AdjustExpressionData adjustData)
    {
        if (_rightExpr._exprType != ExpressionTypes.DefinedName)
        {
            if (_leftExpr._exprType == ExpressionTypes.ReferenceSource)
            {
                if ((_leftExpr._exprFlags & ExpressionFlags.ExternalReference) == 0)
                {
                    IReferenceSource source = ((ConstantExpression<IReferenceSource>)_leftExpr).ConstantValue;
                    if (((object)adjustData.ChangingSource == (object)source) ||
                        ((object)adjustData.ChangingSource == (object)adjustData.CellSource) ||
                        _rightExpr.ContainsDefinedName())
                    {
                        IReferenceSource previousSource = adjustData.ReferenceSource;
                        adjustData.ContextSource = source;
                        Expression rightExpr = _rightExpr.RemoveRows(ref adjustData);
                        adjustData.ContextSource = previousSource;
                        if ((object)rightExpr != (object)_rightExpr)
                        {
                            return SourceOperatorExpression.Create(adjustData.Engine, ref _leftExpr, rightExpr);
                        }
                    }
                }
                else
                {
                    IReferenceSource source = ((ConstantExpression<IReferenceSource>)_leftExpr).ConstantValue;
                    ICalcWorksheet sheet = source as ICalcWorksheet;
                    if (sheet == null && _rightExpr._exprType == ExpressionTypes.StructuredReference)
                    {
                        // Here the fallback source is also replaced, so when the table's source is
                        // not a worksheet, that table source (not the left operand) becomes the
                        // context.
                        source = ((StructuredReferenceExpression)_rightExpr).StructuredObject.ReferenceSource;
                        sheet = source as ICalcWorksheet;
                    }
                    if (((sheet != null) && sheet.IsReferredTo(adjustData.ChangingSource)) ||
                        ((object)adjustData.ChangingSource == (object)adjustData.CellSource) ||
                        _rightExpr.ContainsDefinedName())
                    {
                        IReferenceSource previousSource = adjustData.ReferenceSource;
                        // When no worksheet was found, the source chosen above is the context.
                        // Otherwise it is the associated worksheet or the sheet itself.
                        adjustData.ContextSource = sheet == null ? source : (IReferenceSource)sheet.AssociatedWorksheet ?? sheet;
                        Expression rightExpr = _rightExpr.RemoveRows(ref adjustData);
                        adjustData.ContextSource = previousSource;
                        if ((object)rightExpr != (object)_rightExpr)
                        {
                            return SourceOperatorExpression.Create(adjustData.Engine, ref _leftExpr, rightExpr);
                        }
                    }
                }
            }
        }
        else
        {
            Expression rightExpr = _rightExpr.RemoveRows(ref adjustData);
            if ((object)rightExpr != (object)_rightExpr)
            {
                return SourceOperatorExpression.Create(adjustData.Engine, ref _leftExpr, rightExpr);
            }
        }
        return this;
    }

    internal override ExpressionFlags ReturnedType()
    {
        // The qualifier does not change the kind of value produced, so the right operand alone
        // determines the returned type.
        return _rightExpr.ReturnedType();
    }

    internal override ExpressionFlags GuessReturnTypeCore()
    {
        return _rightExpr.GuessReturnTypeCore();
    }

    /// <summary>
    /// The instance form writes this node with its own right operand.
    /// </summary>
    protected internal override void Unparse(FormulaEngine engine, StringBuilder sb)
    {
        SourceOperatorExpression.Unparse(engine, sb, this, _rightExpr);
    }

    /// <summary>
    /// The right operand is a separate argument, so the text written after the separator need not
    /// be `sourceOpExpr`'s own right field. Only the left operand and whitespace are read from
    /// `sourceOpExpr`.
    /// </summary>
    internal static void Unparse(FormulaEngine engine, StringBuilder sb, SourceOperatorExpression sourceOpExpr, Expression _rightExpr)
    {
        string whitespace = sourceOpExpr._prefixWhitespace;
        if (whitespace != null)
        {
            sb.Append(whitespace);
        }
        Expression sourceExpr = sourceOpExpr._leftExpr;
        sourceExpr.Unparse(engine, sb);
        // Both flags start true. Only an error on the left can clear them.
        bool appendSeparator = true;
        bool unparseRight = true;
        // The left operand has already written its error text. What follows depends on the error.
        // For #REF! during export, nothing follows it. For #NAME?, #N/A and the getting-data
        // error, the separator and right operand are written as usual. For any other error, the
        // right operand is appended with no separator.
        if (sourceExpr._exprType == ExpressionTypes.CalcError)
        {
            CalcError error = ((ErrorExpression)sourceExpr).ConstantValue;
            if (error == CalcError.Reference && engine.IsExporting)
            {
                appendSeparator = false;
                unparseRight = false;
            }
            else if (error != CalcError.Name && error != CalcError.NotAvailable && error != CalcError.GettingData)
            {
                appendSeparator = false;
            }
        }
        if (appendSeparator)
        {
            sb.Append('!');
        }
        if (unparseRight)
        {
            // Only a reference-source constant on the left changes how the right operand is
            // written. For every other left operand, the right operand is written in the current
            // context.
            if (sourceExpr._exprType == ExpressionTypes.ReferenceSource)
            {
                if ((sourceExpr._exprFlags & ExpressionFlags.ExternalReference) == 0)
                {
                    // For a local source, the engine context moves to that source while row and
                    // column stay the same. Relative references in the right operand are then
                    // written as seen from the qualifying sheet. ExitContext must pair with this
                    // call.
                    engine.EnterContext(((ConstantExpression<IReferenceSource>)sourceExpr).ConstantValue, engine.ContextRow, engine.ContextColumn);
                    _rightExpr.Unparse(engine, sb);
                    engine.ExitContext();
                }
                else
                {
                    // For an external source, full-syntax output is switched off while the right
                    // operand is written, then the previous flag value is restored.
                    bool oldIsRequiredFullSyntax = engine.IsRequiredFullSyntax;
                    engine.IsRequiredFullSyntax = false;
                    _rightExpr.Unparse(engine, sb);
                    engine.IsRequiredFullSyntax = oldIsRequiredFullSyntax;
                }
            }
            else
            {
                _rightExpr.Unparse(engine, sb);
            }
        }
        whitespace = sourceOpExpr._suffixWhitespace;
        if (whitespace != null)
        {
            sb.Append(whitespace);
        }
    }

    /// <summary>
    /// Rewrites the qualifier when formulas move between workbooks (and possibly between workbook
    /// sets). The left source is re-resolved in the target workbook, and the right operand is
    /// translated inside it. Both the source expression and the right operand may change. When the
    /// source resolves to nothing useful, the qualifier can be dropped and only the translated
    /// right operand returned.
    /// </summary>
    internal override Expression Translate(ref AdjustExpressionData adjustData)
    {
        Expression source = _leftExpr;
        Expression rightExpr = null;
        if (_rightExpr._exprType != ExpressionTypes.DefinedName)
        {
            // Outside the defined-name case, the left operand is assumed to be a reference-source
            // constant.
            IReferenceSource dependentSource = ((ConstantExpression<IReferenceSource>)source).ConstantValue;
            // This is set when the right operand was already translated in the unresolved-source
            // branch, so it is not translated twice.
            bool isTranslated = false;
            ICalcWorksheet sheet = dependentSource as ICalcWorksheet;
            if (sheet != null)
            {
                ICalcWorkbook changingWorkbook = adjustData.ChangingSource.Workbook;
                // Nothing is re-resolved while the sheet already belongs to the changing workbook.
                if (sheet.Workbook != changingWorkbook)
                {
                    FormulaEngine engine = changingWorkbook.FormulaEngine;
                    bool isResolved = true;
                    // When copying to another workbook set, the sheet is looked up by name in the
                    // target engine. An external sheet is looked up with its workbook name; a
                    // local sheet is looked up by sheet name only.
                    if (adjustData.IsCopyingToOtherWorkbookSet)
                    {
                        if (sheet.IsExternal())
                        {
                            dependentSource = engine.ResolveReferenceSource(null, sheet.Workbook.Name, sheet.Name); // external or local
                        }
                        else
                        {
                            dependentSource = engine.ResolveReferenceSource(null, null, sheet.Name); // external or local
                        }
                        // An unresolved sheet becomes an undefined placeholder that keeps the
                        // names. In that case `isResolved` stays false, so no reference expression
                        // is requested from the placeholder.
                        if (dependentSource == null)
                        {
                            dependentSource = new UndefinedReferenceSource(sheet.Name);
                            if (sheet.IsExternal())
                            {
                                source = new UndefinedReferenceSourceExpression(sheet.Workbook.Name, sheet.Name);
                            }
                            else
                            {
                                source = new UndefinedReferenceSourceExpression(sheet.Name);
                            }
                            isResolved = false;
                        }
                    }
                    else if (sheet.IsExternal())
                    {
                        // try 'associated' worksheet
                        ICalcWorksheet associated = sheet.AssociatedWorksheet;
                        if ((associated != null) && (associated.Workbook == changingWorkbook))
                        {
                            dependentSource = associated;
                        }
                    }
                    if (isResolved)
                    {
                        // The source expression is rebuilt through the target workbook's engine.
                        // The source is read back from that expression, so later steps use exactly
                        // the object the expression carries.
                        source = dependentSource.GetReferenceExpression(engine);
                        dependentSource = ((ConstantExpression<IReferenceSource>)source).ConstantValue;
                    }
                }
            }
            else
            {
                ICalcWorkbook book = dependentSource as ICalcWorkbook;
                if (book != null)
                {
                    // A workbook qualifier whose associated workbook is the changing workbook is
                    // dropped. A null source makes the method return the translated right operand
                    // alone.
                    if (book.AssociatedWorkbook == adjustData.ChangingSource.Workbook)
                    {
                        source = null;
                    }
                    else if (adjustData.IsCopyingToOtherWorkbookSet)
                    {
                        ICalcWorkbook changingWorkbook = adjustData.ChangingSource.Workbook;
                        FormulaEngine engine = changingWorkbook.FormulaEngine;
                        // When copying to another set, the workbook is looked up by name only. If
                        // nothing is found, an undefined source expression keeps the workbook
                        // name.
                        dependentSource = engine.ResolveReferenceSource(null, book.Name, null); // external -> external or local
                        if (dependentSource == null)
                        {
                            source = new UndefinedReferenceSourceExpression(book.Name, null);
                        }
                        else
                        {
                            source = dependentSource.GetReferenceExpression(engine);
                        }
                    }
                }
                else if (dependentSource == null)
                {
                    // A null source held in an undefined placeholder gets one more lookup by sheet
                    // name in the changing workbook's engine.
                    UndefinedReferenceSourceExpression undefinedExpr = source as UndefinedReferenceSourceExpression;
                    if (undefinedExpr != null)
                    {
                        dependentSource = adjustData.ChangingSource.Workbook.FormulaEngine.ResolveReferenceSource(null, null, undefinedExpr._sheetName);
                        if (dependentSource != null)
                        {
                            source = dependentSource.GetReferenceExpression(adjustData.Engine);
                        }
                        else
                        {
                            // If the lookup still fails, the right operand is translated in the
                            // current context, and the qualifier is kept as the placeholder.
                            rightExpr = _rightExpr.Translate(ref adjustData);
                            isTranslated = true;
                        }
                    }
                }
            }
            if (!isTranslated)
            {
                // The right operand is translated with the re-resolved source as context. As in
                // the other adjust methods, the saved `ReferenceSource` value is written back to
                // `ContextSource` afterwards.
                IReferenceSource saveSource = adjustData.ReferenceSource;
                adjustData.ContextSource = dependentSource;
                rightExpr = _rightExpr.Translate(ref adjustData);
                adjustData.ContextSource = saveSource;
                // The qualifier is dropped and the right operand returned alone in two cases: the
                // source was removed above, or the translated right operand is a #REF! error and
                // the source is not a worksheet.
                if ((source == null) ||
                    ((rightExpr._exprType == ExpressionTypes.CalcError) && ((ErrorExpression)rightExpr).ConstantValue == CalcError.Reference && ((((object)dependentSource is ICalcWorksheet) == false))))
                {
                    return rightExpr;
                }
            }
        }
        else
        {
            rightExpr = _rightExpr.Translate(ref adjustData);
        }

        // The node is rebuilt if either operand changed, keeping this node's outer whitespace.
        // Otherwise the original node is reused.
        if ((rightExpr != _rightExpr) || ((object)source != (object)_leftExpr))
        {
            source = SourceOperatorExpression.Create(adjustData.Engine, ref source, rightExpr);
            source._prefixWhitespace = _prefixWhitespace;
            source._suffixWhitespace = _suffixWhitespace;
            return source;
        }
        return this;
    }

    internal override Expression OnStructuredReferenceChanged(ref AdjustExpressionData adjustData)
    {
        // The base class adjusts both operands. Only a changed result needs to be rebuilt here.
        ReferenceOperatorExpression expr = (ReferenceOperatorExpression)base.OnStructuredReferenceChanged(ref adjustData);
        if ((object)expr == (object)this)
        {
            return this;
        }

        // Create runs inside the evaluation context of the adjusted cell, because it may resolve
        // names and references (for example cell text used as a sheet name) against the current
        // context. The `true` arguments pair EnterContext with ExitContext.
        adjustData.EvaluationContext.EnterContext(adjustData.ReferenceSource, adjustData.ContextRow, adjustData.ContextColumn, true);
        Expression result = SourceOperatorExpression.Create(adjustData.Engine, ref expr._leftExpr, expr._rightExpr);
        adjustData.EvaluationContext.ExitContext(true);
        return result;
    }

    /// <summary>
    /// Handles a sheet being copied, and otherwise any change in the position of reference sources.
    /// For a sheet copy, a qualifier pointing to a copied sheet is retargeted to the copy. Other
    /// changes are handled by the base class and rebuilt through Create.
    /// </summary>
    internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
    {
        Expression expr;
        if (adjustData.Type == AdjustType.CopyWorksheet)
        {
            expr = null;
            // The formula cell lives on the target sheet of the copy. A qualifier that names the
            // sheet being copied is pointed at the target instead.
            if (adjustData.CellSource == adjustData.TargetSource)
            {
                // Only reference-source constants carrying the DataReferenceSource flag are
                // retargeted. Anything else is kept as it is.
                if (_leftExpr._exprType != ExpressionTypes.ReferenceSource || (_leftExpr._exprFlags & ExpressionFlags.DataReferenceSource) == 0)
                {
                    return this;
                }

                if (((ReferenceSourceExpression)_leftExpr).ConstantValue == adjustData.ChangingSource)
                {
                    expr = new SourceOperatorExpression(adjustData.TargetSourceExpression, _rightExpr);
                }
            }
            if (expr == null)
            {
                // This retargeting applies only when a group of sheets is copied and the formula's
                // own sheet is one of the copies. `RefSources` and `CopiedRefSources` are parallel
                // arrays of originals and their copies.
                if ((adjustData.RefSources != null) && (_leftExpr._exprType == ExpressionTypes.ReferenceSource) && (_leftExpr._exprFlags & ExpressionFlags.DataReferenceSource) != 0 && (adjustData.CellSource != null) && Array.IndexOf(adjustData.CopiedRefSources, adjustData.CellSource.OwnerWorksheet) != -1)
                {
                    IReferenceSource source = ((ReferenceSourceExpression)_leftExpr).ConstantValue;
                    int index;
                    // An external sheet is matched through its associated worksheet, because the
                    // arrays hold local sheets.
                    if (source is ICalcWorksheet sheet && sheet.IsExternal())
                    {
                        index = Array.IndexOf(adjustData.RefSources, sheet.AssociatedWorksheet);
                    }
                    else
                    {
                        index = Array.IndexOf(adjustData.RefSources, source);
                    }
                    // A qualifier naming a sheet that was not part of the copy keeps pointing at
                    // the original sheet.
                    if (index < 0)
                    {
                        return this;
                    }
                    // Example: with `RefSources` = [S1, S2] and `CopiedRefSources` = [S1c, S2c], a
                    // copied formula reading S2!A1 finds index 1 and becomes S2c!A1. The right
                    // operand is shared, not cloned.
                    IReferenceSource copied = adjustData.CopiedRefSources[index];
                    expr = new SourceOperatorExpression(copied.GetReferenceExpression(adjustData.Engine), _rightExpr);
                }
                else
                {
                    return this;
                }
            }
        }
        else
        {
            ReferenceOperatorExpression expr1 = (ReferenceOperatorExpression)base.OnReferenceSourcePositionChanged(ref adjustData);
            if (expr1 == this)
            {
                return this;
            }

            adjustData.EvaluationContext.EnterContext(adjustData.ReferenceSource, adjustData.ContextRow, adjustData.ContextColumn, true);
            Expression result1 = SourceOperatorExpression.Create(adjustData.Engine, ref expr1._leftExpr, expr1._rightExpr);
            adjustData.EvaluationContext.ExitContext(true);
            // Create can return null when it turns the left operand into a 3D operator. In that
            // case the base result is used.
            expr = result1 ?? expr1;
        }
        // Every rebuilt node gets this node's outer whitespace.
        expr._prefixWhitespace = _prefixWhitespace;
        expr._suffixWhitespace = _suffixWhitespace;
        return expr;
    }

    /// <summary>
    /// Moves a block of cells. The right operand is moved in the coordinate space of the qualifying
    /// source. If the moved cells end up on another sheet or in another workbook, the qualifier is
    /// pointed at the destination. Early returns restore `ContextSource` themselves, because the
    /// caller shares `adjustData` by ref.
    /// </summary>
    internal override Expression Move(ref AdjustExpressionData adjustData)
    {
        Expression source = _leftExpr;
        Expression rightExpr = _rightExpr;
        if (rightExpr._exprType != ExpressionTypes.DefinedName)
        {
            if (source._exprType == ExpressionTypes.ReferenceSource)
            {
                if ((source._exprFlags & ExpressionFlags.ExternalReference) == 0)
                {
                    IReferenceSource dependentSource = ((ConstantExpression<IReferenceSource>)source).ConstantValue;
                    if (((object)adjustData.ChangingSource == (object)dependentSource) ||
                        ((object)adjustData.ChangingSource == (object)adjustData.CellSource) ||
                        rightExpr.ContainsDefinedName())
                    {
                        IReferenceSource previousSource = adjustData.ReferenceSource;
                        adjustData.ContextSource = dependentSource;
                        bool oldPreventDetectExternalReferencing = adjustData._preventDetectExternalReferencing;
                        // External-reference detection is suppressed while the right operand is
                        // moved under a switched context, then restored to its previous value.
                        adjustData._preventDetectExternalReferencing = true;
                        Expression newRightExpr = rightExpr.Move(ref adjustData);
                        adjustData._preventDetectExternalReferencing = oldPreventDetectExternalReferencing;
                        if ((object)newRightExpr != (object)rightExpr)
                        {
                            // If the moved right operand already carries its own qualifier for the
                            // target source, it replaces this node.
                            if (newRightExpr._exprType == ExpressionTypes.SourceOperator)
                            {
                                SourceOperatorExpression newRightOpExpr = (SourceOperatorExpression)newRightExpr;

                                if ((((ConstantExpression<IReferenceSource>)newRightOpExpr._leftExpr).ConstantValue == adjustData.TargetSource))
                                {
                                    adjustData.ContextSource = previousSource;
                                    newRightExpr._prefixWhitespace = _prefixWhitespace;
                                    newRightExpr._suffixWhitespace = _suffixWhitespace;
                                    return newRightExpr;
                                }
                            }
                            else
                            {
                                bool isInTargetSource = false;
                                dependentSource = ((ConstantExpression<IReferenceSource>)source).ConstantValue;
                                // The containment test applies only when this node's sheet is the
                                // one being moved from and the destination is a different source.
                                if ((dependentSource == adjustData.ChangingSource) && (dependentSource != adjustData.TargetSource))
                                {
                                    switch (rightExpr._exprType)
                                    {
                                        case ExpressionTypes.CellReference:
                                            // Relative references are made absolute against the
                                            // formula's context row and column before testing.
                                            // Example: relative A1 evaluated from context row 4,
                                            // column 2 is checked at its absolute position. Other
                                            // right-operand types are never treated as inside the
                                            // moved area.
                                            CellReference cell = ((CellReferenceExpression)rightExpr).ConstantValue.ToAbsolute(adjustData.ContextRow, adjustData.ContextColumn);
                                            isInTargetSource = adjustData.IsCellInSource(cell.Row, cell.Column);
                                            break;
                                        case ExpressionTypes.RangeReference:
                                            RangeReference r = ((RangeReferenceExpression)rightExpr).ConstantValue.ToAbsolute(adjustData.ContextRow, adjustData.ContextColumn);
                                            isInTargetSource = adjustData.IsRangeInSource(ref r);
                                            break;
                                    }
                                }
                                ICalcWorksheet sheet = dependentSource as ICalcWorksheet;
                                if (sheet != null)
                                {
                                    ICalcWorkbook sourceWorkbook = sheet.Workbook;
                                    ICalcWorkbook changingWorkbook = adjustData.TargetSource.Workbook;
                                    // When the destination is in another workbook, the qualifier
                                    // is rebuilt through that workbook's engine. It names the
                                    // target if the referenced cells were moved, and the original
                                    // sheet otherwise.
                                    if (sourceWorkbook != changingWorkbook)
                                    {
                                        source = (isInTargetSource ? (IReferenceSource)adjustData.TargetSource : dependentSource).GetReferenceExpression(changingWorkbook.FormulaEngine);
                                    }
                                    else if ((dependentSource == adjustData.ChangingSource) && (dependentSource != adjustData.TargetSource))
                                    {
                                        // In the same workbook, the qualifier changes only if the
                                        // referenced cells moved to the target sheet.
                                        if (isInTargetSource)
                                        {
                                            source = ((IReferenceSource)(adjustData.TargetSource)).GetReferenceExpression(sourceWorkbook.FormulaEngine);
                                        }
                                    }
                                }
                                adjustData.ContextSource = previousSource;
                                // `source` may still be the original left operand here. Create
                                // then rebuilds the pair around the moved right operand.
                                Expression result = SourceOperatorExpression.Create(adjustData.Engine, ref source, newRightExpr);
                                result._prefixWhitespace = _prefixWhitespace;
                                result._suffixWhitespace = _suffixWhitespace;
                                return result;
                            }
                        }
                        adjustData.ContextSource = previousSource;
                    }
                }
                else
                {
                    ICalcWorksheet sheet = ((ConstantExpression<IReferenceSource>)source).ConstantValue as ICalcWorksheet;
                    if (sheet == null && rightExpr._exprType == ExpressionTypes.StructuredReference)
                    {
                        sheet = ((StructuredReferenceExpression)rightExpr).StructuredObject.ReferenceSource as ICalcWorksheet;
                    }
                    if (((sheet != null) && sheet.IsReferredTo(adjustData.ChangingSource)) ||
                        ((object)adjustData.ChangingSource == (object)adjustData.CellSource) ||
                        rightExpr.ContainsDefinedName())
                    {
                        IReferenceSource previousSource = adjustData.ReferenceSource;
                        // In the external branch the context is the associated worksheet only,
                        // with no fallback to the sheet itself. It is null when no worksheet was
                        // found.
                        adjustData.ContextSource = (IReferenceSource)sheet?.AssociatedWorksheet;
                        bool oldPreventDetectExternalReferencing = adjustData._preventDetectExternalReferencing;
                        adjustData._preventDetectExternalReferencing = true;
                        Expression newRightExpr = rightExpr.Move(ref adjustData);
                        adjustData._preventDetectExternalReferencing = oldPreventDetectExternalReferencing;
                        if ((object)newRightExpr != (object)rightExpr)
                        {
                            switch (newRightExpr._exprType)
                            {
                                case ExpressionTypes.SourceOperator:
                                    SourceOperatorExpression newRightOpExpr = (SourceOperatorExpression)newRightExpr;
                                    Expression leftExpr = newRightOpExpr._leftExpr;
                                    if (leftExpr._exprType == ExpressionTypes.ReferenceSource)
                                    {
                                        ICalcWorksheet linkedSheet = ((ConstantExpression<IReferenceSource>)leftExpr).ConstantValue as ICalcWorksheet;
                                        if (linkedSheet != null)
                                        {
                                            // sheet has been converted to an external reference
                                            if (sheet.IsExternal() && (sheet.AssociatedWorksheet.Workbook == linkedSheet.Workbook))
                                            {
                                                source = ((IReferenceSource)linkedSheet).GetReferenceExpression(adjustData.Engine);
                                                newRightExpr = SourceOperatorExpression.Create(adjustData.Engine, ref source, newRightOpExpr._rightExpr);
                                            }
                                        }
                                    }
                                    adjustData.ContextSource = previousSource;
                                    newRightExpr._prefixWhitespace = _prefixWhitespace;
                                    newRightExpr._suffixWhitespace = _suffixWhitespace;
                                    return newRightExpr;
                                case ExpressionTypes.StructuredReference:
                                    StructuredReferenceExpression structuredExpr = (StructuredReferenceExpression)newRightExpr;
                                    // A local structured reference that refers to the workbook of
                                    // the current reference sheet needs no qualifier, so it is
                                    // returned alone.
                                    if ((structuredExpr._exprFlags & ExpressionFlags.ExternalReference) == 0)
                                    {
                                        if ((adjustData.ReferenceSource is ICalcWorksheet newSheet) &&
                                            structuredExpr.RefersToWorkbook(newSheet.Workbook))
                                        {
                                            adjustData.ContextSource = previousSource;
                                            newRightExpr._prefixWhitespace = _prefixWhitespace;
                                            newRightExpr._suffixWhitespace = _suffixWhitespace;
                                            return newRightExpr;
                                        }
                                    }
                                    break;
                            }
                        }
                        // Other results fall through. The context is restored and, if the right
                        // operand changed, the pair is rebuilt with the original left source.
                        adjustData.ContextSource = previousSource;
                        if ((object)newRightExpr != (object)rightExpr)
                        {
                            Expression result = SourceOperatorExpression.Create(adjustData.Engine, ref source, newRightExpr);
                            result._prefixWhitespace = _prefixWhitespace;
                            result._suffixWhitespace = _suffixWhitespace;
                            return result;
                        }
                    }
                }
            }
        }
        else
        {
            Expression newRightExpr = rightExpr.Move(ref adjustData);
            if ((object)newRightExpr != (object)rightExpr)
            {
                Expression result = SourceOperatorExpression.Create(adjustData.Engine, ref source, newRightExpr);
                result._prefixWhitespace = _prefixWhitespace;
                result._suffixWhitespace = _suffixWhitespace;
                return result;
            }
        }
        return this;
    }

    /// <summary>
    /// Same flow as InsertColumns, applied to swapping cell blocks. In the external branch, the
    /// context is the associated worksheet with no fallback, so it can be null.
    /// </summary>
    internal override Expression Swap(ref AdjustExpressionData adjustData)
    {
        if (_rightExpr._exprType != ExpressionTypes.DefinedName)
        {
            if (_leftExpr._exprType == ExpressionTypes.ReferenceSource)
            {
                if ((_leftExpr._exprFlags & ExpressionFlags.ExternalReference) == 0)
                {
                    IReferenceSource source = ((ConstantExpression<IReferenceSource>)_leftExpr).ConstantValue;
                    if (((object)adjustData.ChangingSource == (object)source) ||
                        ((object)adjustData.ChangingSource == (object)adjustData.CellSource) ||
                        _rightExpr.ContainsDefinedName())
                    {
                        IReferenceSource previousSource = adjustData.ReferenceSource;
                        adjustData.ContextSource = source;
                        Expression rightExpr = _rightExpr.Swap(ref adjustData);
                        adjustData.ContextSource = previousSource;
                        if ((object)rightExpr != (object)_rightExpr)
                        {
                            return SourceOperatorExpression.Create(adjustData.Engine, ref _leftExpr, rightExpr);
                        }
                    }
                }
                else
                {
                    ICalcWorksheet sheet = ((ConstantExpression<IReferenceSource>)_leftExpr).ConstantValue as ICalcWorksheet;
                    if (sheet == null && _rightExpr._exprType == ExpressionTypes.StructuredReference)
                    {
                        sheet = ((StructuredReferenceExpression)_rightExpr).StructuredObject.ReferenceSource as ICalcWorksheet;
                    }
                    if (((sheet != null) && sheet.IsReferredTo(adjustData.ChangingSource)) ||
                        ((object)adjustData.ChangingSource == (object)adjustData.CellSource) ||
                        _rightExpr.ContainsDefinedName())
                    {
                        IReferenceSource previousSource = adjustData.ReferenceSource;
                        adjustData.ContextSource = sheet?.AssociatedWorksheet;
                        Expression rightExpr = _rightExpr.Swap(ref adjustData);
                        adjustData.ContextSource = previousSource;
                        if ((object)rightExpr != (object)_rightExpr)
                        {
                            return SourceOperatorExpression.Create(adjustData.Engine, ref _leftExpr, rightExpr);
                        }
                    }
                }
            }
        }
        else
        {
            Expression rightExpr = _rightExpr.Swap(ref adjustData);
            if ((object)rightExpr != (object)_rightExpr)
            {
                return SourceOperatorExpression.Create(adjustData.Engine, ref _leftExpr, rightExpr);
            }
        }
        return this;
    }

    /// <summary>
    /// This is intentionally empty; the sealed override stops subclasses from evaluating this
    /// operator cell by cell.
    /// </summary>
    internal sealed override void EvaluateAsMultiCells(EvaluationContext context,
        Value operand1, Value operand2, ref CellValue result)
    {
    }

    /// <summary>
    /// The `allowSpilling` argument is ignored. The right operand is always evaluated with spilling
    /// allowed.
    /// </summary>
    internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
    {
        EvaluateCoreInternal(context, result, false);
    }

    internal override void EvaluateRebuild(EvaluationContext context, Value result)
    {
        EvaluateCoreInternal(context, result, true);
    }

    /// <summary>
    /// Evaluates the left operand first, which may set the evaluation context to its source. Then
    /// it evaluates the right operand in that context. The rebuild and normal paths differ only in
    /// which evaluation method the right operand gets.
    /// </summary>
    private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
    {
        // An error already pending in the context stops evaluation, and the result is left
        // untouched.
        if (context.Error != CalcError.None)
        {
            return;
        }
        _leftExpr.EvaluateCore(context, result, true);
        if (context.Error != CalcError.None)
        {
            // When the left operand fails, its error is saved and cleared, and the right operand
            // is evaluated anyway. If the right operand then also fails, its own error remains in
            // the context.
            CalcError savedError = context.Error;
            context.SetErrorDirect(CalcError.None);
            if (rebuild)
            {
                _rightExpr.EvaluateRebuild(context, result);
            }
            else
            {
                _rightExpr.EvaluateCore(context, result, allowSpilling: true);
            }
            if (context.Error == CalcError.None)
            {
                // in a regular array formula a reference result may still be not available
                if (context.IsCalculatingArrayFormula && !context._isCalculatingSingleCellFormula && !result.IsSingleCellsEvaluating)
                {
                    if ((result._valueType == ValueType.Reference) || (result._valueType == ValueType.AdjustableReference))
                    {
                        if (result.CheckIfNotAvailable(context))
                        {
                            return;
                        }
                    }
                }
                // Otherwise the left operand's error is reinstated, so the pair reports the source
                // failure even though the right operand evaluated.
                context.SetErrorDirect(savedError);
            }
        }
        else
        {
            // The context reference source in place after the left operand was evaluated is saved,
            // then restored after the right operand, which may change it.
            IReferenceSource saveReferenceSource = context._contextRefSource;
            if (rebuild)
            {
                _rightExpr.EvaluateRebuild(context, result);
            }
            else
            {
                _rightExpr.EvaluateCore(context, result, allowSpilling: true);
            }
            context._contextRefSource = saveReferenceSource;
        }
    }

    internal override int GetReferenceCount()
    {
        // The count comes from the right operand only; the qualifier itself adds nothing.
        return RightExpression.GetReferenceCount();
    }

    /// <summary>
    /// Returns the active-sheet expression when the source is a workbook, and null for any other
    /// source.
    /// </summary>
    private static Expression GetActiveSheetIfNeed(IReferenceSource source)
    {
        ICalcWorkbook book = source as ICalcWorkbook;
        if (book != null)
        {
            return book.GetActiveSheetExpression();
        }
        return null;
    }

    /// <summary>
    /// Factory for every `left!right` pair. It picks a node type from the kinds of the two
    /// operands, and may also replace `leftExpr` through the ref parameter. It returns null in
    /// exactly one case: cell text on the left of a range operator resolves to a source name. Then
    /// `leftExpr` becomes a 3D operator and the caller must use it instead. In all other cases, the
    /// new node takes the left operand's prefix and the right operand's suffix whitespace, and both
    /// are cleared on the operands.
    /// </summary>
    public static Expression Create(FormulaEngine engine, ref Expression leftExpr, Expression rightExpr)
    {
        Expression expr;

        switch (leftExpr._exprType)
        {
            case ExpressionTypes.Reference3DOperator:
                {
                    Reference3DOperatorExpression _3DExpr = (Reference3DOperatorExpression)leftExpr;
                    switch (rightExpr._exprType)
                    {
                        case ExpressionTypes.CellReference:
                            // A single cell after a 3D qualifier becomes a one-cell range. For
                            // example, A1 becomes the range A1:A1 across the sheets between the 3D
                            // operator's two sources.
                            CellReference cell = ((CellReferenceExpression)rightExpr).ConstantValue;
                            expr = new Reference3DRangeConstantOperatorExpression(leftExpr, rightExpr,
                                new RangeReference(cell, cell), ((ConstantExpression<IReferenceSource>)_3DExpr._leftExpr).ConstantValue, ((ConstantExpression<IReferenceSource>)_3DExpr._rightExpr).ConstantValue);
                            break;
                        case ExpressionTypes.RangeReference:
                            expr = new Reference3DRangeConstantOperatorExpression(leftExpr, rightExpr,
                                ((RangeReferenceExpression)rightExpr).ConstantValue, ((ConstantExpression<IReferenceSource>)_3DExpr._leftExpr).ConstantValue, ((ConstantExpression<IReferenceSource>)_3DExpr._rightExpr).ConstantValue);
                            break;
                        default:
                            expr = new SourceOperatorExpression(leftExpr, rightExpr);
                            break;
                    }
                }
                break;
            case ExpressionTypes.RangeOperator:
                {
                    RangeOperatorExpression _rangeExpr = (RangeOperatorExpression)leftExpr;
                    // The case `X:Sheet2!ref` is handled when the range operator's right side is a
                    // local source. That source binds to the qualifier first, and the range
                    // operator is kept as the result.
                    if ((_rangeExpr._rightExpr._exprType == ExpressionTypes.ReferenceSource) &&
                        ((_rangeExpr._rightExpr._exprFlags & ExpressionFlags.ExternalReference) == 0))
                    {
                        if ((_rangeExpr._leftExpr._exprType == ExpressionTypes.CellReference) && (engine != null))
                        {
                            CellReferenceExpression cellExpr = (CellReferenceExpression)_rangeExpr._leftExpr;
                            // The left cell is made absolute against the engine context and turned
                            // back into A1 text. If a reference source has that text as its name,
                            // the range was really a 3D sheet range. Example: a sheet named B3
                            // gives `B3:Sheet2`.
                            CellReference cell = cellExpr.ConstantValue.ToAbsolute(engine.ContextRow, engine.ContextColumn);
                            string cellStr = FormulaEngine.UnparseA1Reference(cell.Row, cell.Column);
                            IReferenceSource source = ((ISymbolResolver)engine).ResolveReferenceSource(engine, null, null, cellStr);
                            if (source != null)
                            {
                                Reference3DOperatorExpression newLeftExpr = new Reference3DOperatorExpression(new ReferenceSourceExpression(source),
                                        _rangeExpr._rightExpr);
                                // The replacement keeps the old left operand's index data and
                                // prefix whitespace. The whitespace is cleared on the old operand,
                                // so it is not written twice.
                                newLeftExpr._indexData = leftExpr._indexData;
                                newLeftExpr._prefixWhitespace = leftExpr._prefixWhitespace;
                                leftExpr._prefixWhitespace = null;

                                leftExpr = newLeftExpr;
                                return null;
                            }
                        }
                        // The qualifier is applied recursively to the range operator's right
                        // source, and `_rangeExpr` is updated in place.
                        _rangeExpr._rightExpr = SourceOperatorExpression.Create(engine, ref _rangeExpr._rightExpr, rightExpr);
                        expr = _rangeExpr;
                    }
                    else
                    {
                        expr = new SourceOperatorExpression(leftExpr, rightExpr);
                    }
                }
                break;
            case ExpressionTypes.ReferenceSource:
                {
                    ConstantExpression<IReferenceSource> sourceExpr = (ConstantExpression<IReferenceSource>)leftExpr;
                    // The right operand loses its prefix whitespace, since nothing may sit between
                    // `!` and the reference. If the operand is shared (`_refCount` above zero), it
                    // is deep-cloned first, so other owners keep their whitespace.
                    if (rightExpr._prefixWhitespace != null)
                    {
                        if (rightExpr._refCount > 0)
                        {
                            rightExpr = rightExpr.CloneDeeply(engine);
                        }
                        rightExpr._prefixWhitespace = null;
                    }
                    ExpressionTypes rightType = rightExpr._exprType;
                    IReferenceSource source = sourceExpr.ConstantValue;
                    // A missing or undefined source produces an error node instead. The exception
                    // is a delegate on the right, which is handled in its own case even then.
                    if (rightType == ExpressionTypes.Delegate || (source != null && !source.IsUndefined()))
                    {
                        switch (rightType)
                        {
                            case ExpressionTypes.CellReference:
                                // Cells and ranges can only be qualified by a worksheet. Any other
                                // source yields a #REF! error node.
                                if (source is ICalcWorksheet)
                                {
                                    // With the external flag set, the left operand is replaced by
                                    // the active-sheet expression whenever GetActiveSheetIfNeed
                                    // returns one. That replacement takes over the index data and
                                    // prefix whitespace of the operand it replaces.
                                    if ((leftExpr._exprFlags & ExpressionFlags.ExternalReference) != 0)
                                    {
                                        Expression exprAsSheet = GetActiveSheetIfNeed(source);
                                        if (exprAsSheet != null)
                                        {
                                            exprAsSheet._indexData = leftExpr._indexData;
                                            exprAsSheet._prefixWhitespace = leftExpr._prefixWhitespace;
                                            leftExpr = exprAsSheet;
                                            source = ((ConstantExpression<IReferenceSource>)exprAsSheet).ConstantValue;
                                        }
                                    }
                                    CellReference cell = ((CellReferenceExpression)rightExpr).ConstantValue;
                                    // Any relative part in the cell selects the relative node
                                    // type, which must be re-resolved per formula cell. Only a
                                    // fully absolute cell gets the absolute node.
                                    if (rightExpr.ContainsRelativeReference())
                                    {
                                        expr = new SourceConstantOperatorExpression(leftExpr, rightExpr, source,
                                                        new RangeReference(cell, cell));
                                    }
                                    else
                                    {
                                        expr = new AbsoluteSourceConstantOperatorExpression(leftExpr, rightExpr, source,
                                                        new RangeReference(cell, cell));
                                    }
                                }
                                else
                                {
                                    expr = new SourceErrorOperatorExpression(leftExpr, rightExpr, CalcError.Reference);
                                }
                                break;
                            case ExpressionTypes.RangeReference:
                                if (source is ICalcWorksheet)
                                {
                                    if ((leftExpr._exprFlags & ExpressionFlags.ExternalReference) != 0)
                                    {
                                        Expression exprAsSheet = GetActiveSheetIfNeed(source);
                                        if (exprAsSheet != null)
                                        {
                                            exprAsSheet._indexData = leftExpr._indexData;
                                            exprAsSheet._prefixWhitespace = leftExpr._prefixWhitespace;
                                            leftExpr = exprAsSheet;
                                            source = ((ConstantExpression<IReferenceSource>)exprAsSheet).ConstantValue;
                                        }
                                    }
                                    RangeReference range = ((RangeReferenceExpression)rightExpr).ConstantValue;
                                    // Ranges use the same split as cells, with the test done on
                                    // the range value itself.
                                    if (range.IsAbsolute())
                                    {
                                        expr = new AbsoluteSourceConstantOperatorExpression(leftExpr, rightExpr, source, range);
                                    }
                                    else
                                    {
                                        expr = new SourceConstantOperatorExpression(leftExpr, rightExpr, source, range);
                                    }
                                }
                                else
                                {
                                    expr = new SourceErrorOperatorExpression(leftExpr, rightExpr, CalcError.Reference);
                                }
                                break;
                            case ExpressionTypes.TrimRefsLeading:
                            case ExpressionTypes.TrimRefsTrailing:
                            case ExpressionTypes.TrimRefsAll:
                                TrimRefsOperatorExpression trim = (TrimRefsOperatorExpression)rightExpr;
                                // A trim operator wrapping a single range is rewritten inside out:
                                // the qualifier is applied to the inner range, and the trim of the
                                // same kind is rebuilt around the result. Any other trim operand
                                // falls through to the plain node.
                                if (trim.ExpressionCount == 1)
                                {
                                    Expression subExpr = trim.GetExpression(0);
                                    if (subExpr._exprType == ExpressionTypes.RangeReference)
                                    {
                                        subExpr = Create(engine, ref leftExpr, subExpr);
                                        expr = FormulaEngine.GetTrimRefs(subExpr, rightType);
                                        break;
                                    }
                                }
                                goto default;
                            case ExpressionTypes.DefinedName:
                                expr = GetDefinedNameScopeExpr(engine, source, (DefinedNameExpression)rightExpr, leftExpr, rightExpr);
                                break;
                            case ExpressionTypes.Delegate:
                                {
                                    // A delegate wrapping a defined name has its inner expression
                                    // replaced in place by the scoped name, and the delegate
                                    // itself is returned. Other delegates get the plain node.
                                    DelegateExpression delegateExpr = (DelegateExpression)rightExpr;
                                    DefinedNameExpression definedNameExpr = delegateExpr.Expression as DefinedNameExpression;
                                    if (definedNameExpr != null)
                                    {
                                        delegateExpr.Expression = GetDefinedNameScopeExpr(engine, source, definedNameExpr, leftExpr, rightExpr);
                                        expr = delegateExpr;
                                    }
                                    else
                                    {
                                        goto default;
                                    }
                                }
                                break;
                            case ExpressionTypes.StructuredReference:
                                IReferenceSource targetSource = ((StructuredReferenceExpression)rightExpr).StructuredObject.ReferenceSource;
                                if (targetSource is ICalcWorksheet targetSheet)
                                {
                                    ICalcWorksheet dependentSheet = source as ICalcWorksheet;
                                    // A table reference whose table sits in the same workbook as
                                    // the qualifying sheet, or in the qualifying workbook itself,
                                    // already identifies its location. The qualifier is dropped
                                    // and the table reference is returned alone.
                                    if (dependentSheet != null && targetSheet.Workbook == dependentSheet.Workbook)
                                    {
                                        expr = rightExpr;
                                    }
                                    else
                                    {
                                        ICalcWorkbook dependentBook = source as ICalcWorkbook;
                                        if (dependentBook != null && targetSheet.Workbook == dependentBook)
                                        {
                                            expr = rightExpr;
                                        }
                                        else
                                        {
                                            goto default;
                                        }
                                    }
                                }
                                else
                                {
                                    goto default;
                                }
                                break;
                            case ExpressionTypes.SourceOperator:
                                SourceOperatorExpression rightOpExpr = (SourceOperatorExpression)rightExpr;
                                Expression rightSourceExpr = rightOpExpr._leftExpr;
                                // `src!(src!name)` collapses to the inner node when both name the
                                // same local source and the inner right operand is a defined name.
                                if ((rightSourceExpr._exprType == ExpressionTypes.ReferenceSource) &&
                                    ((rightSourceExpr._exprFlags & ExpressionFlags.ExternalReference) == 0) &&
                                    rightOpExpr._rightExpr._exprType == ExpressionTypes.DefinedName &&
                                    ((ConstantExpression<IReferenceSource>)rightSourceExpr).ConstantValue == source)
                                {
                                    expr = rightExpr;
                                }
                                else
                                {
                                    goto default;
                                }
                                break;
                            case ExpressionTypes.CalcError:
                                // An error on the right keeps its own error code inside a source
                                // error node.
                                expr = new SourceErrorOperatorExpression(leftExpr, rightExpr, ((ErrorExpression)rightExpr).ConstantValue);
                                break;
                            case ExpressionTypes.SpilledAnchor:
                                // The spilled-anchor operator moves to the outside. The qualifier
                                // is applied to the anchored reference, and the result is wrapped
                                // in a new anchor node.
                                expr = new SpilledAnchorOperatorExpression(SourceOperatorExpression.Create(engine, ref leftExpr, rightExpr.GetExpression(0)));
                                break;
                            case ExpressionTypes.Function:
                                // One built-in function, qualified by an external workbook with a
                                // specific name that defines that function, is treated as the
                                // built-in. The qualifier is dropped.
                                if (((FunctionExpression)rightExpr)._function._functionId == BuiltinFunction.EUROCONVERT && (leftExpr._exprFlags & ExpressionFlags.ExternalReference) != 0 &&
                                    source is ICalcWorkbook { } wb && string.Equals(wb.Name, "EUROTOOL.XLAM", StringComparison.OrdinalIgnoreCase) &&
                                    wb.TryGetDefinedName(null, "EUROCONVERT", out _))
                                {
                                    expr = rightExpr;
                                }
                                else
                                {
                                    goto default;
                                }
                                break;
                            default:
                                expr = new SourceOperatorExpression(leftExpr, rightExpr);
                                break;
                        }
                    }
                    else
                    {
                        // An unknown source gives #NAME? when the right operand is a defined name,
                        // and #REF! for everything else.
                        expr = new SourceErrorOperatorExpression(leftExpr, rightExpr, rightExpr._exprType == ExpressionTypes.DefinedName ? CalcError.Name : CalcError.Reference);
                    }
                }
                break;
            default:
                expr = new SourceOperatorExpression(leftExpr, rightExpr);
                break;
        }

        // Whitespace ownership moves to the new node, so that unparsing writes each piece exactly
        // once.
        expr._prefixWhitespace = leftExpr._prefixWhitespace;
        expr._suffixWhitespace = rightExpr._suffixWhitespace;
        leftExpr._prefixWhitespace = null;
        rightExpr._suffixWhitespace = null;

        return expr;
    }

    /// <summary>
    /// Resolves `source!name` according to where the defined name is scoped. A workbook-level name
    /// (null scope) is resolved by the name itself, with the engine context switched to the source.
    /// A sheet-level name is accepted only where the qualifier matches its scope.
    /// </summary>
    private static Expression GetDefinedNameScopeExpr(FormulaEngine engine, IReferenceSource source, DefinedNameExpression definedNameExpr, Expression leftExpr, Expression rightExpr)
    {
        IDefinedName definedName = definedNameExpr.GetDefinedName();
        ICalcWorksheet scope = definedName.Scope;
        if (scope == null)
        {
            // The engine context is entered for the source so that the scoped expression is built
            // as seen from the qualifying source. ExitContext follows the call.
            engine.EnterContext(source, engine.ContextRow, engine.ContextColumn);
            Expression scopedExpr = definedName.GetScopedExpression(engine, leftExpr, false);
            engine.ExitContext();
            return scopedExpr;
        }
        ConstantExpression<IReferenceSource> dependentExpr = (ConstantExpression<IReferenceSource>)leftExpr;

        IReferenceSource dependentSource = dependentExpr.ConstantValue;
        ICalcWorkbook book = dependentSource as ICalcWorkbook;
        if (book != null)
        {
            // A workbook qualifier is accepted when the name's scope sheet belongs to that
            // workbook. The name is then rescoped to that sheet's reference expression.
            if (scope.Workbook == book)
            {
                return new DefinedNameScopedExpression(((IReferenceSource)scope).GetReferenceExpression(engine), rightExpr);
            }
        }
        else
        {
            ICalcWorksheet sheet = dependentSource as ICalcWorksheet;
            if (sheet != null)
            {
                // Qualifying a sheet-scoped name with a different sheet produces an undefined-name
                // expression under the given qualifier.
                if (scope != sheet)
                {
                    return new DefinedNameScopedExpression(leftExpr, engine.GetUndefinedExpression(definedName.Name, true));
                }
            }
        }
        // In every remaining case, the pair is kept as written inside a scoped-name node.
        return new DefinedNameScopedExpression(leftExpr, rightExpr);
    }

    internal override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
    {
        // Automatic formatting is looked up only through a local worksheet. The right operand is
        // asked as if it sat on that sheet, with the same row and column.
        if ((_leftExpr._exprFlags & ExpressionFlags.ExternalReference) == 0)
        {
            if (_leftExpr is ReferenceSourceExpression sourceExpr && sourceExpr.ConstantValue is ICalcWorksheet dependentSheet)
            {
                return _rightExpr.GetAutoFormatting(dependentSheet, row, column, out isFromCell);
            }
        }
        // For external or non-worksheet sources, no format is reported: zero, and not from a cell.
        isFromCell = false;
        return 0;
    }

    internal override Expression AddImplicitIntersectionOperator()
    {
        // The right operand decides whether an implicit intersection is needed. If it changes, the
        // whole qualified pair is wrapped, not the propagated right operand, which is discarded.
        Expression propagatedExpr = _rightExpr.AddImplicitIntersectionOperator();
        if (propagatedExpr == _rightExpr)
        {
            return this;
        }
        return new ImplicitIntersectionOperatorExpression(this);
    }
}
