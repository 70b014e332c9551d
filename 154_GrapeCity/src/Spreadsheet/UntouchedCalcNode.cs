namespace GrapeCity.Spreadsheet
{
	/// <summary>
	/// Represents calculation node for cells that depend on a cell in <see cref="CalculationState.Progress" />.
	/// </summary>
	/// <remarks>
	/// This is represented by a simple list of <see cref="ExpressionRange" />s with this type of node, that are related
	/// to cells that depend on a cell in <see cref="CalculationState.Progress" /> state. They are sorted in such a way, that for each
	/// <see cref="ExpressionRange" />, none of its dependents is inserted before it in the list.
	/// </remarks>
	internal sealed class UntouchedCalcNode : CalcNode
	{
		public UntouchedCalcNode(CalculationEngine calcEngine) : base(calcEngine, CalcNodeType.Untouched)
		{
		}

		/// <summary>
		/// Appends a new <see cref="ExpressionRange" /> to the end of this <see cref="UntouchedCalcNode" />.
		/// </summary>
		/// <param name="expressionRanges">
		/// <see cref="CalculationEngine._expressionRanges" /> field.
		/// </param>
		/// <param name="exprRangeIndex">
		/// Index of the <see cref="ExpressionRange" /> to append.
		/// </param>
		internal void AppendExpressionRange(ExpressionRange[] expressionRanges, int exprRangeIndex)
		{
			// Already in this node: the list order is kept, with no move to the end.
			if (expressionRanges[exprRangeIndex].CalcNodeType == Type) {
				// No need to move any index.
				return;
			}
			// Another node has to own this range, because it is removed from whatever node its
			// CalcNodeType names, including None.
			_calcEngine._calculationNodes[(byte)expressionRanges[exprRangeIndex].CalcNodeType].Remove(exprRangeIndex);
			// It becomes the new tail, so its _nextIndex of 0 ends the list.
			expressionRanges[exprRangeIndex]._nextIndex = 0;
			expressionRanges[exprRangeIndex].CalcNodeType = CalcNodeType.Untouched;
			if (TailExpressionRangeIndex != 0) {
				expressionRanges[TailExpressionRangeIndex]._nextIndex = exprRangeIndex;
				expressionRanges[exprRangeIndex]._prevIndex = TailExpressionRangeIndex;
			}
			else {
				HeadExpressionRangeIndex = exprRangeIndex;
				expressionRanges[exprRangeIndex]._prevIndex = 0;
			}
			TailExpressionRangeIndex = exprRangeIndex;
		}

		internal void AddNewExpressionRange(int exprRangeIndex)
		{
			var calcEngine = _calcEngine;
			var expressionRanges = calcEngine._expressionRanges;
			expressionRanges[exprRangeIndex].CalcNodeType = CalcNodeType.Untouched;
			// An empty list gets this range as both head and tail. Its link fields are not reset
			// here.
			if (TailExpressionRangeIndex == 0) {
				HeadExpressionRangeIndex = TailExpressionRangeIndex = exprRangeIndex;
			}
			else {
				int tailExpressionRangeIndex;
				expressionRanges[tailExpressionRangeIndex = TailExpressionRangeIndex]._nextIndex = exprRangeIndex;
				expressionRanges[exprRangeIndex]._prevIndex = tailExpressionRangeIndex;
				TailExpressionRangeIndex = exprRangeIndex;
				// This merges into the previous tail only when neither range has PreventMerging or
				// a higher state bit (View) set and CanMergeBelow allows it, for example vertically adjacent ranges
				// that can be joined into one.
				if (expressionRanges[exprRangeIndex].State < ExpressionRangeState.PreventMerging && tailExpressionRangeIndex != 0 && expressionRanges[tailExpressionRangeIndex].State < ExpressionRangeState.PreventMerging && expressionRanges[tailExpressionRangeIndex].CanMergeBelow(expressionRanges, exprRangeIndex)) {
					expressionRanges[tailExpressionRangeIndex].MergeBelow(calcEngine, expressionRanges, tailExpressionRangeIndex, exprRangeIndex);
				}
			}
		}

		/// <summary>
		/// Moves a <see cref="ExpressionRange" /> to the end of this <see cref="UntouchedCalcNode" />.
		/// </summary>
		/// <param name="expressionRanges">
		/// <see cref="CalculationEngine._expressionRanges" /> field.
		/// </param>
		/// <param name="exprRangeIndex">
		/// Index of the <see cref="ExpressionRange" /> to move.
		/// </param>
		internal void MoveToEnd(ExpressionRange[] expressionRanges, int exprRangeIndex)
		{
			// The tail is handled separately: a move would set its _nextIndex to itself.
			if (exprRangeIndex == TailExpressionRangeIndex) {
				// There is no move.
				return;
			}
			int nextIndex = expressionRanges[exprRangeIndex]._nextIndex;
			int prevIndex = expressionRanges[exprRangeIndex]._prevIndex;
			if (prevIndex != 0) {
				expressionRanges[prevIndex]._nextIndex = nextIndex;
			}
			else {
				HeadExpressionRangeIndex = nextIndex;
			}
			// nextIndex cannot be 0 here, because the range is not the tail.
			expressionRanges[nextIndex]._prevIndex = prevIndex;
			int tailExpressionRangeIndex = TailExpressionRangeIndex;
			expressionRanges[tailExpressionRangeIndex]._nextIndex = exprRangeIndex;
			expressionRanges[exprRangeIndex]._prevIndex = tailExpressionRangeIndex;
			expressionRanges[exprRangeIndex]._nextIndex = 0;
			TailExpressionRangeIndex = exprRangeIndex;
		}
	}
}
