/*
 * Represents a structured reference into a calc worksheet and one of its parts (column header,
 * column footer, row header or body), chosen by the item specifier and paired with a range inside
 * that part. Evaluation picks the part, resolves the stored range against the context cell and
 * registers precedents. Row and column edits (insert, remove, move, swap) wrap the reference in a
 * temporary source-operator expression over a range expression, let that expression do the
 * adjustment, and rebuild from the adjusted range. Unparse writes a plain sheet!A1 reference when
 * exporting, and the bracketed item-specifier form otherwise.
 */
using System;
using System.Text;

namespace GrapeCity.CalcEngine
{
    internal sealed class StructuredWorksheetExpression : StructuredReferenceExpression
    {
        /// <summary>
        /// Range inside the part chosen by the item specifier. It may be relative, since
        /// EvaluateReference resolves it against the context cell. An empty bottom-right corner
        /// means a single cell.
        /// </summary>
        internal RangeReference _rangeReference;

        /// <summary>
        /// 构造函数,初始化结构化工作表表达式
        /// </summary>
        /// <param name="worksheet">工作表引用</param>
        public StructuredWorksheetExpression(ICalcWorksheet worksheet)
            : base(worksheet)
        {
            // This constructor passes no item specifiers to the base. The range starts as
            // RangeReference.EmptyInternal; if its top-left is empty, EvaluateReference reports a
            // reference error until a range is set.
            _exprType = ExpressionTypes.StructuredWorksheet;
            _exprFlags |= ExpressionFlags.StructuredWorksheetReference;
            _rangeReference = RangeReference.EmptyInternal;
        }

        /// <summary>
        /// 构造函数,初始化结构化工作表表达式
        /// </summary>
        public StructuredWorksheetExpression(ICalcWorksheet worksheet, StructuredItemSpecifiers itemSpecifiers, RangeReference rangeReference)
            : base(worksheet, itemSpecifiers, -1)
        {
            // Every constructor sets the same type and flag, so Equals can rely on _exprType to
            // identify this class before casting.
            _exprType = ExpressionTypes.StructuredWorksheet;
            _exprFlags |= ExpressionFlags.StructuredWorksheetReference;
            _rangeReference = rangeReference;
        }

        /// <summary>
        /// 当引用源位置发生变化时处理方法
        /// </summary>
        internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
        {
            // Only worksheet copies are handled here; every other adjustment type, and every copy
            // that matches neither case below, goes to the base implementation.
            if (adjustData.Type == AdjustType.CopyWorksheet)
            {
                Expression expr = null;
                // If the referenced source is not an ICalcWorksheet, expr stays null and the base
                // class handles the change.
                var refSource = _structuredObj.ReferenceSource as ICalcWorksheet;
                if (refSource != null)
                {
                    //! case 1
                    if (adjustData.CellSource == adjustData.TargetSource && _structuredObj.ReferenceSource == adjustData.ChangingSource)
                    {
                        // Case 1: the formula's cell is already in the target and this reference
                        // points at the worksheet being changed, so it is retargeted to the target
                        // source with the same specifiers and range.
                        expr = new StructuredWorksheetExpression(adjustData.TargetSource, _itemSpecifiers, _rangeReference);
                    }
                    //! case 2
                    else if (adjustData.RefSources != null && adjustData.CellSource != null && -1 != Array.IndexOf(adjustData.CopiedRefSources, adjustData.CellSource.OwnerWorksheet))
                    {
                        // Case 2: the formula's owner worksheet is one of the copies. RefSources
                        // and CopiedRefSources are read as parallel arrays: the index of the
                        // referenced worksheet (for an external sheet, its associated worksheet)
                        // picks the matching copy.
                        int index = refSource != null && refSource.IsExternal() ?
                            Array.IndexOf(adjustData.RefSources, refSource.AssociatedWorksheet) :
                            Array.IndexOf(adjustData.RefSources, refSource);
                        // An index of -1 means the referenced worksheet was not copied, so expr
                        // stays null and the base class decides.
                        if (index >= 0)
                        {
                            IReferenceSource copiedRefSource = adjustData.CopiedRefSources[index];
                            expr = new StructuredWorksheetExpression((ICalcWorksheet)copiedRefSource, _itemSpecifiers, _rangeReference);
                        }
                    }

                    if (expr != null)
                    {
                        // The whitespace around the reference is carried over so that unparsing
                        // the new expression keeps the original spacing.
                        expr._prefixWhitespace = _prefixWhitespace;
                        expr._suffixWhitespace = _suffixWhitespace;
                        return expr;
                    }
                }
            }
            return base.OnReferenceSourcePositionChanged(ref adjustData);
        }

