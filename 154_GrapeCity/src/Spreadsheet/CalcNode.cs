/*
 * Keeps doubly linked lists of expression ranges inside the engine's shared _expressionRanges
 * pool. Entries are linked by array index, and 0 means no neighbour. Each CalcNode holds one
 * list's head and tail. Each pooled range records in CalcNodeType which list holds it, so the
 * engine's _calculationNodes array, indexed by that type, finds the current owner. Moving a range
 * or a run therefore unlinks it from that owner first, then splices it onto this node's tail and
 * retags the moved entries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace GrapeCity.Spreadsheet
{
	/// <summary>
	/// represents a head index and a tail index of a calculation node list.
	/// CalcNode class control a list structure of a ExpressionRange pool.
	/// </summary>
	class CalcNode
	{
		/// <summary>
		/// Engine whose _expressionRanges pool and _calculationNodes table are shared by all nodes
		/// of that engine.
		/// </summary>
		protected CalculationEngine _calcEngine;

		/// <summary>
		/// Pool indexes of the first and last range in this list; both are 0 when the list is
		/// empty.
		/// </summary>
		internal int HeadExpressionRangeIndex;
		internal int TailExpressionRangeIndex;
		internal CalcNodeType Type;

		public CalcNode(CalculationEngine calcEngine, CalcNodeType type)
		{
			this._calcEngine = calcEngine;
			this.Type = type;
		}

		/// <summary>
		/// Calls to this method are compiled only when DIAGNOSIS is defined. It walks from head to
		/// tail and checks three things: the head has no previous link, every forward link is
		/// matched by a back link, and the walk ends at TailExpressionRangeIndex. Any break throws
		/// InvalidOperationException.
		/// </summary>
		[Conditional("DIAGNOSIS")]
		public void Validate()
		{
			if(HeadExpressionRangeIndex != 0)
			{
				ExpressionRange[] ranges = _calcEngine._expressionRanges;
				int index = HeadExpressionRangeIndex;
				if(ranges[index]._prevIndex != 0)
					throw new InvalidOperationException();

				int next = ranges[index]._nextIndex;
				while(next != 0)
				{
					if(ranges[index]._nextIndex != next || ranges[next]._prevIndex != index)
						throw new InvalidOperationException();

					index = next;
					next = ranges[next]._nextIndex;
				}

				if(index != TailExpressionRangeIndex || ranges[TailExpressionRangeIndex]._nextIndex != 0)
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Unlinks one range and moves the head or tail when the range was an end. The range's own
		/// links are left as they were, and the Append callers overwrite them afterwards.
		/// </summary>
		internal virtual void Remove(int exprRangeIndex)
		{
			ExpressionRange[] ranges = _calcEngine._expressionRanges;
			int ni = ranges[exprRangeIndex]._nextIndex;
			int pi = ranges[exprRangeIndex]._prevIndex;
			if(pi != 0)
				ranges[pi]._nextIndex = ni;
			else
				HeadExpressionRangeIndex = ni;

			if(ni != 0)
				ranges[ni]._prevIndex = pi;
			else
				TailExpressionRangeIndex = pi;
		}
		
		/// <summary>
		/// remove links of expression ranges from previous CalcNode,
		/// and append it to this CalcNode.
		/// </summary>
		internal void AppendExpressionRange(int headIndex, int tailIndex)
		{
			CalculationEngine calcEngine = _calcEngine;
			ExpressionRange[] exprRanges = calcEngine._expressionRanges;
			CalcNodeType calcNodeType = Type;

			// Only the head's tag is checked, so a run whose head already belongs here is treated
			// as already moved.
			if(exprRanges[headIndex].CalcNodeType == Type)
				return;

			//	remove calc node elements from the previous calcnode.
			CalcNode[] calcNodes = calcEngine._calculationNodes;
			// The run must be a contiguous chain inside its current owner, because that owner's
			// Remove reconnects the neighbours around head and tail only.
			calcNodes[(int)exprRanges[headIndex].CalcNodeType].Remove(headIndex, tailIndex);

			//	add new calc expression ranges to this calcnode
			if(TailExpressionRangeIndex != 0)
			{
				exprRanges[TailExpressionRangeIndex]._nextIndex = headIndex;
				exprRanges[headIndex]._prevIndex = TailExpressionRangeIndex;
			}
			else
			{
				HeadExpressionRangeIndex = headIndex;
				exprRanges[headIndex]._prevIndex = 0;
			}

			// For example, moving the run 5→8→3 onto a list whose tail is 2 sets 2.next=5,
			// 5.prev=2 and 3.next=0, and makes 3 the new tail.
			exprRanges[tailIndex]._nextIndex = 0;
			TailExpressionRangeIndex = tailIndex;

			// Retags each range in the run by following next links from head to tail; the tail
			// itself is tagged after the loop.
			while(headIndex != tailIndex)
			{
				exprRanges[headIndex].CalcNodeType = calcNodeType;
				headIndex = exprRanges[headIndex]._nextIndex;
			}

			exprRanges[headIndex].CalcNodeType = calcNodeType;
		}

		/// <summary>
		/// Cuts out the run headIndex..tailIndex by joining the range before head to the range
		/// after tail. The run keeps its inner links so the caller can splice it elsewhere.
		/// </summary>
		protected virtual void Remove(int headIndex, int tailIndex)
		{
			ExpressionRange[] exprRanges = _calcEngine._expressionRanges;

			int preIndex;
			if((preIndex = exprRanges[headIndex]._prevIndex) == 0)
				HeadExpressionRangeIndex = exprRanges[tailIndex]._nextIndex;
			else
				exprRanges[preIndex]._nextIndex = exprRanges[tailIndex]._nextIndex;

			int nextIndex;
			if((nextIndex = exprRanges[tailIndex]._nextIndex) == 0)
				TailExpressionRangeIndex = exprRanges[headIndex]._prevIndex;
			else
				exprRanges[nextIndex]._prevIndex = exprRanges[headIndex]._prevIndex;
		}

		internal void AppendExpressionRange(ExpressionRange[] expressionRanges, int exprRangeIndex)
		{
			ref ExpressionRange exprRange = ref expressionRanges[exprRangeIndex];
			CalcNodeType calcNodeType = Type;

			if(exprRange.CalcNodeType == calcNodeType)
				return;

			CalcNode[] calcNodes = _calcEngine._calculationNodes;
			// The owner is found from the range's current tag, which the check above guarantees is
			// a different node.
			calcNodes[(int)exprRange.CalcNodeType].Remove(exprRangeIndex);
			exprRange._nextIndex = 0;
			exprRange.CalcNodeType = calcNodeType;

			//	add new calc expression ranges to this calcnode
			if(TailExpressionRangeIndex != 0)
			{
				expressionRanges[TailExpressionRangeIndex]._nextIndex = exprRangeIndex;
				exprRange._prevIndex = TailExpressionRangeIndex;
			}
			else
			{
				HeadExpressionRangeIndex = exprRangeIndex;
				exprRange._prevIndex = 0;
			}
			TailExpressionRangeIndex = exprRangeIndex;
		}

		/// <summary>
		///  add the expression range to the tail of this CalcNode
		/// </summary>
		internal void AppendNewExpressionRange(ExpressionRange[] expressionRanges, int exprRangeIndex)
		{
			// Does the same splice as the overload above but skips unlinking from an owner, so the
			// range must not be linked in any list yet.
			ref ExpressionRange exprRange = ref expressionRanges[exprRangeIndex];
			CalcNodeType calcNodeType = Type;

			if(exprRange.CalcNodeType == calcNodeType)
				return;

			exprRange._nextIndex = 0;
			exprRange.CalcNodeType = calcNodeType;

			//	add new calc expression ranges to this calcnode
			if(TailExpressionRangeIndex != 0)
			{
				expressionRanges[TailExpressionRangeIndex]._nextIndex = exprRangeIndex;
				exprRange._prevIndex = TailExpressionRangeIndex;
			}
			else
			{
				HeadExpressionRangeIndex = exprRangeIndex;
				exprRange._prevIndex = 0;
			}
			TailExpressionRangeIndex = exprRangeIndex;
		}

		internal void AppendUntouchedCalcNode(CalcNode calcNode)
		{
			int exprRangeIndex;
			// Takes over the whole list of calcNode and leaves it empty; nothing happens when that
			// list is already empty.
			if((exprRangeIndex = calcNode.HeadExpressionRangeIndex) != 0)
			{
				int newTail = calcNode.TailExpressionRangeIndex;
				calcNode.HeadExpressionRangeIndex = 0;
				calcNode.TailExpressionRangeIndex = 0;
				ExpressionRange[] exprRanges = _calcEngine._expressionRanges;

				//	add new calc expression ranges to this calcnode
				if(TailExpressionRangeIndex != 0)
				{
					exprRanges[TailExpressionRangeIndex]._nextIndex = exprRangeIndex;
					exprRanges[exprRangeIndex]._prevIndex = TailExpressionRangeIndex;
				}
				else
					HeadExpressionRangeIndex = exprRangeIndex;
				TailExpressionRangeIndex = newTail;

				// Moved ranges are tagged Processed, not with this node's Type. The walk stops at
				// the moved list's old tail, whose next link is 0.
				do
				{
					exprRanges[exprRangeIndex].CalcNodeType = CalcNodeType.Processed;
				}
				while((exprRangeIndex = exprRanges[exprRangeIndex]._nextIndex) != 0);
			}
		}

		internal void SetDirtyOnly(bool compatibilityFunctionOnly = false)
		{
			ExpressionRange[] exprRanges = _calcEngine._expressionRanges;
			// The do-while handles the head before testing, so the list must not be empty. When
			// compatibilityFunctionOnly is true, only ranges containing a compatibility function
			// are marked dirty.
			int i = HeadExpressionRangeIndex;

			int next;
			do
			{
				ref ExpressionRange ran = ref exprRanges[i];
				if (!compatibilityFunctionOnly || ran.ContainsCompatibilityFunction())
					ran.SetDirtyOnly(true);
				next = exprRanges[i]._nextIndex;

				i = next;
			} while(next != 0);
		}
	}
}
