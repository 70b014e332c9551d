/*
 * Evaluates a conditional formatting formula for one value of one rule and, when asked to refresh,
 * queues a UI repaint of the affected cells under the conditional formatting category. Empty cells
 * are evaluated as Null.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.Spreadsheet.UI;
using System;
namespace GrapeCity.Spreadsheet
{
    internal sealed class CfExpressionView : ConditionalExpressionView
    {
        private protected override FormulaData.ValueType EmptyCellEvaluatedType
        {
            get
            {
                return FormulaData.ValueType.Null;
            }
        }
        public CfExpressionView(ConditionalObject SplitableObj, int rangeIndex, int itemIndex, int valueIndex, Expression expression, bool valueIsDuplicated = false) : base(SplitableObj, rangeIndex, itemIndex, valueIndex, expression, valueIsDuplicated)
        {
        }
        /// <summary>
        /// A negative column means the whole column span of the view, _column to _column2;
        /// otherwise only that one column is queued, over rows row to row2.
        /// </summary>
        internal sealed override void QueueInvalidateUI(int column, int row, int row2)
        {
            bool flag = column < 0;
            int number;
            if (flag)
            {
                column = this._column;
                number = this._column2;
            }
            else
            {
                number = column;
            }
            Worksheet worksheet = this._worksheet;
            worksheet._workbookSet._uiManager.QueueInvalidate(worksheet, row, column, row2, number, ActionCategory.ConditionalFormatting, this._splitableObj);
        }
    }
}
