/*
 * Tracks the pivot layout, the row or column node and the data field that a calculated field is
 * currently evaluated against, and saves and restores that state around nested evaluations. Enter
 * pushes the active state onto a stack before replacing it, and Exit pops it back, so the two
 * calls must be paired. The Node setter files a node under a row slot or a column slot according
 * to its field's orientation. Calculate reads those slots to choose between a grand total and a
 * value over the intersected record indexes.
 */
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;

namespace GrapeCity.Spreadsheet.PivotTables.CalcEngine
{
    internal class CalculatedFieldCalculationContext : PivotCacheDefinition.ICalculatedFieldCalculationContext
    {
        /// <summary>
        /// Saved outer states. Only one node is kept per entry because the Node setter never fills
        /// both slots at once.
        /// </summary>
        Stack<(PivotLayout, PivotLayoutNode, PivotDataField)> _contextStack;
        PivotLayout _pivotLayout;
        PivotLayoutNode _rowNode;
        PivotLayoutNode _columnNode;
        PivotDataField _dataField;

        public CalculatedFieldCalculationContext(PivotLayout pivotLayout, PivotLayoutNode node, PivotDataField dataField)
        {
            _contextStack = new Stack<(PivotLayout, PivotLayoutNode, PivotDataField)>();
            _pivotLayout = pivotLayout;
            Node = node;
            _dataField = dataField;
        }

        internal void Enter(PivotLayout pivotLayout, PivotLayoutNode node, PivotDataField dataField)
        {
            // A null layout means no state is active, which is the case after Exit empties the
            // stack, so there is nothing to save.
            if (_pivotLayout != null)
            {
                // Whichever of the two slots is set becomes the saved node. Restoring it through
                // the Node setter puts it back into the matching slot.
                _contextStack.Push((_pivotLayout, _rowNode ?? _columnNode, _dataField));
            }
            _pivotLayout = pivotLayout;
            Node = node;
            _dataField = dataField;
        }

        internal void Exit()
        {
            if (_contextStack.Count > 0)
            {
                (_pivotLayout, Node, _dataField) = _contextStack.Pop();
            }
            else
            {
                // With nothing left to restore, clearing the layout marks the context inactive so
                // the next Enter pushes nothing. The node and data field keep their last values.
                _pivotLayout = null;
            }
        }

        public PivotTable PivotTable => _pivotLayout.PivotTable;

        public PivotLayout PivotLayout
        {
            get => _pivotLayout;
            set => _pivotLayout = value;
        }

        public PivotLayoutNode Node
        {
            get
            {
                if (_rowNode != null)
                {
                    // Returns the single slot that is set. It returns null only if both slots were
                    // filled.
                    return _columnNode != null ? null : _rowNode;
                }
                return _columnNode;
            }
            set
            {
                // A null node clears both slots, and Calculate then takes the grand-total path.
                if (value == null)
                {
                    _rowNode = null;
                    _columnNode = null;
                }
                else if (value.Field == null || value.Field.Orientation == PivotFieldOrientation.Row)
                {
                    _rowNode = value;
                    _columnNode = null;
                }
                else
                {
                    _rowNode = null;
                    _columnNode = value;
                }
            }
        }

        public PivotDataField DataField
        {
            get => _dataField;
            set => _dataField = value;
        }

        public PivotValue Calculate(PivotTableEvaluationContext context, PivotDataField dataField, ConsolidationFunction function)
        {
            // With no node in either slot, the evaluation is at grand-total level, so the value
            // comes from the whole layout rather than from intersected records.
            if (_rowNode == null && _columnNode == null)
            {
                // In a class, `this` cannot be passed by ref, so a local copy of the reference is
                // passed instead.
                var currentContext = this;
                return PivotTableGenerator.CalculateGrandTotalValue(ref currentContext, context.PivotCache, _pivotLayout, null, dataField, function);
            }

            // Only the first IntersectedCount entries of the context's index buffer belong to the
            // current cell.
            var intersectedIndexes = new DynamicArray<int>(context.IntersectedIndexes, context.IntersectedCount);
            return PivotTableGenerator.CalculateValue(context.PivotCache, _pivotLayout, _rowNode, _columnNode, dataField, function, intersectedIndexes, true);
        }
    }
}
