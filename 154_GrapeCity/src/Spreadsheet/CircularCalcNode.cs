using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
	/// <summary>
	/// Represents calculation node for circular references.
	/// </summary>
	/// <remarks>
	/// <p>This is represented by a list of <see cref="ExpressionRange" />s, that combines all <see cref="ExpressionRange" />s with
	/// circular formula. The <see cref="ExpressionRange" />s are stored in a sorted array, with an order by
	/// workbook, <see cref="Worksheet" />, column and start row, so that a binary search could be performed. The list is not linked.</p>
	///
	/// <p>While recalculating, <see cref="SpreadEvaluationContext.IsCalculatingCircularReferences" /> is set and
	/// <see cref="SpreadEvaluationContext.ContinueIfCircular" /> is set to <see langword="true" />. The calculation follows
	/// the iterative calculation settings: it circles through the <see cref="ExpressionRange" />s until one of two things happen:
	/// every <see cref="Cell" />'s change between the two iterations is less or equal to the
	/// <see cref="CalculationEngine.MaximumChange" /> value, or the number of maximum allowed iterations is reached. The cells
	/// are calculated row by row from the top, and within a row in the order of the sorted array.</p>
	/// </remarks>
	internal class CircularCalcNode : CalcNode
	{
		/// <summary>
		/// Means that the value in the field is dirty and should be recalculated.
		/// </summary>
		private const int DIRTY_VALUE = unchecked((int)0x80000000);

		/// <summary>
		/// Sorted by the comparer below (workbook, sheet, column, start row), so that inserts and
		/// removals can binary-search the array.
		/// </summary>
		private ExpressionRangeIndexComparer _comparer;
		private int[] _exprRangeIndexes;
		/// <summary>
		/// Only the first _exprRangeIndexesLength entries are in use; the array grows by doubling
		/// and never shrinks.
		/// </summary>
		private int _exprRangeIndexesLength;

		/// <summary>
		/// Stores the current maximum row index between all <see cref="ExpressionRange" />s inside or
		/// <see cref="DIRTY_VALUE" />.
		/// </summary>
		private int _maxRow;

		/// <summary>
		/// Stores the current minimum row index between all <see cref="ExpressionRange" />s inside or
		/// <see cref="DIRTY_VALUE" />.
		/// </summary>
		private int _minRow;

		public CircularCalcNode(CalculationEngine calcEngine) : base(calcEngine, CalcNodeType.Circular)
		{
			// An empty node starts with maxRow -1 below minRow int.MaxValue, so the first appended
			// range sets both bounds and a row loop over an empty node runs zero times.
			_maxRow = -1;
			_minRow = int.MaxValue;
			_exprRangeIndexes = EmptyArray<int>.Instance;
			_comparer = new ExpressionRangeIndexComparer(calcEngine);
		}

		internal void AppendExpressionRange(ExpressionRange[] expressionRanges, int exprRangeIndex)
		{
			var calcEngine = _calcEngine;
			base.AppendExpressionRange(expressionRanges, exprRangeIndex);


			// When an equal key is already present, BinarySearch returns its position, and the new
			// index goes in before it without a duplicate check.
			int index = Array.BinarySearch(_exprRangeIndexes, 0, _exprRangeIndexesLength, exprRangeIndex, _comparer);
			if (index < 0) {
				index = ~index;
			}

			if (index < _exprRangeIndexesLength) { // Could be zero or greater.
				if (_exprRangeIndexesLength == _exprRangeIndexes.Length) {
					// Capacity doubles with a floor of 4, e.g. 0 -> 4 -> 8 -> 16. The element at
					// the insert position is skipped while copying so that the gap is left in one
					// pass.
					var array = new int[Math.Max(4, _exprRangeIndexesLength << 1)];
					Array.Copy(_exprRangeIndexes, 0, array, 0, index);
					Array.Copy(_exprRangeIndexes, index, array, index + 1, _exprRangeIndexesLength - index);
					_exprRangeIndexes = array;
				}
				else {
					Array.Copy(_exprRangeIndexes, index, _exprRangeIndexes, index + 1, _exprRangeIndexesLength - index);
				}
			}
			else {
				if (_exprRangeIndexesLength == _exprRangeIndexes.Length) {
					// An append at the end only needs to grow; no elements have to shift.
					Array.Resize(ref _exprRangeIndexes, Math.Max(4, _exprRangeIndexesLength << 1));
				}
			}
			_exprRangeIndexes[index] = exprRangeIndex;
			_exprRangeIndexesLength++;

			// Updates minimum and maximum row indexes:
			if (_maxRow != DIRTY_VALUE && _maxRow < expressionRanges[exprRangeIndex]._endRow) {
				_maxRow = expressionRanges[exprRangeIndex]._endRow;
			}
			if (_minRow != DIRTY_VALUE && _minRow > expressionRanges[exprRangeIndex]._startRow) {
				_minRow = expressionRanges[exprRangeIndex]._startRow;
			}
			calcEngine.AddDetectedCircularCells(exprRangeIndex, false);
		}

		/// <summary>
		/// Sets all <see cref="ExpressionRange" />s inside the <see cref="CircularCalcNode" /> dirty.
		/// </summary>
		internal void SetDirtyOnly()
		{
			var expressionRanges = _calcEngine._expressionRanges;
			int index = HeadExpressionRangeIndex;
			do {
				expressionRanges[index].SetDirtyOnlyWithCircular();
				index = expressionRanges[index]._nextIndex;
			}
			while (index != 0);
		}

		internal override void Remove(int exprRangeIndex)
		{
			var expressionRanges = _calcEngine._expressionRanges;
			// The index has to be present; a negative (not found) result would corrupt the length
			// and the copy.
			int index = Array.BinarySearch(_exprRangeIndexes, 0, _exprRangeIndexesLength, exprRangeIndex, _comparer);
			_exprRangeIndexesLength--;
			// Removing the last element only needs the length decrement; anything in the array
			// past the length is ignored.
			if (index < _exprRangeIndexesLength) // Could be zero or greater.
			{
				Array.Copy(_exprRangeIndexes, index + 1, _exprRangeIndexes, index, _exprRangeIndexesLength - index);
			}

			// Update min/max row index.
			if (_maxRow == expressionRanges[exprRangeIndex]._endRow) {
				_maxRow = DIRTY_VALUE;
			}
			if (_minRow == expressionRanges[exprRangeIndex]._startRow) {
				_minRow = DIRTY_VALUE;
			}
			// The sorted array is updated before base.Remove, while the range's data that the
			// comparer reads is still intact.
			base.Remove(exprRangeIndex);
		}

		/// <summary>
		/// Removes the linked chain from headIndex through tailIndex. The stop marker is the node
		/// after the tail, read here before the loop.
		/// </summary>
		protected override void Remove(int headIndex, int tailIndex)
		{
			base.Remove(headIndex, tailIndex);
			var expressionRanges = _calcEngine._expressionRanges;
			// This marker is 0 when the tail ends the list, matching the 0 terminator of
			// _nextIndex.
			tailIndex = expressionRanges[tailIndex]._nextIndex;
			int index;
			do {
				index = Array.BinarySearch(_exprRangeIndexes, 0, _exprRangeIndexesLength, headIndex, _comparer);
				_exprRangeIndexesLength--;
				if (index < _exprRangeIndexesLength) // Could be zero or greater.
				{
					Array.Copy(_exprRangeIndexes, index + 1, _exprRangeIndexes, index, _exprRangeIndexesLength - index);
				}

				// Update min/max row index.
				if (_maxRow == expressionRanges[headIndex]._endRow) {
					_maxRow = DIRTY_VALUE;
				}
				if (_minRow == expressionRanges[headIndex]._startRow) {
					_minRow = DIRTY_VALUE;
				}
				// The walk follows _nextIndex after base.Remove has already run, so this depends
				// on the base leaving the removed nodes' links readable.
				headIndex = expressionRanges[headIndex]._nextIndex;
			}
			while (headIndex != tailIndex);
		}

		/// <summary>
		/// Gets the maximum row index between all <see cref="ExpressionRange" />s inside.
		/// </summary>
		internal int MaxRow
		{
			get {
				if (_maxRow == DIRTY_VALUE) {
					// An empty node reports min 0 and max -1, so loops from MinRow to MaxRow do
					// nothing.
					if (_exprRangeIndexesLength == 0) {
						_minRow = 0;
						_maxRow = -1;
					}
					else if (_minRow == DIRTY_VALUE) {
						// Update minimum and maximum row indexes.
						var expressionRanges = _calcEngine._expressionRanges;
						int index;
						_minRow = expressionRanges[index = _exprRangeIndexes[0]]._startRow;
						_maxRow = expressionRanges[index]._endRow;
						for (int i = 1; i != _exprRangeIndexesLength; i++) {
							if (_minRow > expressionRanges[index = _exprRangeIndexes[i]]._startRow) {
								_minRow = expressionRanges[index]._startRow;
							}
							if (_maxRow < expressionRanges[index]._endRow) {
								_maxRow = expressionRanges[index]._endRow;
							}
						}
					}
					else {
						// Update maximum row index.
						var expressionRanges = _calcEngine._expressionRanges;
						_maxRow = expressionRanges[_exprRangeIndexes[0]]._endRow;
						for (int i = 1; i != _exprRangeIndexesLength; i++) {
							if (_maxRow < expressionRanges[_exprRangeIndexes[i]]._endRow) {
								_maxRow = expressionRanges[_exprRangeIndexes[i]]._endRow;
							}
						}
					}
				}
				return _maxRow;
			}
		}
		/// <summary>
		/// Gets the minimum row index between all <see cref="ExpressionRange" />s inside.
		/// </summary>
		internal int MinRow
		{
			get {
				if (_minRow == DIRTY_VALUE) {
					if (_exprRangeIndexesLength == 0) {
						_minRow = 0;
						_maxRow = -1;
					}
					else if (_maxRow == DIRTY_VALUE) {
						// Update minimum and maximum row indexes.
						var expressionRanges = _calcEngine._expressionRanges;
						int index;
						_minRow = expressionRanges[index = _exprRangeIndexes[0]]._startRow;
						_maxRow = expressionRanges[index]._endRow;
						for (int i = 1; i != _exprRangeIndexesLength; i++) {
							if (_minRow > expressionRanges[index = _exprRangeIndexes[i]]._startRow) {
								_minRow = expressionRanges[index]._startRow;
							}
							if (_maxRow < expressionRanges[index]._endRow) {
								_maxRow = expressionRanges[index]._endRow;
							}
						}
					}
					else {
						// Update minimum row index.
						var expressionRanges = _calcEngine._expressionRanges;
						_minRow = expressionRanges[_exprRangeIndexes[0]]._startRow;
						for (int i = 1; i != _exprRangeIndexesLength; i++) {
							if (_minRow > expressionRanges[_exprRangeIndexes[i]]._startRow) {
								_minRow = expressionRanges[_exprRangeIndexes[i]]._startRow;
							}
						}
					}
				}

				return _minRow;
			}
		}

		/// <summary>
		/// Recalculates all <see cref="ExpressionRange" />s inside based on the iterative calculation settings.
		/// </summary>
		public void Recalculate()
		{
			var calcEngine = _calcEngine;
			var expressionRanges = calcEngine._expressionRanges;
			var evaluationContext = calcEngine._evaluationContext;
			int minRow = MinRow;
			int maxRow = MaxRow;

			// The caller's continue-if-circular flag is saved here and restored after the
			// iterations.
			bool cic = evaluationContext._continueIfCircular;
			evaluationContext._continueIfCircular = true;
			evaluationContext._isCalculatingCircularReferences = true;
			// With AutoCalculation on, the per-sheet check is skipped for every cell.
			bool autoCalc = calcEngine.AutoCalculation;

			int i, rangeIndex;
			int lastExprRange = _exprRangeIndexesLength - 1;
			int maxIteration = calcEngine.MaximumIterations;
			// A MaximumIterations of 0 or less means no iteration runs, but the flags are still
			// restored and the UI is still notified.
			for (int iteration = 0; iteration < maxIteration; iteration++) {
				bool converged = true;
				int headIndex = 0;
				int tailIndex = lastExprRange;
				// Goes through the rows from the top and calculates each cell of every range
				// covering the row, in sorted order. Only the window [headIndex, tailIndex] is
				// scanned.
				for (i = minRow; i <= maxRow; i++) {
					for (int index = headIndex; index <= tailIndex; index++) {
						rangeIndex = _exprRangeIndexes[index];
						if (expressionRanges[rangeIndex]._startRow <= i && expressionRanges[rangeIndex]._endRow >= i) {
							var columnData = expressionRanges[rangeIndex].Container.ColumnData;
							if (autoCalc || calcEngine.IsAutoCalculation(columnData._worksheet, false, false)) {
								// Once a single cell exceeds MaximumChange, the iteration cannot
								// converge, so the rest of it uses the cheaper Calculate with no
								// change check.
								if (converged) {
									if (columnData.CalculateWithIterativeMaxChange(i)) {
										// Cell change > MaximumChange.
										converged = false;
									}
								}
								else {
									columnData.Calculate(i);
								}
							}
						}
					}

					// Skips the ranges that end at this row.
					while (headIndex <= tailIndex && expressionRanges[_exprRangeIndexes[headIndex]]._endRow <= i) {
						headIndex++;
					}
					while (tailIndex >= headIndex && expressionRanges[_exprRangeIndexes[tailIndex]]._endRow <= i) {
						tailIndex--;
					}
				}

				if (converged) {
					// Convergence reached before maximum iterations: Break cycle.
					break;
				}
			}

			// This runs whether or not the loop converged. No try/finally surrounds it, so an
			// exception inside the loop leaves the flags set.
			evaluationContext._isCalculatingCircularReferences = false;
			evaluationContext._continueIfCircular = cic;
			if (calcEngine._workbookSet._isUIManagerAttached) {
				// A data-changed notice goes out for each range's rows in its column,
				// and the batch is then resumed.
				for (i = 0; i <= lastExprRange; i++) {
					int exprIndex = _exprRangeIndexes[i];
					var columnData = expressionRanges[exprIndex].Container.ColumnData;
					var expr = expressionRanges[exprIndex];
					columnData._worksheet._workbookSet._uiManager.AppendDataChanged(
						columnData._worksheet, expr._startRow, columnData.ColumnIndex,
						expr._endRow, columnData.ColumnIndex, UI.ActionCategory.Data);
				}
				calcEngine._workbookSet._uiManager.ResumeDataChanged(false, true, false);
			}
		}

		internal void RecalculateNormalCells()
		{
			var calcEngine = _calcEngine;
			var evaluationContext = calcEngine._evaluationContext;
			var expressionRanges = calcEngine._expressionRanges;
			int index = HeadExpressionRangeIndex;
			// The do/while assumes a non-empty linked list; a 0 head would process index 0.
			do {
				expressionRanges[index].EnsureCalculated(evaluationContext);
				index = expressionRanges[index]._nextIndex;
			}
			while (index != 0);
		}

		/// <summary>
		/// Represents the new comparer for <see cref="ExpressionRange" /> indexes.
		/// </summary>
		private class ExpressionRangeIndexComparer : IComparer<int>
		{
			private CalculationEngine _calcEngine;

			public ExpressionRangeIndexComparer(CalculationEngine calcEngine)
			{
				_calcEngine = calcEngine;
			}

			public int Compare(int exprRangeIndex1, int exprRangeIndex2)
			{
				var expressionRanges = _calcEngine._expressionRanges;

				var x = expressionRanges[exprRangeIndex1].Container.ColumnData;
				var y = expressionRanges[exprRangeIndex2].Container.ColumnData;
				var w1 = x._worksheet;
				var w2 = y._worksheet;
				// The order is workbook id, then sheet id, then column, then start row.
				// Differences use subtraction, which assumes ids and indexes small enough to avoid
				// overflow.
				if (w1 != w2) {
					var wb1 = w1._workbook;
					var wb2 = w2._workbook;
					if (wb1 == wb2) {
						return w1._sheetId - w2._sheetId;
					}
					return wb1._workbookId - wb2._workbookId;
				}
				int temp = x.ColumnIndex - y.ColumnIndex;
				if (temp != 0) {
					return temp;
				}
				return expressionRanges[exprRangeIndex1]._startRow - expressionRanges[exprRangeIndex2]._startRow;
			}
		}
	}
}
