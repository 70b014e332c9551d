/*
 * Keeps one column's cells as a sorted list of runs, each mapping a span of rows to a slice of one
 * per-type array (numbers, shared-string ids, user-defined ids, logical bits, errors, formula
 * cells); spill runs own no slots and read through the owner. Within each type slots follow row
 * order, so a cell's slot is its run's data start plus its row offset. Range writers measure
 * covered slots with CountRange, resize gaps with AdjustDataArrays, rewrite runs with MergeRun and
 * rebase later runs with ShiftDataOffsets. Lookups go through FindRunIndex, which caches its hit
 * in RunCursor, or scan forward from ScanStart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// 単一セルまたは縦方向に連続したセルの配列を管理します。
	/// 同じデータ型のセルについては、同じデータ型の配列への参照を通じてアクセスするようにして、配列自体はコピーしない、というやり方で
	/// メモリ利用量を削減しています。また、その際にデータ型の先頭から何番目のデータから始まるか、というインデックスを用いて高速にアクセスできるようにしています。
	/// </summary>
	internal partial class CellRunStore
	{
		#region fields
		/// <summary>
		/// Backing array for number runs; only the first NumberCount slots hold data, and anything
		/// past that is spare capacity that TrimCapacity cuts away.
		/// </summary>
		internal double[] Numbers;
		/// <summary>
		/// Ids into Owner.SharedStrings for text cells, as GetValueObject resolves them; the first
		/// TextCount slots are in use.
		/// </summary>
		internal int[] TextIds;
		/// <summary>
		/// Ids resolved through Owner.UserObjects for user-defined cells; the first
		/// UserDefinedCount slots are in use.
		/// </summary>
		internal int[] UserDefinedIds;
		/// <summary>
		/// One bit per logical cell. The BitArray's Length acts as its capacity and grows by
		/// doubling, so LogicalCount, not Length, tells how many bits are live.
		/// </summary>
		internal BitArray Logicals;
		/// <summary>
		/// Error codes of error cells, in row order; the first ErrorCount entries are live.
		/// </summary>
		internal CalcError[] Errors;
		/// <summary>
		/// Formula cells as CellValue4 structs holding the formula index, the cached result with
		/// its Kind, and a CalcState; because they are structs, changes must be made on the array
		/// elements themselves.
		/// </summary>
		internal CellValue4[] Formulas;
		/// <summary>
		/// Runs kept sorted by OldStart without overlap: OldStart to OldEnd is the row span, end
		/// exclusive, and NewStart the first slot in the array that Target selects. Only the first
		/// RunCount entries are live.
		/// </summary>
		internal RangeShift[] Runs;
		/// <summary>
		/// Used lengths of the matching arrays. Slots at or past a count are free, which is where
		/// appends write before the count is raised.
		/// </summary>
		internal int NumberCount;
		internal int TextCount;
		internal int UserDefinedCount;
		internal int LogicalCount;
		internal int ErrorCount;
		internal int FormulaCount;
		/// <summary>
		/// Number of live entries in Runs; IsEmpty and ContentEnd read it, and callers shrink it to
		/// drop runs from the end.
		/// </summary>
		internal int RunCount;
		/// <summary>
		/// Index of the run FindRunIndex last returned, used as the first guess for the next
		/// lookup; a lookup past the last run leaves it equal to RunCount.
		/// </summary>
		internal int RunCursor;
		/// <summary>
		/// First run that GetCellBytes and GetCellObject examine; they move it forward as rows are
		/// found, so one pass must ask for rows in ascending order and begin after ResetCursor.
		/// </summary>
		internal int ScanStart;
		internal bool IsDirty;
		#endregion

		#region public props
		private Worksheet5 owner;
		/// <summary>
		/// Worksheet the column belongs to; shared strings, user objects, spill data and formula
		/// calculation are reached through it, so text, spill and formula reads need it set.
		/// </summary>
		public Worksheet5 Owner
		{
			get { return owner; }
			set { owner = value; }
		}

		private int? columnIndex;
		/// <summary>
		/// Column number used when this store addresses Owner about spill cells and formulas; with
		/// no assigned value it is looked up with Owner.Columns.IndexOf on every read.
		/// </summary>
		public int Index
		{
			get { return columnIndex ?? Owner.Columns.IndexOf(this); }
			set { columnIndex = value; }
		}

		/// <summary>
		/// Row just past the last occupied cell, read from the final run because runs are sorted; 0
		/// for an empty column. Example: a last run over rows 8 and 9 gives 10.
		/// </summary>
		public int ContentEnd
		{
			get
			{
				if (IsEmpty)
					return 0;
				return Runs[RunCount - 1].OldEnd;
			}
		}

		public bool IsEmpty
		{
			get { return RunCount == 0; }
		}
		#endregion

		#region セグメントの取得・設定
		/// <summary>
		/// 指定したインデックスが含まれているセグメントを返します。
		/// </summary>
		/// <param name="index"></param>
		/// <param name="start">セグメントの開始（含む）。</param>
		/// <param name="end">セグメントの終了（含まない)。<see cref="int.MaxValue"/>の場合、以降全てのインデックスが含まれます。</param>
		/// <returns></returns>
		public ValueSegment GetBlock(int index, out int start, out int end)
		{
			// Start from the widest answer, rows 0 to int.MaxValue, which stands unchanged when
			// the column has no runs at all.
			start = 0;
			end = int.MaxValue;

			int runIndex = FindRunIndex(index);

			// No run at or after index, so the row lies past the content: the empty block starts
			// at the last run's end and is open-ended. Example: last run ends at 10, index 12
			// gives start 10 and end int.MaxValue.
			if (runIndex < 0)
			{
				if (RunCount > 0)
					start = Runs[RunCount - 1].OldEnd;
				return null;
			}

			RangeShift run = Runs[runIndex];
			// FindRunIndex returned the next run, so the row sits in a gap running from the
			// previous run's end to this run's start. Example: one run ending at 5, the next
			// starting at 8, index 6 gives start 5 and end 8.
			if (index < run.OldStart)
			{
				if (runIndex > 0)
					start = Runs[runIndex - 1].OldEnd;
				end = run.OldStart;
				return null;
			}

			start = run.OldStart;
			end = run.OldEnd;
			// The last segment argument is NewStart minus OldStart, so adding a row number yields
			// its slot in the shared array; the array reference is handed over, not copied. Spill
			// runs have no slot and get a segment over this store instead.
			switch (run.Target)
			{
				case ValueTypeFlags.Number:
					return new DoubleSegment(run.OldStart, run.OldEnd, Numbers, run.NewStart - run.OldStart);
				case ValueTypeFlags.Text:
					return new LookupSegment(run.OldStart, run.OldEnd, TextIds, run.NewStart - run.OldStart);
				case ValueTypeFlags.Logical:
					return new BoolSegment(run.OldStart, run.OldEnd, Logicals, run.NewStart - run.OldStart);
				case ValueTypeFlags.Error:
					return new ErrorSegment(run.OldStart, run.OldEnd, Errors, run.NewStart - run.OldStart);
				case ValueTypeFlags.Formula:
					return new CellSegment(run.OldStart, run.OldEnd, Formulas, run.NewStart - run.OldStart);
				case ValueTypeFlags.SpillValue:
					return new ColumnSegment(this, run.OldStart, run.OldEnd);
				case ValueTypeFlags.UserDefined:
					return new StringTableSegment(run.OldStart, run.OldEnd, UserDefinedIds, run.NewStart - run.OldStart);
			}
			return null;
		}
		#endregion

		#region 空白の挿入
		/// <summary>
		/// 非空セルの間に空白を挿入します。
		/// </summary>
		/// <param name="index"></param>
		/// <param name="count"></param>
		public void InsertGap(int index, int count)
		{
			// Pushes every cell at or below index down by count rows. No cell is created, so the
			// data arrays stay as they are; only runs move, and a run containing index is split
			// around the new empty rows.
			int runIndex = FindRunIndex(index);

			// Nothing lies at or after index, so there is nothing to move.
			if (runIndex < 0)
				return;

			RangeShift run = Runs[runIndex];
			// The row is in a gap or at a run's first row: that run and every later run just move
			// down by count, with their slots unchanged.
			if (index <= run.OldStart)
			{
				for (int i = runIndex; i < RunCount; i++)
				{
					run = Runs[i];
					run.OldStart += count;
					Runs[i] = run;
				}
				return;
			}

			// Splitting adds one run, so the run array is resized when full; the Array.Copy below
			// needs that spare slot.
			if (RunCount == Runs.Length)
				Runs = ArrayExtensions.Resize(Runs, int.MaxValue, 0);

			// Split example: a run over rows 10 to 19 on slots from 0, with InsertGap(13, 2),
			// keeps rows 10 to 12 on slots 0 to 2 and gives the tail rows 15 to 21 from slot 3.
			// tail is copied before run.Length changes, so it starts from the full length.
			RangeShift tail = run;
			run.Length = index - run.OldStart;
			tail.OldStart = index + count;
			tail.NewStart += run.Length;
			tail.Length -= run.Length;

			// Shift the runs from the split point right by one, then write head and tail into the
			// two slots now free.
			Array.Copy(Runs, runIndex, Runs, runIndex + 1, RunCount - runIndex);
			Runs[runIndex] = run;
			Runs[runIndex + 1] = tail;
			RunCount++;

			// Runs after the tail move down by count rows; their slots do not change.
			for (int i = runIndex + 2; i < RunCount; i++)
			{
				run = Runs[i];
				run.OldStart += count;
				Runs[i] = run;
			}
		}
		#endregion

		#region 領域の設定
		/// <summary>
		/// Fills count rows from index with one logical value by building a temporary bit array and
		/// routing it through SetLogicalRange, so run merging and slot shifting are shared with
		/// range writes.
		/// </summary>
		internal void FillLogical(int index, int count, bool value)
		{
			var array = new BitArray(count);
			for (int i = 0; i < count; i++)
				array[i] = value;
			this.SetLogicalRange(index, count, array, 0);
		}

		/// <summary>
		/// Writes count logical values, read from values starting at offset, into rows from index,
		/// replacing whatever those rows held. SetNumberRange, SetTextRange, SetErrorRange,
		/// SetFormulaRange and SetUserDefinedRange follow the same steps against their own arrays.
		/// </summary>
		internal void SetLogicalRange(int index, int count, BitArray values, int offset)
		{
			// End path: when the last run is logical and index lies in it or right at its end, its
			// slots are the last logical slots, so values are written in place and the run
			// stretched. Example: last run rows 4 to 7 on slots 10 to 13; five cells at row 6 fill
			// slots 12 to 16 and the run becomes rows 4 to 10.
			if (RunCount > 0)
			{
				RangeShift last = Runs[RunCount - 1];
				if (last.Target == ValueTypeFlags.Logical && index >= last.OldStart && index <= last.OldEnd)
				{
					int position = index - last.OldStart + last.NewStart;
					WriteLogicals(position, count, values, offset);
					Runs[RunCount - 1].Length = Math.Max(index + count, last.OldEnd) - last.OldStart;
					return;
				}
			}
			// No run at or after index: the values go after all logical data and a run is added,
			// or the last run is extended when it is logical and ends at index.
			int dataStart = 0;
			int runIndex = FindRunIndex(index);
			if (runIndex < 0)
			{
				dataStart = InsertLogicals(-1, runIndex, index, count, values, offset);
				AppendRunEntry(index, dataStart, count, ValueTypeFlags.Logical);
				return;
			}
			// Per-type figures filled by CountRange: a start is the first covered slot or -1, a
			// delta the number of slots to remove; the written type's delta is reduced by count so
			// a negative value means slots to open.
			int numberStart = -1;
			int numberDelta = 0;
			int textStart = -1;
			int textDelta = 0;
			int userStart = -1;
			int userDelta = 0;
			int logicalStart = -1;
			int logicalDelta = 0;
			int errorStart = -1;
			int errorDelta = 0;
			int formulaStart = -1;
			int formulaDelta = 0;
			int endRun = -1;
			// The rows end before the found run begins, so they fill part of a gap and cover no
			// data: the values are inserted at the slot FindDataIndex picks, and the delta of
			// minus count tells ShiftDataOffsets to move later logical runs up by count.
			if (Runs[runIndex].OldStart >= index + count)
			{
				dataStart = InsertLogicals(-1, runIndex, index, count, values, offset);
				logicalDelta -= count;
				endRun = runIndex;
			}
			else
			{
				// The rows overlap data. Subtracting count from the logical figure leaves the net
				// change. Example: covering 3 logical and 2 number cells with 5 logical values
				// gives a logical delta of -2, so 2 slots open, and a number delta of 2, so 2
				// numbers are removed.
				CountRange(index, index + count, runIndex, out endRun, out numberStart, out numberDelta, out textStart, out textDelta, out userStart, out userDelta, out logicalStart, out logicalDelta, out errorStart, out errorDelta, out formulaStart, out formulaDelta);
				// When no logical data is covered, the new slots go where row order puts them
				// among the existing logical data.
				if (logicalStart < 0)
					logicalStart = FindDataIndex(runIndex, index, ValueTypeFlags.Logical);
				logicalDelta -= count;
				AdjustDataArrays(numberStart, numberDelta, textStart, textDelta, userStart, userDelta, logicalStart, logicalDelta, errorStart, errorDelta, formulaStart, formulaDelta);
				dataStart = logicalStart;
				// After AdjustDataArrays exactly count slots from logicalStart belong to the
				// written rows, so they are overwritten bit by bit.
				for (int i = dataStart; i < dataStart + count; i++)
				{
					Logicals[i] = values[offset + i - dataStart];
				}
			}
			// MergeRun places the new run between the last run ahead of index and endRun,
			// trimming, joining or dropping runs the write overlaps; it returns the first run
			// whose data start still has to move, or -1 when none does.
			int nextRun = MergeRun(new RangeShift
			{
				Target = ValueTypeFlags.Logical,
				OldStart = index,
				NewStart = dataStart,
				Length = count
			}, runIndex, endRun);
			// Later runs shift their NewStart by their type's delta, because their slots moved
			// when AdjustDataArrays removed or opened space ahead of them.
			if (nextRun >= 0)
			{
				ShiftDataOffsets(nextRun, numberDelta, textDelta, userDelta, logicalDelta, errorDelta, formulaDelta);
			}
		}

		/// <summary>
		/// Builds count copies of value and hands them to SetNumberRange.
		/// </summary>
		internal void FillNumber(int index, int count, double value)
		{
			var array = new double[count];
			for (int i = 0; i < count; i++)
				array[i] = value;
			this.SetNumberRange(index, count, array, 0);
		}

		/// <summary>
		/// SetLogicalRange's steps applied to Numbers: the end path, the append path, the gap
		/// insert, and the covered-range path through CountRange, AdjustDataArrays, MergeRun and
		/// ShiftDataOffsets.
		/// </summary>
		internal void SetNumberRange(int index, int count, double[] values, int offset)
		{
			if (RunCount > 0)
			{
				RangeShift last = Runs[RunCount - 1];
				if (last.Target == ValueTypeFlags.Number && index >= last.OldStart && index <= last.OldEnd)
				{
					int position = index - last.OldStart + last.NewStart;
					WriteNumbers(position, count, values, offset);
					Runs[RunCount - 1].Length = Math.Max(index + count, last.OldEnd) - last.OldStart;
					return;
				}
			}
			int dataStart = 0;
			int runIndex = FindRunIndex(index);
			if (runIndex < 0)
			{
				dataStart = InsertNumbers(-1, runIndex, index, count, values, offset);
				AppendRunEntry(index, dataStart, count, ValueTypeFlags.Number);
				return;
			}
			int numberStart = -1;
			int numberDelta = 0;
			int textStart = -1;
			int textDelta = 0;
			int userStart = -1;
			int userDelta = 0;
			int logicalStart = -1;
			int logicalDelta = 0;
			int errorStart = -1;
			int errorDelta = 0;
			int formulaStart = -1;
			int formulaDelta = 0;
			int endRun = -1;
			// Rows end before the found run: the numbers are inserted and the negative delta moves
			// later number runs up by count.
			if (Runs[runIndex].OldStart >= index + count)
			{
				dataStart = InsertNumbers(-1, runIndex, index, count, values, offset);
				numberDelta -= count;
				endRun = runIndex;
			}
			else
			{
				CountRange(index, index + count, runIndex, out endRun, out numberStart, out numberDelta, out textStart, out textDelta, out userStart, out userDelta, out logicalStart, out logicalDelta, out errorStart, out errorDelta, out formulaStart, out formulaDelta);
				if (numberStart < 0)
					numberStart = FindDataIndex(runIndex, index, ValueTypeFlags.Number);
				numberDelta -= count;
				AdjustDataArrays(numberStart, numberDelta, textStart, textDelta, userStart, userDelta, logicalStart, logicalDelta, errorStart, errorDelta, formulaStart, formulaDelta);
				dataStart = numberStart;
				// Array.Copy reads count values from offset, so a caller can pass another store's
				// array and the slot where a run's data begin, as CopyRangeTo does.
				Array.Copy(values, offset, Numbers, dataStart, count);
			}
			int nextRun = MergeRun(new RangeShift
			{
				Target = ValueTypeFlags.Number,
				OldStart = index,
				NewStart = dataStart,
				Length = count
			}, runIndex, endRun);
			if (nextRun >= 0)
			{
				ShiftDataOffsets(nextRun, numberDelta, textDelta, userDelta, logicalDelta, errorDelta, formulaDelta);
			}
		}

		/// <summary>
		/// Fills count rows with one shared-string id through SetTextRange.
		/// </summary>
		internal void FillText(int index, int count, int textId)
		{
			var array = new int[count];
			for (int i = 0; i < count; i++)
				array[i] = textId;
			this.SetTextRange(index, count, array, 0);
		}

		/// <summary>
		/// SetNumberRange's steps applied to TextIds; the values are shared-string ids, not
		/// strings.
		/// </summary>
		internal void SetTextRange(int index, int count, int[] values, int offset)
		{
			if (RunCount > 0)
			{
				RangeShift last = Runs[RunCount - 1];
				if (last.Target == ValueTypeFlags.Text && index >= last.OldStart && index <= last.OldEnd)
				{
					int position = index - last.OldStart + last.NewStart;
					WriteTexts(position, count, values, offset);
					Runs[RunCount - 1].Length = Math.Max(index + count, last.OldEnd) - last.OldStart;
					return;
				}
			}
			int dataStart = 0;
			int runIndex = FindRunIndex(index);
			if (runIndex < 0)
			{
				dataStart = InsertTexts(-1, runIndex, index, count, values, offset);
				AppendRunEntry(index, dataStart, count, ValueTypeFlags.Text);
				return;
			}
			int numberStart = -1;
			int numberDelta = 0;
			int textStart = -1;
			int textDelta = 0;
			int userStart = -1;
			int userDelta = 0;
			int logicalStart = -1;
			int logicalDelta = 0;
			int errorStart = -1;
			int errorDelta = 0;
			int formulaStart = -1;
			int formulaDelta = 0;
			int endRun = -1;
			if (Runs[runIndex].OldStart >= index + count)
			{
				dataStart = InsertTexts(-1, runIndex, index, count, values, offset);
				textDelta -= count;
				endRun = runIndex;
			}
			else
			{
				CountRange(index, index + count, runIndex, out endRun, out numberStart, out numberDelta, out textStart, out textDelta, out userStart, out userDelta, out logicalStart, out logicalDelta, out errorStart, out errorDelta, out formulaStart, out formulaDelta);
				if (textStart < 0)
					textStart = FindDataIndex(runIndex, index, ValueTypeFlags.Text);
				textDelta -= count;
				AdjustDataArrays(numberStart, numberDelta, textStart, textDelta, userStart, userDelta, logicalStart, logicalDelta, errorStart, errorDelta, formulaStart, formulaDelta);
				dataStart = textStart;
				Array.Copy(values, offset, TextIds, dataStart, count);
			}
			int nextRun = MergeRun(new RangeShift
			{
				Target = ValueTypeFlags.Text,
				OldStart = index,
				NewStart = dataStart,
				Length = count
			}, runIndex, endRun);
			if (nextRun >= 0)
			{
				ShiftDataOffsets(nextRun, numberDelta, textDelta, userDelta, logicalDelta, errorDelta, formulaDelta);
			}
		}

		/// <summary>
		/// Fills count rows with one error code through SetErrorRange.
		/// </summary>
		internal void FillError(int index, int count, CalcError value)
		{
			var array = new CalcError[count];
			for (int i = 0; i < count; i++)
				array[i] = value;
			this.SetErrorRange(index, count, array, 0);
		}

		/// <summary>
		/// SetNumberRange's steps applied to Errors.
		/// </summary>
		internal void SetErrorRange(int index, int count, CalcError[] values, int offset)
		{
			if (RunCount > 0)
			{
				RangeShift last = Runs[RunCount - 1];
				if (last.Target == ValueTypeFlags.Error && index >= last.OldStart && index <= last.OldEnd)
				{
					int position = index - last.OldStart + last.NewStart;
					WriteErrors(position, count, values, offset);
					Runs[RunCount - 1].Length = Math.Max(index + count, last.OldEnd) - last.OldStart;
					return;
				}
			}
			int dataStart = 0;
			int runIndex = FindRunIndex(index);
			if (runIndex < 0)
			{
				dataStart = InsertErrors(-1, runIndex, index, count, values, offset);
				AppendRunEntry(index, dataStart, count, ValueTypeFlags.Error);
				return;
			}
			int numberStart = -1;
			int numberDelta = 0;
			int textStart = -1;
			int textDelta = 0;
			int userStart = -1;
			int userDelta = 0;
			int logicalStart = -1;
			int logicalDelta = 0;
			int errorStart = -1;
			int errorDelta = 0;
			int formulaStart = -1;
			int formulaDelta = 0;
			int endRun = -1;
			if (Runs[runIndex].OldStart >= index + count)
			{
				dataStart = InsertErrors(-1, runIndex, index, count, values, offset);
				errorDelta -= count;
				endRun = runIndex;
			}
			else
			{
				CountRange(index, index + count, runIndex, out endRun, out numberStart, out numberDelta, out textStart, out textDelta, out userStart, out userDelta, out logicalStart, out logicalDelta, out errorStart, out errorDelta, out formulaStart, out formulaDelta);
				if (errorStart < 0)
					errorStart = FindDataIndex(runIndex, index, ValueTypeFlags.Error);
				errorDelta -= count;
				AdjustDataArrays(numberStart, numberDelta, textStart, textDelta, userStart, userDelta, logicalStart, logicalDelta, errorStart, errorDelta, formulaStart, formulaDelta);
				dataStart = errorStart;
				Array.Copy(values, offset, Errors, dataStart, count);
			}
			int nextRun = MergeRun(new RangeShift
			{
				Target = ValueTypeFlags.Error,
				OldStart = index,
				NewStart = dataStart,
				Length = count
			}, runIndex, endRun);
			if (nextRun >= 0)
			{
				ShiftDataOffsets(nextRun, numberDelta, textDelta, userDelta, logicalDelta, errorDelta, formulaDelta);
			}
		}

		/// <summary>
		/// Drops every spill run and compacts the rest in place; the rows they covered become
		/// empty. Data arrays are untouched because spill runs own no slots.
		/// </summary>
		internal void RemoveSpillRuns()
		{
			int kept = 0;
			for (int i = 0; i < RunCount; i++)
			{
				if (Runs[i].Target != ValueTypeFlags.SpillValue)
				{
					if (kept != i)
					{
						Runs[kept] = Runs[i];
					}
					kept++;
				}
			}
			RunCount = kept;
		}

		/// <summary>
		/// Stores a value set on a spill cell of this column in the spill data, i.e. in the result of
		/// the array formula whose spill covers the cell.
		/// </summary>
		private void StoreSpillValue(int index, CalcValue value)
		{
			// The row and this column's Index identify the cell to Owner.SpillManager.
			Owner.SpillManager.SetCellValue(index, Index, value);
		}

		/// <summary>
		/// Turns count rows from index into spill cells: the rows are emptied first, which releases
		/// their slots, and then a slot-less spill run with NewStart 0 is put in their place.
		/// </summary>
		internal void MarkSpill(int index, int count)
		{
			ClearRange(index, count);
			int runIndex = FindRunIndex(index);
			// Nothing follows the cleared rows: the spill run is appended, joining the last run
			// only if that is a spill run ending at index.
			if (runIndex < 0)
			{
				AppendRunEntry(index, 0, count, ValueTypeFlags.SpillValue);
				return;
			}
			// The cleared rows now lie in a gap before runIndex, so the spill run is inserted just
			// ahead of that run.
			InsertRuns(runIndex, 1);
			Runs[runIndex] = new RangeShift
			{
				Target = ValueTypeFlags.SpillValue,
				OldStart = index,
				Length = count,
				NewStart = 0
			};
		}

		/// <summary>
		/// Writes one user-defined id into count rows with the SetUserDefinedRange steps, using the
		/// fill helpers so no temporary array is built.
		/// </summary>
		internal void FillUserDefined(int index, int count, int value)
		{
			if (RunCount > 0)
			{
				RangeShift last = Runs[RunCount - 1];
				if (last.Target == ValueTypeFlags.UserDefined && index >= last.OldStart && index <= last.OldEnd)
				{
					int position = index - last.OldStart + last.NewStart;
					WriteUserDefinedFill(position, count, value);
					Runs[RunCount - 1].Length = Math.Max(index + count, last.OldEnd) - last.OldStart;
					return;
				}
			}
			int dataStart = 0;
			int runIndex = FindRunIndex(index);
			if (runIndex < 0)
			{
				dataStart = InsertUserDefinedFill(-1, runIndex, index, count, value);
				AppendRunEntry(index, dataStart, count, ValueTypeFlags.UserDefined);
				return;
			}
			int numberStart = -1;
			int numberDelta = 0;
			int textStart = -1;
			int textDelta = 0;
			int userStart = -1;
			int userDelta = 0;
			int logicalStart = -1;
			int logicalDelta = 0;
			int errorStart = -1;
			int errorDelta = 0;
			int formulaStart = -1;
			int formulaDelta = 0;
			int endRun = -1;
			if (Runs[runIndex].OldStart >= index + count)
			{
				dataStart = InsertUserDefinedFill(-1, runIndex, index, count, value);
				userDelta -= count;
				endRun = runIndex;
			}
			else
			{
				CountRange(index, index + count, runIndex, out endRun, out numberStart, out numberDelta, out textStart, out textDelta, out userStart, out userDelta, out logicalStart, out logicalDelta, out errorStart, out errorDelta, out formulaStart, out formulaDelta);
				if (userStart < 0)
					userStart = FindDataIndex(runIndex, index, ValueTypeFlags.UserDefined);
				userDelta -= count;
				AdjustDataArrays(numberStart, numberDelta, textStart, textDelta, userStart, userDelta, logicalStart, logicalDelta, errorStart, errorDelta, formulaStart, formulaDelta);
				dataStart = userStart;
				for (int i = dataStart; i < dataStart + count; i++)
				{
					UserDefinedIds[i] = value;
				}
			}
			int nextRun = MergeRun(new RangeShift
			{
				Target = ValueTypeFlags.UserDefined,
				OldStart = index,
				NewStart = dataStart,
				Length = count
			}, runIndex, endRun);
			if (nextRun >= 0)
			{
				ShiftDataOffsets(nextRun, numberDelta, textDelta, userDelta, logicalDelta, errorDelta, formulaDelta);
			}
		}

		/// <summary>
		/// SetNumberRange's steps applied to UserDefinedIds.
		/// </summary>
		internal void SetUserDefinedRange(int index, int count, int[] values, int offset)
		{
			if (RunCount > 0)
			{
				RangeShift last = Runs[RunCount - 1];
				if (last.Target == ValueTypeFlags.UserDefined && index >= last.OldStart && index <= last.OldEnd)
				{
					int position = index - last.OldStart + last.NewStart;
					WriteUserDefinedIds(position, count, values, offset);
					Runs[RunCount - 1].Length = Math.Max(index + count, last.OldEnd) - last.OldStart;
					return;
				}
			}
			int dataStart = 0;
			int runIndex = FindRunIndex(index);
			if (runIndex < 0)
			{
				dataStart = InsertUserDefinedIds(-1, runIndex, index, count, values, offset);
				AppendRunEntry(index, dataStart, count, ValueTypeFlags.UserDefined);
				return;
			}
			int numberStart = -1;
			int numberDelta = 0;
			int textStart = -1;
			int textDelta = 0;
			int userStart = -1;
			int userDelta = 0;
			int logicalStart = -1;
			int logicalDelta = 0;
			int errorStart = -1;
			int errorDelta = 0;
			int formulaStart = -1;
			int formulaDelta = 0;
			int endRun = -1;
			if (Runs[runIndex].OldStart >= index + count)
			{
				dataStart = InsertUserDefinedIds(-1, runIndex, index, count, values, offset);
				userDelta -= count;
				endRun = runIndex;
			}
			else
			{
				CountRange(index, index + count, runIndex, out endRun, out numberStart, out numberDelta, out textStart, out textDelta, out userStart, out userDelta, out logicalStart, out logicalDelta, out errorStart, out errorDelta, out formulaStart, out formulaDelta);
				if (userStart < 0)
					userStart = FindDataIndex(runIndex, index, ValueTypeFlags.UserDefined);
				userDelta -= count;
				AdjustDataArrays(numberStart, numberDelta, textStart, textDelta, userStart, userDelta, logicalStart, logicalDelta, errorStart, errorDelta, formulaStart, formulaDelta);
				dataStart = userStart;
				Array.Copy(values, offset, UserDefinedIds, dataStart, count);
			}
			int nextRun = MergeRun(new RangeShift
			{
				Target = ValueTypeFlags.UserDefined,
				OldStart = index,
				NewStart = dataStart,
				Length = count
			}, runIndex, endRun);
			if (nextRun >= 0)
			{
				ShiftDataOffsets(nextRun, numberDelta, textDelta, userDelta, logicalDelta, errorDelta, formulaDelta);
			}
		}

		/// <summary>
		/// Inserts count ids at a slot, moving later ids up, and returns the slot used. A dataIndex
		/// of -1 asks FindDataIndex for row index's slot judged from run runIndex; a first
		/// allocation ignores both and returns 0.
		/// </summary>
		private int InsertUserDefinedIds(int dataIndex, int runIndex, int index, int count, int[] values, int offset)
		{
			if (UserDefinedIds == null)
			{
				UserDefinedIds = new int[count];
				Array.Copy(values, offset, UserDefinedIds, 0, count);
				UserDefinedCount = count;
				return 0;
			}
			if (UserDefinedCount + count > UserDefinedIds.Length)
				UserDefinedIds = ArrayExtensions.Resize(UserDefinedIds, int.MaxValue, UserDefinedCount + count);

			if (dataIndex < 0)
				dataIndex = FindDataIndex(runIndex, index, ValueTypeFlags.UserDefined);

			// Moving the tail before copying keeps the existing ids; when dataIndex equals the
			// count the ids are simply appended.
			if (dataIndex < UserDefinedCount)
				Array.Copy(UserDefinedIds, dataIndex, UserDefinedIds, dataIndex + count, UserDefinedCount - dataIndex);
			Array.Copy(values, offset, UserDefinedIds, dataIndex, count);
			UserDefinedCount += count;
			return dataIndex;
		}

		/// <summary>
		/// Overwrites count slots from dataIndex without moving anything and raises the count when
		/// the write runs past it; used when the target is the last run of its type, whose slots
		/// end the array.
		/// </summary>
		private void WriteUserDefinedIds(int dataIndex, int count, int[] values, int offset)
		{
			int end = dataIndex + count;
			if (UserDefinedIds == null)
			{
				UserDefinedIds = new int[end];
				Array.Copy(values, offset, UserDefinedIds, dataIndex, count);
				UserDefinedCount = end;
				return;
			}
			if (end > UserDefinedIds.Length)
				UserDefinedIds = ArrayExtensions.Resize(UserDefinedIds, int.MaxValue, end);
			Array.Copy(values, offset, UserDefinedIds, dataIndex, count);
			if (end > UserDefinedCount)
				UserDefinedCount = end;
		}

		/// <summary>
		/// Builds count formula cells that carry only formulaId, every other field at its default,
		/// and stores them through SetFormulaRange.
		/// </summary>
		internal void FillFormulaIds(int index, int count, int formulaId)
		{
			var array = new CellValue4[count];
			for (int i = 0; i < count; i++)
			{
				array[i].Index = formulaId;
			}
			this.SetFormulaRange(index, count, array, 0);
		}

		/// <summary>
		/// Repeats one formula cell, cached result included, over count rows through
		/// SetFormulaRange.
		/// </summary>
		internal void FillFormula(int index, int count, CellValue4 formula)
		{
			var array = new CellValue4[count];
			for (int i = 0; i < count; i++)
			{
				array[i] = formula;
			}
			this.SetFormulaRange(index, count, array, 0);
		}

		/// <summary>
		/// SetNumberRange's steps applied to Formulas. The end path, the covered-range path and
		/// inserts into an existing array also set the written cells to Dirty.
		/// </summary>
		internal void SetFormulaRange(int index, int count, CellValue4[] values, int offset)
		{
			if (RunCount > 0)
			{
				RangeShift last = Runs[RunCount - 1];
				if (last.Target == ValueTypeFlags.Formula && index >= last.OldStart && index <= last.OldEnd)
				{
					int position = index - last.OldStart + last.NewStart;
					WriteFormulas(position, count, values, offset);
					Runs[RunCount - 1].Length = Math.Max(index + count, last.OldEnd) - last.OldStart;
					return;
				}
			}
			int dataStart = 0;
			int runIndex = FindRunIndex(index);
			if (runIndex < 0)
			{
				dataStart = InsertFormulas(-1, runIndex, index, count, values, offset);
				AppendRunEntry(index, dataStart, count, ValueTypeFlags.Formula);
				return;
			}
			int numberStart = -1;
			int numberDelta = 0;
			int textStart = -1;
			int textDelta = 0;
			int userStart = -1;
			int userDelta = 0;
			int logicalStart = -1;
			int logicalDelta = 0;
			int errorStart = -1;
			int errorDelta = 0;
			int formulaStart = -1;
			int formulaDelta = 0;
			int endRun = -1;
			if (Runs[runIndex].OldStart >= index + count)
			{
				dataStart = InsertFormulas(-1, runIndex, index, count, values, offset);
				formulaDelta -= count;
				endRun = runIndex;
			}
			else
			{
				CountRange(index, index + count, runIndex, out endRun, out numberStart, out numberDelta, out textStart, out textDelta, out userStart, out userDelta, out logicalStart, out logicalDelta, out errorStart, out errorDelta, out formulaStart, out formulaDelta);
				if (formulaStart < 0)
					formulaStart = FindDataIndex(runIndex, index, ValueTypeFlags.Formula);
				formulaDelta -= count;
				AdjustDataArrays(numberStart, numberDelta, textStart, textDelta, userStart, userDelta, logicalStart, logicalDelta, errorStart, errorDelta, formulaStart, formulaDelta);
				dataStart = formulaStart;
				Array.Copy(values, offset, Formulas, dataStart, count);
				// The state is set on the array elements after the copy, since each CellValue4 is
				// a struct.
				for (int i = dataStart; i < dataStart + count; i++)
				{
					Formulas[i].State = CalcState.Dirty;
				}
			}
			int nextRun = MergeRun(new RangeShift
			{
				Target = ValueTypeFlags.Formula,
				OldStart = index,
				NewStart = dataStart,
				Length = count
			}, runIndex, endRun);
			if (nextRun >= 0)
			{
				ShiftDataOffsets(nextRun, numberDelta, textDelta, userDelta, logicalDelta, errorDelta, formulaDelta);
			}
		}
		#endregion

		#region private

		/// <summary>
		/// Opens count run slots at position by shifting later runs right and raises RunCount; the
		/// opened slots keep old contents for the caller to overwrite. position may equal RunCount
		/// to append. A null array is created holding exactly count blank runs.
		/// </summary>
		private void InsertRuns(int position, int count)
		{
			if (position > RunCount)
				throw new ArgumentOutOfRangeException("index");

			if (Runs == null)
			{
				Runs = new RangeShift[count];
				RunCount = count;
				return;
			}

			if (RunCount + count > Runs.Length)
				Runs = ArrayExtensions.Resize(Runs, int.MaxValue, RunCount + count);
			Array.Copy(Runs, position, Runs, position + count, RunCount - position);
			RunCount += count;
		}

		/// <summary>
		/// Fits a newly written run into the list. before is the run the write started in or ahead
		/// of; after is endRun from CountRange, the first run reaching past the written rows, or
		/// -1. Runs between them are covered and removed. Returns the first run needing
		/// ShiftDataOffsets, or -1.
		/// </summary>
		private int MergeRun(RangeShift run, int before, int after)
		{
			int result = -1;
			// before keeps a head only if it starts ahead of the new run; starting at or after the
			// new run's first row means it is covered, so the previous run takes its role.
			if (before >= 0 && Runs[before].OldStart >= run.OldStart)
				before--;

			// No run survives on either side, so the new run is the whole list.
			if (before < 0 && after < 0)
			{
				if (Runs == null)
					Runs = new RangeShift[2];
				Runs[0] = run;
				RunCount = 1;
			}
			else if (before >= 0 && after < 0)
			{
				// Only runs on the left survive. A same-type neighbour reaching the new start
				// absorbs the run; otherwise it loses any overlap, the run is placed right after
				// it, and runs further on are dropped by setting RunCount.
				if (Runs[before].OldEnd >= run.OldStart && Runs[before].Target == run.Target)
				{
					Runs[before].Length = run.OldEnd - Runs[before].OldStart;
					RunCount = before + 1;
				}
				else
				{
					if (Runs[before].OldEnd > run.OldStart)
						Runs[before].Length = run.OldStart - Runs[before].OldStart;
					// When before is the last run there is no slot to reuse at before + 1, so one
					// is opened.
					if (before == RunCount - 1)
						InsertRuns(before + 1, 1);
					Runs[before + 1] = run;
					RunCount = before + 2;
				}
			}
			else if (before < 0 && after >= 0)
			{
				// Only runs on the right survive. A same-type run touching the new end takes over
				// the new rows and the new data start.
				if (Runs[after].OldStart <= run.OldEnd && Runs[after].Target == run.Target)
				{
					Runs[after].Length = Runs[after].OldEnd - run.OldStart;
					Runs[after].OldStart = run.OldStart;
					Runs[after].NewStart = run.NewStart;
				}
				else
				{
					// Otherwise after loses its covered head. Its kept slots are its last
					// remaining ones, so NewStart is set to its data end minus remaining, and
					// ShiftDataOffsets later subtracts the removed count. Example: slots 10 to 19,
					// 4 rows covered: remaining 6, NewStart 14, then 10 after the shift.
					if (Runs[after].OldStart < run.OldEnd)
					{
						int remaining = Runs[after].OldEnd - run.OldEnd;
						Runs[after].OldStart = run.OldEnd;
						Runs[after].NewStart = Runs[after].NewEnd - remaining;
						Runs[after].Length = remaining;
					}
					if (after == 0)
						InsertRuns(0, 1);
					else
						after--;
					Runs[after] = run;
				}
				// Everything before the surviving run was covered, so it is removed and the list
				// restarts at that run; shifting begins with the run at 1.
				RemoveRuns(0, after);
				result = 1;
			}
			else if (before == after)
			{
				// The write lies strictly inside one run. With the same type its slots were
				// overwritten in place and nothing changes. Otherwise the run splits into head,
				// new run and tail. Example: numbers on rows 0 to 9, slots 0 to 9, text on rows 3
				// and 4: tail rows 5 to 9 start at slot 3.
				if (Runs[before].Target != run.Target)
				{
					InsertRuns(before + 1, 2);
					Runs[before + 1] = run;
					Runs[before + 2] = Runs[before];
					Runs[before].Length = run.OldStart - Runs[before].OldStart;
					Runs[before + 2].Length = Runs[before + 2].OldEnd - run.OldEnd;
					Runs[before + 2].OldStart = run.OldEnd;
					Runs[before + 2].NewStart = Runs[before].NewEnd;
					result = before + 3;
				}
			}
			else
			{
				// General case with survivors on both sides; each one joins the new run only when
				// it reaches it and has the same type.
				bool joinsBefore = Runs[before].OldEnd >= run.OldStart && Runs[before].Target == run.Target;
				bool joinsAfter = Runs[after].OldStart <= run.OldEnd && Runs[after].Target == run.Target;
				// Both join: before grows to after's end and every run after it up to and
				// including after is removed, leaving one run over contiguous slots.
				if (joinsBefore & joinsAfter)
				{
					Runs[before].Length = Runs[after].OldEnd - Runs[before].OldStart;
					RemoveRuns(before + 1, after - before);
					result = before + 1;
				}
				else if (joinsBefore)
				{
					// before absorbs the new rows, after loses any covered head as above, and the
					// runs between go, so after lands at before + 1.
					Runs[before].Length = run.OldEnd - Runs[before].OldStart;
					if (Runs[after].OldStart < run.OldEnd)
					{
						int remaining = Runs[after].OldEnd - run.OldEnd;
						Runs[after].NewStart = Runs[after].NewEnd - remaining;
						Runs[after].OldStart = run.OldEnd;
						Runs[after].Length = remaining;
					}
					RemoveRuns(before + 1, after - 1 - before);
					result = before + 1;
				}
				else if (joinsAfter)
				{
					// after absorbs the new rows and takes the new run's data start, which lies
					// directly ahead of its own slots; before loses any overlap.
					Runs[after].Length = Runs[after].OldEnd - run.OldStart;
					Runs[after].OldStart = run.OldStart;
					Runs[after].NewStart = run.NewStart;
					if (Runs[before].OldEnd > run.OldStart)
						Runs[before].Length = run.OldStart - Runs[before].OldStart;
					RemoveRuns(before + 1, after - 1 - before);
					result = before + 2;
				}
				else
				{
					// Neither joins: both neighbours are trimmed and one slot is left between them
					// for the new run, opened when they were adjacent, reused when one covered run
					// sat between, or kept after removing the extra covered runs.
					if (Runs[before].OldEnd > run.OldStart)
						Runs[before].Length = run.OldStart - Runs[before].OldStart;
					if (Runs[after].OldStart < run.OldEnd)
					{
						int remaining = Runs[after].OldEnd - run.OldEnd;
						Runs[after].OldStart = run.OldEnd;
						Runs[after].NewStart = Runs[after].NewEnd - remaining;
						Runs[after].Length = remaining;
					}
					if (after - before == 1)
						InsertRuns(after, 1);
					else if (after - before > 2)
						RemoveRuns(before + 1, after - before - 2);
					Runs[before + 1] = run;
					result = before + 2;
				}
			}
			return result;
		}

		/// <summary>
		/// Type of the run holding the row, or None for a gap or a row past the content; spill rows
		/// report SpillValue.
		/// </summary>
		public ValueTypeFlags GetValueKind(int index)
		{
			int runIndex = FindRunIndex(index);
			if (runIndex < 0)
				return ValueTypeFlags.None;

			RangeShift run = Runs[runIndex];
			if (index < run.OldStart)
				return ValueTypeFlags.None;

			return run.Target;
		}

		/// <summary>
		/// <paramref name="index"/>番目のセルの値を取得します。
		/// </summary>
		/// <param name="index"></param>
		/// <param name="dataIndex"></param>
		/// <param name="resolveSpill">
		/// スピルの子セルの場合、<c>true</c>ならその値を取得し、<c>false</c>なら空として扱います。
		/// スピルの子セルでない場合はこの引数は無視されます。
		/// </param>
		/// <returns></returns>
		public ValueSnapshot GetCellValue(int index, out int dataIndex, bool resolveSpill)
		{
			// The snapshot's Number carries the payload of plain types: the number itself, the
			// shared-string id, 1 or 0, the error code or the user-defined id; formula cells also
			// fill Value. dataIndex stays -1 unless the cell has a slot.
			dataIndex = -1;
			ValueSnapshot result = default(ValueSnapshot);
			int runIndex = FindRunIndex(index);
			if (runIndex >= 0)
			{
				RangeShift run = Runs[runIndex];
				if (index >= run.OldStart)
				{
					result.Type = run.Target;
					// Spill cells have no slot; with resolveSpill the value comes from the spill
					// data and takes the matching plain type, a string being added to the shared
					// strings so it has an id. Without resolveSpill the cell reads as None; a
					// value of another type keeps SpillValue.
					if (result.Type == ValueTypeFlags.SpillValue)
					{
						if (resolveSpill)
						{
							object value = GetSpillValue(index, 0);
							if (value is double)
							{
								result.Type = ValueTypeFlags.Number;
								result.Number = (double)value;
							}
							else if (value is string)
							{
								result.Type = ValueTypeFlags.Text;
								result.Number = Owner.SharedStrings.Add(value as string, false, false);
							}
							else if (value is bool)
							{
								result.Type = ValueTypeFlags.Logical;
								result.Number = ((bool)value) ? 1 : 0;
							}
							else if (value is CalcError)
							{
								result.Type = ValueTypeFlags.Error;
								result.Number = (int)((CalcError)value);
							}
						}
						else
						{
							result.Type = ValueTypeFlags.None;
						}
						return result;
					}
					// The row is mapped to its slot in the run's array, which the switch then
					// reads.
					dataIndex = run.MapPosition(index);
					switch (result.Type)
					{
						case ValueTypeFlags.Number:
							result.Number = Numbers[dataIndex];
							break;
						case ValueTypeFlags.Text:
							result.Number = TextIds[dataIndex];
							break;
						case ValueTypeFlags.Logical:
							result.Number = Logicals[dataIndex] ? 1 : 0;
							break;
						case ValueTypeFlags.Error:
							result.Number = (int)Errors[dataIndex];
							break;
						case ValueTypeFlags.Formula:
							result.Value = Formulas[dataIndex];
							// The snapshot's copy of the formula cell has Info cleared, so storing
							// it back through SetCellValue yields a cell without Info; the cached
							// number is exposed through Number as well.
							result.Value.Info = null;
							result.Number = Formulas[dataIndex].NumberValue;
							break;
						case ValueTypeFlags.UserDefined:
							result.Number = UserDefinedIds[dataIndex];
							break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// 指定した値をセルに設定します。
		/// </summary>
		/// <param name="value">値。</param>
		/// <param name="index">インデックス。</param>
		/// <param name="count">セルの数。</param>
		public void SetCellValue(ValueSnapshot value, int index, int count)
		{
			// Routes a snapshot to the fill method for its type, so one value is written over
			// count rows; Number is read as that type's payload and a logical counts as true only
			// above zero. Types without a case, such as SpillValue, change nothing.
			switch (value.Type)
			{
				case ValueTypeFlags.None:
					ClearRange(index, count);
					break;
				case ValueTypeFlags.Number:
					FillNumber(index, count, value.Number);
					break;
				case ValueTypeFlags.Text:
					FillText(index, count, (int)value.Number);
					break;
				case ValueTypeFlags.Logical:
					FillLogical(index, count, value.Number > 0);
					break;
				case ValueTypeFlags.UserDefined:
					FillUserDefined(index, count, (int)value.Number);
					break;
				case ValueTypeFlags.Error:
					FillError(index, count, (CalcError)(int)value.Number);
					break;
				case ValueTypeFlags.Formula:
					{
						// Number overrides the cell's cached number before the cell is stored as
						// Dirty.
						value.Value.NumberValue = value.Number;
						CellValue4 formula = value.Value;
						formula.State = CalcState.Dirty;
						FillFormula(index, count, formula);
						break;
					}
			}
		}

		/// <summary>
		/// Records count rows at the end of the list whose data already sit at dataIndex, or
		/// lengthens the last run when it has the same type and ends exactly at index; data arrays
		/// are not touched. The lengthening path requires the new data to follow the last run's
		/// slots.
		/// </summary>
		private void AppendRunEntry(int index, int dataIndex, int count, ValueTypeFlags type)
		{
			if (RunCount > 0 && Runs[RunCount - 1].OldEnd == index && Runs[RunCount - 1].Target == type)
			{
				Runs[RunCount - 1].Length += count;
				return;
			}
			InsertRuns(RunCount, 1);
			Runs[RunCount - 1].Target = type;
			Runs[RunCount - 1].OldStart = index;
			Runs[RunCount - 1].NewStart = dataIndex;
			Runs[RunCount - 1].Length = count;
		}

		/// <summary>
		/// Closes count run slots at start by shifting the rest left; a count of zero or less does
		/// nothing.
		/// </summary>
		private void RemoveRuns(int start, int count)
		{
			if (count > 0)
			{
				Array.Copy(Runs, start + count, Runs, start, RunCount - start - count);
				RunCount -= count;
			}
		}

		/// <summary>
		/// Bit-array form of the insert helpers: the tail moves up one bit at a time, starting at
		/// the top so no bit is overwritten before it is copied, and the capacity at least doubles
		/// when it has to grow. Returns the slot where the values went.
		/// </summary>
		private int InsertLogicals(int dataIndex, int runIndex, int index, int count, BitArray values, int offset)
		{
			// First logical data: the array is made to hold exactly these values and the slot is
			// 0, whatever was asked.
			if (Logicals == null)
			{
				Logicals = new BitArray(count);
				for (int i = 0; i < count; i++)
					Logicals[i] = values[offset + i];
				LogicalCount = count;
				return 0;
			}

			if (LogicalCount + count > Logicals.Length)
				Logicals.Length = Math.Max(Logicals.Length * 2, LogicalCount + count);

			if (dataIndex < 0)
				dataIndex = FindDataIndex(runIndex, index, ValueTypeFlags.Logical);

			if (dataIndex < LogicalCount)
				for (int i = LogicalCount - 1; i >= dataIndex; i--)
					Logicals[i + count] = Logicals[i];

			for (int i = dataIndex; i < dataIndex + count; i++)
				Logicals[i] = values[offset + i - dataIndex];

			LogicalCount += count;
			return dataIndex;
		}

		/// <summary>
		/// Overwrites bits from dataIndex and raises LogicalCount when the write passes it;
		/// creating the array here leaves every bit before dataIndex false.
		/// </summary>
		private void WriteLogicals(int dataIndex, int count, BitArray values, int offset)
		{
			int end = dataIndex + count;
			if (Logicals == null)
			{
				Logicals = new BitArray(end);
				for (int i = dataIndex; i < end; i++)
					Logicals[i] = values[offset + i - dataIndex];
				LogicalCount = end;
				return;
			}
			if (end > Logicals.Length)
				Logicals.Length = Math.Max(Logicals.Length * 2, end);

			for (int i = dataIndex; i < end; i++)
				Logicals[i] = values[offset + i - dataIndex];

			if (end > LogicalCount)
				LogicalCount = end;
		}

		/// <summary>
		/// Inserts count numbers at a slot, moving later numbers up, and returns the slot; -1 lets
		/// FindDataIndex place row index relative to run runIndex, and a first allocation lands at
		/// 0.
		/// </summary>
		private int InsertNumbers(int dataIndex, int runIndex, int index, int count, double[] values, int offset)
		{
			if (Numbers == null)
			{
				Numbers = new double[count];
				Array.Copy(values, offset, Numbers, 0, count);
				NumberCount = count;
				return 0;
			}

			if (NumberCount + count > Numbers.Length)
				Numbers = ArrayExtensions.Resize(Numbers, int.MaxValue, NumberCount + count);

			if (dataIndex < 0)
				dataIndex = FindDataIndex(runIndex, index, ValueTypeFlags.Number);

			if (dataIndex < NumberCount)
				Array.Copy(Numbers, dataIndex, Numbers, dataIndex + count, NumberCount - dataIndex);
			Array.Copy(values, offset, Numbers, dataIndex, count);

			NumberCount += count;
			return dataIndex;
		}

		/// <summary>
		/// Overwrites numbers in place, growing the array to end when needed and raising
		/// NumberCount if the write passes it.
		/// </summary>
		private void WriteNumbers(int dataIndex, int count, double[] values, int offset)
		{
			int end = dataIndex + count;
			if (Numbers == null)
			{
				Numbers = new double[end];
				Array.Copy(values, offset, Numbers, dataIndex, count);
				NumberCount = end;
				return;
			}
			if (end > Numbers.Length)
				Numbers = ArrayExtensions.Resize(Numbers, int.MaxValue, end);
			Array.Copy(values, offset, Numbers, dataIndex, count);
			if (end > NumberCount)
				NumberCount = end;
		}

		/// <summary>
		/// Inserts shared-string ids like InsertNumbers does numbers and returns the slot used.
		/// </summary>
		private int InsertTexts(int dataIndex, int runIndex, int index, int count, int[] values, int offset)
		{
			if (TextIds == null)
			{
				TextIds = new int[count];
				Array.Copy(values, offset, TextIds, 0, count);
				TextCount = count;
				return 0;
			}
			if (TextCount + count > TextIds.Length)
				TextIds = ArrayExtensions.Resize(TextIds, int.MaxValue, TextCount + count);

			if (dataIndex < 0)
				dataIndex = FindDataIndex(runIndex, index, ValueTypeFlags.Text);

			if (dataIndex < TextCount)
				Array.Copy(TextIds, dataIndex, TextIds, dataIndex + count, TextCount - dataIndex);
			Array.Copy(values, offset, TextIds, dataIndex, count);
			TextCount += count;
			return dataIndex;
		}

		/// <summary>
		/// Overwrites ids in place like WriteNumbers, raising TextCount when the write passes it.
		/// </summary>
		private void WriteTexts(int dataIndex, int count, int[] values, int offset)
		{
			int end = dataIndex + count;
			if (TextIds == null)
			{
				TextIds = new int[end];
				Array.Copy(values, offset, TextIds, dataIndex, count);
				TextCount = end;
				return;
			}
			if (end > TextIds.Length)
				TextIds = ArrayExtensions.Resize(TextIds, int.MaxValue, end);
			Array.Copy(values, offset, TextIds, dataIndex, count);
			if (end > TextCount)
				TextCount = end;
		}

		/// <summary>
		/// Inserts error codes like InsertNumbers does numbers and returns the slot used.
		/// </summary>
		private int InsertErrors(int dataIndex, int runIndex, int index, int count, CalcError[] values, int offset)
		{
			if (Errors == null)
			{
				Errors = new CalcError[count];
				Array.Copy(values, offset, Errors, 0, count);
				ErrorCount = count;
				return 0;
			}
			if (ErrorCount + count > Errors.Length)
				Errors = ArrayExtensions.Resize(Errors, int.MaxValue, ErrorCount + count);

			if (dataIndex < 0)
				dataIndex = FindDataIndex(runIndex, index, ValueTypeFlags.Error);

			if (dataIndex < ErrorCount)
				Array.Copy(Errors, dataIndex, Errors, dataIndex + count, ErrorCount - dataIndex);
			Array.Copy(values, offset, Errors, dataIndex, count);
			ErrorCount += count;
			return dataIndex;
		}

		/// <summary>
		/// Overwrites error codes in place like WriteNumbers, raising ErrorCount when the write
		/// passes it.
		/// </summary>
		private void WriteErrors(int dataIndex, int count, CalcError[] values, int offset)
		{
			int end = dataIndex + count;
			if (Errors == null)
			{
				Errors = new CalcError[end];
				Array.Copy(values, offset, Errors, dataIndex, count);
				ErrorCount = end;
				return;
			}
			if (end > Errors.Length)
				Errors = ArrayExtensions.Resize(Errors, int.MaxValue, end);
			Array.Copy(values, offset, Errors, dataIndex, count);
			if (end > ErrorCount)
				ErrorCount = end;
		}

		/// <summary>
		/// Like InsertUserDefinedIds, but the opened slots all receive one id, so no source array
		/// is needed.
		/// </summary>
		private int InsertUserDefinedFill(int dataIndex, int runIndex, int index, int count, int value)
		{
			if (UserDefinedIds == null)
			{
				UserDefinedIds = new int[count];
				for (int i = 0; i < count; i++)
					UserDefinedIds[i] = value;
				UserDefinedCount = count;
				return 0;
			}

			if (UserDefinedCount + count > UserDefinedIds.Length)
				UserDefinedIds = ArrayExtensions.Resize(UserDefinedIds, int.MaxValue, UserDefinedCount + count);

			if (dataIndex < 0)
				dataIndex = FindDataIndex(runIndex, index, ValueTypeFlags.UserDefined);

			if (dataIndex < UserDefinedCount)
				Array.Copy(UserDefinedIds, dataIndex, UserDefinedIds, dataIndex + count, UserDefinedCount - dataIndex);

			for (int i = dataIndex; i < dataIndex + count; i++)
				UserDefinedIds[i] = value;

			UserDefinedCount += count;
			return dataIndex;
		}

		/// <summary>
		/// Like WriteUserDefinedIds, writing one id into every slot from dataIndex to end.
		/// </summary>
		private void WriteUserDefinedFill(int dataIndex, int count, int value)
		{
			int end = dataIndex + count;
			if (UserDefinedIds == null)
			{
				UserDefinedIds = new int[end];
				for (int i = dataIndex; i < end; i++)
					UserDefinedIds[i] = value;
				UserDefinedCount = end;
				return;
			}
			if (end > UserDefinedIds.Length)
				UserDefinedIds = ArrayExtensions.Resize(UserDefinedIds, int.MaxValue, end);

			for (int i = dataIndex; i < end; i++)
				UserDefinedIds[i] = value;

			if (end > UserDefinedCount)
				UserDefinedCount = end;
		}

		/// <summary>
		/// Inserts formula cells like InsertNumbers. When the array already exists the inserted
		/// copies are set to Dirty; the first allocation copies them as given.
		/// </summary>
		private int InsertFormulas(int dataIndex, int runIndex, int index, int count, CellValue4[] values, int offset)
		{
			if (Formulas == null)
			{
				Formulas = new CellValue4[count];
				Array.Copy(values, offset, Formulas, 0, count);
				FormulaCount = count;
				return 0;
			}
			if (FormulaCount + count > Formulas.Length)
				Formulas = ArrayExtensions.Resize(Formulas, int.MaxValue, FormulaCount + count);

			if (dataIndex < 0)
				dataIndex = FindDataIndex(runIndex, index, ValueTypeFlags.Formula);

			if (dataIndex < FormulaCount)
				Array.Copy(Formulas, dataIndex, Formulas, dataIndex + count, FormulaCount - dataIndex);

			Array.Copy(values, offset, Formulas, dataIndex, count);
			for (int i = dataIndex; i < dataIndex + count; i++)
			{
				Formulas[i].State = CalcState.Dirty;
			}
			FormulaCount += count;
			return dataIndex;
		}

		/// <summary>
		/// Overwrites formula cells in place and sets each written cell to Dirty, raising
		/// FormulaCount when the write passes it.
		/// </summary>
		private void WriteFormulas(int dataIndex, int count, CellValue4[] values, int offset)
		{
			int end = dataIndex + count;
			if (Formulas == null)
			{
				Formulas = new CellValue4[end];
				Array.Copy(values, offset, Formulas, dataIndex, count);
				for (int i = dataIndex; i < end; i++)
					Formulas[i].State = CalcState.Dirty;
				FormulaCount = end;
				return;
			}
			if (end > Formulas.Length)
				Formulas = ArrayExtensions.Resize(Formulas, int.MaxValue, end);
			Array.Copy(values, offset, Formulas, dataIndex, count);
			for (int i = dataIndex; i < end; i++)
				Formulas[i].State = CalcState.Dirty;
			if (end > FormulaCount)
				FormulaCount = end;
		}

		/// <summary>
		/// Finds the slot in a type's array where row index's data belong, judged from run
		/// runIndex, which holds the row or follows it. Slots follow row order, so the nearest run
		/// of the type decides: its start when the row is ahead of it, its data end when past it,
		/// else the matching offset.
		/// </summary>
		private int FindDataIndex(int runIndex, int index, ValueTypeFlags type)
		{
			int result = -1;

			// No run at or after the row: the data go after all existing data of the type.
			if (runIndex < 0)
			{
				switch (type)
				{
					case ValueTypeFlags.Number:
						result = NumberCount;
						break;
					case ValueTypeFlags.Text:
						result = TextCount;
						break;
					case ValueTypeFlags.Logical:
						result = LogicalCount;
						break;
					case ValueTypeFlags.Error:
						result = ErrorCount;
						break;
					case ValueTypeFlags.Formula:
						result = FormulaCount;
						break;
					case ValueTypeFlags.UserDefined:
						result = UserDefinedCount;
						break;
				}
				return result;
			}

			// From the upper half the search walks forward to the first run of the type; if none
			// follows, the row is past all such data and the count is the answer.
			if (runIndex > RunCount / 2)
			{
				for (int i = runIndex; i < RunCount; i++)
				{
					if (Runs[i].Target == type)
					{
						if (index <= Runs[i].OldStart)
							result = Runs[i].NewStart;
						else
							result = Runs[i].NewStart + index - Runs[i].OldStart;
						break;
					}
				}
				if (result >= 0)
					return result;

				switch (type)
				{
					case ValueTypeFlags.Number:
						result = NumberCount;
						break;
					case ValueTypeFlags.Text:
						result = TextCount;
						break;
					case ValueTypeFlags.Logical:
						result = LogicalCount;
						break;
					case ValueTypeFlags.Error:
						result = ErrorCount;
						break;
					case ValueTypeFlags.Formula:
						result = FormulaCount;
						break;
					case ValueTypeFlags.UserDefined:
						result = UserDefinedCount;
						break;
				}
				return result;
			}

			// From the lower half it walks back to the last run of the type at or before runIndex;
			// with none, the row precedes all such data and the slot is 0. Example: numbers on
			// rows 0 to 2 (slots 0 to 2), a text run, numbers on rows 5 to 8; row 4 judged from
			// the text run gets slot 3.
			for (int i = runIndex; i >= 0; i--)
			{
				if (Runs[i].Target == type)
				{
					if (index <= Runs[i].OldStart)
						result = Runs[i].NewStart;
					else if (index >= Runs[i].OldEnd)
						result = Runs[i].NewEnd;
					else
						result = Runs[i].NewStart + index - Runs[i].OldStart;
					break;
				}
			}
			if (result < 0)
				result = 0;
			return result;
		}
		#endregion

		#region internal
		/// <summary>
		/// 指定した範囲のセルを空にします。
		/// </summary>
		/// <param name="index"></param>
		/// <param name="count">空にするセルの数。</param>
		public void ClearRange(int index, int count)
		{
			// A negative row or a count of zero or less is rejected before any change.
			if (index < 0 || count <= 0)
				throw new ArgumentOutOfRangeException("index");

			int runIndex = FindRunIndex(index);
			if (runIndex < 0)
				return;

			int start = index;
			int end = index + count;
			RangeShift first = Runs[runIndex];
			// The first run at or after index starts beyond the cleared rows, so only empty rows
			// were named.
			if (first.OldStart >= end)
				return;

			// The slots covered for each type are removed at once, then runs are cut to match.
			// Rows do not move, so later runs keep their rows and only their data starts change.
			CountRange(index, index + count, runIndex, out var endRun, out var numberStart, out var numberCount, out var textStart, out var textCount, out var userStart, out var userCount, out var logicalStart, out var logicalCount, out var errorStart, out var errorCount, out var formulaStart, out var formulaCount);
			AdjustDataArrays(numberStart, numberCount, textStart, textCount, userStart, userCount, logicalStart, logicalCount, errorStart, errorCount, formulaStart, formulaCount);

			// The cleared rows reach past the last run: the first run keeps its head if it starts
			// before index, and every run from there on is dropped.
			if (endRun < 0)
			{
				if (first.OldStart < start)
				{
					Runs[runIndex].Length = start - first.OldStart;
					RunCount = runIndex + 1;
					return;
				}
				RunCount = runIndex;
				return;
			}

			// One run reaches past the range end. If it also starts before index it splits: the
			// head keeps its slots and a tail from end takes the slots right after the head, where
			// its kept data slid. Otherwise its covered head rows go and NewStart stays, as its
			// first slots were removed.
			if (endRun == runIndex)
			{
				if (first.OldStart < start)
				{
					Runs[runIndex].Length = start - first.OldStart;
					if (RunCount == Runs.Length)
						Runs = ArrayExtensions.Resize(Runs, int.MaxValue, 0);
					Array.Copy(Runs, endRun, Runs, endRun + 1, RunCount - endRun);
					RunCount++;
					Runs[++endRun] = new RangeShift
					{
						Target = first.Target,
						OldStart = end,
						Length = first.OldEnd - end,
						NewStart = start - first.OldStart + first.NewStart
					};
				}
				else
				{
					Runs[endRun].OldStart = end;
					Runs[endRun].Length = first.OldEnd - end;
				}
				// Runs after the touched one pull their data starts back by the slots removed for
				// their type.
				ShiftDataOffsets(endRun + 1, numberCount, textCount, userCount, logicalCount, errorCount, formulaCount);
				return;
			}

			// Several runs touched: the first keeps its head if any, the run at endRun loses rows
			// before end with NewStart advanced past its covered slots, and runs wholly inside are
			// removed. ShiftDataOffsets from the first kept run then pulls later data starts back,
			// including the one just advanced.
			int firstKept = runIndex;
			if (first.OldStart < start)
			{
				Runs[runIndex].Length = start - first.OldStart;
				firstKept = runIndex + 1;
			}
			RangeShift last = Runs[endRun];
			if (last.OldStart < end)
			{
				Runs[endRun].OldStart = end;
				Runs[endRun].NewStart += end - last.OldStart;
				Runs[endRun].Length = last.OldEnd - end;
			}
			if (endRun > firstKept)
			{
				Array.Copy(Runs, endRun, Runs, firstKept, RunCount - endRun);
				RunCount -= endRun - firstKept;
			}
			ShiftDataOffsets(firstKept, numberCount, textCount, userCount, logicalCount, errorCount, formulaCount);
		}

		/// <summary>
		/// 指定した範囲のセルを削除し、後続のセルを前に詰めます。
		/// </summary>
		/// <param name="index"></param>
		/// <param name="count">削除するセルの数。</param>
		public void DeleteRange(int index, int count)
		{
			if (index < 0 || count <= 0)
				throw new ArgumentException();

			// Unlike ClearRange, rows below the range move up by count, so every run after it
			// shifts in rows as well as in data.
			int runIndex = FindRunIndex(index);
			if (runIndex < 0)
				return;

			int start = index;
			int end = index + count;
			RangeShift first = Runs[runIndex];
			// Only empty rows are deleted, so later runs just move up by count.
			if (first.OldStart >= end)
			{
				for (int i = runIndex; i < RunCount; i++)
					Runs[i].OldStart -= count;
				return;
			}

			CountRange(index, index + count, runIndex, out var endRun, out var numberStart, out var numberCount, out var textStart, out var textCount, out var userStart, out var userCount, out var logicalStart, out var logicalCount, out var errorStart, out var errorCount, out var formulaStart, out var formulaCount);
			AdjustDataArrays(numberStart, numberCount, textStart, textCount, userStart, userCount, logicalStart, logicalCount, errorStart, errorCount, formulaStart, formulaCount);
			// The range reaches past the last run: nothing below it is left to move.
			if (endRun < 0)
			{
				if (first.OldStart < start)
				{
					Runs[runIndex].Length = start - first.OldStart;
					RunCount = runIndex + 1;
					return;
				}
				RunCount = runIndex;
				return;
			}

			// One run reaches past the range end. If it starts before index the range sits inside
			// it, so it shrinks by count over already closed-up slots; otherwise it restarts at
			// index, the row its first kept cell moves to.
			if (endRun == runIndex)
			{
				if (first.OldStart < start)
					Runs[endRun].Length = first.Length - count;
				else
				{
					Runs[endRun].OldStart = start;
					Runs[endRun].Length = first.OldEnd - end;
				}
				// ShiftRunsBack moves later runs up by count rows and their data starts back by
				// the removed slots.
				ShiftRunsBack(endRun + 1, count, numberCount, textCount, logicalCount, errorCount, formulaCount);
				return;
			}
			int firstKept = runIndex;
			if (first.OldStart < start)
			{
				Runs[runIndex].Length = start - first.OldStart;
				firstKept = runIndex + 1;
			}

			RangeShift last = Runs[endRun];
			if (last.OldStart < end)
			{
				Runs[endRun].OldStart = end;
				Runs[endRun].NewStart += end - last.OldStart;
				Runs[endRun].Length = last.OldEnd - end;
			}

			// Closing the gap can bring the run before the range next to the run after it; with
			// the same type, touching once count rows go, they merge and the later run is removed.
			// Example: numbers on rows 0 to 4, text on 5 and 6, numbers on 7 to 9; deleting rows 5
			// and 6 leaves one number run over rows 0 to 7.
			if (firstKept > 0
				&& Runs[firstKept - 1].Target == Runs[endRun].Target
				&& Runs[firstKept - 1].OldEnd + count == Runs[endRun].OldStart)
			{
				Runs[firstKept - 1].Length += Runs[endRun].Length;
				endRun++;
			}

			if (endRun > firstKept)
			{
				Array.Copy(Runs, endRun, Runs, firstKept, RunCount - endRun);
				RunCount -= endRun - firstKept;
			}
			ShiftRunsBack(firstKept, count, numberCount, textCount, logicalCount, errorCount, formulaCount);
		}

		/// <summary>
		/// Measures rows start to end against runs from runIndex: per type, the first covered slot
		/// and how many slots are covered, plus endRun, the first run starting at or after end or
		/// crossing it, or -1 when the rows reach past every run. Spill runs own no slots and add
		/// nothing.
		/// </summary>
		private void CountRange(int start, int end, int runIndex, out int endRun, out int numberStart, out int numberCount, out int textStart, out int textCount, out int userStart, out int userCount, out int logicalStart, out int logicalCount, out int errorStart, out int errorCount, out int formulaStart, out int formulaCount)
		{
			numberStart = -1;
			numberCount = 0;
			textStart = -1;
			textCount = 0;
			userStart = -1;
			userCount = 0;
			logicalStart = -1;
			logicalCount = 0;
			errorStart = -1;
			errorCount = 0;
			formulaStart = -1;
			formulaCount = 0;
			endRun = -1;

			RangeShift run = Runs[runIndex];
			// A first run beginning before start is charged minus the skipped rows and its start
			// moved past them; the loop then adds its full length, leaving only the covered part.
			// Example: run rows 10 to 19 on slots 0 to 9, start 13, end 16: start slot 3, count -3
			// + 10 - 4 = 3.
			if (run.OldStart < start)
			{
				int skipped = start - run.OldStart;
				switch (run.Target)
				{
					case ValueTypeFlags.Number:
						numberStart = run.NewStart + skipped;
						numberCount -= skipped;
						break;
					case ValueTypeFlags.Text:
						textStart = run.NewStart + skipped;
						textCount -= skipped;
						break;
					case ValueTypeFlags.UserDefined:
						userStart = run.NewStart + skipped;
						userCount -= skipped;
						break;
					case ValueTypeFlags.Logical:
						logicalStart = run.NewStart + skipped;
						logicalCount -= skipped;
						break;
					case ValueTypeFlags.Error:
						errorStart = run.NewStart + skipped;
						errorCount -= skipped;
						break;
					case ValueTypeFlags.Formula:
						formulaStart = run.NewStart + skipped;
						formulaCount -= skipped;
						break;
				}
			}
			for (int i = runIndex; i < RunCount; i++)
			{
				run = Runs[i];
				// A run starting at or after end is not covered; it becomes endRun.
				if (run.OldStart >= end)
				{
					endRun = i;
					return;
				}
				switch (run.Target)
				{
					case ValueTypeFlags.Number:
						if (numberStart == -1)
							numberStart = run.NewStart;
						numberCount += run.Length;
						// A run crossing end counts only its rows before end and is the last one
						// examined.
						if (run.OldStart + run.Length > end)
						{
							numberCount -= run.OldEnd - end;
							endRun = i;
							return;
						}
						break;
					case ValueTypeFlags.Text:
						if (textStart == -1)
							textStart = run.NewStart;
						textCount += run.Length;
						if (run.OldStart + run.Length > end)
						{
							textCount -= run.OldEnd - end;
							endRun = i;
							return;
						}
						break;
					case ValueTypeFlags.UserDefined:
						if (userStart == -1)
							userStart = run.NewStart;
						userCount += run.Length;
						if (run.OldStart + run.Length > end)
						{
							userCount -= run.OldEnd - end;
							endRun = i;
							return;
						}
						break;
					case ValueTypeFlags.Logical:
						if (logicalStart == -1)
							logicalStart = run.NewStart;
						logicalCount += run.Length;
						if (run.OldStart + run.Length > end)
						{
							logicalCount -= run.OldEnd - end;
							endRun = i;
							return;
						}
						break;
					case ValueTypeFlags.Error:
						if (errorStart == -1)
							errorStart = run.NewStart;
						errorCount += run.Length;
						if (run.OldStart + run.Length > end)
						{
							errorCount -= run.OldEnd - end;
							endRun = i;
							return;
						}
						break;
					case ValueTypeFlags.Formula:
						if (formulaStart == -1)
							formulaStart = run.NewStart;
						formulaCount += run.Length;
						if (run.OldStart + run.Length > end)
						{
							formulaCount -= run.OldEnd - end;
							endRun = i;
							return;
						}
						break;
				}
			}
		}

		/// <summary>
		/// Applies CountRange figures to each array: a positive count removes that many slots at
		/// its start by sliding the tail down, a negative count opens that many slots there by
		/// sliding the tail up, growing the array first. Opened slots keep old values for the
		/// caller to overwrite; a null array is created at the needed size.
		/// </summary>
		private void AdjustDataArrays(int numberStart, int numberCount, int textStart, int textCount, int userStart, int userCount, int logicalStart, int logicalCount, int errorStart, int errorCount, int formulaStart, int formulaCount)
		{
			if (numberCount > 0)
			{
				Array.Copy(Numbers, numberStart + numberCount, Numbers, numberStart, NumberCount - (numberStart + numberCount));
				NumberCount -= numberCount;
			}
			else if (numberCount < 0)
			{
				// With a start of -1 nothing slides, so the opened slots are the ones just past
				// the old count.
				numberCount = -numberCount;
				if (Numbers == null)
				{
					Numbers = new double[numberCount];
					NumberCount = numberCount;
				}
				else
				{
					if (NumberCount + numberCount > Numbers.Length)
						Numbers = ArrayExtensions.Resize(Numbers, int.MaxValue, NumberCount + numberCount);
					if (numberStart >= 0)
						Array.Copy(Numbers, numberStart, Numbers, numberStart + numberCount, NumberCount - numberStart);
					NumberCount += numberCount;
				}
			}

			if (textCount > 0)
			{
				Array.Copy(TextIds, textStart + textCount, TextIds, textStart, TextCount - (textStart + textCount));
				TextCount -= textCount;
			}
			else if (textCount < 0)
			{
				textCount = -textCount;
				if (TextIds == null)
				{
					TextIds = new int[textCount];
					TextCount = textCount;
				}
				else
				{
					if (TextCount + textCount > TextIds.Length)
						TextIds = ArrayExtensions.Resize(TextIds, int.MaxValue, TextCount + textCount);
					if (textStart >= 0)
						Array.Copy(TextIds, textStart, TextIds, textStart + textCount, TextCount - textStart);
					TextCount += textCount;
				}
			}

			if (userCount > 0)
			{
				Array.Copy(UserDefinedIds, userStart + userCount, UserDefinedIds, userStart, UserDefinedCount - (userStart + userCount));
				UserDefinedCount -= userCount;
			}
			else if (userCount < 0)
			{
				userCount = -userCount;
				if (UserDefinedIds == null)
				{
					UserDefinedIds = new int[userCount];
					UserDefinedCount = userCount;
				}
				else
				{
					if (UserDefinedCount + userCount > UserDefinedIds.Length)
						UserDefinedIds = ArrayExtensions.Resize(UserDefinedIds, int.MaxValue, UserDefinedCount + userCount);
					if (userStart >= 0)
						Array.Copy(UserDefinedIds, userStart, UserDefinedIds, userStart + userCount, UserDefinedCount - userStart);
					UserDefinedCount += userCount;
				}
			}

			if (logicalCount > 0)
			{
				// Bits move down one by one starting from the low end, so no bit is read after it
				// has been overwritten.
				int remaining = LogicalCount - logicalStart - logicalCount;
				for (int i = 0; i < remaining; i++)
					Logicals[logicalStart + i] = Logicals[logicalStart + i + logicalCount];
				LogicalCount -= logicalCount;
			}
			else if (logicalCount < 0)
			{
				logicalCount = -logicalCount;
				if (Logicals == null)
				{
					Logicals = new BitArray(logicalCount);
					LogicalCount = logicalCount;
				}
				else
				{
					if (LogicalCount + logicalCount > Logicals.Length)
						Logicals.Length = Math.Max(Logicals.Length * 2, LogicalCount + logicalCount);
					// Moving up starts from the top for the same reason.
					if (logicalStart >= 0)
						for (int i = LogicalCount + logicalCount - 1; i >= logicalStart + logicalCount; i--)
							Logicals[i] = Logicals[i - logicalCount];
					LogicalCount += logicalCount;
				}
			}

			if (errorCount > 0)
			{
				Array.Copy(Errors, errorStart + errorCount, Errors, errorStart, ErrorCount - (errorStart + errorCount));
				ErrorCount -= errorCount;
			}
			else if (errorCount < 0)
			{
				errorCount = -errorCount;
				if (Errors == null)
				{
					Errors = new CalcError[errorCount];
					ErrorCount = errorCount;
				}
				else
				{
					if (ErrorCount + errorCount > Errors.Length)
						Errors = ArrayExtensions.Resize(Errors, int.MaxValue, ErrorCount + errorCount);
					if (errorStart >= 0)
						Array.Copy(Errors, errorStart, Errors, errorStart + errorCount, ErrorCount - errorStart);
					ErrorCount += errorCount;
				}
			}

			if (formulaCount > 0)
			{
				Array.Copy(Formulas, formulaStart + formulaCount, Formulas, formulaStart, FormulaCount - (formulaStart + formulaCount));
				FormulaCount -= formulaCount;
				return;
			}
			if (formulaCount < 0)
			{
				formulaCount = -formulaCount;
				if (Formulas == null)
				{
					Formulas = new CellValue4[formulaCount];
					FormulaCount = formulaCount;
					return;
				}
				if (FormulaCount + formulaCount > Formulas.Length)
					Formulas = ArrayExtensions.Resize(Formulas, int.MaxValue, FormulaCount + formulaCount);
				if (formulaStart >= 0)
					Array.Copy(Formulas, formulaStart, Formulas, formulaStart + formulaCount, FormulaCount - formulaStart);
				FormulaCount += formulaCount;
			}
		}

		/// <summary>
		/// Subtracts each type's delta from NewStart of runs of that type from startRun on: a
		/// positive delta means slots were removed ahead of them, a negative one that slots were
		/// inserted. Each run has one type, so at most one branch applies per run.
		/// </summary>
		private void ShiftDataOffsets(int startRun, int numberShift, int textShift, int userShift, int logicalShift, int errorShift, int formulaShift)
		{
			for (int i = startRun; i < RunCount; i++)
			{
				if (numberShift != 0 && Runs[i].Target == ValueTypeFlags.Number)
					Runs[i].NewStart -= numberShift;
				else if (textShift != 0 && Runs[i].Target == ValueTypeFlags.Text)
					Runs[i].NewStart -= textShift;
				else if (userShift != 0 && Runs[i].Target == ValueTypeFlags.UserDefined)
					Runs[i].NewStart -= userShift;
				else if (logicalShift != 0 && Runs[i].Target == ValueTypeFlags.Logical)
					Runs[i].NewStart -= logicalShift;
				else if (errorShift != 0 && Runs[i].Target == ValueTypeFlags.Error)
					Runs[i].NewStart -= errorShift;
				else if (formulaShift != 0 && Runs[i].Target == ValueTypeFlags.Formula)
					Runs[i].NewStart -= formulaShift;
			}
		}

		/// <summary>
		/// DeleteRange's follow-up: later runs move up by count rows and, for the types listed,
		/// their data starts drop by the slots removed ahead of them.
		/// </summary>
		private void ShiftRunsBack(int startRun, int count, int numberShift, int textShift, int logicalShift, int errorShift, int formulaShift)
		{
			for (int i = startRun; i < RunCount; i++)
			{
				if (numberShift > 0 && Runs[i].Target == ValueTypeFlags.Number)
					Runs[i].NewStart -= numberShift;
				else if (textShift > 0 && Runs[i].Target == ValueTypeFlags.Text)
					Runs[i].NewStart -= textShift;
				else if (logicalShift > 0 && Runs[i].Target == ValueTypeFlags.Logical)
					Runs[i].NewStart -= logicalShift;
				else if (errorShift > 0 && Runs[i].Target == ValueTypeFlags.Error)
					Runs[i].NewStart -= errorShift;
				else if (formulaShift > 0 && Runs[i].Target == ValueTypeFlags.Formula)
					Runs[i].NewStart -= formulaShift;
				Runs[i].OldStart -= count;
			}
		}

		/// <summary>
		/// Loader for cells supplied in ascending row order: a number goes onto the end of the
		/// column, lengthening the last run when it is a number run ending at index. A row before
		/// the last run's end is handled as a write into that last run.
		/// </summary>
		public void SetNumberAt(int index, double value, int reserved)
		{
			if (Runs == null)
			{
				// First cell of the column: a one-run list and a one-slot array are created.
				Runs = new RangeShift[1];
				Numbers = new double[1];
				Numbers[0] = value;
				Runs[0] = new RangeShift
				{
					Target = ValueTypeFlags.Number,
					OldStart = index,
					NewStart = 0,
					Length = 1
				};
				RunCount = 1;
				NumberCount = 1;
				return;
			}

			if (Numbers == null)
				Numbers = new double[1];

			if (RunCount > 0)
			{
				RangeShift last = Runs[RunCount - 1];
				// Inside the last run: a spill cell stores the number in the spill data, a formula
				// cell takes it as its cached result, and any other run throws
				// InvalidOperationException.
				if (last.OldStart + last.Length > index)
				{
					if (last.Target == ValueTypeFlags.SpillValue)
					{
						var spilled = new CalcValue();
						spilled.NumberValue = value;
						StoreSpillValue(index, spilled);
						return;
					}

					if (last.Target != ValueTypeFlags.Formula)
						throw new InvalidOperationException();

					int dataIndex = index - last.OldStart + last.NewStart;
					Formulas[dataIndex].SetNumber(value);
					return;
				}
				// Continues the last number run: its slots are the last number slots, so the value
				// goes at NumberCount.
				if (last.Target == ValueTypeFlags.Number && last.OldStart + last.Length == index)
				{
					last.Length++;
					Runs[RunCount - 1] = last;
					if (NumberCount == Numbers.Length)
						Numbers = ArrayExtensions.Resize(Numbers, int.MaxValue, 0);
					Numbers[NumberCount] = value;
					NumberCount++;
					return;
				}
			}
			// Otherwise a new one-row run starts, its slot at the current end of Numbers.
			if (RunCount == Runs.Length)
				Runs = ArrayExtensions.Resize(Runs, int.MaxValue, 0);
			Runs[RunCount] = new RangeShift
			{
				Target = ValueTypeFlags.Number,
				OldStart = index,
				NewStart = NumberCount,
				Length = 1
			};
			RunCount++;
			if (NumberCount == Numbers.Length)
				Numbers = ArrayExtensions.Resize(Numbers, int.MaxValue, 0);
			Numbers[NumberCount] = value;
			NumberCount++;
		}

		/// <summary>
		/// Text form of SetNumberAt; the shared-string id is stored, and for a spill cell it
		/// becomes the spilled value's text index.
		/// </summary>
		public void SetTextAt(int index, int textId, int reserved)
		{
			if (Runs == null)
			{
				Runs = new RangeShift[1];
				TextIds = new int[1];
				TextIds[0] = textId;
				Runs[0] = new RangeShift
				{
					Target = ValueTypeFlags.Text,
					OldStart = index,
					NewStart = 0,
					Length = 1
				};
				RunCount = 1;
				TextCount = 1;
				return;
			}

			if (TextIds == null)
				TextIds = new int[1];

			if (RunCount > 0)
			{
				RangeShift last = Runs[RunCount - 1];
				if (last.OldStart + last.Length > index)
				{
					if (last.Target == ValueTypeFlags.SpillValue)
					{
						var spilled = new CalcValue();
						spilled.TextIndex = textId;
						StoreSpillValue(index, spilled);
						return;
					}

					if (last.Target != ValueTypeFlags.Formula)
						throw new InvalidOperationException();

					int dataIndex = index - last.OldStart + last.NewStart;
					Formulas[dataIndex].SetText(textId);
					return;
				}
				if (last.Target == ValueTypeFlags.Text && last.OldStart + last.Length == index)
				{
					last.Length++;
					Runs[RunCount - 1] = last;
					if (TextCount == TextIds.Length)
						TextIds = ArrayExtensions.Resize(TextIds, int.MaxValue, 0);
					TextIds[TextCount] = textId;
					TextCount++;
					return;
				}
			}
			if (RunCount == Runs.Length)
				Runs = ArrayExtensions.Resize(Runs, int.MaxValue, 0);
			Runs[RunCount] = new RangeShift
			{
				Target = ValueTypeFlags.Text,
				OldStart = index,
				NewStart = TextCount,
				Length = 1
			};
			RunCount++;
			if (TextCount == TextIds.Length)
				TextIds = ArrayExtensions.Resize(TextIds, int.MaxValue, 0);
			TextIds[TextCount] = textId;
			TextCount++;
		}

		/// <summary>
		/// User-defined form of SetNumberAt, storing a value id.
		/// </summary>
		public void SetUserDefinedAt(int index, int valueId, int reserved)
		{
			if (Runs == null)
			{
				Runs = new RangeShift[1];
				UserDefinedIds = new int[1];
				UserDefinedIds[0] = valueId;
				Runs[0] = new RangeShift
				{
					Target = ValueTypeFlags.UserDefined,
					OldStart = index,
					NewStart = 0,
					Length = 1
				};
				RunCount = 1;
				UserDefinedCount = 1;
				return;
			}

			if (UserDefinedIds == null)
				UserDefinedIds = new int[1];

			if (RunCount > 0)
			{
				RangeShift last = Runs[RunCount - 1];
				if (last.OldStart + last.Length > index)
				{
					// A user-defined value landing on a spill cell is dropped without error.
					if (last.Target == ValueTypeFlags.SpillValue)
						return;

					if (last.Target != ValueTypeFlags.Formula)
						throw new InvalidOperationException();

					int dataIndex = index - last.OldStart + last.NewStart;
					Formulas[dataIndex].SetUserDefined(valueId);
					return;
				}
				if (last.Target == ValueTypeFlags.UserDefined && last.OldStart + last.Length == index)
				{
					last.Length++;
					Runs[RunCount - 1] = last;
					if (UserDefinedCount == UserDefinedIds.Length)
						UserDefinedIds = ArrayExtensions.Resize(UserDefinedIds, int.MaxValue, 0);
					UserDefinedIds[UserDefinedCount] = valueId;
					UserDefinedCount++;
					return;
				}
			}
			if (RunCount == Runs.Length)
				Runs = ArrayExtensions.Resize(Runs, int.MaxValue, 0);
			Runs[RunCount] = new RangeShift
			{
				Target = ValueTypeFlags.UserDefined,
				OldStart = index,
				NewStart = UserDefinedCount,
				Length = 1
			};
			RunCount++;
			if (UserDefinedCount == UserDefinedIds.Length)
				UserDefinedIds = ArrayExtensions.Resize(UserDefinedIds, int.MaxValue, 0);
			UserDefinedIds[UserDefinedCount] = valueId;
			UserDefinedCount++;
		}

		/// <summary>
		/// Logical form of SetNumberAt; the bit array doubles its Length when full.
		/// </summary>
		public void SetLogicalAt(int index, bool value, int reserved)
		{
			if (Runs == null)
			{
				Runs = new RangeShift[1];
				Logicals = new BitArray(1);
				Logicals[0] = value;
				LogicalCount = 1;
				Runs[0] = new RangeShift
				{
					Target = ValueTypeFlags.Logical,
					OldStart = index,
					NewStart = 0,
					Length = 1
				};
				RunCount = 1;
				return;
			}

			if (Logicals == null)
				Logicals = new BitArray(1);
			if (RunCount > 0)
			{
				RangeShift last = Runs[RunCount - 1];
				if (last.OldStart + last.Length > index)
				{
					if (last.Target == ValueTypeFlags.SpillValue)
					{
						var spilled = new CalcValue();
						spilled.LogicalValue = value;
						StoreSpillValue(index, spilled);
						return;
					}

					if (last.Target != ValueTypeFlags.Formula)
						throw new InvalidOperationException();

					int dataIndex = index - last.OldStart + last.NewStart;
					Formulas[dataIndex].SetLogical(value);
					return;
				}
				if (last.Target == ValueTypeFlags.Logical && last.OldStart + last.Length == index)
				{
					Runs[RunCount - 1].Length++;
					if (LogicalCount == Logicals.Length)
						Logicals.Length *= 2;
					Logicals[LogicalCount] = value;
					LogicalCount++;
					return;
				}
			}
			if (RunCount == Runs.Length)
				Runs = ArrayExtensions.Resize(Runs, int.MaxValue, 0);
			Runs[RunCount] = new RangeShift
			{
				Target = ValueTypeFlags.Logical,
				OldStart = index,
				NewStart = LogicalCount,
				Length = 1
			};
			RunCount++;
			if (LogicalCount == Logicals.Length)
				Logicals.Length *= 2;
			Logicals[LogicalCount] = value;
			LogicalCount++;
		}

		/// <summary>
		/// Error form of SetNumberAt.
		/// </summary>
		public void SetErrorAt(int index, CalcError value, int reserved)
		{
			if (Runs == null)
			{
				Runs = new RangeShift[1];
				Errors = new CalcError[1];
				Errors[0] = value;
				Runs[0] = new RangeShift
				{
					Target = ValueTypeFlags.Error,
					OldStart = index,
					NewStart = 0,
					Length = 1
				};
				RunCount = 1;
				ErrorCount = 1;
				return;
			}

			if (Errors == null)
				Errors = new CalcError[1];
			if (RunCount > 0)
			{
				RangeShift last = Runs[RunCount - 1];
				if (last.OldStart + last.Length > index)
				{
					if (last.Target == ValueTypeFlags.SpillValue)
					{
						var spilled = new CalcValue();
						spilled.ErrorValue = value;
						StoreSpillValue(index, spilled);
						return;
					}

					if (last.Target != ValueTypeFlags.Formula)
						throw new InvalidOperationException();

					int dataIndex = index - last.OldStart + last.NewStart;
					Formulas[dataIndex].SetError(value);
					return;
				}
				if (last.Target == ValueTypeFlags.Error && last.OldStart + last.Length == index)
				{
					last.Length++;
					Runs[RunCount - 1] = last;
					if (ErrorCount == Errors.Length)
						Errors = ArrayExtensions.Resize(Errors, int.MaxValue, 0);
					Errors[ErrorCount] = value;
					ErrorCount++;
					return;
				}
			}
			if (RunCount == Runs.Length)
				Runs = ArrayExtensions.Resize(Runs, int.MaxValue, 0);
			Runs[RunCount] = new RangeShift
			{
				Target = ValueTypeFlags.Error,
				OldStart = index,
				NewStart = ErrorCount,
				Length = 1
			};
			RunCount++;
			if (ErrorCount == Errors.Length)
				Errors = ArrayExtensions.Resize(Errors, int.MaxValue, 0);
			Errors[ErrorCount] = value;
			ErrorCount++;
		}

		/// <summary>
		/// Appends one formula cell in ascending row order. A kind of 0 means no cached result, so
		/// the cell gets number 0 and Dirty; any other kind stores cachedValue as a Valid result. A
		/// non-null dirty then overrides the state. Writing inside the last run throws.
		/// </summary>
		public void SetFormulaAt(int index, int formulaId, double cachedValue, ValueKind2 kind, int reserved, bool? dirty)
		{
			if (Runs == null)
			{
				Runs = new RangeShift[1];
				Formulas = new CellValue4[1];
				Formulas[0].Index = formulaId;
				if (kind != 0)
				{
					Formulas[0].NumberValue = cachedValue;
					Formulas[0].Kind = kind;
					Formulas[0].State = CalcState.Valid;
				}
				else
				{
					Formulas[0].NumberValue = 0;
					Formulas[0].Kind = ValueKind2.Number;
					Formulas[0].State = CalcState.Dirty;
				}
				ApplyDirtyFlag(dirty, ref Formulas[0]);
				Runs[0] = new RangeShift
				{
					Target = ValueTypeFlags.Formula,
					OldStart = index,
					NewStart = 0,
					Length = 1
				};
				RunCount = 1;
				FormulaCount = 1;
				return;
			}

			if (Formulas == null)
				Formulas = new CellValue4[1];

			if (RunCount > 0)
			{
				RangeShift last = Runs[RunCount - 1];
				if (last.OldStart + last.Length > index)
				{
					throw new InvalidOperationException();
				}
				else if (last.Target == ValueTypeFlags.Formula && last.OldStart + last.Length == index)
				{
					last.Length++;
					Runs[RunCount - 1] = last;
					if (FormulaCount == Formulas.Length)
						Formulas = ArrayExtensions.Resize(Formulas, int.MaxValue, 0);
					Formulas[FormulaCount].Index = formulaId;
					if (kind != 0)
					{
						Formulas[FormulaCount].NumberValue = cachedValue;
						Formulas[FormulaCount].Kind = kind;
						Formulas[FormulaCount].State = CalcState.Valid;
					}
					else
					{
						Formulas[FormulaCount].NumberValue = 0;
						Formulas[FormulaCount].Kind = ValueKind2.Number;
						Formulas[FormulaCount].State = CalcState.Dirty;
					}
					ApplyDirtyFlag(dirty, ref Formulas[FormulaCount]);
					FormulaCount++;
					return;
				}
			}

			if (RunCount == Runs.Length)
				Runs = ArrayExtensions.Resize(Runs, int.MaxValue, 0);
			Runs[RunCount] = new RangeShift
			{
				Target = ValueTypeFlags.Formula,
				OldStart = index,
				NewStart = FormulaCount,
				Length = 1
			};
			RunCount++;
			if (FormulaCount == Formulas.Length)
				Formulas = ArrayExtensions.Resize(Formulas, int.MaxValue, 0);
			Formulas[FormulaCount].Index = formulaId;
			if (kind != 0)
			{
				Formulas[FormulaCount].NumberValue = cachedValue;
				Formulas[FormulaCount].Kind = kind;
				Formulas[FormulaCount].State = CalcState.Valid;
			}
			else
			{
				Formulas[FormulaCount].NumberValue = 0;
				Formulas[FormulaCount].Kind = ValueKind2.Number;
				Formulas[FormulaCount].State = CalcState.Dirty;
			}
			ApplyDirtyFlag(dirty, ref Formulas[FormulaCount]);
			FormulaCount++;
		}

		/// <summary>
		/// Null keeps the state chosen from kind; true forces Dirty and false forces Valid.
		/// </summary>
		private void ApplyDirtyFlag(bool? dirty, ref CellValue4 formula)
		{
			if (dirty.HasValue)
			{
				formula.State = dirty == true ? CalcState.Dirty : CalcState.Valid;
			}
		}

		/// <summary>
		/// Range form of SetFormulaAt: count rows sharing formulaId and one cached result go into a
		/// single run, or extend a formula run ending at index.
		/// </summary>
		public void SetFormulaRangeAt(int index, int count, int formulaId, double cachedValue, ValueKind2 kind, int reserved, bool? dirty)
		{
			if (Runs == null)
			{
				Runs = new RangeShift[1];
				Formulas = new CellValue4[count];
				for (int i = 0; i < count; i++)
				{
					Formulas[i].Index = formulaId;
					if (kind != 0)
					{
						Formulas[i].NumberValue = cachedValue;
						Formulas[i].Kind = kind;
						Formulas[i].State = CalcState.Valid;
					}
					else
					{
						Formulas[i].NumberValue = 0;
						Formulas[i].Kind = ValueKind2.Number;
						Formulas[i].State = CalcState.Dirty;
					}
					ApplyDirtyFlag(dirty, ref Formulas[i]);
				}
				Runs[0] = new RangeShift
				{
					Target = ValueTypeFlags.Formula,
					OldStart = index,
					NewStart = 0,
					Length = count
				};
				RunCount = 1;
				FormulaCount = count;
				return;
			}

			if (Formulas == null)
				Formulas = new CellValue4[count];

			if (RunCount > 0)
			{
				RangeShift last = Runs[RunCount - 1];
				if (last.OldStart + last.Length > index)
				{
					throw new InvalidOperationException();
				}
				else if (last.Target == ValueTypeFlags.Formula && last.OldStart + last.Length == index)
				{
					last.Length += count;
					Runs[RunCount - 1] = last;
					if (FormulaCount + count > Formulas.Length)
						Formulas = ArrayExtensions.Resize(Formulas, int.MaxValue, FormulaCount + count);
					for (int i = 0; i < count; i++)
					{
						Formulas[FormulaCount + i].Index = formulaId;
						if (kind != 0)
						{
							Formulas[FormulaCount + i].NumberValue = cachedValue;
							Formulas[FormulaCount + i].Kind = kind;
							Formulas[FormulaCount + i].State = CalcState.Valid;
						}
						else
						{
							Formulas[FormulaCount + i].NumberValue = 0;
							Formulas[FormulaCount + i].Kind = ValueKind2.Number;
							Formulas[FormulaCount + i].State = CalcState.Dirty;
						}
						ApplyDirtyFlag(dirty, ref Formulas[FormulaCount + i]);
					}
					FormulaCount += count;
					return;
				}
			}
			if (RunCount == Runs.Length)
				Runs = ArrayExtensions.Resize(Runs, int.MaxValue, 0);
			Runs[RunCount] = new RangeShift
			{
				Target = ValueTypeFlags.Formula,
				OldStart = index,
				NewStart = FormulaCount,
				Length = count
			};
			RunCount++;
			if (FormulaCount + count > Formulas.Length)
				Formulas = ArrayExtensions.Resize(Formulas, int.MaxValue, FormulaCount + count);
			for (int i = 0; i < count; i++)
			{
				Formulas[FormulaCount + i].Index = formulaId;
				if (kind != 0)
				{
					Formulas[FormulaCount + i].NumberValue = cachedValue;
					Formulas[FormulaCount + i].Kind = kind;
					Formulas[FormulaCount + i].State = CalcState.Valid;
				}
				else
				{
					Formulas[FormulaCount + i].NumberValue = 0;
					Formulas[FormulaCount + i].Kind = ValueKind2.Number;
					Formulas[FormulaCount + i].State = CalcState.Dirty;
				}
				ApplyDirtyFlag(dirty, ref Formulas[FormulaCount + i]);
			}
			FormulaCount += count;
		}

		/// <summary>
		/// リストの終わりに新しいデータを追加します。
		/// </summary>
		/// <param name="type"></param>
		/// <param name="index"></param>
		/// <param name="dataIndex"></param>
		/// <param name="count"></param>
		public void AppendRun(ValueTypeFlags type, int index, int dataIndex, int count)
		{
			// Adds a run for data the caller has already placed at dataIndex, keeping ascending
			// order; an index before the last run's end throws InvalidOperationException.
			if (Runs == null)
				Runs = new RangeShift[1];

			if (RunCount > 0)
			{
				RangeShift last = Runs[RunCount - 1];
				if (last.OldStart + last.Length > index)
				{
					throw new InvalidOperationException();
				}
				if (last.Target == type && last.OldStart + last.Length == index)
				{
					last.Length++;
					Runs[RunCount - 1] = last;
					return;
				}
			}
			if (RunCount == Runs.Length)
				Runs = ArrayExtensions.Resize(Runs, int.MaxValue, 0);
			Runs[RunCount] = new RangeShift
			{
				Target = type,
				OldStart = index,
				NewStart = dataIndex,
				Length = count
			};
			RunCount++;
		}

		/// <summary>
		/// Shrinks the run, number, text, error and formula arrays to their used lengths by copying
		/// into new arrays, freeing spare capacity.
		/// </summary>
		public void TrimCapacity()
		{
			if (Runs != null && Runs.Length > RunCount)
			{
				var runs = new RangeShift[RunCount];
				Array.Copy(Runs, runs, RunCount);
				Runs = runs;
			}
			if (Numbers != null && Numbers.Length > NumberCount)
			{
				var numbers = new double[NumberCount];
				Array.Copy(Numbers, numbers, NumberCount);
				Numbers = numbers;
			}
			if (TextIds != null && TextIds.Length > TextCount)
			{
				var texts = new int[TextCount];
				Array.Copy(TextIds, texts, TextCount);
				TextIds = texts;
			}

			if (Errors != null && Errors.Length > ErrorCount)
			{
				var errors = new CalcError[ErrorCount];
				Array.Copy(Errors, errors, ErrorCount);
				Errors = errors;
			}
			if (Logicals != null && Logicals.Length > LogicalCount + 32)
			{
				Logicals = new BitArray(Logicals);
			}
			if (Formulas != null && Formulas.Length > FormulaCount)
			{
				var formulas = new CellValue4[FormulaCount];
				Array.Copy(Formulas, formulas, FormulaCount);
				Formulas = formulas;
			}
		}

		/// <summary>
		/// Rewinds ScanStart so a new ascending pass of GetCellBytes or GetCellObject starts at the
		/// first run.
		/// </summary>
		public void ResetCursor()
		{
			ScanStart = 0;
		}

		/// <summary>
		/// 指定したインデックスのセルの値をUTF-8バイト列として返します。
		/// </summary>
		/// <param name="index"></param>
		/// <param name="type">呼ばれた時点でのこのセルのデータ型。呼ばれた後ではデータ型が変わっている可能性がある。</param>
		/// <param name="formula"><paramref name="type"/>がFormulaの場合、この引数にその値が設定される。</param>
		/// <param name="error">セルの値がエラーの場合、その値。</param>
		/// <param name="isUnpooledText">セルのデータ型がSpillの場合で、子セルの値がプールに入っていない文字列だった場合はtrue。</param>
		/// <returns></returns>
		public byte[] GetCellBytes(int index, ref ValueTypeFlags type, ref CellValue4 formula, out CalcError error, out bool isUnpooledText)
		{
			// Scans forward from ScanStart, so a pass must ask for rows in ascending order; the
			// run found is kept for the next call. Numbers come back through NumberFormatter, text
			// as the decimal shared-string id, logicals as 1 or 0, errors as display text;
			// formulas return null and hand the cell out through formula.
			error = CalcError.None;
			isUnpooledText = false;

			for (int i = ScanStart; i < RunCount; i++)
			{
				RangeShift run = Runs[i];
				if (index >= run.OldStart && index < run.OldStart + run.Length)
				{
					ScanStart = i;
					type = run.Target;
					if (type == ValueTypeFlags.SpillValue)
					{
						// A spill cell is read from the spill data and reported under the plain
						// type of the value it holds.
						var value = GetSpillValue(index, 0);
						if (value is double)
						{
							type = ValueTypeFlags.Number;
							return NumberFormatter.DoubleToBytes((double)value);
						}
						else if (value is string)
						{
							type = ValueTypeFlags.Text;
							int textIndex = Owner.SharedStrings.IndexOf(value as string);
							// A spilled string already in the shared strings comes back as its id,
							// like a stored text cell; otherwise the raw string is returned and
							// isUnpooledText tells the caller it is not an id.
							if (textIndex >= 0)
								// 文字列プールに入っているものは番号文字列を作って返す。
								return Encoding.UTF8.GetBytes(textIndex.ToString());
							isUnpooledText = true;
							// プールに入っていないものはそのまま文字列として返す。
							return Encoding.UTF8.GetBytes((string)value);
						}
						else if (value is bool)
						{
							type = ValueTypeFlags.Logical;
							return Encoding.UTF8.GetBytes(((bool)value) ? "1" : "0");
						}
						else if (value is CalcError)
						{
							type = ValueTypeFlags.Error;
							error = (CalcError)value;
							// Errors for which IsRetryableError holds are written as the display
							// text of CalcError.Value, while error still carries the real code.
							if (CalcErrorHelpers.IsRetryableError(error))
								return Encoding.UTF8.GetBytes(CalcErrorHelpers.ToDisplayText(CalcError.Value));
							else
								return Encoding.UTF8.GetBytes(CalcErrorHelpers.ToDisplayText(error));
						}
					}
					if (run.Target == ValueTypeFlags.Number)
					{
						return NumberFormatter.DoubleToBytes(Numbers[run.NewStart + index - run.OldStart]);
					}
					else if (run.Target == ValueTypeFlags.Text)
					{
						// Example: a text cell holding id 42 yields the UTF-8 bytes of "42".
						return Encoding.UTF8.GetBytes(TextIds[run.NewStart + index - run.OldStart].ToString());
					}
					else if (run.Target == ValueTypeFlags.Logical)
					{
						return Encoding.UTF8.GetBytes(Logicals[run.NewStart + index - run.OldStart] ? "1" : "0");
					}
					else if (run.Target == ValueTypeFlags.Error)
					{
						error = Errors[run.NewStart + index - run.OldStart];
						if (CalcErrorHelpers.IsRetryableError(error))
							return Encoding.UTF8.GetBytes(CalcErrorHelpers.ToDisplayText(CalcError.Value));
						else
							return Encoding.UTF8.GetBytes(CalcErrorHelpers.ToDisplayText(error));
					}
					else if (run.Target == ValueTypeFlags.Formula)
					{
						formula = Formulas[run.NewStart + index - run.OldStart];
						// An array formula is reported by its top-left element, set as an ordinary
						// cached result, when its Info is marked new; otherwise it reads as a
						// Spill error. A text element without an index is added to the shared
						// strings first.
						if (formula.Kind == ValueKind2.Array)
						{
							CellValue4 first = default(CellValue4);
							first.Index = formula.Index;
							first.State = formula.State;
							if (formula.Info.IsNew)
							{
								CalcValue cell = formula.Array[0, 0];
								switch (cell.RawType)
								{
									case ValueKind2.Empty:
										break;
									case ValueKind2.Number:
										first.SetNumber(cell.NumberValue);
										break;
									case ValueKind2.Text:
										if (cell.TextIndex >= 0)
											first.SetText(cell.TextIndex);
										else
											first.SetText(Owner.SharedStrings.Add((string)cell.TextValue, false, false));
										break;
									case ValueKind2.Logical:
										first.SetLogical(cell.LogicalValue);
										break;
									case ValueKind2.Error:
										first.SetError(cell.ErrorValue);
										break;
									case ValueKind2.UserDefined:
										first.SetUserDefined(cell.UserIndex);
										break;
								}
							}
							else
								first.SetError(CalcError.Spill);
							formula = first;
						}
						// An error result is also handed out through error, decoded from
						// NumberValue.
						if (formula.Kind == ValueKind2.Error)
						{
							error = (CalcError)(int)formula.NumberValue;
						}
						return null;
					}
				}
				else
				{
					// The row lies in a gap before this run: the cell is empty, reported as Number
					// with null, and the next call resumes at this run.
					if (index < run.OldStart)
					{
						ScanStart = i;
						type = ValueTypeFlags.Number;
						return null;
					}
				}
			}
			// Past every run the cell is empty as well.
			type = ValueTypeFlags.Number;
			return null;
		}

		/// <summary>
		/// 指定したセルの値を返します。
		/// </summary>
		/// <param name="index"></param>
		/// <param name="type">呼ばれた時点でのこのセルのデータ型。呼ばれた後ではデータ型が変わっている可能性がある。</param>
		/// <param name="formula"><paramref name="type"/>がFormulaの場合、この引数にその値が設定される。</param>
		/// <param name="error">セルのデータ型がErrorの場合、その値。</param>
		/// <param name="isUnpooledText">セルのデータ型がSpillの場合で、子セルの値がプールに入っていない文字列だった場合はtrue。</param>
		/// <returns></returns>
		public object GetCellObject(int index, ref ValueTypeFlags type, ref CellValue4 formula, out CalcError error, out bool isUnpooledText)
		{
			// Object form of GetCellBytes with the same ascending scan: numbers as double, text as
			// the shared-string id, logicals as the strings 1 and 0, errors as display text,
			// user-defined cells as the stored object, formulas as null with the cell in formula.
			error = CalcError.None;
			isUnpooledText = false;

			for (int i = ScanStart; i < RunCount; i++)
			{
				RangeShift run = Runs[i];
				if (index >= run.OldStart && index < run.OldStart + run.Length)
				{
					ScanStart = i;
					type = run.Target;
					if (type == ValueTypeFlags.SpillValue)
					{
						var value = GetSpillValue(index, 0);
						if (value is double)
						{
							type = ValueTypeFlags.Number;
							return value;
						}
						else if (value is string)
						{
							type = ValueTypeFlags.Text;
							int textIndex = Owner.SharedStrings.IndexOf(value as string);
							if (textIndex >= 0)
								// 文字列プールに入っているものは番号を返す。
								return textIndex;
							isUnpooledText = true;
							// プールに入っていないものはそのまま文字列として返す。
							return value;
						}
						else if (value is bool)
						{
							type = ValueTypeFlags.Logical;
							return ((bool)value) ? "1" : "0";
						}
						else if (value is CalcError)
						{
							type = ValueTypeFlags.Error;
							error = (CalcError)value;
							if (CalcErrorHelpers.IsRetryableError(error))
								return CalcErrorHelpers.ToDisplayText(CalcError.Value);
							else
								return CalcErrorHelpers.ToDisplayText(error);
						}
						else
						{
							// A spilled value of any other type is returned as it is, under
							// UserDefined.
							type = ValueTypeFlags.UserDefined;
							return value;
						}
					}
					if (run.Target == ValueTypeFlags.Number)
					{
						return Numbers[run.NewStart + index - run.OldStart];
					}
					else if (run.Target == ValueTypeFlags.Text)
					{
						return TextIds[run.NewStart + index - run.OldStart];
					}
					else if (run.Target == ValueTypeFlags.Logical)
					{
						return Logicals[run.NewStart + index - run.OldStart] ? "1" : "0";
					}
					else if (run.Target == ValueTypeFlags.Error)
					{
						error = Errors[run.NewStart + index - run.OldStart];
						if (CalcErrorHelpers.IsRetryableError(error))
							return CalcErrorHelpers.ToDisplayText(CalcError.Value);
						else
							return CalcErrorHelpers.ToDisplayText(error);
					}
					else if (run.Target == ValueTypeFlags.Formula)
					{
						formula = Formulas[run.NewStart + index - run.OldStart];
						if (formula.Kind == ValueKind2.Array)
						{
							// An array formula is replaced by what Owner.GetCellFormula returns
							// for this row and column.
							formula = Owner.GetCellFormula(index, Index, true, false);
						}
						if (formula.Kind == ValueKind2.Error)
						{
							error = (CalcError)(int)formula.NumberValue;
						}
						return null;
					}
					else if (run.Target == ValueTypeFlags.UserDefined)
					{
						int valueId = UserDefinedIds[run.NewStart + index - run.OldStart];
						return Owner.UserObjects.GetObject(valueId);
					}
				}
				else
				{
					if (index < run.OldStart)
					{
						ScanStart = i;
						type = ValueTypeFlags.Number;
						return null;
					}
				}
			}
			type = ValueTypeFlags.Number;
			return null;
		}

		/// <summary>
		/// 指定したセルを含む区間、またはそのセルより後にある最初の区間の<see cref="RangeShift"/>配列インデックスを返します。
		/// 該当する区間がない場合は-1を返します。
		/// </summary>
		public int FindRunIndex(int index)
		{
			// RunCursor holds the last answer so nearby lookups need only a few comparisons; a
			// cursor left past the end is pulled back to the last run, and an empty column gives
			// -1.
			if (RunCursor >= RunCount)
			{
				if (RunCount == 0)
					return -1;
				else
					RunCursor = RunCount - 1;
			}

			int lb = 0, ub = RunCount - 1;

			RangeShift current = Runs[RunCursor];

			// 今回指定されたセルが、区間内に完全に含まれているならば直ちにインデックスを返す。
			if (index < current.OldEnd)
			{
				if (index >= current.OldStart || RunCursor == 0)
					return RunCursor;

				// The row is ahead of the cursor run: at or past the previous run's end it sits in
				// the gap between them, so the cursor run is still the answer.
				RangeShift previous = Runs[RunCursor - 1];
				if (index >= previous.OldEnd)
					return RunCursor;

				// Otherwise step back one run and test it and run 0 before falling back to a
				// binary search bounded above by the new cursor.
				if (--RunCursor == 0)
					return RunCursor;

				if (index >= previous.OldStart)
					return RunCursor;

				if (index < Runs[0].OldEnd)
				{
					RunCursor = 0;
					return RunCursor;
				}

				// 指定したインデックスは、現在指定したセルと以前指定したセルの間にある。
				ub = RunCursor;
			}
			else
			{
				// The row is at or past the cursor run's end: test the next run, give -1 when the
				// row is past the last run, else binary search upward. Example: runs on rows 0 to
				// 1, 5 to 6 and 9 to 11, cursor 0: row 8 moves the cursor to 1, fails 8 < 7, moves
				// it to 2 and the search returns 2.
				if (++RunCursor >= RunCount)
					return -1;

				// 今回指定されたセルが、前回指定されたセルの次の区間に入っているならば、直ちにインデックスを返す。
				if (index < Runs[RunCursor].OldEnd)
					return RunCursor;

				if (++RunCursor >= RunCount)
					return -1;

				// 今回指定されたセルが、全区間の後ろにまで進んでいたならば、カーソルを訂正したうえで直ちに -1 を返す。
				if (index >= Runs[RunCount - 1].OldEnd)
				{
					RunCursor = RunCount;
					return -1;
				}

				lb = RunCursor;
			}

			// 二分検索。
			while (lb <= ub)
			{
				// A row ahead of mid goes left only if the run before mid still ends past it;
				// otherwise mid is the first run at or after the row, whether the row is inside a
				// gap or not.
				int mid = (lb + ub) / 2;
				if (index < Runs[mid].OldStart)
				{
					if (mid > lb && index < Runs[mid - 1].OldEnd)
					{
						ub = mid - 1;
					}
					else
					{
						RunCursor = mid;
						return RunCursor;
					}
				}
				else if (index >= Runs[mid].OldEnd)
				{
					lb = mid + 1;
				}
				else
				{
					RunCursor = mid;
					return RunCursor;
				}
			}

			return -1;
		}

		/// <summary>
		/// Reorders the cells of rows index to index + count - 1: the cell at row index + i moves
		/// to row index + order[i]. Cells are read into slots, written back in order from each
		/// type's slot count before index, and the run list is rebuilt around the new runs; empty
		/// rows stay as empty slots.
		/// </summary>
		public void ReplaceRange(int index, int count, int reserved, int[] order)
		{
			var slots = new Worksheet5.CellSlot[count];
			int runIndex = FindRunIndex(index);
			if (runIndex < 0)
			{
				return;
			}
			int numberIndex = 0, textIndex = 0, userIndex = 0, logicalIndex = 0, errorIndex = 0, formulaIndex = 0;
			// Since slots follow row order, CountBefore gives each type's first slot inside the
			// range.
			CountBefore(index, runIndex, out numberIndex, out textIndex, out userIndex, out logicalIndex, out errorIndex, out formulaIndex);
			for (int j = runIndex; j < RunCount; j++)
			{
				RangeShift run = Runs[j];
				int position = Math.Max(index, run.OldStart);
				int end = Math.Min(index + count, run.OldEnd);
				if (position >= end)
					break;

				int dataIndex = position - run.OldStart + run.NewStart;
				switch (run.Target)
				{
					case ValueTypeFlags.Number:
						while (position < end)
						{
							slots[order[position - index]].Kind = ValueTypeFlags.Number;
							slots[order[position - index]].Number = Numbers[dataIndex];
							position++;
							dataIndex++;
						}
						break;
					case ValueTypeFlags.Text:
						while (position < end)
						{
							slots[order[position - index]].Kind = ValueTypeFlags.Text;
							slots[order[position - index]].Id = TextIds[dataIndex];
							position++;
							dataIndex++;
						}
						break;
					case ValueTypeFlags.Logical:
						while (position < end)
						{
							slots[order[position - index]].Kind = ValueTypeFlags.Logical;
							slots[order[position - index]].Id = Logicals[dataIndex] ? 1 : 0;
							position++;
							dataIndex++;
						}
						break;
					case ValueTypeFlags.Error:
						while (position < end)
						{
							slots[order[position - index]].Kind = ValueTypeFlags.Error;
							slots[order[position - index]].Id = (int)Errors[dataIndex];
							position++;
							dataIndex++;
						}
						break;
					case ValueTypeFlags.UserDefined:
						while (position < end)
						{
							slots[order[position - index]].Kind = ValueTypeFlags.UserDefined;
							slots[order[position - index]].Id = UserDefinedIds[dataIndex];
							position++;
							dataIndex++;
						}
						break;
					case ValueTypeFlags.Formula:
						while (position < end)
						{
							slots[order[position - index]].Kind = ValueTypeFlags.Formula;
							slots[order[position - index]].Id = Formulas[dataIndex].Index;
							position++;
							dataIndex++;
						}
						break;
				}
			}

			// A new run starts whenever the kind changes, and each value goes to the next slot of
			// its type, so the rewrite fills the slots the range held in their new row order.
			var runs = new List<RangeShift>();
			RangeShift current = default(RangeShift);
			for (int i = 0; i < count; i++)
			{
				// Kind 0 marks an empty slot: it closes the current run without opening a new one.
				if (slots[i].Kind != current.Target)
				{
					if (current.Target != 0)
					{
						current.Length = i + index - current.OldStart;
						runs.Add(current);
					}
					current.Target = slots[i].Kind;
					current.OldStart = i + index;
					switch (slots[i].Kind)
					{
						case ValueTypeFlags.Number:
							current.NewStart = numberIndex;
							break;
						case ValueTypeFlags.Text:
							current.NewStart = textIndex;
							break;
						case ValueTypeFlags.UserDefined:
							current.NewStart = userIndex;
							break;
						case ValueTypeFlags.Logical:
							current.NewStart = logicalIndex;
							break;
						case ValueTypeFlags.Error:
							current.NewStart = errorIndex;
							break;
						case ValueTypeFlags.Formula:
							current.NewStart = formulaIndex;
							break;
					}
				}
				switch (slots[i].Kind)
				{
					case ValueTypeFlags.Number:
						Numbers[numberIndex++] = slots[i].Number;
						break;
					case ValueTypeFlags.Text:
						TextIds[textIndex++] = slots[i].Id;
						break;
					case ValueTypeFlags.Logical:
						Logicals[logicalIndex++] = slots[i].Id > 0;
						break;
					case ValueTypeFlags.Error:
						Errors[errorIndex++] = (CalcError)slots[i].Id;
						break;
					case ValueTypeFlags.Formula:
						Formulas[formulaIndex].State = CalcState.Dirty;
						Formulas[formulaIndex].Index = slots[i].Id;
						formulaIndex++;
						break;
					case ValueTypeFlags.UserDefined:
						UserDefinedIds[userIndex++] = slots[i].Id;
						break;
				}
			}
			if (current.Target != 0)
			{
				current.Length = count + index - current.OldStart;
				runs.Add(current);
			}

			// Rebuild: runs ending by index are kept, a run crossing index keeps only its head,
			// the new runs follow, then runs from index + count on, a run crossing that row cut to
			// start there; ConcatRuns joins touching same-type runs at each seam.
			var merged = new List<RangeShift>();
			for (int k = 0; k < RunCount; k++)
			{
				if (Runs[k].OldEnd <= index)
				{
					merged.Add(Runs[k]);
				}
				else if (Runs[k].OldStart < index)
				{
					merged.Add(new RangeShift
					{
						Target = Runs[k].Target,
						NewStart = Runs[k].NewStart,
						OldStart = Runs[k].OldStart,
						Length = index - Runs[k].OldStart
					});
				}
			}
			ConcatRuns(merged, runs);

			int tailStart = index + count;
			runIndex = FindRunIndex(tailStart);
			if (runIndex >= 0)
			{
				runs.Clear();
				RangeShift tail = Runs[runIndex];
				if (tail.OldStart < tailStart)
				{
					tail.Length -= tailStart - tail.OldStart;
					tail.OldStart = tailStart;
				}
				runs.Add(tail);
				for (int k = runIndex + 1; k < RunCount; k++)
				{
					runs.Add(Runs[k]);
				}
				ConcatRuns(merged, runs);
			}
			Runs = merged.ToArray();
			RunCount = Runs.Length;
		}

		/// <summary>
		/// Appends tail to head, folding tail's first run into head's last when it starts where
		/// that one ends and has the same type. Example: a number run on rows 0 to 4 followed by a
		/// number run of 3 rows at row 5 leaves one number run on rows 0 to 7.
		/// </summary>
		private static void ConcatRuns(IList<RangeShift> head, IList<RangeShift> tail)
		{
			if (head.Count > 0)
			{
				if (tail.Count <= 0)
					return;

				RangeShift last = head[head.Count - 1];
				RangeShift first = tail[0];
				if (first.OldStart == last.OldEnd && first.Target == last.Target)
				{
					last.Length += first.Length;
					head[head.Count - 1] = last;
					for (int i = 1; i < tail.Count; i++)
					{
						head.Add(tail[i]);
					}
					return;
				}
				for (int j = 0; j < tail.Count; j++)
				{
					head.Add(tail[j]);
				}
				return;
			}

			for (int k = 0; k < tail.Count; k++)
			{
				head.Add(tail[k]);
			}
		}

		/// <summary>
		/// 別の<see cref="CellRunStore"/>オブジェクトのデータを取り込みます。
		/// </summary>
		/// <param name="other"></param>
		public void MergeFrom(CellRunStore other)
		{
			// Appends other's number, text, logical, error and formula data after this store's and
			// adds this store's earlier counts to the data starts of other's runs of those types,
			// rewriting other.Runs in place to index the combined arrays. offsets is indexed by
			// the numeric ValueTypeFlags value; -1 marks a type not yet met.
			int[] offsets = new int[10];
			for (int i = 0; i < offsets.Length; i++)
			{
				offsets[i] = -1;
			}
			for (int j = 0; j < other.RunCount; j++)
			{
				int type = (int)other.Runs[j].Target;
				if (offsets[type] < 0)
				{
					switch (other.Runs[j].Target)
					{
						case ValueTypeFlags.Number:
							offsets[type] = NumberCount;
							break;
						case ValueTypeFlags.Text:
							offsets[type] = TextCount;
							break;
						case ValueTypeFlags.Logical:
							offsets[type] = LogicalCount;
							break;
						case ValueTypeFlags.Error:
							offsets[type] = ErrorCount;
							break;
						case ValueTypeFlags.Formula:
							offsets[type] = FormulaCount;
							break;
					}
				}
				RangeShift run = other.Runs[j];
				run.NewStart += offsets[type];
				other.Runs[j] = run;
			}
			if (other.NumberCount > 0)
			{
				if (Numbers == null)
				{
					Numbers = new double[other.NumberCount];
				}
				else
				{
					Numbers = ArrayExtensions.Resize(Numbers, int.MaxValue, NumberCount + other.NumberCount);
				}
				Array.Copy(other.Numbers, 0, Numbers, NumberCount, other.NumberCount);
				NumberCount += other.NumberCount;
			}
			if (other.TextCount > 0)
			{
				if (TextIds == null)
				{
					TextIds = new int[other.TextCount];
				}
				else
				{
					TextIds = ArrayExtensions.Resize(TextIds, int.MaxValue, TextCount + other.TextCount);
				}
				Array.Copy(other.TextIds, 0, TextIds, TextCount, other.TextCount);
				TextCount += other.TextCount;
			}
			if (other.LogicalCount > 0)
			{
				// Both bit sets are copied into one bool array, this store's first, and rebuilt as
				// a BitArray of exactly the combined length.
				bool[] bits = new bool[LogicalCount + other.LogicalCount];
				if (LogicalCount > 0)
				{
					Logicals.CopyTo(bits, 0);
				}
				other.Logicals.CopyTo(bits, LogicalCount);
				Logicals = new BitArray(bits);
				LogicalCount += other.LogicalCount;
			}
			if (other.ErrorCount > 0)
			{
				if (Errors == null)
				{
					Errors = new CalcError[other.ErrorCount];
				}
				else
				{
					Errors = ArrayExtensions.Resize(Errors, int.MaxValue, ErrorCount + other.ErrorCount);
				}
				Array.Copy(other.Errors, 0, Errors, ErrorCount, other.ErrorCount);
				ErrorCount += other.ErrorCount;
			}
			if (other.FormulaCount > 0)
			{
				if (Formulas == null)
				{
					Formulas = new CellValue4[other.FormulaCount];
				}
				else
				{
					Formulas = ArrayExtensions.Resize(Formulas, int.MaxValue, FormulaCount + other.FormulaCount);
				}
				Array.Copy(other.Formulas, 0, Formulas, FormulaCount, other.FormulaCount);
				FormulaCount += other.FormulaCount;
			}
		}

		/// <summary>
		/// 指定した位置から後ろ側の内容を切り取り、新しい<see cref="CellRunStore"/>オブジェクトを返します。
		/// </summary>
		/// <param name="index"></param>
		public CellRunStore SplitFrom(int index)
		{
			// Moves rows from index onward into a new store and keeps the rows before; null when
			// nothing lies at or after index. A run crossing index is split, the moved part's data
			// start advanced by the head length.
			int runIndex = FindRunIndex(index);
			if (runIndex < 0)
				return null;

			CellRunStore result = new CellRunStore();
			var tailRuns = new List<RangeShift>();
			int keptRuns = runIndex;
			for (int i = runIndex; i < RunCount; i++)
			{
				if (i == runIndex && index > Runs[i].OldStart)
				{
					RangeShift part = Runs[i];
					int headLength = index - part.OldStart;
					part.OldStart = index;
					part.NewStart += headLength;
					part.Length -= headLength;
					tailRuns.Add(part);
					part = Runs[i];
					part.Length = headLength;
					Runs[i] = part;
					keptRuns++;
				}
				else
				{
					tailRuns.Add(Runs[i]);
				}
			}
			RunCount = keptRuns;
			// Each type's first moved run marks where its moved slots begin; slots follow row
			// order, so everything from there to the count moves, and moved runs are rebased to 0.
			// Example: numbers on rows 0 to 3 (slots 0 to 3) and 6 to 8 (slots 4 to 6), split at
			// 7: slots 5 and 6 move, NumberCount becomes 5.
			int[] offsets = new int[10];
			for (int j = 0; j < offsets.Length; j++)
			{
				offsets[j] = -1;
			}
			for (int k = 0; k < tailRuns.Count; k++)
			{
				int type = (int)tailRuns[k].Target;
				if (offsets[type] < 0)
				{
					offsets[type] = tailRuns[k].NewStart;
				}
				RangeShift run = tailRuns[k];
				run.NewStart -= offsets[type];
				tailRuns[k] = run;
			}
			result.Runs = tailRuns.ToArray();
			result.RunCount = tailRuns.Count;
			for (int l = 0; l < offsets.Length; l++)
			{
				if (offsets[l] < 0)
				{
					continue;
				}
				switch ((ValueTypeFlags)l)
				{
					case ValueTypeFlags.Number:
						{
							int moved = NumberCount - offsets[l];
							result.Numbers = new double[moved];
							Array.Copy(Numbers, offsets[l], result.Numbers, 0, moved);
							// This store's count is cut to the offset; the array keeps its
							// capacity.
							NumberCount = offsets[l];
							result.NumberCount = moved;
							break;
						}
					case ValueTypeFlags.Text:
						{
							int moved = TextCount - offsets[l];
							result.TextIds = new int[moved];
							Array.Copy(TextIds, offsets[l], result.TextIds, 0, moved);
							TextCount = offsets[l];
							result.TextCount = moved;
							break;
						}
					case ValueTypeFlags.Logical:
						{
							int moved = LogicalCount - offsets[l];
							// The bits are read out through a bool array and the moved part
							// becomes a new BitArray of exactly that length.
							bool[] allBits = new bool[Logicals.Length];
							Logicals.CopyTo(allBits, 0);
							bool[] movedBits = new bool[moved];
							Array.Copy(allBits, offsets[l], movedBits, 0, moved);
							result.Logicals = new BitArray(movedBits);
							LogicalCount = offsets[l];
							result.LogicalCount = moved;
							break;
						}
					case ValueTypeFlags.Error:
						{
							int moved = ErrorCount - offsets[l];
							result.Errors = new CalcError[moved];
							Array.Copy(Errors, offsets[l], result.Errors, 0, moved);
							ErrorCount = offsets[l];
							result.ErrorCount = moved;
							break;
						}
					case ValueTypeFlags.Formula:
						{
							int moved = FormulaCount - offsets[l];
							result.Formulas = new CellValue4[moved];
							Array.Copy(Formulas, offsets[l], result.Formulas, 0, moved);
							FormulaCount = offsets[l];
							result.FormulaCount = moved;
							break;
						}
				}
			}
			return result;
		}

		/// <summary>
		/// 指定した位置から指定した長さの内容を切り取り、新しい<see cref="CellRunStore"/>オブジェクトを返します。
		/// 切り取った範囲より後ろの内容はこのオブジェクトに戻されます。
		/// </summary>
		/// <param name="index"></param>
		/// <param name="count"></param>
		public CellRunStore CutRange(int index, int count)
		{
			// Detaches rows index to index + count - 1 into a new store: split at index, split the
			// piece again at index + count, and hand the remainder back through MergeFrom.
			CellRunStore cut = SplitFrom(index);
			if (cut == null)
				return null;

			CellRunStore rest = cut.SplitFrom(index + count);
			if (rest != null)
			{
				MergeFrom(rest);
			}
			return cut;
		}

		// 指定したインデックスより前にあるセルの数を、型ごとに返します。
		private void CountBefore(int index, int runIndex, out int numberCount, out int textCount, out int userCount, out int logicalCount, out int errorCount, out int formulaCount)
		{
			// Sums whole runs before runIndex plus the part of run runIndex above index; with
			// row-ordered slots each sum is the slot where row index's data of that type would
			// begin.
			numberCount = 0;
			textCount = 0;
			userCount = 0;
			logicalCount = 0;
			errorCount = 0;
			formulaCount = 0;
			RangeShift run = Runs[runIndex];
			if (index > run.OldStart)
			{
				int partial = index - run.OldStart;
				switch (run.Target)
				{
					case ValueTypeFlags.Number:
						numberCount += partial;
						break;
					case ValueTypeFlags.Text:
						textCount += partial;
						break;
					case ValueTypeFlags.Logical:
						logicalCount += partial;
						break;
					case ValueTypeFlags.Error:
						errorCount += partial;
						break;
					case ValueTypeFlags.UserDefined:
						userCount += partial;
						break;
					case ValueTypeFlags.Formula:
						formulaCount += partial;
						break;
				}
			}
			for (int i = 0; i < runIndex; i++)
			{
				run = Runs[i];
				switch (run.Target)
				{
					case ValueTypeFlags.Number:
						numberCount += run.Length;
						break;
					case ValueTypeFlags.Text:
						textCount += run.Length;
						break;
					case ValueTypeFlags.Logical:
						logicalCount += run.Length;
						break;
					case ValueTypeFlags.Error:
						errorCount += run.Length;
						break;
					case ValueTypeFlags.UserDefined:
						userCount += run.Length;
						break;
					case ValueTypeFlags.Formula:
						formulaCount += run.Length;
						break;
				}
			}
		}

		/// <summary>
		/// コピー
		/// </summary>
		public CellRunStore Clone()
		{
			// Copies the used part of each array and the run list into new arrays, clearing Info
			// on the copied formula cells; Owner, the assigned column index and the cursors are
			// not copied, so reads that go through Owner need it set on the copy.
			CellRunStore copy = new CellRunStore();
			if (Numbers != null && NumberCount > 0)
			{
				copy.Numbers = new double[NumberCount];
				Array.Copy(Numbers, copy.Numbers, NumberCount);
				copy.NumberCount = NumberCount;
			}
			if (TextIds != null && TextCount > 0)
			{
				copy.TextIds = new int[TextCount];
				Array.Copy(TextIds, copy.TextIds, TextCount);
				copy.TextCount = TextCount;
			}
			if (UserDefinedIds != null && UserDefinedCount > 0)
			{
				copy.UserDefinedIds = new int[UserDefinedCount];
				Array.Copy(UserDefinedIds, copy.UserDefinedIds, UserDefinedCount);
				copy.UserDefinedCount = UserDefinedCount;
			}
			if (Logicals != null && LogicalCount > 0)
			{
				// The copied bit array is cut to the used bits.
				copy.Logicals = new BitArray(Logicals);
				copy.Logicals.Length = LogicalCount;
				copy.LogicalCount = LogicalCount;
			}
			if (Errors != null && ErrorCount > 0)
			{
				copy.Errors = new CalcError[ErrorCount];
				Array.Copy(Errors, copy.Errors, ErrorCount);
				copy.ErrorCount = ErrorCount;
			}
			if (Formulas != null && FormulaCount > 0)
			{
				copy.Formulas = new CellValue4[FormulaCount];
				Array.Copy(Formulas, copy.Formulas, FormulaCount);
				for (int i = 0; i < FormulaCount; i++)
				{
					copy.Formulas[i].Info = null;
				}
				copy.FormulaCount = FormulaCount;
			}
			if (Runs != null && RunCount > 0)
			{
				copy.Runs = new RangeShift[RunCount];
				Array.Copy(Runs, copy.Runs, RunCount);
				copy.RunCount = RunCount;
			}
			return copy;
		}

		public void Reset()
		{
			// Empties the store by zeroing the counts below; the arrays stay allocated and later
			// writes overwrite them.
			NumberCount = 0;
			TextCount = 0;
			LogicalCount = 0;
			ErrorCount = 0;
			FormulaCount = 0;
			RunCount = 0;
		}

		/// <summary>
		/// 指定した範囲の内容を繰り返して、別のオブジェクトにコピーします。
		/// </summary>
		/// <param name="index"></param>
		/// <param name="count"></param>
		/// <param name="target"></param>
		/// <param name="targetIndex"></param>
		/// <param name="targetCount"></param>
		public void CopyRepeated(int index, int count, CellRunStore target, int targetIndex, int targetCount)
		{
			// Tiles source rows index to index + count - 1 over targetCount rows of target from
			// targetIndex; a source range with no content clears the target rows instead.
			int runIndex = FindRunIndex(index);
			if (runIndex < 0)
			{
				target.ClearRange(targetIndex, targetCount);
				return;
			}
			int end = index + count;
			int endRun = FindRunIndex(end);
			// The range ends before the run found for its end, which is also the run found for its
			// start, so it lies wholly in a gap.
			if (endRun == runIndex && end <= Runs[endRun].OldStart)
			{
				target.ClearRange(targetIndex, targetCount);
				return;
			}

			// repeat counts the copies built beyond the first; the block holds repeat + 1 copies
			// and only targetCount rows are copied out. Example: count 3, targetCount 7: repeat 2,
			// a 9-row block, 7 rows copied. A repeat of 1 copies the source once, straight into
			// the target.
			int repeat = targetCount / count;
			if (repeat == 1)
			{
				CopyRangeTo(target, targetIndex, index, count);
				return;
			}
			// One copy is built in a scratch store from row 0, then each data array is duplicated
			// repeat times after itself.
			CellRunStore block = new CellRunStore();
			CopyRangeTo(block, 0, index, count);
			if (block.NumberCount > 0)
			{
				block.Numbers = ArrayExtensions.Resize(block.Numbers, int.MaxValue, block.NumberCount * (repeat + 1));
				for (int i = 0; i < repeat; i++)
				{
					Array.Copy(block.Numbers, 0, block.Numbers, block.NumberCount * (i + 1), block.NumberCount);
				}
				block.NumberCount += block.NumberCount * repeat;
			}
			if (block.TextCount > 0)
			{
				block.TextIds = ArrayExtensions.Resize(block.TextIds, int.MaxValue, block.TextCount * (repeat + 1));
				for (int i = 0; i < repeat; i++)
				{
					Array.Copy(block.TextIds, 0, block.TextIds, block.TextCount * (i + 1), block.TextCount);
				}
				block.TextCount += block.TextCount * repeat;
			}
			if (block.LogicalCount > 0)
			{
				bool[] bits = new bool[block.LogicalCount * (repeat + 1)];
				block.Logicals.CopyTo(bits, 0);
				for (int i = 0; i < repeat; i++)
				{
					Array.Copy(bits, 0, bits, block.LogicalCount * (i + 1), block.LogicalCount);
				}
				block.Logicals = new BitArray(bits);
				block.LogicalCount *= (repeat + 1);
			}
			if (block.ErrorCount > 0)
			{
				block.Errors = ArrayExtensions.Resize(block.Errors, int.MaxValue, block.ErrorCount * (repeat + 1));
				for (int i = 0; i < repeat; i++)
				{
					Array.Copy(block.Errors, 0, block.Errors, block.ErrorCount * (i + 1), block.ErrorCount);
				}
				block.ErrorCount += block.ErrorCount * repeat;
			}
			if (block.FormulaCount > 0)
			{
				block.Formulas = ArrayExtensions.Resize(block.Formulas, int.MaxValue, block.FormulaCount * (repeat + 1));
				for (int i = 0; i < repeat; i++)
				{
					Array.Copy(block.Formulas, 0, block.Formulas, block.FormulaCount * (i + 1), block.FormulaCount);
				}
				// Duplicated formula cells are set to Dirty; the first copy keeps the state
				// CopyRangeTo left.
				for (int i = block.FormulaCount; i < block.FormulaCount * (repeat + 1); i++)
				{
					block.Formulas[i].State = CalcState.Dirty;
				}
				block.FormulaCount += block.FormulaCount * repeat;
			}
			// A block that is one run of count rows just grows; otherwise every run is appended
			// again per copy, shifted by count rows and by its type's slot total per copy.
			if (block.RunCount == 1 && block.Runs[0].Length == count)
			{
				block.Runs[0].Length *= repeat + 1;
			}
			else
			{
				int runCount = block.RunCount;
				// typeTotals[j] is the number of slots one copy uses for run j's type; two number
				// runs of 2 and 3 rows give 5 to each.
				int[] typeTotals = new int[runCount];
				for (int j = 0; j < runCount; j++)
				{
					int total = 0;
					for (int k = 0; k < runCount; k++)
					{
						if (block.Runs[k].Target == block.Runs[j].Target)
						{
							total += block.Runs[k].Length;
						}
					}
					typeTotals[j] = total;
				}
				// The clone keeps the first copy's runs to read from while AppendRunEntry grows
				// block.Runs.
				CellRunStore original = block.Clone();
				for (int l = 0; l < repeat; l++)
				{
					for (int m = 0; m < runCount; m++)
					{
						int position = original.Runs[m].OldStart + count * (l + 1);
						int dataIndex = original.Runs[m].NewStart + typeTotals[m] * (l + 1);
						block.AppendRunEntry(position, dataIndex, original.Runs[m].Length, original.Runs[m].Target);
					}
				}
			}
			block.CopyRangeTo(target, targetIndex, 0, targetCount);
		}

		/// <summary>
		/// 指定した範囲の内容を別のオブジェクトにコピーします。
		/// </summary>
		/// <param name="target"></param>
		/// <param name="targetIndex"></param>
		/// <param name="index"></param>
		/// <param name="count"></param>
		public void CopyRangeTo(CellRunStore target, int targetIndex, int index, int count)
		{
			// Copies rows index to index + count - 1 into target from targetIndex, writing each
			// run's overlap with the target's matching range setter straight from this store's
			// array and slot. Spill runs are not copied.
			int runIndex = FindRunIndex(index);
			if (runIndex < 0)
			{
				target.ClearRange(targetIndex, count);
				return;
			}
			int end = index + count;
			int endRun = FindRunIndex(end);
			if (endRun == runIndex && end <= Runs[endRun].OldStart)
			{
				target.ClearRange(targetIndex, count);
				return;
			}
			// Unless the range lies inside one run, the target rows are cleared first so source
			// gaps come out empty; a single run overwrites them all.
			if (index < Runs[runIndex].OldStart || end > Runs[runIndex].OldEnd)
			{
				target.ClearRange(targetIndex, count);
			}
			// endRun becomes the last run overlapping the range: the final run when the end is
			// past all runs, or the run before when the end's run starts at or after end.
			if (endRun < 0)
			{
				endRun = RunCount - 1;
			}
			else if (end <= Runs[endRun].OldStart)
			{
				endRun--;
			}
			for (int i = runIndex; i <= endRun; i++)
			{
				// Example: runs on rows 2 to 4 and 7 to 8, copying rows 3 to 7 to row 10: rows 3
				// and 4 go to 10 and 11, and row 7 to row 14.
				int start = Math.Max(Runs[i].OldStart, index);
				int length = Math.Min(Runs[i].OldEnd, end) - start;
				int dataIndex = start - Runs[i].OldStart + Runs[i].NewStart;
				if (Runs[i].Target == ValueTypeFlags.Number)
				{
					target.SetNumberRange(start - index + targetIndex, length, Numbers, dataIndex);
				}
				else if (Runs[i].Target == ValueTypeFlags.Text)
				{
					target.SetTextRange(start - index + targetIndex, length, TextIds, dataIndex);
				}
				else if (Runs[i].Target == ValueTypeFlags.Logical)
				{
					target.SetLogicalRange(start - index + targetIndex, length, Logicals, dataIndex);
				}
				else if (Runs[i].Target == ValueTypeFlags.Error)
				{
					target.SetErrorRange(start - index + targetIndex, length, Errors, dataIndex);
				}
				else if (Runs[i].Target == ValueTypeFlags.Formula)
				{
					target.SetFormulaRange(start - index + targetIndex, length, Formulas, dataIndex);
				}
				else if (Runs[i].Target == ValueTypeFlags.UserDefined)
				{
					target.SetUserDefinedRange(start - index + targetIndex, length, UserDefinedIds, dataIndex);
				}
			}
		}

		/// <summary>
		/// For a formula cell, asks Owner.FormulaStore.CalculateCell for text, addressing the cell
		/// by row, column Index and slot with IsArray set; other cells and empty rows give null.
		/// </summary>
		public string GetFormulaText(int index)
		{
			int runIndex = FindRunIndex(index);
			if (runIndex < 0)
				return null;
			RunCursor = runIndex;

			RangeShift run = Runs[runIndex];
			if (index < run.OldStart)
				return null;

			if (run.Target != ValueTypeFlags.Formula)
				return null;
			int dataIndex = index - run.OldStart + run.NewStart;

			SheetRange range = default(SheetRange);
			range.Sheet = Owner;
			range.Row = index;
			range.Column = Index;
			range.FormulaIndex = dataIndex;
			range.IsArray = true;

			string result = null;
			Owner.FormulaStore.CalculateCell(range, out result);
			return result;
		}

		/// <summary>
		/// Plain value of a cell as an object: the double, the shared string, the user object, the
		/// CalcError, a bool, or a formula's evaluated result through GetFormulaValue; spill cells
		/// resolve only with includeSpill, and empty rows give null. Logicals come back as bool
		/// here, not as the 1 or 0 strings of GetCellObject.
		/// </summary>
		public object GetValueObject(int index, bool includeSpill)
		{
			int runIndex = FindRunIndex(index);
			if (runIndex < 0)
				return null;
			RunCursor = runIndex;

			RangeShift run = Runs[runIndex];
			if (index < run.OldStart)
				return null;
			int dataIndex = index - run.OldStart + run.NewStart;
			if (run.Target == ValueTypeFlags.Number)
				return Numbers[dataIndex];
			if (run.Target == ValueTypeFlags.Text)
				return Owner.SharedStrings.GetString(TextIds[dataIndex]);
			if (run.Target == ValueTypeFlags.UserDefined)
			{
				return Owner.UserObjects.GetObject(UserDefinedIds[dataIndex]);
			}

			if (run.Target == ValueTypeFlags.Error)
				return Errors[dataIndex];
			if (run.Target == ValueTypeFlags.Logical)
				return Logicals[dataIndex];

			if (run.Target == ValueTypeFlags.Formula)
				return GetFormulaValue(index, dataIndex);

			if (includeSpill)
			{
				if (run.Target == ValueTypeFlags.SpillValue)
					return GetSpillValue(index, dataIndex);
			}
			return null;
		}

		/// <summary>
		/// 指定したインデックスのセルの値を返します。スピルの子セルの値も返します。
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public object GetValue(int index)
		{
			return GetValueObject(index, true);
		}

		/// <summary>
		/// Reads the spill cell at this row and column from Owner and converts it with ToObject for
		/// Owner.Book.
		/// </summary>
		public object GetSpillValue(int index, int dataIndex)
		{
			return Owner.GetSpillCell(index, Index).ToObject(Owner.Book);
		}

		#region spill

		/// <summary>
		/// Spilled values for count rows from index in this column, taken from Owner.GetSpillCells.
		/// </summary>
		internal (int startIndex, CalcValue[] values)[] GetArrayValues(int index, int count, bool unused = true)
		{
			return Owner.GetSpillCells(index, Index, count);
		}

		/// <summary>
		/// 指定したインデックスの式を返します。
		/// </summary>
		/// <param name="index"></param>
		/// <param name="dataIndex"></param>
		/// <param name="evaluate"></param>
		/// <param name="keepArray"></param>
		/// <param name="raw"></param>
		/// <returns></returns>
		internal CellValue4 GetFormulaResult(int index, int dataIndex, bool evaluate = true, bool keepArray = false, bool raw = false)
		{
			// raw returns the stored cell untouched. Otherwise pending work can run first, a Dirty
			// cell is calculated, array results get their spill data built, and unless keepArray
			// an array is cut to its top-left element. The cell is read again after each step,
			// since calculation writes into Formulas.
			if (raw)
				return Formulas[dataIndex];
			// With evaluate, Owner.FormulaStore.CalculateDirty(true) runs before the cell is read.
			if (evaluate)
				Owner.FormulaStore.CalculateDirty(true);

			CellValue4 formula = Formulas[dataIndex];
			CalcState state = formula.State;
			// A cell met while still Calculating switches to the iterative state only when the
			// formula store allows iterative calculation; the change is written back because
			// formula is a copy of the struct.
			if (state == CalcState.Calculating)
			{
				if (Owner.FormulaStore.IterativeCalculations)
				{
					state = (formula.State = CalcState.Interative);
					Formulas[dataIndex] = formula;
				}
			}
			if (state == CalcState.Interative)
			{
				Owner.FormulaStore.ia();
			}
			else if (state == CalcState.Dirty)
			{
				Owner.FormulaStore.CalculateCell(new SheetRange
				{
					Sheet = Owner,
					Row = index,
					Column = Index,
					FormulaIndex = dataIndex
				});
				formula = Formulas[dataIndex];
			}
			if (formula.Kind == ValueKind2.Array)
			{
				Owner.SpillManager.EnsureBuilt();
				formula = Formulas[dataIndex];
			}
			// Same reduction as in GetCellBytes, except that a null Info also yields a Spill
			// error.
			if (formula.Kind == ValueKind2.Array && !keepArray)
			{
				CellValue4 result = default(CellValue4);
				result.Index = formula.Index;
				result.State = formula.State;
				if (formula.Info != null && formula.Info.IsNew)
				{
					CalcValue cell = formula.Array[0, 0];
					switch (cell.RawType)
					{
						case ValueKind2.Empty:
							break;
						case ValueKind2.Number:
							result.SetNumber(cell.NumberValue);
							break;
						case ValueKind2.Text:
							if (cell.TextIndex >= 0)
								result.SetText(cell.TextIndex);
							else
								result.SetText(Owner.SharedStrings.Add((string)cell.TextValue, false, false));
							break;
						case ValueKind2.Logical:
							result.SetLogical(cell.LogicalValue);
							break;
						case ValueKind2.Error:
							result.SetError(cell.ErrorValue);
							break;
						case ValueKind2.UserDefined:
							result.SetUserDefined(cell.UserIndex);
							break;
					}
				}
				else
					result.SetError(CalcError.Spill);
				return result;
			}
			return formula;
		}

		/// <summary>
		/// Turns an evaluated formula result into an object by kind: a number, a string looked up
		/// by id in the formula store, a bool, an error, or the formula store's cached value for
		/// user-defined results; an Array kind throws NotSupportedException and any other kind
		/// gives 0.0.
		/// </summary>
		private object GetFormulaValue(int index, int dataIndex)
		{
			CellValue4 formula = GetFormulaResult(index, dataIndex);
			ValueKind2 kind = formula.Kind;
			if (kind == ValueKind2.Number)
			{
				return formula.GetNumber();
			}
			if (kind == ValueKind2.Text)
			{
				return Owner.FormulaStore.GetStringById(formula.GetInt());
			}
			if (kind == ValueKind2.Logical)
			{
				return formula.GetBool();
			}
			if (kind == ValueKind2.Error)
			{
				return formula.GetError();
			}
			if (kind == ValueKind2.Array)
			{
				throw new NotSupportedException();
			}
			if (kind == ValueKind2.UserDefined)
			{
				return Owner.FormulaStore.GetCachedValue(formula.GetIndex());
			}
			return 0d;
		}

		/// <summary>
		/// Element of a formula's array result at row and column, or a default CalcValue when there
		/// is no matrix or an index reaches the matrix's size along its dimension.
		/// </summary>
		public static CalcValue GetArrayCell(CellValue4 formula, int reserved, int row, int column)
		{
			CellMatrix matrix = formula.Array;
			if (matrix == null)
			{
				return default(CalcValue);
			}
			if (row >= matrix.GetDimension(0) || column >= matrix.GetDimension(1))
			{
				return default(CalcValue);
			}
			return matrix[row, column];
		}
		#endregion spill
		#endregion
	}
}