        public ICalcWorksheet StructuredObject
        {
            // This cast assumes every instance was built with an ICalcWorksheet, which both
            // constructors enforce through their parameter type.
            get { return (ICalcWorksheet)_structuredObj; }
        }

        /// <summary>
        /// 验证项目指定符是否有效
        /// </summary>
        internal override bool IsValidItemSpecifiers(StructuredItemSpecifiers itemSpecifiers)
        {
            // Only these five specifiers are accepted; ThisRow, All and any other value return
            // false.
            switch (itemSpecifiers)
            {
                case StructuredItemSpecifiers.Default:
                case StructuredItemSpecifiers.Headers:
                case StructuredItemSpecifiers.Data:
                case StructuredItemSpecifiers.Totals:
                case StructuredItemSpecifiers.RowHeaders:
                    //! 工作表的结构引用没有 ThisRow 和 All
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 判断与指定表达式是否相等
        /// </summary>
        public override bool Equals(Expression other)
        {
            // Checks reference identity first so that comparing an expression with itself skips
            // the field checks.
            if (this == other)
            {
                return true;
            }
            // The type check must come before the cast below; any other expression with this
            // _exprType is treated as a StructuredWorksheetExpression.
            if (_exprType != other._exprType)
            {
                return false;
            }
            var expr = (StructuredWorksheetExpression)other;
            // The worksheet is compared by reference, and the whitespace is compared ordinally, so
            // two references that differ only in spacing are not equal.
            return _structuredObj == expr._structuredObj &&
                _itemSpecifiers == expr._itemSpecifiers &&
                _rangeReference.Equals(ref expr._rangeReference) &&
                string.Equals(_prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal) &&
                string.Equals(_suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal);
        }

        /// <summary>
        /// 获取哈希码
        /// </summary>
        public override int GetHashCode()
        {
            // The hash leaves out the whitespace that Equals compares. This is consistent, because
            // equal expressions share the same object and so the same name, specifiers and range.
            return MathOptimizer.ComputeHash(_structuredObj.Name.GetHashCode(), (byte)_itemSpecifiers, _rangeReference.GetHashCode());
        }

        /// <summary>
        /// 克隆表达式
        /// </summary>
        protected internal override Expression Clone(FormulaEngine engine)
        {
            // A shallow clone keeps the same worksheet object and ignores the engine. Compare
            // CloneDeeply, which resolves the worksheet again in the target engine.
            Expression clone = new StructuredWorksheetExpression(StructuredObject, _itemSpecifiers, _rangeReference);
            clone._prefixWhitespace = _prefixWhitespace;
            clone._suffixWhitespace = _suffixWhitespace;
            return clone;
        }

        /// <summary>
        /// 深度克隆表达式
        /// </summary>
        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            var worksheet = StructuredObject;
            // The worksheet is looked up by name in the given engine, so a deep clone binds to
            // that engine's sheet with the same name.
            var refSource = engine.ResolveReferenceSource(null, null, worksheet.Name);
            if (refSource == null)
            {
                // If the target engine has no sheet with that name, the result is a NameOrRef
                // error expression that keeps the original whitespace.
                return ErrorExpression.Get(CalcError.NameOrRef, _prefixWhitespace, _suffixWhitespace);
            }

            Expression cloned = new StructuredWorksheetExpression((ICalcWorksheet)refSource, _itemSpecifiers, _rangeReference);
            cloned._prefixWhitespace = _prefixWhitespace;
            cloned._suffixWhitespace = _suffixWhitespace;
            return cloned;
        }

        /// <summary>
        /// 执行重建计算
        /// </summary>
        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            // The reference is resolved in Standard ThisRow mode. Precedents are added only when
            // the range has at least one row and one column and SetAdjustableReference accepts it.
            var r = EvaluateReference(context, out IReferenceSource refSource, StructuredReferenceThisRowMode.Standard);
            if (r.RowCount > 0 && r.ColumnCount > 0 && SetAdjustableReference(context, refSource, ref r, result))
            {
                RangeReferenceExpression.AppendPrecedent(context, refSource, ref r);
                if (context._calcError == 0)
                {
                    // The result itself is registered as a precedent only if appending the range's
                    // precedents raised no calc error.
                    context.AppendPrecedent(result);
                }
            }
        }

