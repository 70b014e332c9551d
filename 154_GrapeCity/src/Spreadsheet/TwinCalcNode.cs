using System;

namespace GrapeCity.Spreadsheet
{
	/// <summary>
	/// Represents a common base for <see cref="NormalCalcNode" /> and <see cref="ExternalCalcNode" />.
	/// </summary>
	/// <remarks>
	/// <p><see cref="TwinCalcNode" /> is a class that has two different parts inside: the first contains cells that
	/// have all their dependencies in <see cref="CalculationState.Calculated" /> or <see cref="CalculationState.External" />, so it
	/// aims to determine the recalculation order. The second part contains cells that depend on non-dirty (not in <see cref="CalculationState.Progress" />)
	/// cells, that have their dependents in the first part. If the second part contains a circular reference, the first
	/// one does not need to be recalculated.</p>
	///
	/// <p>The parts are separated with the <see cref="FirstPartTailExpressionRangeIndex" /> field. Indexes in the interval
	/// [<see cref="HeadExpressionRangeIndex" />, <see cref="FirstPartTailExpressionRangeIndex" />] represent the first part,
	/// indexes in (<see cref="FirstPartTailExpressionRangeIndex" />, <see cref="CalcNode.TailExpressionRangeIndex" />] are for the
	/// second part.</p>
	///
	/// <p>To preserve algorithm integrity, the new indexes should be inserted using <see cref="AppendNewExpressionRange" />,
	/// <see cref="AppendExpressionRangeInFirstPart" />, <see cref="CalcNode.AppendExpressionRange" /> methods for new indexes, first, and
	/// second parts; respectively, otherwise an exception could occur or unexpected calculation behavior might result.</p>
	/// </remarks>
	internal class TwinCalcNode : CalcNode
	{
		/// <summary>
		/// Stores the tail's index for the first part or <c>0</c>, when the first part is empty. <c>0</c> indicates invalid
		/// index.
		/// </summary>
		internal int FirstPartTailExpressionRangeIndex;

		public TwinCalcNode(CalculationEngine calcEngine, CalcNodeType calcNodeType) : base(calcEngine, calcNodeType)
		{
			FirstPartTailExpressionRangeIndex = 0;
		}

		/// <summary>
		/// Appends an <see cref="ExpressionRange" /> to the first part of this <see cref="TwinCalcNode" />.
		/// </summary>
		/// <param name="expressionRanges">
		/// <see cref="CalculationEngine._expressionRanges" /> field.
		/// </param>
		/// <param name="exprRangeIndex">
		/// Index of the <see cref="ExpressionRange" /> to append.
		/// </param>
		internal void AppendExpressionRangeInFirstPart(ExpressionRange[] expressionRanges, int exprRangeIndex)
		{
			var otherCalcNodeType = expressionRanges[exprRangeIndex].CalcNodeType;
			// Already in this node: its position is kept and the first/second part boundary does
			// not change.
			if (otherCalcNodeType == Type) {
				// No need to move any index.
				return;
			}

			int firstPartTailIndex = FirstPartTailExpressionRangeIndex;

			// 1. there is no second part:
			if (TailExpressionRangeIndex == firstPartTailIndex) {
				// Push the cell to the end of the chain.
				if (otherCalcNodeType == CalcNodeType.None) {
					// A range that belongs to no node goes through AppendNewExpressionRange; a
					// range in another node goes through AppendExpressionRange, which takes it out
					// of that node first.
					AppendNewExpressionRange(expressionRanges, exprRangeIndex);
				}
				else {
					AppendExpressionRange(expressionRanges, exprRangeIndex);
				}
				FirstPartTailExpressionRangeIndex = exprRangeIndex;
			}
			// 2. there is no first part:
			else if (firstPartTailIndex == 0) {
				// Push the cell to the head.
				if (otherCalcNodeType != CalcNodeType.None) {
					// It is taken out of its current node before relinking, so its old neighbours
					// get joined together.
					_calcEngine._calculationNodes[(byte)otherCalcNodeType].Remove(exprRangeIndex);
					expressionRanges[exprRangeIndex].CalcNodeType = Type;

					// The new head points to the old head, and the old head's _prevIndex points
					// back to it. The new head's _prevIndex of 0 marks the start of the list.
					expressionRanges[expressionRanges[exprRangeIndex]._nextIndex = HeadExpressionRangeIndex]._prevIndex = exprRangeIndex;
					expressionRanges[exprRangeIndex]._prevIndex = 0;
					HeadExpressionRangeIndex = FirstPartTailExpressionRangeIndex = exprRangeIndex;
				}
				else {
					expressionRanges[exprRangeIndex].CalcNodeType = Type;

					expressionRanges[expressionRanges[exprRangeIndex]._nextIndex = HeadExpressionRangeIndex]._prevIndex = exprRangeIndex;
					expressionRanges[exprRangeIndex]._prevIndex = 0;
					HeadExpressionRangeIndex = FirstPartTailExpressionRangeIndex = exprRangeIndex;
				}
			}
			// 3. there are both the first, and the second part:
			else {
				// 3a. otherCalcNodeType != CalcNodeType.None:
				if (otherCalcNodeType != CalcNodeType.None) {
					_calcEngine._calculationNodes[(byte)otherCalcNodeType].Remove(exprRangeIndex);
					expressionRanges[exprRangeIndex].CalcNodeType = Type;

					int newNextIndex;
					// It is spliced between the first-part tail and the first range of the second
					// part. A second part exists here, so newNextIndex is never 0.
					expressionRanges[exprRangeIndex]._nextIndex = newNextIndex = expressionRanges[firstPartTailIndex]._nextIndex;
					expressionRanges[exprRangeIndex]._prevIndex = firstPartTailIndex;
					expressionRanges[firstPartTailIndex]._nextIndex = exprRangeIndex;
					expressionRanges[newNextIndex]._prevIndex = exprRangeIndex;
					FirstPartTailExpressionRangeIndex = exprRangeIndex;
				}
				// 3b. otherCalcNodeType == CalcNodeType.None.
				else {
					expressionRanges[exprRangeIndex].CalcNodeType = Type;

					int newNextIndex;
					expressionRanges[exprRangeIndex]._nextIndex = newNextIndex = expressionRanges[firstPartTailIndex]._nextIndex;
					expressionRanges[exprRangeIndex]._prevIndex = firstPartTailIndex;
					expressionRanges[firstPartTailIndex]._nextIndex = exprRangeIndex;
					expressionRanges[newNextIndex]._prevIndex = exprRangeIndex;
					FirstPartTailExpressionRangeIndex = exprRangeIndex;
				}
			}
		}

		internal sealed override void Remove(int exprRangeIndex)
		{
			if (exprRangeIndex == FirstPartTailExpressionRangeIndex) {
				// Moving the boundary back to the previous node keeps the first part valid. When
				// the head is removed, this becomes 0, which means an empty first part.
				FirstPartTailExpressionRangeIndex = _calcEngine._expressionRanges[exprRangeIndex]._prevIndex;
			}
			base.Remove(exprRangeIndex);
		}
	}
}
