/*
 * Represents a defined name qualified by a sheet or workbook, with the source on the left and the
 * name on the right; wherever the right side is inspected it is cast to DefinedNameExpression.
 * Evaluation skips the qualifier and evaluates the name directly unless the left side is a data
 * reference source. The remaining methods keep the pair consistent as names are refreshed or
 * removed and as worksheets are removed, added or copied. They return the same instance when
 * nothing changes and a new one otherwise. Unparse writes the pair back as Source!Name, dropping
 * the qualifier when the engine cannot express it.
 */
using System;
using System.Text;

namespace GrapeCity.CalcEngine
{
    internal sealed class DefinedNameScopedExpression : SourceOperatorExpression
    {
        public DefinedNameScopedExpression(Expression leftExpr, Expression rightExpr)
            : base(leftExpr, rightExpr)
        {
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            // A plain, non-data reference source only selects which name is meant, so the name is
            // evaluated on its own, always with spilling allowed whatever the caller passed.
            if (_leftExpr._exprType == ExpressionTypes.ReferenceSource
                && (_leftExpr._exprFlags & ExpressionFlags.DataReferenceSource) == 0)
            {
                _rightExpr.EvaluateCore(context, result, true);
                return;
            }
            base.EvaluateCore(context, result, allowSpilling);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            if (_leftExpr._exprType == ExpressionTypes.ReferenceSource)
            {
                // Only the DataReferenceSource bit decides the route: with it set, with or without
                // ExternalReference, the base rebuild runs, and without it the name is rebuilt
                // directly, so an external qualifier alone does not change the route.
                switch (_leftExpr._exprFlags & (ExpressionFlags.DataReferenceSource | ExpressionFlags.ExternalReference))
                {
                    case ExpressionFlags.DataReferenceSource:
                        base.EvaluateRebuild(context, result);
                        return;

                    case ExpressionFlags.ExternalReference:
                        _rightExpr.EvaluateRebuild(context, result);
                        return;

                    case ExpressionFlags.DataReferenceSource | ExpressionFlags.ExternalReference:
                        base.EvaluateRebuild(context, result);
                        return;

                    default:
                        _rightExpr.EvaluateRebuild(context, result);
                        return;
                }
            }
            // A left side that is not a reference source is rebuilt by the base operator.
            base.EvaluateRebuild(context, result);
        }

        internal override bool ContainsDefinedName(IDefinedName definedName, bool excludeDelegate)
        {
            // Only the name side is searched, so the qualifier itself is never matched against
            // definedName.
            return _rightExpr.ContainsDefinedName(definedName, excludeDelegate);
        }

        internal override Expression RefreshDefinedName(IDefinedName definedName, IReferenceSource refSource,
            FormulaEngine engine, bool allDefinedName, ref bool movedToUntouch, bool namesAdjusting)
        {
            // The cast requires the right side to be a DefinedNameExpression; any other expression
            // type throws InvalidCastException here.
            DefinedNameExpression defNameExpr = (DefinedNameExpression)_rightExpr;
            IDefinedName refDefinedName = defNameExpr.GetDefinedName();
            // Names match ignoring case, so refreshing "Total" also rebinds a reference written as
            // "TOTAL"; any other name leaves the expression as it is.
            if (string.Equals(definedName.Name, refDefinedName.Name, StringComparison.OrdinalIgnoreCase))
            {
                Expression leftExpr = _leftExpr;
                if (leftExpr._exprType == ExpressionTypes.ReferenceSource)
                {
                    ICalcWorksheet worksheet = definedName.Scope;
                    // A null scope means a workbook-level name. The branches below rebind only
                    // when the currently bound name is an undefined placeholder.
                    if (worksheet == null)
                    {
                        if (refDefinedName.IsUndefinedName())
                        {
                            // When an undefined name replaces an undefined one, a local qualifier
                            // is paired again with the new placeholder's expression, and an
                            // external qualifier is left alone.
                            if (definedName.IsUndefinedName())
                            {
                                if ((leftExpr._exprFlags & ExpressionFlags.ExternalReference) == 0)
                                    return new DefinedNameScopedExpression(leftExpr, definedName.GetDefinedNameExpression());
                            }
                            else if ((leftExpr._exprFlags & ExpressionFlags.ExternalReference) != 0)
                            {
                                // For an external workbook qualifier, the name is looked up in
                                // that workbook at workbook scope, and the out argument overwrites
                                // definedName with the match.
                                if (((ConstantExpression<IReferenceSource>)leftExpr).ConstantValue is ICalcWorkbook wb
                                    && wb.TryGetDefinedName(null, definedName.Name, out definedName))
                                {
                                    return new DefinedNameScopedExpression(leftExpr, definedName.GetDefinedNameExpression());
                                }
                            }
                            else
                            {
                                // A now-defined workbook name under a local qualifier is rebuilt
                                // through the name itself, passing null in place of the current
                                // qualifier.
                                return definedName.GetScopedExpression(engine, null, false);
                            }
                        }
                    }
                    else
                    {
                        // For a sheet-scoped name, the qualifier's sheet is compared by reference.
                        // A workbook qualifier makes extWorksheet null and so matches neither
                        // branch.
                        ICalcWorksheet extWorksheet = ((ConstantExpression<IReferenceSource>)leftExpr).ConstantValue as ICalcWorksheet;
                        if (object.ReferenceEquals(extWorksheet, worksheet))
                        {
                            // The qualifier is the name's own sheet, so only a placeholder binding
                            // is replaced, and the scoped expression is built with the existing
                            // qualifier.
                            if (refDefinedName.IsUndefinedName())
                                return definedName.GetScopedExpression(engine, leftExpr, false);
                        }
                        else if (extWorksheet != null
                            && extWorksheet.IsReferredTo(worksheet)
                            && (leftExpr._exprFlags & ExpressionFlags.ExternalReference) != 0)
                        {
                            // An external sheet that refers to the name's sheet looks the name up
                            // in its own workbook, under its own sheet scope.
                            ICalcWorkbook wb = extWorksheet.Workbook;
                            if (wb.TryGetDefinedName(extWorksheet, definedName.Name, out definedName))
                            {
                                return new DefinedNameScopedExpression(leftExpr, definedName.GetDefinedNameExpression());
                            }
                        }
                    }
                }
            }
            // Nothing matched, so the same instance is returned.
            return this;
        }