        /// <summary>
        /// 计算引用范围
        /// </summary>
        protected internal override RangeReference EvaluateReference(EvaluationContext context, out IReferenceSource refSource, StructuredReferenceThisRowMode thisRowMode)
        {
            ICalcWorksheet table;
            // Same part selection as GetStructuredObjectRange and GetReferredWorksheet. Default
            // and Data both resolve to the main worksheet body.
            switch (_itemSpecifiers)
            {
                case StructuredItemSpecifiers.Headers:
                    table = StructuredObject.ColumnHeader;
                    break;
                case StructuredItemSpecifiers.Totals:
                    table = StructuredObject.ColumnFooter;
                    break;
                case StructuredItemSpecifiers.RowHeaders:
                    table = StructuredObject.RowHeader;
                    break;
                default:
                    table = StructuredObject;
                    break;
            }

            refSource = table;
            // The stored range is resolved against the context cell's row and column, so a
            // relative range gives different cells for different formula cells.
            var reference = _rangeReference.ToAbsolute(context._contextRow, context._contextColumn);
            if (reference._topLeft.IsEmpty())
            {
                // The error is recorded on the context, but the unresolved reference is still
                // returned to the caller.
                context.Error = CalcError.Reference;
            }
            else if (reference._bottomRight.IsEmpty())
            {
                // A missing bottom-right corner is filled with the top-left corner, so callers
                // always receive a two-corner range for a single cell.
                reference._bottomRight = reference._topLeft;
            }
            return reference;
        }

        /// <summary>
        /// 获取结构化对象的范围
        /// </summary>
        protected override RangeReference GetStructuredObjectRange(out IReferenceSource refSource)
        {
            // Uses the same part selection as EvaluateReference.
            switch (_itemSpecifiers)
            {
                case StructuredItemSpecifiers.Headers:
                    refSource = StructuredObject.ColumnHeader;
                    break;
                case StructuredItemSpecifiers.Totals:
                    refSource = StructuredObject.ColumnFooter;
                    break;
                case StructuredItemSpecifiers.RowHeaders:
                    refSource = StructuredObject.RowHeader;
                    break;
                default:
                    refSource = StructuredObject;
                    break;
            }
            // Covers the whole selected part using zero-based inclusive bounds. For example, a
            // part with 10 rows and 4 columns gives (0,0) to (9,3).
            return new RangeReference(0, 0, refSource.RowCount - 1, refSource.ColumnCount - 1);
        }

