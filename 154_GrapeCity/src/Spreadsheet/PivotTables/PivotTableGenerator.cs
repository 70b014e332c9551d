using System;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.PivotTables.CalcEngine;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>
    /// Writes a pivot table's layout into cells through the Generate* and Fill* hooks a target
    /// (the worksheet) overrides, and totals the cache records the layout nodes select.
    /// </summary>
    internal abstract class PivotTableGenerator
    {
        private readonly PivotTable _pivotTable;
        // Shared by the totals of one generation, so nested calculated fields reuse it.
        internal CalculatedFieldCalculationContext _calculatedFieldCalculationContext;

        protected PivotTableGenerator(PivotTable pivotTable)
        {
            _pivotTable = pivotTable;
        }

        public PivotTable PivotTable => _pivotTable;

        private protected abstract double ToNumber(DateTime dateTime);
        protected abstract void FillRowLabels(int topRow, int column, int row, PivotField field, int itemIndex);
        protected abstract void FillLabels(int row, int column, Reference range, PivotField field, int itemIndex);
        protected abstract void GenerateColumnFieldCell(PivotLayout pivotLayout, int row, int column, PivotField field,
            int itemIndex, bool showItemValue, bool showCollapse, int indent, bool isFieldCaption);
        protected abstract void GenerateHeaderCell(PivotLayout pivotLayout, int row, int column, PivotField field,
            PivotValue value, int indent, bool isFieldCaption = false);
        protected abstract void GenerateRowFieldCell(PivotLayout pivotLayout, int row, int column, PivotField field,
            int fieldItemIndex, bool showItemValue, bool showCollapse, int indent);
        protected abstract void GeneratePageFieldCell(PivotLayout pivotLayout, int row, int column, PivotField field,
            PivotValue value);
        protected abstract void GenerateRowLabelsCell(int row, int column);
        protected abstract void GenerateValueCell(int row, int column);
        protected abstract void GenerateColumnLabelsCell(int row, int column);
        protected abstract void GenerateTotalHeaderCell(PivotLayout pivotLayout, int row, int column, bool isTotalColumn,
            PivotDataField dataField);
        protected abstract void GenerateValueFieldCell(PivotLayout pivotLayout, int row, int column, double value, int numFmtId);
        protected abstract void GenerateValueFieldCell(int row, int column, string text);
        protected abstract void GenerateValueFieldCell(int row, int column, CalcError error);
        protected abstract void GenerateRowFieldLabel(int row, int column, PivotField field);
        protected abstract void GenerateHeaderSubtotalCell(PivotLayout pivotLayout, PivotField field, int row, int column, int indent,
            string label);
        protected abstract string FormatValue(PivotField field, PivotValue value);
        protected abstract string GetDisplayFieldItemCore(PivotLayoutNode layoutNode);

        /// <summary>
        /// The grand total of a data field over the whole layout, with this generator's shared
        /// calculated-field context.
        /// </summary>
        internal PivotValue CalculateGrandTotalValue(PivotLayout pivotLayout, PivotDataField dataField, ConsolidationFunction function)
        {
            return CalculateGrandTotalValue(ref _calculatedFieldCalculationContext, _pivotTable.PivotCache, pivotLayout, null, dataField, function);
        }

        /// <summary>
        /// The subtotal functions of the node's field (0 for the automatic subtotal, whose one
        /// function is the data field's, and for a node without a field).
        /// </summary>
        internal static int GetSubtotalFunctionCount(PivotLayout pivotLayout, PivotLayoutNode layoutNode)
        {
            var field = layoutNode?.Field;
            return field == null ? 0 : field.FunctionCount;
        }

        /// <summary>
        /// The value of a data field where a row node and a column node cross: the function over
        /// the records both nodes hold (a missing node stands for its whole axis, as the label
        /// filters leave it), narrowed to intersectedIndexes when those are given (a calculated
        /// field's records). The last argument is passed true from the sorts, value filters and
        /// calculated fields; every call totals the records the same way.
        /// </summary>
        internal static PivotValue CalculateValue(PivotCacheDefinition pivotCache, PivotLayout pivotLayout, PivotLayoutNode rowNode,
            PivotLayoutNode columnNode, PivotDataField dataField, ConsolidationFunction function,
            DynamicArray<int> intersectedIndexes = default(DynamicArray<int>), bool isIntersected = false)
        {
            var records = ArrayHelper.Intersect(GetRecords(pivotLayout, rowNode, true), GetRecords(pivotLayout, columnNode, false));
            if (!intersectedIndexes.IsInvalid())
            {
                records = ArrayHelper.Intersect(records, intersectedIndexes);
            }
            return PivotTableHelper.CalculateTotal(pivotCache, dataField.DataFieldIndex, function, records._innerArray, records._size);
        }

        /// <summary>
        /// The total of a data field for one node across the whole other axis (node null: the
        /// grand total of the table). Calculated fields are evaluated inside the given context,
        /// made on the first call and handed back for the next ones.
        /// </summary>
        internal static PivotValue CalculateGrandTotalValue(ref CalculatedFieldCalculationContext context, PivotCacheDefinition pivotCache,
            PivotLayout pivotLayout, PivotLayoutNode layoutNode, PivotDataField dataField, ConsolidationFunction function)
        {
            bool isRow = layoutNode == null || layoutNode.Field == null || layoutNode.Field.Orientation == PivotFieldOrientation.Row;
            var records = ArrayHelper.Intersect(GetRecords(pivotLayout, layoutNode, isRow), GetRecords(pivotLayout, null, !isRow));
            if (context == null)
            {
                context = new CalculatedFieldCalculationContext(pivotLayout, layoutNode, dataField);
            }
            else
            {
                context.Enter(pivotLayout, layoutNode, dataField);
            }
            try
            {
                return PivotTableHelper.CalculateTotalInternal(pivotCache, dataField.DataFieldIndex, function, records._innerArray, records._size, context).Item1;
            }
            finally
            {
                context.Exit();
            }
        }

        /// <summary>
        /// What a page field's item cell shows (and its PivotItem caption): the caption of the item the page field
        /// names; else, for a field that allows several items, the one visible item's caption when only one is
        /// visible, "(Multiple Items)" when more are and some are hidden; else "(All)". As 058's PivotLayoutBuilder
        /// fills a page field's cell.
        /// </summary>
        internal static PivotValue GetFilterSelectedValue(PivotPageField pageField, PivotField field)
        {
            if (pageField._itemIndex >= 0)
            {
                return field.GetCaption(pageField._itemIndex);
            }
            if (field.MultipleItemSelectionAllowed)
            {
                var pivotCache = field.PivotTable.PivotCache;
                int count = field.GetDataFieldItemCount(), visibleCount = 0, visibleIndex = -1;
                for (int i = 0; i < count; i++)
                {
                    if (field.IsVisible(pivotCache, i))
                    {
                        visibleCount++;
                        visibleIndex = i;
                    }
                }
                if (visibleCount == 1)
                {
                    return field.GetCaption(visibleIndex);
                }
                if (visibleCount > 1 && visibleCount < count)
                {
                    return new PivotValue("(Multiple Items)");
                }
            }
            return new PivotValue("(All)");
        }

        // The records of a layout node; with no node, those the label filters of the axis leave.
        private static DynamicArray<int> GetRecords(PivotLayout pivotLayout, PivotLayoutNode node, bool isRow)
        {
            if (node != null)
            {
                var bitmap = node.GetIndexBitmap();
                return bitmap.IsInvalid() ? node.GetCalculatedIndexBitmap() : bitmap;
            }
            return pivotLayout.PivotTable.GetLabelsFilterIndexBitmap(isRow).Item1;
        }
    }
}
