/*
 * Carries a structured reference such as Table[Column] whose table lives in another workbook. It
 * holds the ExternalWorkbook and, when built from a table on a live Worksheet, that sheet's
 * ExternalWorksheet wrapper. Evaluation reports the wrapper as the reference source, so results
 * point into the external sheet. When the table is attached, replaced or the formula is moved to
 * another workbook, the expression turns itself into a plain StructuredReferenceExpression if the
 * table's workbook is now the local one. Otherwise it becomes another external reference, mapping
 * column ids through column names.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    // Encapsulate the external structured reference 'Table[Column]'
    internal sealed class ExternalStructuredReferenceExpression : StructuredReferenceExpression
    {
        /// <summary>
        /// The external workbook entry the table belongs to, as seen from the formula's workbook.
        /// </summary>
        internal ExternalWorkbook _externalWorkbook;
        /// <summary>
        /// Set only by the constructor that starts from a live Worksheet; null otherwise.
        /// </summary>
        private ExternalWorksheet _externalWorksheet;

        /// <summary>
        /// This constructor leaves _externalWorksheet null, so EvaluateReference keeps whatever
        /// source the base reports.
        /// </summary>
        public ExternalStructuredReferenceExpression(ExternalWorkbook externalWorkbook,
            IStructuredObject @object, StructuredItemSpecifiers itemSpecifiers = default, int columnId = -1, int columnId2 = -1)
            : base(@object, itemSpecifiers, columnId, columnId2)
        {
            AddFlags(ExpressionFlags.IsRequiredExternalWorkbook);
            _externalWorkbook = externalWorkbook;
        }

        /// <summary>
        /// The object's ReferenceSource must be a Worksheet, or the cast throws; its workbook is
        /// mapped to the context workbook's external entry.
        /// </summary>
        public ExternalStructuredReferenceExpression(Workbook contextWorkbook,
            IStructuredObject @object, StructuredItemSpecifiers itemSpecifiers, int columnId, int columnId2 = -1)
            : base(@object, itemSpecifiers, columnId, columnId2)
        {
            _exprFlags |= ExpressionFlags.IsRequiredExternalWorkbook;

            var worksheet = (Worksheet)@object.ReferenceSource;
            var externalWorkbook = contextWorkbook.GetExternalWorkbook(worksheet._workbook);
            _externalWorkbook = externalWorkbook;

            _externalWorksheet = externalWorkbook.GetExternalWorksheet(worksheet, true);
        }

        protected internal override RangeReference EvaluateReference(EvaluationContext context,
            out IReferenceSource refSource,
            StructuredReferenceThisRowMode thisRowMode)
        {
            // The base computes the range; only the reported source is swapped for the external
            // wrapper when there is one.
            var rangeRef = base.EvaluateReference(context, out refSource, thisRowMode);
            var linkedWorksheet = _externalWorksheet;
            if (linkedWorksheet != null)
            {
                refSource = linkedWorksheet;
            }

            return rangeRef;
        }

        /// <summary>
        /// On Attached, if the external workbook now has an open associated workbook holding a
        /// table with the same name, the reference is rebuilt on that live table.
        /// </summary>
        internal override Expression OnStructuredReferenceChanged(ref AdjustExpressionData adjustData)
        {
            if (adjustData.StructuredObjectAction == StructuredObjectAction.Attached)
            {
                if (_structuredObj is ExternalTable externalTable && externalTable._externalWorkbook._associatedWorkbook != null)
                {
                    var linkedTable = externalTable._externalWorkbook._associatedWorkbook.GetTable(externalTable.Name);
                    if (linkedTable != null)
                    {
                        // Column ids are looked up in the live table by the external table's
                        // column names, so columns that moved keep matching.
                        var expression = adjustData.ContextSource?.GetReferenceExpression(
                            adjustData.Engine, linkedTable, _itemSpecifiers, linkedTable.GetColumnId(externalTable.Column1), linkedTable.GetColumnId(externalTable.Column2));
                        // Falls back to a direct StructuredReferenceExpression when there is no
                        // context source or it returns no expression.
                        return expression ?? new StructuredReferenceExpression(
                            linkedTable, _itemSpecifiers, linkedTable.GetColumnId(externalTable.Column1), linkedTable.GetColumnId(externalTable.Column2));
                    }
                }
            }

            return base.OnStructuredReferenceChanged(ref adjustData);
        }

        /// <summary>
        /// Column ids are carried over by name; -1 stays -1, and a name not found gives whatever
        /// the new object's GetColumnId returns.
        /// </summary>
        internal override Expression ReplaceObject(IStructuredObject newObject, FormulaEngine engine)
        {
            var structuredObj = _structuredObj;
            // try to keep the same reference although the object has been changed.
            var columnId = _columnId;
            if (columnId != -1)
            {
                columnId = newObject.GetColumnId(structuredObj.GetColumnName(columnId));
            }
            var columnId2 = _columnId2;
            if (columnId2 != -1)
            {
                columnId2 = newObject.GetColumnId(structuredObj.GetColumnName(columnId2));
            }
            // A new table on a worksheet driven by the same engine is local, so the external
            // wrapper is dropped.
            if (newObject.ReferenceSource is Worksheet linkedWorksheet &&
                linkedWorksheet.Workbook.FormulaEngine == engine)
            {
                return new StructuredReferenceExpression(newObject, _itemSpecifiers, columnId, columnId2);
            }
            return new ExternalStructuredReferenceExpression(_externalWorkbook, newObject, _itemSpecifiers, columnId, columnId2);
        }

        /// <summary>
        /// Only a move between worksheets of two different workbooks is handled here; every other
        /// move goes to the base.
        /// </summary>
        internal override Expression Move(ref AdjustExpressionData adjustData)
        {
            var workbook = adjustData.ChangingSource as Worksheet;
            if (workbook != null)
            {
                var targetWorkbook = adjustData.TargetSource as Worksheet;
                if (targetWorkbook != null && !ReferenceEquals(workbook.Workbook, targetWorkbook.Workbook))
                {
                    // Moving into the very workbook this external entry represents makes the
                    // reference local.
                    if (_externalWorkbook != null &&
                        ReferenceEquals(_externalWorkbook._associatedWorkbook, adjustData.TargetSource.Workbook))
                    {
                        var moveResult = new StructuredReferenceExpression(
                            _structuredObj, _itemSpecifiers, ColumnId, ColumnId2);
                        moveResult._prefixWhitespace = _prefixWhitespace;
                        moveResult._suffixWhitespace = _suffixWhitespace;
                        return moveResult;
                    }
                    else
                    {
                        // A table on a live Worksheet is rebound relative to the target workbook;
                        // any other table keeps the current external workbook entry.
                        Expression moveResult = _structuredObj.ReferenceSource is Worksheet
                            ? new ExternalStructuredReferenceExpression(
                                (Workbook)adjustData.TargetSource.Workbook,
                                _structuredObj, _itemSpecifiers, ColumnId, ColumnId2)
                            : new ExternalStructuredReferenceExpression(
                                _externalWorkbook, _structuredObj, _itemSpecifiers, ColumnId, ColumnId2);
                        // Whitespace is copied so the moved formula text keeps its spacing.
                        moveResult._prefixWhitespace = _prefixWhitespace;
                        moveResult._suffixWhitespace = _suffixWhitespace;
                        return moveResult;
                    }
                }
            }
            return base.Move(ref adjustData);
        }
    }
}