        /// <summary>
        /// 将表达式转换为字符串
        /// </summary>
        protected internal override void Unparse(FormulaEngine engine, StringBuilder sb)
        {
            var whitespace1 = _prefixWhitespace;
            if (whitespace1 != null)
            {
                // Prefix whitespace is written first in both output forms.
                sb.Append(whitespace1);
            }

            var structuredObject = StructuredObject;

            //! 导出表格Excel公式外部引用修改为内部引用
            if (engine.IsExporting && !engine.IsRequireExchangeableFormula)
            {
                // In the export branch, this structured reference is rewritten as a plain sheet!A1
                // reference. The context cell is shifted from exported-grid coordinates into the
                // coordinates of the part that holds the cell.
                bool isColumnHeaderExported = engine.IsColumnHeaderExported;
                bool isRowHeaderExported = engine.IsRowHeaderExported;
                var contextRow = engine.ContextRow;
                var contextColumn = engine.ContextColumn;

                //! 修正当前单元格所处的位置和单元格在表格中的坐标
                var exportingWorksheet = engine._cellExportedWorksheet;
                // The owner of the exported cell's sheet is the main worksheet. It is compared
                // below to find which part the cell is in.
                ICalcWorksheet currentCellWs = exportingWorksheet != null ? exportingWorksheet.OwnerWorksheet : null;
                if (exportingWorksheet != null)
                {
                    // When the sheet is its own owner, the cell lies in the table body.
                    if (exportingWorksheet == currentCellWs)
                    {
                        //! 单元格在表格主时
                        if (isColumnHeaderExported && exportingWorksheet.ColumnHeader.Visible)
                        {
                            // For example, with a visible 2-row column header exported, exported
                            // row 5 becomes body row 3.
                            contextRow -= exportingWorksheet.ColumnHeader.RowCount;
                        }
                        if (isRowHeaderExported)
                        {
                            // For example, with a visible 1-column row header exported, exported
                            // column 3 becomes body column 2, and column 0 is left unchanged.
                            int rhc = exportingWorksheet.RowHeader.Visible ? exportingWorksheet.RowHeader.ColumnCount : 0;
                            // The body shift uses the visible row-header width both to decide
                            // whether to shift and as the amount shifted.
                            if (contextColumn >= rhc)
                            {
                                contextColumn -= rhc;
                            }
                        }
                    }
                    else if (exportingWorksheet == currentCellWs.ColumnHeader)
                    {
                        //! 单元格在表格标题行时
                        if (isRowHeaderExported && currentCellWs.RowHeader.Visible)
                        {
                            // A cell in the column header sits to the right of the exported row
                            // header, so the row header's width is removed from its column.
                            contextColumn -= currentCellWs.RowHeader.ColumnCount;
                        }
                    }
                    else if (exportingWorksheet == currentCellWs.RowHeader)
                    {
                        //! 单元格在表格行首列时
                        if (isColumnHeaderExported && currentCellWs.ColumnHeader.Visible)
                        {
                            // A cell in the row header sits below the exported column header, so
                            // the column header's height is removed from its row.
                            contextRow -= currentCellWs.ColumnHeader.RowCount;
                        }
                    }
                    else
                    {
                        //! 单元格不属于当前this table
                        sb.Append(Tokenizer.ERROR_2_CHAR_MAP[4]);
                        // When the cell is in none of the owner's parts, the tokenizer's error
                        // text is written and the method returns before any suffix whitespace is
                        // appended.
                        return;
                    }
                }

                //! 修正表格引用，转换为工作表的内部引用
                RangeReference reference;
                ICalcWorksheet referredWorksheet;
                // A reference to a header or footer part that is not being exported cannot be
                // written as a sheet reference, so the error text is written instead.
                switch (_itemSpecifiers)
                {
                    case StructuredItemSpecifiers.Headers:
                        if (!isColumnHeaderExported)
                        {
                            sb.Append(Tokenizer.ERROR_2_CHAR_MAP[4]);
                            return;
                        }
                        referredWorksheet = structuredObject.ColumnHeader;
                        break;
                    case StructuredItemSpecifiers.Totals:
                        if (!engine.IsColumnFooterExported)
                        {
                            sb.Append(Tokenizer.ERROR_2_CHAR_MAP[4]);
                            return;
                        }
                        referredWorksheet = structuredObject.ColumnFooter;
                        break;
                    case StructuredItemSpecifiers.RowHeaders:
                        if (!isRowHeaderExported)
                        {
                            sb.Append(Tokenizer.ERROR_2_CHAR_MAP[4]);
                            return;
                        }
                        referredWorksheet = structuredObject.RowHeader;
                        break;
                    default:
                        referredWorksheet = structuredObject;
                        break;
                }
                // Resolves the stored range against the corrected context cell without swapping
                // its corners.
                reference = _rangeReference.ToContextWithoutReorder(contextRow, contextColumn);
                if (_itemSpecifiers == StructuredItemSpecifiers.Headers ||
                    _itemSpecifiers == StructuredItemSpecifiers.Totals ||
                    _itemSpecifiers == StructuredItemSpecifiers.RowHeaders)
                {
                    // For the header, footer and row-header parts, the range is trimmed by
                    // RemoveRowColumnReferences using that part's row and column counts.
                    reference.RemoveRowColumnReferences(referredWorksheet.RowCount, referredWorksheet.ColumnCount);
                }
                if (referredWorksheet != null)
                {
                    var ccWs = referredWorksheet.OwnerWorksheet;
                    // This branch handles a referred part that has an owner (a header part) and is
                    // not the sheet holding the current cell. Its coordinates are shifted past the
                    // main sheet's exported headers on the other axis.
                    if (ccWs != null && currentCellWs != referredWorksheet)
                    {
                        if (referredWorksheet == ccWs.ColumnHeader)
                        {
                            if (engine.IndexesWrappingEnabled)
                            {
                                // If index wrapping is on, indexes are wrapped within the
                                // column-header height and the main sheet's column count before
                                // the shift.
                                CalcHelper.WrapReferenceWithoutReOrder(ref reference, structuredObject.ColumnHeader.RowCount, structuredObject.ColumnCount);
                            }
                            // Column-header cells are exported to the right of a visible exported
                            // row header, so the reference moves right by the row header's width.
                            reference.Offset(0, isRowHeaderExported && ccWs.RowHeader.Visible ? ccWs.RowHeader.ColumnCount : 0);
                        }
                        else if (referredWorksheet == ccWs.RowHeader)
                        {
                            if (engine.IndexesWrappingEnabled)
                            {
                                CalcHelper.WrapReferenceWithoutReOrder(ref reference, structuredObject.RowCount, structuredObject.RowHeader.ColumnCount);
                            }
                            // Row-header cells are exported below a visible exported column
                            // header, so the reference moves down by the column header's height.
                            reference.Offset(isColumnHeaderExported && ccWs.ColumnHeader.Visible ? ccWs.ColumnHeader.RowCount : 0, 0);
                        }
                    }
                    else
                    {
                        if (engine.IndexesWrappingEnabled)
                        {
                            // This covers body references and references into the cell's own part.
                            // Indexes are wrapped within the main sheet's size when wrapping is
                            // on.
                            CalcHelper.WrapReferenceWithoutReOrder(ref reference, structuredObject.RowCount, structuredObject.ColumnCount);
                        }
                        // Both axes are shifted by the referred sheet's own visible exported
                        // headers. For example, a 1-row column header and a 2-column row header
                        // turn body cell (0,0) into exported (1,2).
                        reference.Offset(
                            isColumnHeaderExported && referredWorksheet.ColumnHeader.Visible ? referredWorksheet.ColumnHeader.RowCount : 0,
                            isRowHeaderExported && referredWorksheet.RowHeader.Visible ? referredWorksheet.RowHeader.ColumnCount : 0);
                    }
                }

                //! 导出表格公式，固定为使用A1类型输出，基于新的引用位置输出
                ReferenceSourceExpression.Unparse(engine, sb, structuredObject);
                // Export output is always the sheet name, an exclamation mark, and an A1
                // reference.
                sb.Append('!');
                // Writes a single cell when there is no bottom-right corner, or when both corners
                // are the same cell with the same relation and the range is neither a whole row
                // nor a whole column. Otherwise it writes the full range.
                if (reference._bottomRight.IsEmpty() ||
                    (reference._bottomRight._row == reference._topLeft._row &&
                    reference._bottomRight._column == reference._topLeft._column &&
                    !reference.IsWholeRow && !reference.IsWholeColumn &&
                    reference._topLeft._relation == reference._bottomRight._relation))
                {
                    FormulaEngine.UnparseA1Reference(ref reference._topLeft, sb);
                }
                else
                {
                    FormulaEngine.UnparseA1Reference(ref reference, sb);
                }
            }
            //! 通常公式使用
            else
            {
                // In the normal branch, the output form is Sheet[[specifier] separator [range]].
                ReferenceSourceExpression.Unparse(engine, sb, structuredObject);
                sb.Append('[');
                var scl = engine._listSeparator;
                _ICalcEngineLanguagePackage languagePackage = engine._languagePackage;
                if (languagePackage == null)
                {
                    // Without a language package the built-in specifier text is used. Default
                    // matches no case, so nothing is written before the separator.
                    switch (_itemSpecifiers)
                    {
                        case StructuredItemSpecifiers.Data:
                            sb.Append(ItemSpecifiers_Data);
                            break;
                        case StructuredItemSpecifiers.Headers:
                            sb.Append(ItemSpecifiers_Headers);
                            break;
                        case StructuredItemSpecifiers.RowHeaders:
                            sb.Append(ItemSpecifiers_RowHeaders);
                            break;
                        case StructuredItemSpecifiers.Totals:
                            sb.Append(ItemSpecifiers_Totals);
                            break;
                    }
                }
                else if (languagePackage.IsJapanese)
                {
                    // Japanese language packages have their own fixed specifier texts.
                    switch (_itemSpecifiers)
                    {
                        case StructuredItemSpecifiers.Data:
                            sb.Append(ItemSpecifiers_Data_Japanese);
                            break;
                        case StructuredItemSpecifiers.Headers:
                            sb.Append(ItemSpecifiers_Headers_Japanese);
                            break;
                        case StructuredItemSpecifiers.RowHeaders:
                            sb.Append(ItemSpecifiers_RowHeaders_Japanese);
                            break;
                        case StructuredItemSpecifiers.Totals:
                            sb.Append(ItemSpecifiers_Totals_Japanese);
                            break;
                    }
                }
                else
                {
                    // Any other language package supplies the specifier name, which is wrapped as
                    // [#name].
                    sb.Append('[');
                    sb.Append('#');
                    sb.Append(languagePackage.GetName(_itemSpecifiers));
                    sb.Append(']');
                }
                // The engine's list separator goes between the specifier and the range, so the
                // output follows the engine's locale setting.
                sb.Append(scl);
                var reference = _rangeReference;
                sb.Append('[');
                // A single cell is written in cell form. Corners with different relations use the
                // relative range form, relation 0 on both corners uses the absolute range form,
                // and any other shared relation uses the relative form.
                if (reference._bottomRight.IsEmpty())
                {
                    CellReferenceExpression.Unparse(engine, sb, reference._topLeft);
                }
                else if (reference._topLeft._relation != reference._bottomRight._relation)
                {
                    RangeReferenceExpression.Unparse(engine, sb, reference);
                }
                else if (reference.IsOneCell())
                {
                    CellReferenceExpression.Unparse(engine, sb, reference._topLeft);
                }
                else if (reference._topLeft._relation == 0)
                {
                    RangeAbsoluteReferenceExpression.Unparse(engine, sb, reference);
                }
                else
                {
                    RangeReferenceExpression.Unparse(engine, sb, reference);
                }
                sb.Append(']');
                sb.Append(']');
            }
            var whitespace = _suffixWhitespace;
            if (whitespace != null)
            {
                // Suffix whitespace is appended last in both branches, but not on the early error
                // returns.
                sb.Append(whitespace);
            }
        }

