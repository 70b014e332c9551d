/*
 * Collects dependent cell ranges and expression-range indices during recalculation, one dependency
 * level at a time. Push methods append entries to Ranges, growing the array as needed and merging
 * overlapping or adjacent rectangles when asked. MoveNextLevel then swaps Ranges into
 * ProcessingRanges, and PopDependentRange takes those entries from the end back to the start.
 * Separately, expression-range indices are queued in DirtyingExprRanges and ExpandingDynamicArray
 * and are acted on later by ProcessRemoveTable4ExprRanges and ProcessExpandingDynamicArrays, which
 * read the engine's shared _expressionRanges table.
 */
#nullable disable warnings
using System;
using System.Linq;

using System.Runtime.CompilerServices;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.CalcEngine
{
	/// <summary>
	/// A spilled array area given by expression-range index or by worksheet, with inclusive row and
	/// column bounds; -1 bounds mean no area has been set yet.
	/// </summary>
	struct SpilledArrayRange
	{
		internal WorksheetBase Worksheet;
		internal int ExpressionRangeIndex;
		internal int Row;
		internal int Row2;
		internal int Column;
		internal int Column2;

		public SpilledArrayRange(int expressionRangeIndex) 
		{
			this.Worksheet = null;
			this.ExpressionRangeIndex = expressionRangeIndex;
			this.Row = this.Row2 = this.Column = this.Column2 = -1;
		}

		public SpilledArrayRange(int expressionRangeIndex, int row, int column, int row2, int column2)
		{
			this.Worksheet = null;
			this.ExpressionRangeIndex = expressionRangeIndex;
			this.Row = row;
			this.Row2 = row2;
			this.Column = column;
			this.Column2 = column2;
		}

		public SpilledArrayRange(WorksheetBase worksheet, int row, int column, int row2, int column2)
		{
			this.Worksheet = worksheet;
			this.ExpressionRangeIndex = 0;
			this.Row = row;
			this.Row2 = row2;
			this.Column = column;
			this.Column2 = column2;
		}
	}

	struct DependentCellsData
	{
		/// <summary>
		/// Default instance with every field zero or null; unlike the constructor, it has no engine
		/// and a null ProcessingRanges.
		/// </summary>
		public static DependentCellsData Empty;

		public InjectionMode InjectionMode;
		public bool MovingUntouched;
		public bool MovingCircularToUntouched;
		public CalculationEngine CalcEngine;

		public int IndexesLength;
		/// <summary>
		/// Pending entries for the next level; RangesArrayLength tracks its capacity and Length
		/// tracks how many slots are used.
		/// </summary>
		public DependentRange[] Ranges;
		public int RangesArrayLength;
		public int Length;

		/// <summary>
		/// Entries of the current level; ProcessingIndex is the next one to pop, or -1 when none
		/// remain.
		/// </summary>
		public DependentRange[] ProcessingRanges;
		public int ProcessingIndex;

		public DynamicArray<int> ExpandingDynamicArray;
		public DynamicArray<int> DirtyingExprRanges;
		public int ExcludeExprRangeIndex;

		public DependentCellsData(CalculationEngine calcEngine)
		{
			this.InjectionMode = InjectionMode.None;
			this.MovingUntouched = false;
			this.MovingCircularToUntouched = false;

			this.IndexesLength = 0;
			this.Ranges = null;
			this.RangesArrayLength = 0;
			this.Length = 0;
			this.ExcludeExprRangeIndex = 0;

			this.CalcEngine = calcEngine;
			this.ProcessingRanges = EmptyArray<DependentRange>.Instance;
			this.ProcessingIndex = -1;
			this.ExpandingDynamicArray = this.DirtyingExprRanges = new DynamicArray<int>(0);
		}

		public bool InjectionProcessing
		{
			get { return this.InjectionMode != InjectionMode.None; }
		}

		internal void Reset()
		{
			// Rebuilds every field from the constructor, keeping only the engine reference.
			this = new DependentCellsData(this.CalcEngine);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal bool IsAvailable()
		{
			return this.Length != 0;
		}

		public void ProcessRemoveTable4ExprRanges()
		{
			// Marks the owner of each queued expression range dirty: an external variable as a
			// whole, any other container only over the range's start-to-end rows.
			int count = this.DirtyingExprRanges._size;
			if (count != 0)
			{
				var exprRanges = this.CalcEngine._expressionRanges;
				int[] dirtyingExprRanges = this.DirtyingExprRanges._innerArray;
				for (int i = 0; i != count; i++)
				{
					int exprRangeIndex = dirtyingExprRanges[i];
					// The unsigned comparison keeps only node types ordered before
					// ExternalVariable and would also drop any negative value.
					if ((uint)exprRanges[exprRangeIndex].CalcNodeType < (uint)CalcNodeType.ExternalVariable)
					{
						var container = exprRanges[exprRangeIndex].Container;
						if (container is ExternalVariable externalVariable)
							externalVariable.SetDirty(true, true);
						else
							container.SetDirty(exprRanges[exprRangeIndex]._startRow, exprRanges[exprRangeIndex]._endRow, false, false);
					}
				}
			}
		}

		/// <summary>
		/// Only a repeat of the last queued index is skipped, so the sequence 5, 5, 7, 5 is stored
		/// as 5, 7, 5.
		/// </summary>
		public void PushDependentRange(int exprRangeIndex)
		{
			int length = this.DirtyingExprRanges._size;
			if (length == 0)
				this.DirtyingExprRanges.Add(exprRangeIndex);
			else if (this.DirtyingExprRanges._innerArray[length - 1] != exprRangeIndex)
				this.DirtyingExprRanges.Add(exprRangeIndex);
		}

		public bool RequestExpandingDynamicArray(int exprRangeIndex)
		{
			int length = this.ExpandingDynamicArray._size;
			// Searches backwards over all queued items, so each index is queued at most once until
			// the queue is cleared; a repeat returns false.
			if (length > 0 && Array.LastIndexOf(this.ExpandingDynamicArray._innerArray, exprRangeIndex, length - 1, length) >= 0)
				return false;
			this.ExpandingDynamicArray.Add(exprRangeIndex);
			return true;
		}

		public void PushDependentRange(ExternalVariable externalVariable)
		{
			int length = this.Length;
			if (this.RangesArrayLength == length)
				Array.Resize(ref this.Ranges, this.RangesArrayLength = Math.Max(4, length << 1));
			this.Ranges[length] = new DependentRange(externalVariable);
			this.Length = length + 1;
		}

		/// <summary>
		/// InjectionMode.None gives plain Data; Inject adds InjectionProcessing; Reject also adds
		/// RejectingValue. DependentRange.InjectionMode maps these flags back.
		/// </summary>
		public static DependentRangeTypes GetDependentRangeTypes(InjectionMode injectionMode)
		{
			switch (injectionMode)
			{
				case InjectionMode.Inject:
					return DependentRangeTypes.Data | DependentRangeTypes.InjectionProcessing;

				case InjectionMode.Reject:
					return DependentRangeTypes.Data | DependentRangeTypes.InjectionProcessing | DependentRangeTypes.RejectingValue;
			}
			return DependentRangeTypes.Data;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void PushDependencySpilledArray(WorksheetBase worksheetBase, int row, int column, int row2, int column2, int exprRangeIndex, DependentRangeTypes flags = 0)
		{
			// Spill ranges are always duplicate-checked, and they carry the current injection
			// flags plus Spilling; exprRangeIndex is passed as the exclude index.
			this.PushDependentRange(worksheetBase, row, column, row2, column2, true, flags | GetDependentRangeTypes(this.InjectionMode) | DependentRangeTypes.Spilling, exprRangeIndex);
		}

		public void PushDependentRange(WorksheetBase worksheetBase, int row, int column, int row2, int column2, bool checkDuplicate = false, DependentRangeTypes flags = DependentRangeTypes.Data, int excludeExprRangeIndex = 0)
		{

			int length = this.Length;
			// A worksheet with linked external worksheets is pushed once for itself and once for
			// each linked sheet that has dependents.
			if (worksheetBase is Worksheet worksheet && worksheet._externalWorksheets._size is int count && count != 0)
			{
				// Reserves room for the range plus one copy per external sheet: with length 10 and
				// count 2, lengthx is 13, and a capacity of 12 grows to max(13, 20) = 20.
				int lengthx = length + count + 1;
				if (this.RangesArrayLength <= lengthx)
					Array.Resize(ref this.Ranges, this.RangesArrayLength = Math.Max(lengthx, length << 1));
				if (checkDuplicate && length > 0)
				{
					this.PushDependentRangeWithOverlapping(worksheetBase, row, column, row2, column2, flags);
					// The merge may or may not have appended an entry, so the count is read again
					// before the copies are added.
					length = this.Length;
				}
				else
					this.Ranges[length++] = new DependentRange(worksheetBase, row, column, row2, column2, flags, excludeExprRangeIndex);
				var innerArray = worksheet._externalWorksheets._innerArray;
				for (int i = 0; i != count; i++)
				{
					if (innerArray[i].ContainsDependents())
						this.Ranges[length++] = new DependentRange(innerArray[i], row, column, row2, column2, flags, excludeExprRangeIndex);
				}
				this.Length = length;
				return;
			}

			if (this.RangesArrayLength == length)
				Array.Resize(ref this.Ranges, this.RangesArrayLength = Math.Max(4, length << 1));
			// The merge helper does not grow the array, so the capacity check above must run
			// before it.
			if (checkDuplicate && length > 0)
			{
				this.PushDependentRangeWithOverlapping(worksheetBase, row, column, row2, column2, flags);
				return;
			}

			this.Ranges[length] = new DependentRange(worksheetBase, row, column, row2, column2, flags, excludeExprRangeIndex);
			this.Length = length + 1;
		}

		/// <summary>
		/// Tries to fold a new rectangle into the first existing entry that has the same worksheet
		/// and flags: it is dropped if already covered, replaces an entry it covers, or widens an
		/// adjacent entry. Otherwise it is appended. A negative column skips merging entirely.
		/// </summary>
		private void PushDependentRangeWithOverlapping(WorksheetBase worksheetBase, int row, int column, int row2, int column2, DependentRangeTypes flags)
		{
			var dependentRanges = this.Ranges;
			int length = this.Length;
			if (column >= 0)
			{
				for (int i = 0; i < length; i++)
				{
					if (dependentRanges[i].Worksheet == worksheetBase && dependentRanges[i].Flags == flags)
					{
						if (dependentRanges[i].Overlaps(row, column, row2, column2))
							return;
						else if (dependentRanges[i].IsOverlapped(row, column, row2, column2))
						{
							dependentRanges[i].ChangeReference(row, column, row2, column2);
							return;
						}
						else if (dependentRanges[i].TryUnion(row, column, row2, column2))
							return;
					}
				}
			}

			// Appends without a capacity check; callers must have made room for one more entry.
			this.Ranges[length] = new DependentRange(worksheetBase, row, column, row2, column2, flags, 0);
			this.Length = length + 1;
		}

		public bool PopDependentRange(ref DependentRange dependentRange)
		{
			int index = this.ProcessingIndex;
			if (index != -1)
			{
				// Pops from the end, so each level is consumed in the reverse of the order in
				// which it was pushed.
				dependentRange = this.ProcessingRanges[index];
				this.ProcessingIndex = index - 1;
				return true;
			}
			return false;
		}

		public bool MoveNextLevel()
		{
			if (this.Length != 0)
			{
				var processingRanges = this.ProcessingRanges;
				// Swaps the two buffers, so the old processing array is reused for the next
				// level's pushes and its length becomes the capacity; the first swap yields an
				// empty array, so the next push resizes.
				this.ProcessingRanges = this.Ranges;
				this.Ranges = processingRanges;
				this.RangesArrayLength = processingRanges.Length;
				// Any entries not yet popped from the previous level are discarded here.
				this.ProcessingIndex = this.Length - 1;
				this.Length = 0;
				return true;
			}
			return false;
		}

		internal void ProcessExpandingDynamicArrays()
		{
			int length = this.ExpandingDynamicArray._size;
			if (length != 0)
			{
				var context = this.CalcEngine._evaluationContext;
				var items = this.CalcEngine._expressionRanges;
				// The array and count are captured before the queue is cleared, and the loop works
				// only from the captured copy.
				var innerArray = this.ExpandingDynamicArray._innerArray;
				this.ExpandingDynamicArray.Clear();
				for (int i = 0; i < length; i++)
				{
					int index = innerArray[i];
					// Entries whose container is null are skipped.
					if (items[index].Container != null)
						items[index].EnsureCalculated(context);
				}
			}
		}

		internal void SpillArrayIfNeeded(ref ExpressionRange expressionRange, int exprRangeIndex)
		{
			var expression = expressionRange.Expression;
			// An expression that is already a dynamic array is never queued.
			if (expression._exprType == ExpressionTypes.DynamicArray)
				return;
			// When the VALUES flag is clear, the masked high flag bits must equal one of the three
			// listed patterns for the range to be queued.
			if ((expression._exprFlags & ExpressionFlags.VALUES) == 0)
			{
				const ExpressionFlags flags = (ExpressionFlags)0x7800000000000000L;
				var markedFlags = expression._exprFlags & flags;
				if (markedFlags != (ExpressionFlags)0x3000000000000000L &&
					markedFlags != (ExpressionFlags)0x3800000000000000L &&
					markedFlags != (ExpressionFlags)0x5800000000000000L)
				{
					return;
				}
			}
			this.RequestExpandingDynamicArray(exprRangeIndex);
		}
	}
}
