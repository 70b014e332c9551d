/*
 * Registers tracking containers with the calculation engine: Add creates a new expression range,
 * points it at the container, appends it to this node and writes the index back into the
 * container's ExpressionRangeIndex.
 */
using System.Runtime.CompilerServices;

namespace GrapeCity.Spreadsheet.CalcEngine
{
    internal sealed class TrackingCalcNode : CalcNode
    {
        public TrackingCalcNode(CalculationEngine calcEngine) : base(calcEngine, CalcNodeType.Tracking)
        { }

        public void Add(ITrackingCellData container)
        {
            CalculationEngine engine = _calcEngine;
            int exprRangeIndex = engine.CreateExpressionRange();
            ExpressionRange[] exprRanges = engine._expressionRanges;
            exprRanges[exprRangeIndex].Container = container;
            this.AppendNewExpressionRange(exprRanges, exprRangeIndex);
            container.ExpressionRangeIndex = exprRangeIndex;
        }
    }
}