        /// <summary>
        /// 获取被引用的工作表
        /// </summary>
        private ICalcWorksheet GetReferredWorksheet(out ICalcWorksheet mainWorksheet)
        {
            // Applies the same specifier-to-part mapping as EvaluateReference. It also returns the
            // main worksheet, because rebuilt expressions must be constructed on the main
            // worksheet and not on a part.
            mainWorksheet = StructuredObject;
            switch (_itemSpecifiers)
            {
                case StructuredItemSpecifiers.Headers:
                    return mainWorksheet.ColumnHeader;
                case StructuredItemSpecifiers.Totals:
                    return mainWorksheet.ColumnFooter;
                case StructuredItemSpecifiers.RowHeaders:
                    return mainWorksheet.RowHeader;
            }
            return mainWorksheet;
        }

        /// <summary>
        /// 互换表达式位置
        /// </summary>
        internal override Expression Swap(ref AdjustExpressionData adjustData)
        {
            // The part and range are wrapped as a part!range source-operator expression, so the
            // swap logic for ordinary sheet references is reused here.
            var referredWorksheet = GetReferredWorksheet(out ICalcWorksheet mainWorksheet);
            Expression firstSIExpr = new ReferenceSourceExpression(referredWorksheet);
            var rangeReference = _rangeReference;
            var operand2 = RangeReferenceExpression.Create(ref rangeReference, null);
            Expression SIExpression = SourceOperatorExpression.Create(adjustData.Engine, ref firstSIExpr, operand2);
            var swappedExpr = SIExpression.Swap(ref adjustData);
            // Identity comparison: the wrapped expression comes back unchanged when the swap does
            // not affect it.
            if (SIExpression == swappedExpr)
            {
                // 对象未出现在 adjustData 移动的区域，不偏移。
                return this;
            }
            // Operand 1 of the source operator is the range. It is either an adjusted range
            // expression or an error expression.
            Expression swappedArg2 = swappedExpr.GetExpression(1);
            if (swappedArg2._exprType == ExpressionTypes.CalcError)
            {
                return swappedArg2;
            }
            // The result is rebuilt on the main worksheet with the same specifiers, so the part is
            // selected again from the specifier and not fixed to the sheet object.
            return new StructuredWorksheetExpression(mainWorksheet, _itemSpecifiers,
                ((RangeReferenceExpression)swappedArg2).ConstantValue);
        }