        internal override Expression OnRemovedDefinedName(
            IDefinedName removedDefinedName, IDefinedName replacedDefinedName, FormulaEngine engine)
        {
            DefinedNameExpression definedNameExpr = (DefinedNameExpression)_rightExpr;
            IDefinedName definedName = definedNameExpr.GetDefinedName();
            // A bound name that refers to the removed name makes the whole scoped expression
            // invalid, and this is reported as null.
            if (definedName.IsReferredTo(removedDefinedName))
                return null;

            // The check goes further down only when the bound name's own expression contains a
            // defined name. Only a null result from it is acted on; otherwise this instance is
            // kept.
            if (definedName.Expression != null && (definedName.Expression._exprFlags & ExpressionFlags.DefinedName) != 0)
            {
                Expression refreshed = definedNameExpr.OnRemovedDefinedName(removedDefinedName, replacedDefinedName, engine);
                if (refreshed == null)
                    return null;
            }
            return this;
        }

        internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
        {
            Expression newExpr;
            switch (adjustData.Type)
            {
                case AdjustType.RemoveWorksheet:
                    // Removing the sheet that this local qualifier points to swaps the qualifier
                    // for an undefined source built from that sheet's name, and the name side is
                    // kept untouched.
                    if (_leftExpr._exprType == ExpressionTypes.ReferenceSource
                        && (_leftExpr._exprFlags & ExpressionFlags.ExternalReference) == 0
                        && ((ConstantExpression<IReferenceSource>)_leftExpr).ConstantValue == adjustData.ChangingSource)
                    {
                        newExpr = new DefinedNameScopedExpression(ReferenceSourceExpression.CreateUndefinedReferenceSource(adjustData.ChangingSource.Name), _rightExpr);
                        break;
                    }
                    else
                    {
                        // Any other removal, including removal of an external qualifier's sheet,
                        // is passed to the name side. A changed result is wrapped with the old
                        // qualifier.
                        DefinedNameExpression definedNameExpr = (DefinedNameExpression)_rightExpr;
                        Expression refreshed = definedNameExpr.OnReferenceSourcePositionChanged(ref adjustData);
                        if (object.ReferenceEquals(refreshed, definedNameExpr))
                        {
                            return this;
                        }
                        else
                        {
                            newExpr = new DefinedNameScopedExpression(_leftExpr, refreshed);
                            break;
                        }
                    }

                case AdjustType.AddWorksheet:
                    if (_leftExpr._exprType == ExpressionTypes.ReferenceSource
                        && (_leftExpr._exprFlags & ExpressionFlags.ExternalReference) == 0)
                    {
                        // A local qualifier with no source is cast to
                        // UndefinedReferenceSourceExpression. If its recorded sheet name equals
                        // the added sheet's name ignoring case, the qualifier is replaced by the
                        // added sheet's expression.
                        if (((ConstantExpression<IReferenceSource>)_leftExpr).ConstantValue == null)
                        {
                            UndefinedReferenceSourceExpression undefinedRefSource = (UndefinedReferenceSourceExpression)_leftExpr;
                            if (string.Equals(undefinedRefSource._sheetName, adjustData.ChangingSource.Name, StringComparison.OrdinalIgnoreCase))
                            {
                                newExpr = new DefinedNameScopedExpression(adjustData.ChangingSourceExpression, _rightExpr);
                                break;
                            }
                        }
                    }
                    return this;

                case AdjustType.CopyWorksheet:
                    if (_leftExpr._exprType == ExpressionTypes.ReferenceSource
                        && (_leftExpr._exprFlags & ExpressionFlags.ExternalReference) == 0)
                    {
                        // The qualifier names the copied sheet and the formula sits on the copy
                        // (TargetSource equals CellSource). The qualifier is moved to the target
                        // only when the name side itself changes; otherwise this instance is kept.
                        if (((ConstantExpression<IReferenceSource>)_leftExpr).ConstantValue == adjustData.ChangingSource
                            && object.ReferenceEquals(adjustData.TargetSource, adjustData.CellSource))
                        {
                            DefinedNameExpression definedNameExpr = (DefinedNameExpression)_rightExpr;
                            Expression refreshed = definedNameExpr.OnReferenceSourcePositionChanged(ref adjustData);
                            if (object.ReferenceEquals(refreshed, definedNameExpr))
                            {
                                return this;
                            }
                            else
                            {
                                newExpr = new DefinedNameScopedExpression(adjustData.TargetSourceExpression, refreshed);
                                break;
                            }
                        }
                        else if (adjustData.RefSources != null
                            && adjustData.CellSource != null
                            && Array.IndexOf(adjustData.CopiedRefSources, adjustData.CellSource.OwnerWorksheet) != -1)
                        {
                            // The formula lives on one of the copied sheets, and RefSources and
                            // CopiedRefSources are read as parallel arrays. An external sheet is
                            // matched through its associated worksheet, and a source at index i
                            // maps to CopiedRefSources[i]: for example, RefSources [S1, S2] with
                            // copies [C1, C2] turn an S2 qualifier into C2.
                            IReferenceSource refSource = ((ConstantExpression<IReferenceSource>)_leftExpr).ConstantValue;
                            int index;
                            if (refSource is ICalcWorksheet calcWorksheet && calcWorksheet.IsExternal())
                                index = Array.IndexOf(adjustData.RefSources, calcWorksheet.AssociatedWorksheet);
                            else
                                index = Array.IndexOf(adjustData.RefSources, refSource);

                            // A qualifier that was not among the copied sheets gives -1 and leaves
                            // the expression as it is.
                            if (index >= 0)
                            {
                                IReferenceSource copiedRefSource = adjustData.CopiedRefSources[index];
                                DefinedNameExpression definedNameExpr = (DefinedNameExpression)_rightExpr;
                                Expression refreshed = definedNameExpr.OnReferenceSourcePositionChanged(ref adjustData);
                                newExpr = new DefinedNameScopedExpression(copiedRefSource.GetReferenceExpression(adjustData.Engine), refreshed);
                                break;
                            }
                        }
                    }
                    return this;
                default:
                    return this;
            }
            // Only newly built expressions reach this point, and they inherit the original
            // surrounding whitespace.
            newExpr._prefixWhitespace = _prefixWhitespace;
            newExpr._suffixWhitespace = _suffixWhitespace;
            return newExpr;
        }

        protected internal override void Unparse(FormulaEngine engine, StringBuilder sb)
        {
            string prefixWhitespace = _prefixWhitespace;
            if (prefixWhitespace != null)
                sb.Append(prefixWhitespace);
            // When the engine flags workbook defined names as unsupported and the qualifier's
            // source cannot take a 3D reference, only the name is written. A null source always
            // keeps the Source! prefix.
            if (engine.IsUnsupportedWorkbookDefinedName
                && _leftExpr is ConstantExpression<IReferenceSource> refSrcExpr
                && refSrcExpr.ConstantValue != null
                && !refSrcExpr.ConstantValue.Supports3DReference)
            {
                _rightExpr.Unparse(engine, sb);
            }
            else
            {
                _leftExpr.Unparse(engine, sb);
                sb.Append('!');
                _rightExpr.Unparse(engine, sb);
            }
            string suffixWhitespace = _suffixWhitespace;
            if (suffixWhitespace != null)
                sb.Append(suffixWhitespace);
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            // Only the first operand may be wrapped, and only when the base operator also allows
            // it for index 0.
            return expressionIndex == 0 && base.ShouldWrapBySingleFunction(0);
        }
    }
}