        /// <summary>
        /// 移动表达式位置
        /// </summary>
        internal override Expression Move(ref AdjustExpressionData adjustData)
        {
            // Same wrapping as Swap, delegating to the ordinary sheet-reference move.
            var referredWorksheet = GetReferredWorksheet(out ICalcWorksheet mainWorksheet);
            Expression firstSIExpr = new ReferenceSourceExpression(referredWorksheet);
            var rangeReference = _rangeReference;
            var operand2 = RangeReferenceExpression.Create(ref rangeReference, null);
            Expression SIExpression = SourceOperatorExpression.Create(adjustData.Engine, ref firstSIExpr, operand2);
            var movedExpr = SIExpression.Move(ref adjustData);
            // An identical instance means the move did not touch this reference, so the existing
            // expression is kept.
            if (SIExpression == movedExpr)
            {
                // 对象未出现在 adjustData 移动的区域，不偏移。
                return this;
            }
            // 哪部分被移动了，是没有关系的。因为 tbl[@列名] 不会把和另地方建立绑定的关系。
            Expression movedArg = movedExpr.GetExpression(1);
            if (movedArg._exprType != ExpressionTypes.CalcError)
            {
                // The moved range is rebuilt on the main worksheet, and the original whitespace is
                // kept on the new expression.
                Expression result = new StructuredWorksheetExpression(mainWorksheet, _itemSpecifiers,
                    ((RangeReferenceExpression)movedArg).ConstantValue);
                result._prefixWhitespace = _prefixWhitespace;
                result._suffixWhitespace = _suffixWhitespace;
                return result;
            }

            // 当公式引用由于行列调整导致失效时，clone出来这个引用，防止修改共用的公式解析树。
            if (!String.IsNullOrEmpty(_prefixWhitespace) || !String.IsNullOrEmpty(_suffixWhitespace))
            {
                // Whitespace is copied onto a clone only when the original has some. Otherwise the
                // returned error expression is handed back unchanged.
                movedArg = movedArg.Clone(adjustData.Engine);
                movedArg._prefixWhitespace = _prefixWhitespace;
                movedArg._suffixWhitespace = _suffixWhitespace;
            }
            return movedArg;
        }

        /// <summary>
        /// 移除指定范围内的列
        /// </summary>
        internal override Expression RemoveColumns(ref AdjustExpressionData adjustData)
        {
            // Same wrap, delegate and rebuild pattern as Swap. An error operand from the column
            // removal becomes the whole result.
            var referredWorksheet = GetReferredWorksheet(out ICalcWorksheet mainWorksheet);
            Expression firstSIExpr = new ReferenceSourceExpression(referredWorksheet);
            var rangeReference = _rangeReference;
            var operand2 = RangeReferenceExpression.Create(ref rangeReference, null);
            Expression SIExpression = SourceOperatorExpression.Create(adjustData.Engine, ref firstSIExpr, operand2);
            var changedExpr = SIExpression.RemoveColumns(ref adjustData);
            if (SIExpression == changedExpr)
            {
                return this;
            }
            Expression newArg2 = changedExpr.GetExpression(1);
            if (newArg2._exprType == ExpressionTypes.CalcError)
            {
                return newArg2;
            }
            return new StructuredWorksheetExpression(mainWorksheet, _itemSpecifiers,
                ((RangeReferenceExpression)newArg2).ConstantValue);
        }

        /// <summary>
        /// 移除指定范围内的行
        /// </summary>
        internal override Expression RemoveRows(ref AdjustExpressionData adjustData)
        {
            // Same pattern for row removal. A range that is entirely removed comes back as an
            // error expression, which replaces this reference.
            var referredWorksheet = GetReferredWorksheet(out ICalcWorksheet mainWorksheet);
            Expression firstSIExpr = new ReferenceSourceExpression(referredWorksheet);
            var rangeReference = _rangeReference;
            var operand2 = RangeReferenceExpression.Create(ref rangeReference, null);
            Expression SIExpression = SourceOperatorExpression.Create(adjustData.Engine, ref firstSIExpr, operand2);
            var changedExpr = SIExpression.RemoveRows(ref adjustData);
            if (SIExpression == changedExpr)
            {
                return this;
            }
            Expression newArg2 = changedExpr.GetExpression(1);
            if (newArg2._exprType == ExpressionTypes.CalcError)
            {
                return newArg2;
            }
            return new StructuredWorksheetExpression(mainWorksheet, _itemSpecifiers,
                ((RangeReferenceExpression)newArg2).ConstantValue);
        }

        /// <summary>
        /// 在指定位置插入列
        /// </summary>
        internal override Expression InsertColumns(ref AdjustExpressionData adjustData)
        {
            // Same pattern for column insertion. The returned instance is this one when the
            // inserted columns do not affect the wrapped range.
            var referredWorksheet = GetReferredWorksheet(out ICalcWorksheet mainWorksheet);
            Expression firstSIExpr = new ReferenceSourceExpression(referredWorksheet);
            var rangeReference = _rangeReference;
            var operand2 = RangeReferenceExpression.Create(ref rangeReference, null);
            Expression SIExpression = SourceOperatorExpression.Create(adjustData.Engine, ref firstSIExpr, operand2);
            var changedExpr = SIExpression.InsertColumns(ref adjustData);
            if (SIExpression == changedExpr)
            {
                return this;
            }
            Expression newArg2 = changedExpr.GetExpression(1);
            if (newArg2._exprType == ExpressionTypes.CalcError)
            {
                return newArg2;
            }
            return new StructuredWorksheetExpression(mainWorksheet, _itemSpecifiers,
                ((RangeReferenceExpression)newArg2).ConstantValue);
        }

        /// <summary>
        /// 在指定位置插入行
        /// </summary>
        internal override Expression InsertRows(ref AdjustExpressionData adjustData)
        {
            // Same pattern for row insertion, rebuilding on the main worksheet from the adjusted
            // range.
            var referredWorksheet = GetReferredWorksheet(out ICalcWorksheet mainWorksheet);
            Expression firstSIExpr = new ReferenceSourceExpression(referredWorksheet);
            var rangeReference = _rangeReference;
            var operand2 = RangeReferenceExpression.Create(ref rangeReference, null);
            Expression SIExpression = SourceOperatorExpression.Create(adjustData.Engine, ref firstSIExpr, operand2);
            var changedExpr = SIExpression.InsertRows(ref adjustData);
            if (SIExpression == changedExpr)
            {
                return this;
            }
            Expression newArg2 = changedExpr.GetExpression(1);
            if (newArg2._exprType == ExpressionTypes.CalcError)
            {
                return newArg2;
            }
            return new StructuredWorksheetExpression(mainWorksheet, _itemSpecifiers,
                ((RangeReferenceExpression)newArg2).ConstantValue);
        }
    }
}
