/*
 * Reads and aggregates the cells of one column over a referenced row window for formula
 * evaluation. It works directly on a run store in which each run maps a block of sheet rows onto a
 * typed value array (numbers, text ids, logicals, errors, user ids) or onto formula or spill
 * results. LocateRanges must run first: it loads the column, classifies the window as empty, one
 * value type or Mixed, and caches the range of anchor offsets over which that answer is reused.
 * The lookup, search, sum, count, criteria and min/max methods then dispatch on Kind, using direct
 * array indexing for single-type windows and walking the runs for Mixed ones. SaveState seeds the
 * private iterator fields that TryNextValue and TryNextNumber advance, and Clone copies the
 * location state but not that iterator state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Members use three coordinates: sheet rows, indices relative to Context.TopRow, and positions
	/// in the store's typed arrays. A run maps row to position as row - OldStart + NewStart. The
	/// single-type readers compute position = ValueOffset + row - TopRow, so with ValueOffset 40
	/// and TopRow 10, row 13 sits at position 43.
	/// </summary>
	internal class CellRangeCursor
	{
		/// <summary>
		/// -1 means no column has been located yet, so the fast-path test in LocateRanges fails on
		/// first use for any non-negative column and a full lookup runs.
		/// </summary>
		public int Column = -1;

		/// <summary>
		/// The reference window being read; its TopRow, FirstRow, LastRow and RowCount bound every
		/// scan, and Sheet3 leads to the column stores and the book's tables.
		/// </summary>
		public ReferenceRange Context;

		/// <summary>
		/// Run store of the located column, replaced on every full lookup in LocateRanges.
		/// </summary>
		public CellRunStore Store;

		/// <summary>
		/// Index in Store.Runs of the run found for the window start, or -1 when the search found
		/// none; Mixed readers use it as the first run to try.
		/// </summary>
		public int BlockIndex;

		/// <summary>
		/// Lowest anchor offset for which the cached classification is reused; 0 when nothing
		/// narrows it.
		/// </summary>
		public int RangeStart;

		/// <summary>
		/// Upper limit of anchor offsets for which the cached classification is reused, exclusive
		/// once LocateRanges has adjusted it, or int.MaxValue when unbounded.
		/// </summary>
		public int RangeEnd;

		/// <summary>
		/// Typed-array position of the window's start row inside its run; meaningful only when Kind
		/// is a single stored type.
		/// </summary>
		public int ValueOffset;

		/// <summary>
		/// Cleared on each full lookup in LocateRanges; when set, LocateRanges also raises its
		/// spanChanged argument.
		/// </summary>
		public bool SpanChanged;

		public bool TailChanged;

		/// <summary>
		/// Backing field of Kind; SumIf, CountKind, CountMatching and ApplyCriteria read it
		/// directly, which gives the same value.
		/// </summary>
		private ValueTypeFlags currentKind;

		/// <summary>
		/// Exclusive end position of the iteration SaveState prepared, in typed-array positions.
		/// </summary>
		private int iterEnd;

		/// <summary>
		/// Next typed-array position the TryNext methods will read.
		/// </summary>
		private int iterPos;

		/// <summary>
		/// Run whose mapping the formula and spill iterators use to turn iterPos back into a sheet
		/// row; the mixed iterators move it forward.
		/// </summary>
		private int iterRun;

		/// <summary>
		/// Stored type of the run being iterated, which for Mixed windows differs from Kind.
		/// </summary>
		private ValueTypeFlags iterKind;

		/// <summary>
		/// String table cached on first use by Strings.
		/// </summary>
		private SharedStringSink stringTable;

		/// <summary>
		/// None for a window with no cells, one stored type (Number, Text, Logical, Error, Formula,
		/// SpillValue, UserDefined) when the window lies inside one run, Mixed when it crosses runs
		/// or gaps.
		/// </summary>
		public ValueTypeFlags Kind
		{
			get
			{
				return currentKind;
			}
			set
			{
				currentKind = value;
			}
		}

		/// <summary>
		/// Fetches the book's string table once and keeps it; Context must be set before the first
		/// access.
		/// </summary>
		private SharedStringSink Strings
		{
			get
			{
				if (stringTable == null)
				{
					stringTable = Context.Sheet3.Book.StringTable;
				}
				return stringTable;
			}
		}

		/// <summary>
		/// Fetched from the book on each access; MarkTexts keeps parsed numbers in it.
		/// </summary>
		private ICache Cache
		{
			get
			{
				return Context.Sheet3.Book.Cache;
			}
		}

		/// <summary>
		/// The copy shares Context and Store with this cursor and carries the location fields and
		/// Kind, but none of the iter fields or the cached string table, so SaveState must run on
		/// the clone before its TryNext methods are used.
		/// </summary>
		public CellRangeCursor Clone()
		{
			return new CellRangeCursor
			{
				Context = Context,
				Store = Store,
				Column = Column,
				BlockIndex = BlockIndex,
				RangeStart = RangeStart,
				RangeEnd = RangeEnd,
				ValueOffset = ValueOffset,
				SpanChanged = SpanChanged,
				TailChanged = TailChanged,
				Kind = Kind
			};
		}

		/// <summary>
		/// Locates the window [start, end) of sheet rows in the given column and returns the span
		/// of anchor offsets over which the result is reused. offset is the anchor position the
		/// window moves with; reload forces a full lookup. The cursor's Kind, BlockIndex and
		/// ValueOffset are left ready for the reading methods.
		/// </summary>
		public IndexSpan LocateRanges(int offset, int start, int column, int end, ref bool spanChanged, ref bool tailChanged, bool reload = false)
		{
			CellReference reference = Context.Reference;
			// Fast path: same column with the anchor still inside the cached [RangeStart,
			// RangeEnd) keeps the classification, and only the data that depends on start is
			// refreshed.
			if (!reload && Column == column && offset >= RangeStart && offset < RangeEnd)
			{
				if (Kind != ValueTypeFlags.None)
				{
					if (Kind != ValueTypeFlags.Mixed)
					{
						// For a single-type window BlockIndex still names the run holding it, so
						// the new start maps straight into its typed array; run OldStart 10,
						// NewStart 40 and start 13 give ValueOffset 43.
						RangeShift run = Store.Runs[BlockIndex];
						ValueOffset = start - run.OldStart + run.NewStart;
					}
					else
					{
						// A Mixed window can begin in a different run after moving, so the run for
						// the new start is searched again.
						BlockIndex = Store.FindRunIndex(start);
					}
				}
				// A window found past every run keeps BlockIndex -1 and so falls through to a full
				// lookup instead of reusing the cache.
				if (BlockIndex >= 0)
				{
					return new IndexSpan
					{
						Start = RangeStart,
						End = RangeEnd
					};
				}
			}
			// Full lookup: every cached field goes back to the unbounded None state before the
			// Locate helpers narrow it.
			SpanChanged = false;
			TailChanged = false;
			Column = column;
			// Loads the column's run store; the Locate helpers and all readers index into it.
			Store = Context.Sheet3.GetColumn(column, true);
			RangeStart = 0;
			RangeEnd = int.MaxValue;
			BlockIndex = -1;
			Kind = ValueTypeFlags.None;
			// A column without runs holds no cells, so None holds for every offset and the span is
			// left unbounded.
			if (Store.RunCount == 0)
			{
				return new IndexSpan
				{
					End = int.MaxValue
				};
			}
			// Which ends of the reference move with the anchor decides how far the anchor can
			// shift before the classification changes; with both ends fixed it holds for any
			// offset.
			if (reference.IsRowRelative)
			{
				if (reference.IsLastRowRelative)
				{
					LocateBothRelative(offset, start, end);
				}
				else
				{
					LocateStartRelative(offset, start, end);
				}
			}
			else if (reference.IsLastRowRelative)
			{
				LocateEndRelative(offset, start, end);
			}
			else
			{
				LocateFixed(offset, start, end);
			}
			// The helpers set RangeEnd to an offset reached inclusively; adding one makes it the
			// exclusive limit the fast path tests with offset < RangeEnd, and int.MaxValue is
			// skipped so it cannot overflow.
			if (RangeEnd < int.MaxValue)
			{
				RangeEnd++;
			}
			// The spanChanged argument is only ever set to true here, never cleared.
			if (SpanChanged)
			{
				spanChanged = true;
			}
			if (TailChanged)
			{
				TailChanged = true;
			}
			return new IndexSpan
			{
				Start = RangeStart,
				End = RangeEnd
			};
		}

		/// <summary>
		/// Classifies a window whose rows do not move with the anchor, so RangeStart and RangeEnd
		/// keep their unbounded reset values. start and end are sheet rows with end exclusive.
		/// </summary>
		private void LocateFixed(int offset, int start, int end)
		{
			BlockIndex = Store.FindRunIndex(start);
			// -1 is read as the window starting past the last run, which leaves it empty.
			if (BlockIndex == -1)
			{
				Kind = ValueTypeFlags.None;
				return;
			}
			RangeShift run = Store.Runs[BlockIndex];
			// The run found begins after start, so the first rows fall in a gap; the window is
			// empty only if it also ends before that run begins.
			if (start < run.OldStart)
			{
				if (end <= run.OldStart)
				{
					Kind = ValueTypeFlags.None;
					return;
				}
				Kind = ValueTypeFlags.Mixed;
			}
			else if (end <= run.OldEnd)
			{
				// Whole window inside one run: ValueOffset becomes the array position of row
				// start, e.g. run OldStart 10, NewStart 0 and start 12 give 2.
				Kind = run.Target;
				ValueOffset = start - run.OldStart + run.NewStart;
			}
			else
			{
				// The window starts inside the run but reaches past its end.
				Kind = ValueTypeFlags.Mixed;
			}
		}

		/// <summary>
		/// Classifies a window whose two ends both move with the anchor, so it keeps its length end
		/// - start while sliding. Besides Kind it sets RangeStart and RangeEnd to the anchor
		/// offsets at which the window, slid back or forward, first fits wholly inside a run or a
		/// gap, which bounds the cached classification.
		/// </summary>
		private void LocateBothRelative(int offset, int start, int end)
		{
			BlockIndex = Store.FindRunIndex(start);
			// No run at or after start: the window lies past every run and stays None for any
			// larger offset; backward it holds until start meets the last run's end, e.g. last
			// OldEnd 30, start 35 and offset 8 give RangeStart 3.
			if (BlockIndex == -1)
			{
				Kind = ValueTypeFlags.None;
				RangeShift lastRun = Store.Runs[Store.RunCount - 1];
				RangeStart = offset - (start - lastRun.OldEnd);
				return;
			}
			RangeShift run = Store.Runs[BlockIndex];
			// start falls in the gap before the found run.
			if (start < run.OldStart)
			{
				if (end <= run.OldStart)
				{
					Kind = ValueTypeFlags.None;
					// Window wholly in that gap: forward it stays None until end reaches the run's
					// start, backward until start reaches the previous run's end; with no previous
					// run RangeStart keeps its reset value 0.
					RangeEnd = offset + run.OldStart - end;
					if (BlockIndex > 0)
					{
						RangeShift previous = Store.Runs[BlockIndex - 1];
						RangeStart = offset - (start - previous.OldEnd);
					}
					return;
				}
				// Window starts in the gap and ends inside the run.
				Kind = ValueTypeFlags.Mixed;
				RangeShift before = run;
				RangeShift after = run;
				int length = end - start;
				RangeStart = -1;
				RangeEnd = -1;
				// A run at least as long as the window will hold it once start slides forward to
				// the run's start.
				if (after.Length >= length)
				{
					RangeEnd = offset + after.OldStart - start;
				}
				else
				{
					// Otherwise later runs are walked: the first gap wide enough to hold the
					// window, or the first run long enough, sets the forward limit.
					for (int i = BlockIndex + 1; i < Store.RunCount; i++)
					{
						before = after;
						after = Store.Runs[i];
						if (after.OldStart - before.OldEnd >= length)
						{
							RangeEnd = offset + before.OldEnd - start;
							break;
						}
						if (after.Length >= length)
						{
							RangeEnd = offset + after.OldStart - start;
							break;
						}
					}
					// Nothing large enough ahead: the limit is where start reaches the last run's
					// end and the window becomes None.
					if (RangeEnd == -1)
					{
						RangeEnd = offset + after.OldEnd - start;
					}
				}
				before = run;
				// The backward search mirrors the forward one: the window fits in a gap once end
				// reaches the start of the run closing that gap, or in an earlier run once end
				// reaches that run's end.
				for (int i = BlockIndex - 1; i >= 0; i--)
				{
					after = before;
					before = Store.Runs[i];
					if (after.OldStart - before.OldEnd >= length)
					{
						RangeStart = offset - (end - after.OldStart);
						break;
					}
					if (before.Length >= length)
					{
						RangeStart = offset - (end - before.OldEnd);
						break;
					}
				}
				// No fit found behind: the limit is where end reaches the first run's start,
				// leaving the window in the leading gap.
				if (RangeStart == -1)
				{
					RangeStart = offset - (end - before.OldStart);
				}
			}
			else if (end <= run.OldEnd)
			{
				// Window inside one run: start may slide back to the run's start and end forward
				// to its end, e.g. run [10,20), start 12, end 15 and offset 100 give RangeStart 98
				// and RangeEnd 105.
				Kind = run.Target;
				ValueOffset = start - run.OldStart + run.NewStart;
				RangeStart = offset - (start - run.OldStart);
				RangeEnd = offset + run.OldEnd - end;
			}
			else
			{
				// Window starts in the run and ends past it. Example: runs [10,20) and [22,30),
				// start 18, end 24 (length 6), offset 50; the gap of 2 is too short but the second
				// run of 8 fits, so RangeEnd = 50 + 22 - 18 = 54, and the first run of 10 fits, so
				// RangeStart = 50 - (24 - 20) = 46.
				Kind = ValueTypeFlags.Mixed;
				RangeShift before = run;
				RangeShift after = run;
				int length = end - start;
				RangeStart = -1;
				RangeEnd = -1;
				for (int i = BlockIndex + 1; i < Store.RunCount; i++)
				{
					before = after;
					after = Store.Runs[i];
					if (after.OldStart - before.OldEnd >= length)
					{
						RangeEnd = offset + before.OldEnd - start;
						break;
					}
					if (after.Length >= length)
					{
						RangeEnd = offset + after.OldStart - start;
						break;
					}
				}
				if (RangeEnd == -1)
				{
					RangeEnd = offset + after.OldEnd - start;
				}
				before = run;
				// The current run can hold the window itself once end slides back to its end, so
				// no earlier run needs checking.
				if (before.Length >= length)
				{
					RangeStart = offset - (end - before.OldEnd);
					return;
				}
				for (int i = BlockIndex - 1; i >= 0; i--)
				{
					after = before;
					before = Store.Runs[i];
					if (after.OldStart - before.OldEnd >= length)
					{
						RangeStart = offset - (end - after.OldStart);
						break;
					}
					if (before.Length >= length)
					{
						RangeStart = offset - (end - before.OldEnd);
						break;
					}
				}
				if (RangeStart == -1)
				{
					RangeStart = offset - (end - before.OldStart);
				}
			}
		}

		/// <summary>
		/// Classifies a window whose start moves with the anchor while end stays fixed, so the
		/// window shrinks as the offset grows. The run found for end decides the type, while
		/// BlockIndex is still set from start so the readers begin at the window's first run.
		/// </summary>
		private void LocateStartRelative(int offset, int start, int end)
		{
			BlockIndex = Store.FindRunIndex(start);
			int endRun = Store.FindRunIndex(end);
			// end lies past every run. If start is past the last run too, the window is None for
			// any larger offset, holding back to where start meets that run's end. Otherwise it is
			// Mixed until start grows to the last run's end.
			if (endRun == -1)
			{
				RangeShift lastRun = Store.Runs[Store.RunCount - 1];
				if (start >= lastRun.OldEnd)
				{
					Kind = ValueTypeFlags.None;
					RangeStart = offset - (start - lastRun.OldEnd);
					return;
				}
				Kind = ValueTypeFlags.Mixed;
				RangeEnd = offset + lastRun.OldEnd - start;
				return;
			}
			RangeShift run = Store.Runs[endRun];
			// end falls in the gap before its run, so the previous run, if any, decides. A start
			// at or after its end leaves the window in the gap as None; an earlier start makes it
			// Mixed until start reaches that run's end. With no previous run the window stays None
			// from the reset.
			if (end <= run.OldStart)
			{
				if (endRun > 0)
				{
					RangeShift previous = Store.Runs[endRun - 1];
					if (start >= previous.OldEnd)
					{
						Kind = ValueTypeFlags.None;
						RangeStart = offset - (start - previous.OldEnd);
					}
					else
					{
						Kind = ValueTypeFlags.Mixed;
						RangeEnd = offset + previous.OldEnd - start;
					}
				}
				return;
			}
			// start and end in the same run: the window has that run's type, which shrinking from
			// the front keeps; only moving start back past the run's start changes it.
			if (start >= run.OldStart)
			{
				Kind = run.Target;
				ValueOffset = start - run.OldStart + run.NewStart;
				RangeStart = offset - (start - run.OldStart);
				return;
			}
			// start lies before the run holding end, so the window is Mixed until start grows to
			// that run's start.
			Kind = ValueTypeFlags.Mixed;
			RangeEnd = offset + run.OldStart - start;
		}

		/// <summary>
		/// Classifies a window whose end moves with the anchor while start stays fixed, so the run
		/// at start is the reference point and the window grows with the offset.
		/// </summary>
		private void LocateEndRelative(int offset, int start, int end)
		{
			BlockIndex = Store.FindRunIndex(start);
			if (BlockIndex == -1)
			{
				// -1 is read as start lying past every run, so the window holds no cells at any
				// offset.
				Kind = ValueTypeFlags.None;
				return;
			}
			RangeShift run = Store.Runs[BlockIndex];
			if (start < run.OldStart)
			{
				// Window in the gap before the run: None until end grows to the run's start.
				if (end <= run.OldStart)
				{
					Kind = ValueTypeFlags.None;
					RangeEnd = offset + run.OldStart - end;
				}
				else
				{
					// Window reaching into the run from the gap: Mixed, with RangeStart where end
					// shrinks back to the run's start.
					Kind = ValueTypeFlags.Mixed;
					RangeStart = offset - (end - run.OldStart);
				}
			}
			else if (end <= run.OldEnd)
			{
				// Window inside the run: its type holds until end grows to the run's end.
				Kind = run.Target;
				ValueOffset = start - run.OldStart + run.NewStart;
				RangeEnd = offset + run.OldEnd - end;
			}
			else
			{
				// Window reaching past the run's end: Mixed, with RangeStart where end shrinks
				// back to that end.
				Kind = ValueTypeFlags.Mixed;
				RangeStart = offset - (end - run.OldEnd);
			}
		}

		/// <summary>
		/// Reads the value at index, relative to Context.TopRow, as a number. Text is parsed
		/// through TryParseText and logicals give 1 or 0. A stored error returns false with value 0
		/// and records its code only if error is still None, so the first error seen wins. Formula
		/// and spill errors instead return true with value 0. Mixed windows read strictly, so a
		/// formula or spill result of text or logical sets #VALUE.
		/// </summary>
		public bool GetNumber(ref CalcError error, int index, out double value, InvariantFormats formats)
		{
			switch (Kind)
			{
			case ValueTypeFlags.Number:
				value = Store.Numbers[ValueOffset + index];
				return true;
			case ValueTypeFlags.Text:
				return TryParseText(ref error, Store.TextIds[ValueOffset + index], out value, formats);
			case ValueTypeFlags.Logical:
				value = ((!Store.Logicals[ValueOffset + index]) ? 0.0 : 1.0);
				return true;
			case ValueTypeFlags.Error:
				if (error == CalcError.None)
				{
					error = Store.Errors[ValueOffset + index];
				}
				value = 0.0;
				return false;
			case ValueTypeFlags.Mixed:
				return TryGetMixedNumber(ref error, index, true, out value, formats);
			case ValueTypeFlags.Formula:
				return TryGetNumberOrText(ref error, index, out value, formats);
			case ValueTypeFlags.SpillValue:
				return TryGetSpillCoerced(ref error, index, out value, formats);
			default:
				value = 0.0;
				return false;
			}
		}

		/// <summary>
		/// Advances index, relative to TopRow, to the next row that can hold a value and returns
		/// false once it leaves the window. Single-type windows have a value in every row. Mixed
		/// windows skip gaps: with TopRow 5, cached run [5,8) and the search for row 8 yielding run
		/// [12,15), moving from index 2 lands on row 12, index 7.
		/// </summary>
		public bool MoveNext(ref int index)
		{
			if (Kind == ValueTypeFlags.None)
			{
				return false;
			}
			index++;
			if (index >= Context.RowCount)
			{
				return false;
			}
			if (Kind != ValueTypeFlags.Mixed)
			{
				return true;
			}
			int row = Context.TopRow + index;
			// BlockIndex is not updated here, so once past the cached run each call searches the
			// runs again.
			int runIndex = BlockIndex;
			RangeShift run = Store.Runs[runIndex];
			if (row >= run.OldStart && row < run.OldEnd)
			{
				return true;
			}
			runIndex = Store.FindRunIndex(row);
			if (runIndex < 0)
			{
				return false;
			}
			run = Store.Runs[runIndex];
			if (row < run.OldStart)
			{
				row = run.OldStart;
			}
			index = row - Context.TopRow;
			if (index >= Context.RowCount)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns the first index whose value has the requested kind, copying it into value, or
		/// -1. In a single-type window every row has the same kind, so either start itself matches
		/// or nothing does. Formula and mixed windows scan start and end as inclusive relative
		/// indices, backward when start &gt; end.
		/// </summary>
		public int FindFirstOfKind(ValueKind2 kind, int start, int end, out CalcValue value)
		{
			value = default(CalcValue);
			switch (Kind)
			{
			case ValueTypeFlags.Number:
				if (kind == ValueKind2.Number)
				{
					value.NumberValue = Store.Numbers[ValueOffset + start];
					return start;
				}
				break;
			case ValueTypeFlags.Text:
				if (kind == ValueKind2.Text)
				{
					value.TextIndex = Store.TextIds[ValueOffset + start];
					return start;
				}
				break;
			case ValueTypeFlags.Logical:
				if (kind == ValueKind2.Logical)
				{
					value.LogicalValue = Store.Logicals[ValueOffset + start];
					return start;
				}
				break;
			case ValueTypeFlags.Mixed:
				return FindMixedOfKind(kind, start, end, out value);
			case ValueTypeFlags.Error:
				if (kind == ValueKind2.Error)
				{
					value.ErrorValue = Store.Errors[ValueOffset + start];
					return start;
				}
				break;
			case ValueTypeFlags.Formula:
				return FindFormulaOfKind(kind, start, end, out value);
			case ValueTypeFlags.SpillValue:
				return FindSpillOfKind(kind, start, end, out value);
			}
			return -1;
		}

		/// <summary>
		/// Returns the sheet row of the first text in rows [start, end) that the regex matches,
		/// scanning backward when forward is false, or -1. Only text cells and text results are
		/// tested; numbers, logicals and errors are not.
		/// </summary>
		public int FindFirstMatch(System.Text.RegularExpressions.Regex pattern, int start, int end, bool forward = true)
		{
			ValueTypeFlags kind = Kind;
			int last;
			if (kind != ValueTypeFlags.Text)
			{
				if (kind != ValueTypeFlags.Formula)
				{
					if (kind == ValueTypeFlags.Mixed)
					{
						return FindMixedMatch(pattern, start, end, forward);
					}
					if (kind == ValueTypeFlags.SpillValue)
					{
						return FindSpillMatch(pattern, start, end, forward);
					}
					return -1;
				}
				return FindFormulaMatch(pattern, start, start - Context.TopRow + ValueOffset, end - Context.TopRow + ValueOffset, forward);
			}
			// Rows become typed-array positions by subtracting TopRow and adding ValueOffset; a
			// hit is mapped back the same way.
			int first = start - Context.TopRow + ValueOffset;
			last = end - Context.TopRow + ValueOffset;
			SharedStringSink strings = Strings;
			for (int i = first; i < last; i++)
			{
				// Backward order reuses the forward counter: with first 3 and last 6, i = 3, 4, 5
				// visits positions 5, 4, 3.
				int index = (forward ? i : (last - 1 - i + first));
				string text = strings.GetString(Store.TextIds[index]);
				if (pattern.IsMatch(text))
				{
					return index - ValueOffset + Context.TopRow;
				}
			}
			return -1;
		}

		/// <summary>
		/// Looks up value in rows [start, end) and returns the sheet row found, or -1. matchMode 0
		/// takes exact matches; 1 falls back to the smallest value above the target and -1 to the
		/// largest below, both kept in result while the scan goes on, and an exact hit returns at
		/// once. In the single-type branches a target of another type finds nothing, and an empty
		/// target gives -1 in modes 0, 1 and 2.
		/// </summary>
		public int FindValueIndex(CalcValue value, int start, int end, int matchMode = 0, bool forward = true)
		{
			int result = -1;
			switch (Kind)
			{
			case ValueTypeFlags.Number:
			{
				// Empty target over numbers: outside modes 0, 1 and 2, the row of the largest
				// number is returned, the first in scan order on ties since the test is strict.
				if (value.Type == ValueKind2.Empty)
				{
					if (matchMode == 0 || matchMode == 1 || matchMode == 2)
					{
						return -1;
					}
					int first = start - Context.TopRow + ValueOffset;
					int last = end - Context.TopRow + ValueOffset;
					double? best = null;
					for (int i = first; i < last; i++)
					{
						int index = (forward ? i : (last - 1 - i + first));
						double number = Store.Numbers[index];
						if (!best.HasValue || number > best)
						{
							best = number;
							result = index - ValueOffset + Context.TopRow;
						}
					}
				}
				else if (value.Type == ValueKind2.Number)
				{
					double target = value.NumberValue;
					int first = start - Context.TopRow + ValueOffset;
					int last = end - Context.TopRow + ValueOffset;
					double? best = null;
					for (int i = first; i < last; i++)
					{
						int index = (forward ? i : (last - 1 - i + first));
						double number = Store.Numbers[index];
						// Numbers are compared with ==, so no tolerance applies to an exact hit.
						if (number == target)
						{
							return index - ValueOffset + Context.TopRow;
						}
						// Mode 1 keeps the smallest number above the target; target 5 over 9, 6, 7
						// ends with the row of 6.
						if (matchMode == 1 && number > target && (!best.HasValue || number < best))
						{
							best = number;
							result = index - ValueOffset + Context.TopRow;
						}
						else if (matchMode == -1 && number < target && (!best.HasValue || number > best))
						{
							best = number;
							result = index - ValueOffset + Context.TopRow;
						}
					}
				}
				break;
			}
			case ValueTypeFlags.Text:
			{
				// Empty target over text: the largest text by case-insensitive ordinal order wins;
				// a best that is empty is replaced by the next text.
				if (value.Type == ValueKind2.Empty)
				{
					if (matchMode == 0 || matchMode == 1 || matchMode == 2)
					{
						return -1;
					}
					int first = start - Context.TopRow + ValueOffset;
					int last = end - Context.TopRow + ValueOffset;
					SharedStringSink strings = Strings;
					string best = null;
					for (int i = first; i < last; i++)
					{
						int index = (forward ? i : (last - 1 - i + first));
						int textId = Store.TextIds[index];
						string text = strings.GetString(textId);
						if (string.IsNullOrEmpty(best) || string.Compare(text, best, StringComparison.OrdinalIgnoreCase) > 0)
						{
							best = text;
							result = index - ValueOffset + Context.TopRow;
						}
					}
				}
				else if (value.Type == ValueKind2.Text)
				{
					int first = start - Context.TopRow + ValueOffset;
					int last = end - Context.TopRow + ValueOffset;
					// Lengths come from the string table, and only texts of the target's character
					// length can be an exact hit.
					int targetLength = value.TextValue.Length;
					SharedStringSink strings = Strings;
					string best = null;
					for (int i = first; i < last; i++)
					{
						int index = (forward ? i : (last - 1 - i + first));
						int textId = Store.TextIds[index];
						int length = strings.GetLength(textId);
						string text = strings.GetString(textId);
						// Equal length: mode 1 accepts texts that sort before the target and keeps
						// the one sorting first; mode -1 accepts texts sorting after it and keeps
						// the one sorting last.
						if (length == targetLength)
						{
							int comparison = string.Compare(value.TextValue, text, StringComparison.OrdinalIgnoreCase);
							if (comparison == 0)
							{
								return index - ValueOffset + Context.TopRow;
							}
							if (matchMode == 1 && comparison > 0 && (string.IsNullOrEmpty(best) || string.Compare(text, best, StringComparison.OrdinalIgnoreCase) < 0))
							{
								best = text;
								result = index - ValueOffset + Context.TopRow;
							}
							else if (matchMode == -1 && comparison < 0 && (string.IsNullOrEmpty(best) || string.Compare(text, best, StringComparison.OrdinalIgnoreCase) > 0))
							{
								best = text;
								result = index - ValueOffset + Context.TopRow;
							}
						}
						else if (matchMode == 1 && length > targetLength && (string.IsNullOrEmpty(best) || string.Compare(text, best, StringComparison.OrdinalIgnoreCase) < 0))
						{
							// Different length: mode 1 takes longer texts and mode -1 shorter
							// ones, again keeping the first or last in sort order, so length is
							// weighed before content.
							best = text;
							result = index - ValueOffset + Context.TopRow;
						}
						else if (matchMode == -1 && length < targetLength && (string.IsNullOrEmpty(best) || string.Compare(text, best, StringComparison.OrdinalIgnoreCase) > 0))
						{
							best = text;
							result = index - ValueOffset + Context.TopRow;
						}
					}
				}
				break;
			}
			case ValueTypeFlags.Logical:
			{
				// Empty target over logicals, outside modes 0, 1 and 2: the first TRUE in scan
				// order wins, and with none the first row of the scan is returned.
				if (value.Type == ValueKind2.Empty)
				{
					if (matchMode == 0 || matchMode == 1 || matchMode == 2)
					{
						return -1;
					}
					int first = start - Context.TopRow + ValueOffset;
					int last = end - Context.TopRow + ValueOffset;
					for (int i = first; i < last; i++)
					{
						int index = (forward ? i : (last - 1 - i + first));
						if (Store.Logicals[index])
						{
							return index - ValueOffset + Context.TopRow;
						}
					}
					if (!forward)
					{
						return end - 1;
					}
					return start;
				}
				// Logical target: an equal value returns at once; mode 1 also accepts TRUE for a
				// FALSE target and mode -1 FALSE for a TRUE target, returning the first such row.
				if (value.Type == ValueKind2.Logical)
				{
					bool target = value.LogicalValue;
					int first = start - Context.TopRow + ValueOffset;
					int last = end - Context.TopRow + ValueOffset;
					for (int i = first; i < last; i++)
					{
						int index = (forward ? i : (last - 1 - i + first));
						bool logical = Store.Logicals[index];
						if (logical == target)
						{
							return index - ValueOffset + Context.TopRow;
						}
						if (matchMode == 1 && logical && !target)
						{
							return index - ValueOffset + Context.TopRow;
						}
						if (matchMode == -1 && !logical && target)
						{
							return index - ValueOffset + Context.TopRow;
						}
					}
				}
				break;
			}
			case ValueTypeFlags.Mixed:
				return FindMixedValueIndex(value, start, end, matchMode, forward);
			case ValueTypeFlags.Formula:
				return FindFormulaValueIndex(value, start, start - Context.TopRow + ValueOffset, end - Context.TopRow + ValueOffset, matchMode, forward);
			case ValueTypeFlags.SpillValue:
				return FindSpillValueIndex(value, start, end, matchMode, forward);
			// An empty window holds only empty cells, so an empty target matches its first row in
			// scan order.
			case ValueTypeFlags.None:
				if (value.Type == ValueKind2.Empty)
				{
					if (!forward)
					{
						return end - 1;
					}
					return start;
				}
				break;
			}
			return result;
		}

		/// <summary>
		/// Builds the CalcValue at the relative index. Text and user-defined values carry their
		/// table index, and the text or object itself is filled in only when the reference's
		/// SheetIndex is above zero; otherwise only the index is set. Spill values are looked up by
		/// sheet row, hence TopRow + index.
		/// </summary>
		public CalcValue GetValue(int index)
		{
			CalcValue result = default(CalcValue);
			switch (Kind)
			{
			case ValueTypeFlags.Number:
				result.NumberValue = Store.Numbers[ValueOffset + index];
				break;
			case ValueTypeFlags.Text:
				result.TextIndex = Store.TextIds[ValueOffset + index];
				break;
			case ValueTypeFlags.Logical:
				result.LogicalValue = Store.Logicals[ValueOffset + index];
				break;
			case ValueTypeFlags.Error:
				result.ErrorValue = Store.Errors[ValueOffset + index];
				break;
			case ValueTypeFlags.Formula:
				result = GetFormulaValue(index);
				break;
			case ValueTypeFlags.SpillValue:
				result = GetSpillValue(Context.TopRow + index);
				break;
			case ValueTypeFlags.Mixed:
				result = GetMixedValue(index);
				break;
			case ValueTypeFlags.UserDefined:
				result.UserIndex = Store.UserDefinedIds[ValueOffset + index];
				break;
			}
			if (result.Type == ValueKind2.Text && result.TextIndex >= 0 && Context.Reference.SheetIndex > 0)
			{
				result.TextValue = Context.Sheet3.Book.StringTable.GetString(result.TextIndex);
			}
			else if (result.RawType == ValueKind2.UserDefined && result.UserIndex >= 0 && Context.Reference.SheetIndex > 0)
			{
				result.UserValue = Context.Sheet3.Book.ObjectTable.GetObject(result.UserIndex);
			}
			return result;
		}

		/// <summary>
		/// Reports the earliest error in rows FirstRow..LastRow. error and errorRow carry the best
		/// error so far across calls; stored, formula and spill errors replace it only from an
		/// earlier row, and true means this call set it. A user-defined window sets #VALUE at
		/// FirstRow unless allowUserDefined, whatever error was known.
		/// </summary>
		public bool TryGetError(ref CalcError error, ref int errorRow, bool allowUserDefined)
		{
			if (Kind == ValueTypeFlags.Error)
			{
				if (error == CalcError.None || Context.FirstRow < errorRow)
				{
					// An Error window errors in every row, so the first row's error is the one
					// reported.
					error = Store.Errors[ValueOffset + Context.FirstRow - Context.TopRow];
					errorRow = Context.FirstRow;
					return true;
				}
			}
			else
			{
				if (Kind == ValueTypeFlags.Formula)
				{
					return FindErrorInFormula(BlockIndex, Context.FirstRow, ValueOffset + Context.FirstRow - Context.TopRow, Context.RowCount, ref error, ref errorRow);
				}
				if (Kind == ValueTypeFlags.SpillValue)
				{
					return FindSpillError(Context.FirstRow, Context.RowCount, ref error, ref errorRow);
				}
				if (Kind == ValueTypeFlags.Mixed)
				{
					return ContainsError(ref error, ref errorRow);
				}
				if (Kind == ValueTypeFlags.UserDefined && !allowUserDefined)
				{
					error = CalcError.Value;
					errorRow = Context.FirstRow;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Prepares TryNextValue and TryNextNumber for rows FirstRow..LastRow and must be called
		/// before them, on clones too. iterPos and iterEnd are typed-array positions. Formula and
		/// spill iterators also need iterRun to map positions back to rows.
		/// </summary>
		public void SaveState()
		{
			switch (Kind)
			{
			case ValueTypeFlags.Number:
			case ValueTypeFlags.Text:
			case ValueTypeFlags.Logical:
			case ValueTypeFlags.Error:
			case ValueTypeFlags.Formula:
			case ValueTypeFlags.UserDefined:
			case ValueTypeFlags.SpillValue:
				iterKind = Kind;
				iterRun = BlockIndex;
				// Positions of FirstRow and of one past LastRow in the window's typed array.
				iterPos = Context.FirstRow - Context.TopRow + ValueOffset;
				iterEnd = Context.LastRow + 1 - Context.TopRow + ValueOffset;
				break;
			case ValueTypeFlags.Mixed:
			{
				RangeShift run = Store.Runs[BlockIndex];
				iterKind = run.Target;
				iterRun = BlockIndex;
				// Mixed windows begin with the part of the BlockIndex run inside the window; run
				// [10,20) with NewStart 100 and rows 12..15 give positions 102 to 106, and the
				// mixed iterators move on to later runs.
				iterPos = Math.Max(Context.FirstRow, run.OldStart) - run.OldStart + run.NewStart;
				iterEnd = Math.Min(Context.LastRow + 1, run.OldEnd) - run.OldStart + run.NewStart;
				break;
			}
			default:
				iterKind = Kind;
				iterRun = BlockIndex;
				iterPos = 0;
				// Any other Kind gets an empty range, so the TryNext methods yield nothing.
				iterEnd = 0;
				break;
			}
		}

		/// <summary>
		/// Returns the next value from the state SaveState prepared. Every position of a single
		/// stored type yields a value; formula, spill and mixed windows delegate and skip cells
		/// without a usable value.
		/// </summary>
		public bool TryNextValue(out CalcValue value)
		{
			if (Kind == ValueTypeFlags.Formula)
			{
				return TryNextFormulaValue(out value);
			}
			if (Kind == ValueTypeFlags.SpillValue)
			{
				return TryNextSpillValue(out value);
			}
			if (Kind == ValueTypeFlags.Mixed)
			{
				return TryNextMixedValue(out value);
			}
			if (iterPos < iterEnd)
			{
				value = default(CalcValue);
				if (Kind == ValueTypeFlags.Number)
				{
					value.NumberValue = Store.Numbers[iterPos];
				}
				else if (Kind == ValueTypeFlags.Text)
				{
					value.TextIndex = Store.TextIds[iterPos];
				}
				else if (Kind == ValueTypeFlags.Logical)
				{
					value.LogicalValue = Store.Logicals[iterPos];
				}
				else if (Kind == ValueTypeFlags.Error)
				{
					value.ErrorValue = Store.Errors[iterPos];
				}
				else if (Kind == ValueTypeFlags.UserDefined)
				{
					value.UserIndex = Store.UserDefinedIds[iterPos];
				}
				iterPos++;
				return true;
			}
			value = default(CalcValue);
			return false;
		}

		/// <summary>
		/// Returns the next number of the saved iteration; windows of text, logicals, errors or
		/// user values hold no numbers and return false at once.
		/// </summary>
		public bool TryNextNumber(out double value)
		{
			if (Kind == ValueTypeFlags.Number)
			{
				if (iterPos < iterEnd)
				{
					value = Store.Numbers[iterPos];
					iterPos++;
					return true;
				}
			}
			else
			{
				if (Kind == ValueTypeFlags.Formula)
				{
					return TryNextFormulaNumber(out value);
				}
				if (Kind == ValueTypeFlags.SpillValue)
				{
					return TryNextSpillNumber(out value);
				}
				if (Kind == ValueTypeFlags.Mixed)
				{
					return TryNextMixedNumber(out value);
				}
			}
			value = 0.0;
			return false;
		}

		/// <summary>
		/// Adds the numbers in the given sheet-row spans to sum and their count to count. shift
		/// turns a sheet row into a typed-array position. Errors keep the earliest row as in
		/// TryGetError; text, logical and empty windows add nothing.
		/// </summary>
		internal void SumRanges(ref CalcError error, ref int errorRow, RangeSet ranges, ref double sum, ref int count)
		{
			int shift = ValueOffset - Context.TopRow;
			switch (Kind)
			{
			case ValueTypeFlags.Number:
				foreach (IndexSpan span in (IEnumerable<IndexSpan>)ranges)
				{
					// Every row of a number window holds a number, so the whole span is counted at
					// once.
					count += span.Length;
					for (int i = span.Start; i < span.End; i++)
					{
						sum += Store.Numbers[i + shift];
					}
				}
				break;
			case ValueTypeFlags.Error:
				// An error window errors on every row, so only the first row of the first span is
				// considered.
				if (error == CalcError.None || ranges[0].Start < errorRow)
				{
					error = Store.Errors[ranges[0].Start + shift];
					errorRow = ranges[0].Start;
				}
				break;
			case ValueTypeFlags.Mixed:
				foreach (IndexSpan span in (IEnumerable<IndexSpan>)ranges)
				{
					SumMixedRange(ref error, ref errorRow, span.Start, span.Length, ref sum, ref count);
				}
				break;
			case ValueTypeFlags.Formula:
				foreach (IndexSpan span in (IEnumerable<IndexSpan>)ranges)
				{
					SumFormulaRange(ref error, ref errorRow, BlockIndex, span.Start, span.Start + shift, span.Length, ref sum, ref count);
				}
				break;
			case ValueTypeFlags.SpillValue:
				foreach (IndexSpan span in (IEnumerable<IndexSpan>)ranges)
				{
					SumSpillRange(ref error, ref errorRow, BlockIndex, span.Start, span.Start + shift, span.Length, ref sum, ref count);
				}
				break;
			}
		}

		/// <summary>
		/// Single-span form of SumRanges with start a sheet row and the same error rule.
		/// </summary>
		internal void SumRange(ref CalcError error, ref int errorRow, int start, int length, ref double sum, ref int count)
		{
			int offset;
			switch (Kind)
			{
			case ValueTypeFlags.Number:
			{
				offset = ValueOffset + start - Context.TopRow;
				for (int i = 0; i < length; i++)
				{
					sum += Store.Numbers[offset + i];
				}
				count += length;
				break;
			}
			case ValueTypeFlags.Error:
				if (error == CalcError.None || start < errorRow)
				{
					error = Store.Errors[ValueOffset + start - Context.TopRow];
					errorRow = start;
				}
				break;
			case ValueTypeFlags.Mixed:
				SumMixedRange(ref error, ref errorRow, start, length, ref sum, ref count);
				break;
			case ValueTypeFlags.Formula:
				SumFormulaRange(ref error, ref errorRow, BlockIndex, start, ValueOffset + start - Context.TopRow, length, ref sum, ref count);
				break;
			case ValueTypeFlags.SpillValue:
				SumSpillRange(ref error, ref errorRow, BlockIndex, start, 0, length, ref sum, ref count);
				break;
			}
		}

		/// <summary>
		/// Sums the numbers among count rows from sheet row start that satisfy op against criteria,
		/// with matched set to how many were added. Only number, mixed, formula and spill windows
		/// can contribute; others return 0 with matched 0.
		/// </summary>
		internal double SumIf(int start, int count, CompareOp op, double criteria, out int matched)
		{
			ValueTypeFlags kind = currentKind;
			if (kind != ValueTypeFlags.Number)
			{
				if (kind != ValueTypeFlags.Mixed)
				{
					if (kind != ValueTypeFlags.Formula)
					{
						if (kind != ValueTypeFlags.SpillValue)
						{
							matched = 0;
							return 0.0;
						}
						return SumSpillIf(BlockIndex, start, ValueOffset + start - Context.TopRow, count, op, criteria, out matched);
					}
					return SumFormulaIf(BlockIndex, start, ValueOffset + start - Context.TopRow, count, op, criteria, out matched);
				}
				return SumMixedIf(start, count, op, criteria, out matched);
			}
			return SumNumericIf(ValueOffset + start - Context.TopRow, count, op, criteria, out matched);
		}

		/// <summary>
		/// Criteria sum over count consecutive positions of Store.Numbers from offset. Comparisons
		/// use the plain double operators, whereas MarkNumbers and CountNumbers go through
		/// NumericHelper.CompareDoubles. Each operator has its own loop, so op is tested once
		/// rather than per cell.
		/// </summary>
		internal double SumNumericIf(int offset, int count, CompareOp op, double criteria, out int matched)
		{
			double sum = 0.0;
			matched = 0;
			switch (op)
			{
			case CompareOp.EqualsTo:
				for (int i = 0; i < count; i++)
				{
					double number = Store.Numbers[offset + i];
					if (number == criteria)
					{
						sum += number;
						matched++;
					}
				}
				break;
			case CompareOp.NotEqualsTo:
				for (int i = 0; i < count; i++)
				{
					double number = Store.Numbers[offset + i];
					if (number != criteria)
					{
						sum += number;
						matched++;
					}
				}
				break;
			case CompareOp.GreaterThan:
				for (int i = 0; i < count; i++)
				{
					double number = Store.Numbers[offset + i];
					if (number > criteria)
					{
						sum += number;
						matched++;
					}
				}
				break;
			case CompareOp.GreaterThanOrEqualsTo:
				for (int i = 0; i < count; i++)
				{
					double number = Store.Numbers[offset + i];
					if (number >= criteria)
					{
						sum += number;
						matched++;
					}
				}
				break;
			case CompareOp.LessThan:
				for (int i = 0; i < count; i++)
				{
					double number = Store.Numbers[offset + i];
					if (number < criteria)
					{
						sum += number;
						matched++;
					}
				}
				break;
			case CompareOp.LessThanOrEqualsTo:
				for (int i = 0; i < count; i++)
				{
					double number = Store.Numbers[offset + i];
					if (number <= criteria)
					{
						sum += number;
						matched++;
					}
				}
				break;
			}
			return sum;
		}

		/// <summary>
		/// Formula criteria sum: each result is fetched by sheet row and store position, and only
		/// number results are compared; text results are not converted.
		/// </summary>
		internal double SumFormulaIf(int runIndex, int row, int offset, int count, CompareOp op, double criteria, out int matched)
		{
			double sum = 0.0;
			matched = 0;
			for (int i = 0; i < count; i++)
			{
				int position = offset + i;
				CellValue4 cell = Store.GetFormulaResult(row + i, position, false, false, false);
				if (cell.Kind == ValueKind2.Number && CriteriaEvaluator.CompareNumbers(op, cell.NumberValue, criteria))
				{
					sum += cell.NumberValue;
					matched++;
				}
			}
			return sum;
		}

		/// <summary>
		/// Spill criteria sum: GetArrayValues returns chunks of values for the rows, or null when
		/// there are none, and only number items are compared.
		/// </summary>
		internal double SumSpillIf(int runIndex, int row, int offset, int count, CompareOp op, double criteria, out int matched)
		{
			double sum = 0.0;
			matched = 0;
			ValueTuple<int, CalcValue[]>[] chunks = Store.GetArrayValues(row, count, false);
			if (chunks == null)
			{
				return sum;
			}
			foreach (ValueTuple<int, CalcValue[]> chunk in chunks)
			{
				for (int i = 0; i < chunk.Item2.Length; i++)
				{
					CalcValue value = chunk.Item2[i];
					if (value.Type == ValueKind2.Number && CriteriaEvaluator.CompareNumbers(op, value.NumberValue, criteria))
					{
						sum += value.NumberValue;
						matched++;
					}
				}
			}
			return sum;
		}

		/// <summary>
		/// Reads count formula results from sheet row start into a new array indexed from 0; rows
		/// without a number stay 0. The first error result is stored with its array index and ends
		/// the read.
		/// </summary>
		public double[] ReadNumbers(int start, int count, ref CalcError error, ref int errorIndex)
		{
			double[] array = new double[count];
			int offset = ValueOffset + start - Context.TopRow;
			for (int i = 0; i < count; i++)
			{
				// With an error already known, reading stops at its index, so an error is replaced
				// only by one found earlier.
				if (error != CalcError.None && i >= errorIndex)
				{
					break;
				}
				CellValue4 cell = Store.GetFormulaResult(start + i, offset + i, false, false, false);
				if (cell.Kind == ValueKind2.Number)
				{
					array[i] = cell.NumberValue;
				}
				else if (cell.Kind == ValueKind2.Error)
				{
					// For an error result NumberValue holds the error code.
					error = (CalcError)(int)cell.NumberValue;
					errorIndex = i;
					break;
				}
			}
			return array;
		}

		public double[] ReadSpillNumbers(int start, int count, ref CalcError error, ref int errorIndex)
		{
			// Rows not covered by any chunk keep 0, and no chunks at all give an array of zeros.
			double[] array = new double[count];
			ValueTuple<int, CalcValue[]>[] chunks = Store.GetArrayValues(start, count, false);
			if (chunks == null)
			{
				return array;
			}
			foreach (ValueTuple<int, CalcValue[]> chunk in chunks)
			{
				for (int i = 0; i < chunk.Item2.Length; i++)
				{
					// Item1 is a sheet row, so chunk positions are taken relative to start to
					// give the array index.
					int index = chunk.Item1 - start + i;
					if (error != CalcError.None && index >= errorIndex)
					{
						// The break leaves only this chunk; later chunks stop at their first item
						// whose index reaches errorIndex.
						break;
					}
					CalcValue value = chunk.Item2[i];
					if (value.Type == ValueKind2.Number)
					{
						array[index] = value.NumberValue;
					}
					else if (value.Type == ValueKind2.Error)
					{
						error = value.ErrorValue;
						errorIndex = index;
						break;
					}
				}
			}
			return array;
		}

		/// <summary>
		/// Criteria sum across the runs met from sheet row start over count rows. Each number,
		/// formula or spill run adds its clipped part through the matching helper; other runs and
		/// gaps are passed over, so start 0 and count 10 with one number run [2,5) sum rows 2 to 4
		/// only.
		/// </summary>
		internal double SumMixedIf(int start, int count, CompareOp op, double criteria, out int matched)
		{
			double result = 0.0;
			matched = 0;
			int runIndex = Store.FindRunIndex(start);
			if (runIndex < 0)
			{
				return result;
			}
			RangeShift run = Store.Runs[runIndex];
			int end = start + count;
			// The first run found may begin after start; the rows before it are a gap.
			if (start < run.OldStart)
			{
				start = run.OldStart;
			}
			while (start < end)
			{
				if (run.Target == ValueTypeFlags.Number || run.Target == ValueTypeFlags.Formula || run.Target == ValueTypeFlags.SpillValue)
				{
					int offset = start - run.OldStart + run.NewStart;
					int stop = Math.Min(run.OldEnd, end);
					switch (run.Target)
					{
					case ValueTypeFlags.Number:
					{
						result += SumNumericIf(offset, stop - start, op, criteria, out int partial);
						matched += partial;
						break;
					}
					case ValueTypeFlags.Formula:
					{
						result += SumFormulaIf(runIndex, start, offset, stop - start, op, criteria, out int partial);
						matched += partial;
						break;
					}
					case ValueTypeFlags.SpillValue:
					{
						result += SumSpillIf(runIndex, start, offset, stop - start, op, criteria, out int partial);
						matched += partial;
						break;
					}
					}
				}
				runIndex++;
				if (runIndex >= Store.RunCount)
				{
					break;
				}
				run = Store.Runs[runIndex];
				// The walk continues at the next run's first row, and the while test ends it once
				// that row is at or past end.
				start = run.OldStart;
			}
			return result;
		}

		/// <summary>
		/// Mixed form of ReadNumbers with array index row - start. Number runs are copied and
		/// formula runs read per cell; text, logical and user-defined runs and gaps leave zeros. An
		/// error run stops the whole read, replacing the known error only when its first row in the
		/// window is earlier.
		/// </summary>
		private double[] ReadMixedNumbers(int start, int count, ref CalcError error, ref int errorIndex)
		{
			double[] array = new double[count];
			int firstRun = Store.FindRunIndex(start);
			if (firstRun < 0)
			{
				return array;
			}
			for (int i = firstRun; i < Store.RunCount; i++)
			{
				RangeShift run = Store.Runs[i];
				if (run.OldStart >= start + count)
				{
					break;
				}
				// Once an error is known, runs starting at or after its index cannot change the
				// result.
				if (error != CalcError.None && run.OldStart - start >= errorIndex)
				{
					break;
				}
				if (run.Target == ValueTypeFlags.Number)
				{
					int row = Math.Max(start, run.OldStart);
					for (int stop = Math.Min(start + count, run.OldEnd); row < stop; row++)
					{
						array[row - start] = Store.Numbers[row - run.OldStart + run.NewStart];
					}
					continue;
				}
				if (run.Target == ValueTypeFlags.Error)
				{
					int row = Math.Max(start, run.OldStart);
					if (error != CalcError.None && row - start >= errorIndex)
					{
						break;
					}
					error = Store.Errors[row - run.OldStart + run.NewStart];
					errorIndex = row - start;
					break;
				}
				if (run.Target == ValueTypeFlags.UserDefined)
				{
					continue;
				}
				if (run.Target == ValueTypeFlags.Formula)
				{
					int row = Math.Max(start, run.OldStart);
					for (int stop = Math.Min(start + count, run.OldEnd); row < stop; row++)
					{
						if (error != CalcError.None && row - start >= errorIndex)
						{
							break;
						}
						int offset = row - run.OldStart + run.NewStart;
						CellValue4 cell = Store.GetFormulaResult(row, offset, false, false, false);
						if (cell.Kind == ValueKind2.Number)
						{
							array[row - start] = cell.NumberValue;
						}
						else if (cell.Kind == ValueKind2.Error)
						{
							error = (CalcError)(int)cell.NumberValue;
							errorIndex = row - start;
							break;
						}
					}
				}
			}
			return array;
		}

		/// <summary>
		/// Counts cells among count rows from sheet row start whose type is in types. Single-type
		/// windows answer in one step, all or none. For text, the whole Text flag counts every
		/// cell; when only some Text bits are set, each cell is counted when its emptiness equals
		/// the EmptyText bit, so with EmptyText only empty strings count and without it only
		/// non-empty ones.
		/// </summary>
		internal int CountKind(int start, int count, CriteriaTypeFlags types)
		{
			switch (currentKind)
			{
			case ValueTypeFlags.Number:
				if ((types & CriteriaTypeFlags.Number) == CriteriaTypeFlags.Number)
				{
					return count;
				}
				break;
			case ValueTypeFlags.Text:
				if ((types & CriteriaTypeFlags.Text) == CriteriaTypeFlags.Text)
				{
					return count;
				}
				if ((types & CriteriaTypeFlags.Text) != 0)
				{
					bool emptyText = (types & CriteriaTypeFlags.EmptyText) == CriteriaTypeFlags.EmptyText;
					int matched = 0;
					int[] textIds = Store.TextIds;
					SharedStringSink strings = Strings;
					int offset = ValueOffset + start - Context.TopRow;
					for (int i = 0; i < count; i++)
					{
						if (strings.IsEmpty(textIds[offset + i]) == emptyText)
						{
							matched++;
						}
					}
					return matched;
				}
				break;
			case ValueTypeFlags.Logical:
				if ((types & CriteriaTypeFlags.Logical) == CriteriaTypeFlags.Logical)
				{
					return count;
				}
				break;
			case ValueTypeFlags.Mixed:
				return CountMixedKind(start, count, types);
			case ValueTypeFlags.Error:
				if ((types & CriteriaTypeFlags.Error) == CriteriaTypeFlags.Error)
				{
					return count;
				}
				break;
			case ValueTypeFlags.Formula:
				return CountFormulaKind(BlockIndex, start, ValueOffset + start - Context.TopRow, count, types);
			case ValueTypeFlags.SpillValue:
				return CountSpillKind(BlockIndex, start, ValueOffset + start - Context.TopRow, count, types);
			// An empty window counts every row when Empty is requested.
			case ValueTypeFlags.None:
				if ((types & CriteriaTypeFlags.Empty) == CriteriaTypeFlags.Empty)
				{
					return count;
				}
				break;
			case ValueTypeFlags.UserDefined:
				if ((types & CriteriaTypeFlags.UserDefined) == CriteriaTypeFlags.UserDefined)
				{
					return count;
				}
				break;
			}
			return 0;
		}

		/// <summary>
		/// Counts cells among count rows from sheet row start that satisfy op against criteria,
		/// whose runtime type (double, string, Regex, bool or CalcError) picks the comparison. A
		/// criteria type that cannot apply to the window's type counts nothing, and a user-defined
		/// window sets error to #VALUE and counts 0.
		/// </summary>
		internal int CountMatching(int start, int count, CompareOp op, object criteria, InvariantFormats formats, ref CalcError error)
		{
			switch (currentKind)
			{
			case ValueTypeFlags.Number:
				if (criteria is double)
				{
					return CountNumbers(ValueOffset + start - Context.TopRow, count, op, (double)criteria);
				}
				break;
			case ValueTypeFlags.Text:
				return CountTexts(ValueOffset + start - Context.TopRow, count, op, criteria, formats);
			case ValueTypeFlags.Logical:
				if (criteria is bool)
				{
					return CountLogicals(ValueOffset + start - Context.TopRow, count, op, (bool)criteria);
				}
				break;
			case ValueTypeFlags.Mixed:
				return CountMixedMatching(start, count, op, criteria, formats);
			case ValueTypeFlags.Error:
				if (criteria is CalcError)
				{
					return CountErrors(ValueOffset + start - Context.TopRow, count, op, (CalcError)criteria);
				}
				break;
			case ValueTypeFlags.Formula:
				return CountFormulaMatching(BlockIndex, start, ValueOffset + start - Context.TopRow, count, op, criteria, formats);
			case ValueTypeFlags.SpillValue:
				return CountSpillMatching(BlockIndex, start, ValueOffset + start - Context.TopRow, count, op, criteria, formats);
			case ValueTypeFlags.UserDefined:
				error = CalcError.Value;
				break;
			}
			return 0;
		}

		/// <summary>
		/// Returns a new RangeSet holding each sheet row of ranges whose cell satisfies op against
		/// criteria, each added as a one-row span. ranges is only read. Windows of other types, or
		/// criteria that cannot apply, give an empty set.
		/// </summary>
		internal RangeSet ApplyCriteria(RangeSet ranges, CompareOp op, object criteria, InvariantFormats formats)
		{
			RangeSet result = new RangeSet();
			int shift = ValueOffset - Context.TopRow;
			switch (currentKind)
			{
			case ValueTypeFlags.Number:
				if (criteria is double)
				{
					foreach (IndexSpan span in (IEnumerable<IndexSpan>)ranges)
					{
						MarkNumbers(result, span.Start, span.Start + shift, span.Length, op, (double)criteria);
					}
				}
				break;
			case ValueTypeFlags.Text:
				foreach (IndexSpan span in (IEnumerable<IndexSpan>)ranges)
				{
					MarkTexts(result, span.Start, span.Start + shift, span.Length, op, criteria, formats);
				}
				break;
			case ValueTypeFlags.Logical:
				if (criteria is bool)
				{
					foreach (IndexSpan span in (IEnumerable<IndexSpan>)ranges)
					{
						MarkLogicals(result, span.Start, span.Start + shift, span.Length, op, (bool)criteria);
					}
				}
				break;
			case ValueTypeFlags.Mixed:
				foreach (IndexSpan span in (IEnumerable<IndexSpan>)ranges)
				{
					MarkMixed(result, span.Start, span.Length, op, criteria, formats);
				}
				break;
			case ValueTypeFlags.Error:
				if (criteria is CalcError)
				{
					foreach (IndexSpan span in (IEnumerable<IndexSpan>)ranges)
					{
						MarkErrors(result, span.Start, span.Start + shift, span.Length, op, (CalcError)criteria);
					}
				}
				break;
			case ValueTypeFlags.Formula:
				foreach (IndexSpan span in (IEnumerable<IndexSpan>)ranges)
				{
					MarkFormulas(result, BlockIndex, span.Start, span.Start + shift, span.Length, op, criteria, formats);
				}
				break;
			case ValueTypeFlags.SpillValue:
				foreach (IndexSpan span in (IEnumerable<IndexSpan>)ranges)
				{
					MarkSpills(result, BlockIndex, span.Start, span.Start + shift, span.Length, op, criteria, formats);
				}
				break;
			}
			return result;
		}

		/// <summary>
		/// Returns count values from sheet row start as doubles. Number windows copy straight from
		/// Store.Numbers. An error window reports its first row's error at index 0, replacing a
		/// known error unless that one is already at index 0. Text, logical and empty windows give
		/// zeros.
		/// </summary>
		internal double[] ToDoubleArray(int start, int count, ref CalcError error, ref int errorIndex)
		{
			switch (Kind)
			{
			case ValueTypeFlags.Number:
			{
				double[] array = new double[count];
				int sourceIndex = ValueOffset + start - Context.TopRow;
				Array.Copy(Store.Numbers, sourceIndex, array, 0, count);
				return array;
			}
			case ValueTypeFlags.Error:
				if (error == CalcError.None || errorIndex > 0)
				{
					error = Store.Errors[ValueOffset + start - Context.TopRow];
					errorIndex = 0;
				}
				break;
			case ValueTypeFlags.Mixed:
				return ReadMixedNumbers(start, count, ref error, ref errorIndex);
			case ValueTypeFlags.Formula:
				return ReadNumbers(start, count, ref error, ref errorIndex);
			case ValueTypeFlags.SpillValue:
				return ReadSpillNumbers(start, count, ref error, ref errorIndex);
			}
			return new double[count];
		}

		/// <summary>
		/// Adds to result each of count rows from row whose number at position offset + i satisfies
		/// op, with comparisons through NumericHelper.CompareDoubles.
		/// </summary>
		private void MarkNumbers(RangeSet result, int row, int offset, int count, CompareOp op, double criteria)
		{
			double[] numbers = Store.Numbers;
			switch (op)
			{
			case CompareOp.EqualsTo:
				for (int i = 0; i < count; i++)
				{
					if (NumericHelper.CompareDoubles(numbers[offset + i], criteria) == 0)
					{
						result.Add(row + i, 1, true);
					}
				}
				break;
			case CompareOp.NotEqualsTo:
				for (int i = 0; i < count; i++)
				{
					if (NumericHelper.CompareDoubles(numbers[offset + i], criteria) != 0)
					{
						result.Add(row + i, 1, true);
					}
				}
				break;
			case CompareOp.GreaterThan:
				for (int i = 0; i < count; i++)
				{
					if (NumericHelper.CompareDoubles(numbers[offset + i], criteria) > 0)
					{
						result.Add(row + i, 1, true);
					}
				}
				break;
			case CompareOp.GreaterThanOrEqualsTo:
				for (int i = 0; i < count; i++)
				{
					if (NumericHelper.CompareDoubles(numbers[offset + i], criteria) >= 0)
					{
						result.Add(row + i, 1, true);
					}
				}
				break;
			case CompareOp.LessThan:
				for (int i = 0; i < count; i++)
				{
					if (NumericHelper.CompareDoubles(numbers[offset + i], criteria) < 0)
					{
						result.Add(row + i, 1, true);
					}
				}
				break;
			case CompareOp.LessThanOrEqualsTo:
				for (int i = 0; i < count; i++)
				{
					if (NumericHelper.CompareDoubles(numbers[offset + i], criteria) <= 0)
					{
						result.Add(row + i, 1, true);
					}
				}
				break;
			}
		}

		/// <summary>
		/// Counting twin of MarkNumbers with the same CompareDoubles rules.
		/// </summary>
		private int CountNumbers(int offset, int count, CompareOp op, double criteria)
		{
			int matched = 0;
			double[] numbers = Store.Numbers;
			switch (op)
			{
			case CompareOp.EqualsTo:
				for (int i = 0; i < count; i++)
				{
					if (NumericHelper.CompareDoubles(numbers[offset + i], criteria) == 0)
					{
						matched++;
					}
				}
				break;
			case CompareOp.NotEqualsTo:
				for (int i = 0; i < count; i++)
				{
					if (NumericHelper.CompareDoubles(numbers[offset + i], criteria) != 0)
					{
						matched++;
					}
				}
				break;
			case CompareOp.GreaterThan:
				for (int i = 0; i < count; i++)
				{
					if (NumericHelper.CompareDoubles(numbers[offset + i], criteria) > 0)
					{
						matched++;
					}
				}
				break;
			case CompareOp.GreaterThanOrEqualsTo:
				for (int i = 0; i < count; i++)
				{
					if (NumericHelper.CompareDoubles(numbers[offset + i], criteria) >= 0)
					{
						matched++;
					}
				}
				break;
			case CompareOp.LessThan:
				for (int i = 0; i < count; i++)
				{
					if (NumericHelper.CompareDoubles(numbers[offset + i], criteria) < 0)
					{
						matched++;
					}
				}
				break;
			case CompareOp.LessThanOrEqualsTo:
				for (int i = 0; i < count; i++)
				{
					if (NumericHelper.CompareDoubles(numbers[offset + i], criteria) <= 0)
					{
						matched++;
					}
				}
				break;
			}
			return matched;
		}

		/// <summary>
		/// Marks rows whose text satisfies the criteria. Equal texts share a string-table id, so
		/// each id's outcome is worked out once per call in matches and reused for repeats. String
		/// criteria go to MatchText for equality tests and to CompareStrings for ordering; a Regex
		/// is matched directly.
		/// </summary>
		private void MarkTexts(RangeSet result, int row, int offset, int count, CompareOp op, object criteria, InvariantFormats formats)
		{
			int[] textIds = Store.TextIds;
			SharedStringSink strings = Strings;
			if (criteria is string criteriaText)
			{
				Dictionary<int, bool> matches = new Dictionary<int, bool>();
				for (int i = 0; i < count; i++)
				{
					int textId = textIds[offset + i];
					bool isMatch = false;
					if (!matches.TryGetValue(textId, out isMatch))
					{
						string text = strings.GetString(textId);
						if (op == CompareOp.EqualsTo || op == CompareOp.NotEqualsTo)
						{
							if (CriteriaEvaluator.MatchText(text, op, criteria, formats))
							{
								isMatch = true;
							}
						}
						else if (CriteriaEvaluator.CompareStrings(op, text, criteriaText))
						{
							isMatch = true;
						}
						matches.Add(textId, isMatch);
					}
					if (isMatch)
					{
						result.Add(row + i, 1, true);
					}
				}
			}
			else if (criteria is System.Text.RegularExpressions.Regex regex)
			{
				Dictionary<int, bool> matches = new Dictionary<int, bool>();
				for (int i = 0; i < count; i++)
				{
					int textId = textIds[offset + i];
					bool isMatch = false;
					if (!matches.TryGetValue(textId, out isMatch))
					{
						string input = strings.GetString(textId);
						if (regex.IsMatch(input))
						{
							isMatch = true;
						}
						matches.Add(textId, isMatch);
					}
					if (isMatch)
					{
						result.Add(row + i, 1, true);
					}
				}
			}
			else
			{
				// A number criterion applies to text only as an equality test against text that
				// parses as a number.
				if (!(criteria is double criteriaNumber) || op != CompareOp.EqualsTo)
				{
					return;
				}
				// Parsed numbers are kept per text id in the book's cache under this fixed key, so
				// they carry over between calls and cursors while the cache keeps the entry. Text
				// that fails to parse is stored as NaN and is skipped.
				string key = "{67201EF9-6B45-4EF0-BE83-109643E74235}";
				Dictionary<int, double> parsedNumbers = Cache.GetValue<Dictionary<int, double>>(key);
				if (parsedNumbers == null)
				{
					parsedNumbers = new Dictionary<int, double>();
					Cache.TryAddValue(key, parsedNumbers);
				}
				for (int i = 0; i < count; i++)
				{
					int textId = textIds[offset + i];
					double value;
					if (!parsedNumbers.TryGetValue(textId, out value))
					{
						if (!ValueConversion.TryParseNumber(strings.GetString(textId), out value, formats))
						{
							value = double.NaN;
						}
						parsedNumbers.Add(textId, value);
					}
					if (!double.IsNaN(value) && NumericHelper.CompareDoubles(value, criteriaNumber) == 0)
					{
						result.Add(row + i, 1, true);
					}
				}
			}
		}

		/// <summary>
		/// Counting twin of MarkTexts without the per-id memo; a number criterion goes through
		/// MatchNumericText instead of the cached parse.
		/// </summary>
		private int CountTexts(int offset, int count, CompareOp op, object criteria, InvariantFormats formats)
		{
			int matched = 0;
			int[] textIds = Store.TextIds;
			SharedStringSink strings = Strings;
			if (criteria is string criteriaText)
			{
				for (int i = 0; i < count; i++)
				{
					string text = strings.GetString(textIds[offset + i]);
					if (op == CompareOp.EqualsTo || op == CompareOp.NotEqualsTo)
					{
						if (CriteriaEvaluator.MatchText(text, op, criteria, formats))
						{
							matched++;
						}
					}
					else if (CriteriaEvaluator.CompareStrings(op, text, criteriaText))
					{
						matched++;
					}
				}
			}
			else if (criteria is System.Text.RegularExpressions.Regex regex)
			{
				for (int i = 0; i < count; i++)
				{
					string input = strings.GetString(textIds[offset + i]);
					if (regex.IsMatch(input))
					{
						matched++;
					}
				}
			}
			else if (criteria is double && op == CompareOp.EqualsTo)
			{
				double criteriaNumber = (double)criteria;
				for (int i = 0; i < count; i++)
				{
					string text = strings.GetString(textIds[offset + i]);
					if (CriteriaEvaluator.MatchNumericText(op, text, criteriaNumber, formats))
					{
						matched++;
					}
				}
			}
			return matched;
		}

		/// <summary>
		/// Marks rows whose logical satisfies op against criteria; positions and rows advance
		/// together.
		/// </summary>
		private void MarkLogicals(RangeSet result, int row, int offset, int count, CompareOp op, bool criteria)
		{
			BitArray logicals = Store.Logicals;
			for (int i = 0; i < count; i++)
			{
				if (CriteriaEvaluator.CompareLogicals(op, logicals[offset + i], criteria))
				{
					result.Add(row + i, 1, true);
				}
			}
		}

		/// <summary>
		/// Counting twin of MarkLogicals.
		/// </summary>
		private int CountLogicals(int offset, int count, CompareOp op, bool criteria)
		{
			int matched = 0;
			BitArray logicals = Store.Logicals;
			for (int i = 0; i < count; i++)
			{
				if (CriteriaEvaluator.CompareLogicals(op, logicals[offset + i], criteria))
				{
					matched++;
				}
			}
			return matched;
		}

		/// <summary>
		/// Marks rows whose stored error satisfies op against criteria.
		/// </summary>
		private void MarkErrors(RangeSet result, int row, int offset, int count, CompareOp op, CalcError criteria)
		{
			CalcError[] errors = Store.Errors;
			for (int i = 0; i < count; i++)
			{
				if (CriteriaEvaluator.CompareErrors(op, errors[offset + i], criteria))
				{
					result.Add(row + i, 1, true);
				}
			}
		}

		/// <summary>
		/// Counting twin of MarkErrors.
		/// </summary>
		private int CountErrors(int offset, int count, CompareOp op, CalcError criteria)
		{
			int matched = 0;
			CalcError[] errors = Store.Errors;
			for (int i = 0; i < count; i++)
			{
				if (CriteriaEvaluator.CompareErrors(op, errors[offset + i], criteria))
				{
					matched++;
				}
			}
			return matched;
		}

		/// <summary>
		/// Marks rows whose formula result satisfies the criteria. NumberValue carries the number,
		/// the text id, a logical as zero or non-zero, or the error code, depending on the result's
		/// Kind. Text results with string criteria go through CompareStrings for every operator,
		/// whereas MarkTexts sends equality tests to MatchText.
		/// </summary>
		private void MarkFormulas(RangeSet result, int runIndex, int row, int offset, int count, CompareOp op, object criteria, InvariantFormats formats)
		{
			SharedStringSink strings = Strings;
			for (int i = 0; i < count; i++)
			{
				CellValue4 cell = Store.GetFormulaResult(row + i, offset + i, false, false, false);
				if (cell.Kind == ValueKind2.Number)
				{
					if (criteria is double && CriteriaEvaluator.CompareNumbers(op, cell.NumberValue, (double)criteria))
					{
						result.Add(row + i, 1, true);
					}
				}
				else if (cell.Kind == ValueKind2.Text)
				{
					if (criteria is string criteriaText)
					{
						int textId = (int)cell.NumberValue;
						string text = strings.GetString(textId);
						if (CriteriaEvaluator.CompareStrings(op, text, criteriaText))
						{
							result.Add(row + i, 1, true);
						}
					}
					else if (criteria is System.Text.RegularExpressions.Regex regex)
					{
						int textId = (int)cell.NumberValue;
						string input = strings.GetString(textId);
						if (regex.IsMatch(input))
						{
							result.Add(row + i, 1, true);
						}
					}
					else if (criteria is double && op == CompareOp.EqualsTo)
					{
						int textId = (int)cell.NumberValue;
						string text = strings.GetString(textId);
						if (CriteriaEvaluator.MatchNumericText(op, text, (double)criteria, formats))
						{
							result.Add(row + i, 1, true);
						}
					}
				}
				else if (cell.Kind == ValueKind2.Logical)
				{
					if (criteria is bool && CriteriaEvaluator.CompareLogicals(op, cell.NumberValue != 0.0, (bool)criteria))
					{
						result.Add(row + i, 1, true);
					}
				}
				else if (cell.Kind == ValueKind2.Error && criteria is CalcError && CriteriaEvaluator.CompareErrors(op, (CalcError)(int)cell.NumberValue, (CalcError)criteria))
				{
					result.Add(row + i, 1, true);
				}
			}
		}

		/// <summary>
		/// Spill form of MarkFormulas: items come in chunks from GetArrayValues, each a first sheet
		/// row plus consecutive values, so item i lies on chunk.Item1 + i; text is read through
		/// CalcValue.GetText.
		/// </summary>
		private void MarkSpills(RangeSet result, int runIndex, int row, int offset, int count, CompareOp op, object criteria, InvariantFormats formats)
		{
			ValueTuple<int, CalcValue[]>[] chunks = Store.GetArrayValues(row, count, false);
			if (chunks == null)
			{
				return;
			}
			foreach (ValueTuple<int, CalcValue[]> chunk in chunks)
			{
				for (int i = 0; i < chunk.Item2.Length; i++)
				{
					// row is reused to hold the current chunk's first row.
					row = chunk.Item1;
					CalcValue value = chunk.Item2[i];
					if (value.Type == ValueKind2.Number)
					{
						if (criteria is double && CriteriaEvaluator.CompareNumbers(op, value.NumberValue, (double)criteria))
						{
							result.Add(row + i, 1, true);
						}
					}
					else if (value.Type == ValueKind2.Text)
					{
						if (criteria is string criteriaText)
						{
							string text = value.GetText(Context.Sheet3.Book);
							if (CriteriaEvaluator.CompareStrings(op, text, criteriaText))
							{
								result.Add(row + i, 1, true);
							}
						}
						else if (criteria is System.Text.RegularExpressions.Regex regex)
						{
							string input = value.GetText(Context.Sheet3.Book);
							if (regex.IsMatch(input))
							{
								result.Add(row + i, 1, true);
							}
						}
						else if (criteria is double && op == CompareOp.EqualsTo)
						{
							string text = value.GetText(Context.Sheet3.Book);
							if (CriteriaEvaluator.MatchNumericText(op, text, (double)criteria, formats))
							{
								result.Add(row + i, 1, true);
							}
						}
					}
					else if (value.Type == ValueKind2.Logical)
					{
						if (criteria is bool && CriteriaEvaluator.CompareLogicals(op, value.LogicalValue, (bool)criteria))
						{
							result.Add(row + i, 1, true);
						}
					}
					else if (value.Type == ValueKind2.Error && criteria is CalcError && CriteriaEvaluator.CompareErrors(op, value.ErrorValue, (CalcError)criteria))
					{
						result.Add(row + i, 1, true);
					}
				}
			}
		}

		/// <summary>
		/// Formula form of the type count used by CountKind: each result's kind is checked against
		/// types, with the same all-or-some rule for text and Empty results counted when Empty is
		/// requested.
		/// </summary>
		private int CountFormulaKind(int runIndex, int row, int offset, int count, CriteriaTypeFlags types)
		{
			int matched = 0;
			SharedStringSink strings = Strings;
			for (int i = 0; i < count; i++)
			{
				CellValue4 cell = Store.GetFormulaResult(row + i, offset + i, false, false, false);
				ValueKind2 kind = cell.Kind;
				if (kind == ValueKind2.Number)
				{
					if ((types & CriteriaTypeFlags.Number) == CriteriaTypeFlags.Number)
					{
						matched++;
					}
				}
				else if (kind == ValueKind2.Text)
				{
					if ((types & CriteriaTypeFlags.Text) == CriteriaTypeFlags.Text)
					{
						matched++;
					}
					else if ((types & CriteriaTypeFlags.Text) != 0)
					{
						bool emptyText = (types & CriteriaTypeFlags.EmptyText) == CriteriaTypeFlags.EmptyText;
						// For a text result GetInt gives the string-table id.
						int textId = cell.GetInt();
						if (strings.IsEmpty(textId) == emptyText)
						{
							matched++;
						}
					}
				}
				else if (kind == ValueKind2.UserDefined)
				{
					if ((types & CriteriaTypeFlags.UserDefined) == CriteriaTypeFlags.UserDefined)
					{
						matched++;
					}
				}
				else if (kind == ValueKind2.Logical)
				{
					if ((types & CriteriaTypeFlags.Logical) == CriteriaTypeFlags.Logical)
					{
						matched++;
					}
				}
				else if (kind == ValueKind2.Error)
				{
					if ((types & CriteriaTypeFlags.Error) == CriteriaTypeFlags.Error)
					{
						matched++;
					}
				}
				else if (kind == ValueKind2.Empty && (types & CriteriaTypeFlags.Empty) == CriteriaTypeFlags.Empty)
				{
					matched++;
				}
			}
			return matched;
		}

		/// <summary>
		/// Counting twin of MarkFormulas, except that string equality tests go through MatchText
		/// here.
		/// </summary>
		private int CountFormulaMatching(int runIndex, int row, int offset, int count, CompareOp op, object criteria, InvariantFormats formats)
		{
			int matched = 0;
			SharedStringSink strings = Strings;
			for (int i = 0; i < count; i++)
			{
				CellValue4 cell = Store.GetFormulaResult(row + i, offset + i, false, false, false);
				switch (cell.Kind)
				{
				case ValueKind2.Number:
					if (criteria is double && CriteriaEvaluator.CompareNumbers(op, cell.NumberValue, (double)criteria))
					{
						matched++;
					}
					break;
				case ValueKind2.Text:
					if (criteria is string criteriaText)
					{
						int textId = (int)cell.NumberValue;
						string text = strings.GetString(textId);
						if (op == CompareOp.EqualsTo || op == CompareOp.NotEqualsTo)
						{
							if (CriteriaEvaluator.MatchText(text, op, criteria, formats))
							{
								matched++;
							}
						}
						else if (CriteriaEvaluator.CompareStrings(op, text, criteriaText))
						{
							matched++;
						}
					}
					else if (criteria is System.Text.RegularExpressions.Regex regex)
					{
						int textId = (int)cell.NumberValue;
						string input = strings.GetString(textId);
						if (regex.IsMatch(input))
						{
							matched++;
						}
					}
					else if (criteria is double && op == CompareOp.EqualsTo)
					{
						int textId = (int)cell.NumberValue;
						string text = strings.GetString(textId);
						if (CriteriaEvaluator.MatchNumericText(op, text, (double)criteria, formats))
						{
							matched++;
						}
					}
					break;
				case ValueKind2.Logical:
					if (criteria is bool && CriteriaEvaluator.CompareLogicals(op, cell.NumberValue != 0.0, (bool)criteria))
					{
						matched++;
					}
					break;
				case ValueKind2.Error:
					if (criteria is CalcError && CriteriaEvaluator.CompareErrors(op, (CalcError)(int)cell.NumberValue, (CalcError)criteria))
					{
						matched++;
					}
					break;
				}
			}
			return matched;
		}

		/// <summary>
		/// Spill form of the type count. Rows covered by no chunk are empty; with no chunks at all
		/// every row is, so all count rows count when Empty is requested.
		/// </summary>
		private int CountSpillKind(int runIndex, int row, int offset, int count, CriteriaTypeFlags types)
		{
			int matched = 0;
			ValueTuple<int, CalcValue[]>[] chunks = Store.GetArrayValues(row, count, false);
			if (chunks == null)
			{
				if ((types & CriteriaTypeFlags.Empty) == CriteriaTypeFlags.Empty)
				{
					return count;
				}
				return 0;
			}
			foreach (ValueTuple<int, CalcValue[]> chunk in chunks)
			{
				for (int i = 0; i < chunk.Item2.Length; i++)
				{
					CalcValue value = chunk.Item2[i];
					ValueKind2 kind = value.Type;
					if (kind == ValueKind2.Number)
					{
						if ((types & CriteriaTypeFlags.Number) == CriteriaTypeFlags.Number)
						{
							matched++;
						}
					}
					else if (kind == ValueKind2.Text)
					{
						if ((types & CriteriaTypeFlags.Text) == CriteriaTypeFlags.Text)
						{
							matched++;
						}
						else if ((types & CriteriaTypeFlags.Text) != 0)
						{
							bool emptyText = (types & CriteriaTypeFlags.EmptyText) == CriteriaTypeFlags.EmptyText;
							// Empty text is found by comparing the resolved string with
							// string.Empty.
							if (value.GetText(Context.Sheet3.Book) == string.Empty == emptyText)
							{
								matched++;
							}
						}
					}
					else if (kind == ValueKind2.UserDefined)
					{
						if ((types & CriteriaTypeFlags.UserDefined) == CriteriaTypeFlags.UserDefined)
						{
							matched++;
						}
					}
					else if (kind == ValueKind2.Logical)
					{
						if ((types & CriteriaTypeFlags.Logical) == CriteriaTypeFlags.Logical)
						{
							matched++;
						}
					}
					else if (kind == ValueKind2.Error)
					{
						if ((types & CriteriaTypeFlags.Error) == CriteriaTypeFlags.Error)
						{
							matched++;
						}
					}
					else if (kind == ValueKind2.Empty && (types & CriteriaTypeFlags.Empty) == CriteriaTypeFlags.Empty)
					{
						matched++;
					}
				}
			}
			if ((types & CriteriaTypeFlags.Empty) == CriteriaTypeFlags.Empty)
			{
				// Uncovered rows are added when Empty is requested: the gaps before each chunk and
				// after the last. Rows 10 to 19 with chunks at row 12 (3 items) and row 17 (1
				// item) add 2 + 2 + 2 = 6. The arithmetic relies on chunks in ascending row order
				// without overlap.
				int next = row;
				foreach (ValueTuple<int, CalcValue[]> chunk in chunks)
				{
					matched += chunk.Item1 - next;
					next = chunk.Item1 + chunk.Item2.Length;
				}
				matched += row + count - next;
			}
			return matched;
		}

		/// <summary>
		/// Counting twin of MarkSpills; no chunks count 0, since empty rows never satisfy a
		/// criteria value.
		/// </summary>
		private int CountSpillMatching(int runIndex, int row, int offset, int count, CompareOp op, object criteria, InvariantFormats formats)
		{
			int matched = 0;
			ValueTuple<int, CalcValue[]>[] chunks = Store.GetArrayValues(row, count, false);
			if (chunks == null)
			{
				return 0;
			}
			foreach (ValueTuple<int, CalcValue[]> chunk in chunks)
			{
				for (int i = 0; i < chunk.Item2.Length; i++)
				{
					CalcValue value = chunk.Item2[i];
					if (value.Type == ValueKind2.Number)
					{
						if (criteria is double && CriteriaEvaluator.CompareNumbers(op, value.NumberValue, (double)criteria))
						{
							matched++;
						}
					}
					else if (value.Type == ValueKind2.Text)
					{
						if (criteria is string criteriaText)
						{
							string text = value.GetText(Context.Sheet3.Book);
							if (op == CompareOp.EqualsTo || op == CompareOp.NotEqualsTo)
							{
								if (CriteriaEvaluator.MatchText(text, op, criteria, formats))
								{
									matched++;
								}
							}
							else if (CriteriaEvaluator.CompareStrings(op, text, criteriaText))
							{
								matched++;
							}
						}
						else if (criteria is System.Text.RegularExpressions.Regex regex)
						{
							string input = value.GetText(Context.Sheet3.Book);
							if (regex.IsMatch(input))
							{
								matched++;
							}
						}
						else if (criteria is double && op == CompareOp.EqualsTo)
						{
							string text = value.GetText(Context.Sheet3.Book);
							if (CriteriaEvaluator.MatchNumericText(op, text, (double)criteria, formats))
							{
								matched++;
							}
						}
					}
					else if (value.Type == ValueKind2.Logical)
					{
						if (criteria is bool && CriteriaEvaluator.CompareLogicals(op, value.LogicalValue, (bool)criteria))
						{
							matched++;
						}
					}
					else if (value.Type == ValueKind2.Error && criteria is CalcError && CriteriaEvaluator.CompareErrors(op, value.ErrorValue, (CalcError)criteria))
					{
						matched++;
					}
				}
			}
			return matched;
		}

		/// <summary>
		/// Mixed form of ApplyCriteria for count rows from sheet row row: each run overlapping the
		/// span is handed, clipped, to the helper for its type. A number criterion also tests text
		/// runs for numeric text, a string or Regex tests text runs, bool logical runs and
		/// CalcError error runs; formula and spill runs are tested for all four, and gaps are not
		/// visited.
		/// </summary>
		private void MarkMixed(RangeSet result, int row, int count, CompareOp op, object criteria, InvariantFormats formats)
		{
			int runIndex = Store.FindRunIndex(row);
			if (runIndex < 0)
			{
				return;
			}
			RangeShift run = Store.Runs[runIndex];
			int end = row + count;
			if (row < run.OldStart)
			{
				row = run.OldStart;
			}
			while (row < end)
			{
				int offset = row - run.OldStart + run.NewStart;
				int stop = Math.Min(run.OldEnd, end);
				if (criteria is double)
				{
					switch (run.Target)
					{
					case ValueTypeFlags.Number:
						MarkNumbers(result, row, offset, stop - row, op, (double)criteria);
						break;
					case ValueTypeFlags.Text:
						MarkTexts(result, row, offset, stop - row, op, criteria, formats);
						break;
					case ValueTypeFlags.Formula:
						MarkFormulas(result, runIndex, row, offset, stop - row, op, criteria, formats);
						break;
					case ValueTypeFlags.SpillValue:
						MarkSpills(result, runIndex, row, offset, stop - row, op, criteria, formats);
						break;
					}
				}
				else if (criteria is string || criteria is System.Text.RegularExpressions.Regex)
				{
					switch (run.Target)
					{
					case ValueTypeFlags.Text:
						MarkTexts(result, row, offset, stop - row, op, criteria, formats);
						break;
					case ValueTypeFlags.Formula:
						MarkFormulas(result, runIndex, row, offset, stop - row, op, criteria, formats);
						break;
					case ValueTypeFlags.SpillValue:
						MarkSpills(result, runIndex, row, offset, stop - row, op, criteria, formats);
						break;
					}
				}
				else if (criteria is bool)
				{
					switch (run.Target)
					{
					case ValueTypeFlags.Logical:
						MarkLogicals(result, row, offset, stop - row, op, (bool)criteria);
						break;
					case ValueTypeFlags.Formula:
						MarkFormulas(result, runIndex, row, offset, stop - row, op, criteria, formats);
						break;
					case ValueTypeFlags.SpillValue:
						MarkSpills(result, runIndex, row, offset, stop - row, op, criteria, formats);
						break;
					}
				}
				else if (criteria is CalcError)
				{
					switch (run.Target)
					{
					case ValueTypeFlags.Error:
						MarkErrors(result, row, offset, stop - row, op, (CalcError)criteria);
						break;
					case ValueTypeFlags.Formula:
						MarkFormulas(result, runIndex, row, offset, stop - row, op, criteria, formats);
						break;
					case ValueTypeFlags.SpillValue:
						MarkSpills(result, runIndex, row, offset, stop - row, op, criteria, formats);
						break;
					}
				}
				runIndex++;
				if (runIndex >= Store.RunCount)
				{
					break;
				}
				run = Store.Runs[runIndex];
				row = run.OldStart;
			}
		}

		/// <summary>
		/// Mixed form of the type count that also counts rows between runs as empty when Empty is
		/// requested. Rows 0 to 9 with a number run [2,4) and a text run [6,8), asking for Empty
		/// and Number, give 2 leading empty rows, 2 numbers, 2 empty rows between the runs, nothing
		/// for the text and 2 trailing empty rows: 8 in all.
		/// </summary>
		private int CountMixedKind(int row, int count, CriteriaTypeFlags types)
		{
			int matched = 0;
			int runIndex = Store.FindRunIndex(row);
			if (runIndex < 0)
			{
				// No run at or after row, so every row is empty.
				if ((types & CriteriaTypeFlags.Empty) == CriteriaTypeFlags.Empty)
				{
					return count;
				}
				return 0;
			}
			RangeShift run = Store.Runs[runIndex];
			int end = row + count;
			if (row < run.OldStart)
			{
				if ((types & CriteriaTypeFlags.Empty) == CriteriaTypeFlags.Empty)
				{
					matched += run.OldStart - row;
				}
				row = run.OldStart;
			}
			while (row < end)
			{
				// Part of this run inside the window.
				int length = Math.Min(run.OldEnd, end) - row;
				bool finished;
				if (run.Target == ValueTypeFlags.Number)
				{
					if ((types & CriteriaTypeFlags.Number) == CriteriaTypeFlags.Number)
					{
						matched += length;
					}
				}
				else if (run.Target == ValueTypeFlags.Text)
				{
					if ((types & CriteriaTypeFlags.Text) == CriteriaTypeFlags.Text)
					{
						matched += length;
					}
					else if ((types & CriteriaTypeFlags.Text) != 0)
					{
						bool emptyText = (types & CriteriaTypeFlags.EmptyText) == CriteriaTypeFlags.EmptyText;
						int[] textIds = Store.TextIds;
						SharedStringSink strings = Strings;
						for (int i = 0; i < length; i++)
						{
							int textId = textIds[row + i - run.OldStart + run.NewStart];
							if (strings.IsEmpty(textId) == emptyText)
							{
								matched++;
							}
						}
					}
				}
				else if (run.Target == ValueTypeFlags.Logical)
				{
					if ((types & CriteriaTypeFlags.Logical) == CriteriaTypeFlags.Logical)
					{
						matched += length;
					}
				}
				else if (run.Target == ValueTypeFlags.Error)
				{
					if ((types & CriteriaTypeFlags.Error) == CriteriaTypeFlags.Error)
					{
						matched += length;
					}
				}
				else if (run.Target == ValueTypeFlags.UserDefined)
				{
					if ((types & CriteriaTypeFlags.UserDefined) == CriteriaTypeFlags.UserDefined)
					{
						matched += length;
					}
				}
				else if (run.Target == ValueTypeFlags.Formula)
				{
					matched += CountFormulaKind(runIndex, row, row - run.OldStart + run.NewStart, length, types);
				}
				else if (run.Target == ValueTypeFlags.SpillValue)
				{
					matched += CountSpillKind(runIndex, row, row - run.OldStart + run.NewStart, length, types);
				}
				runIndex++;
				finished = false;
				if (runIndex >= Store.RunCount)
				{
					finished = true;
				}
				else
				{
					run = Store.Runs[runIndex];
					if (run.OldStart >= end)
					{
						finished = true;
					}
				}
				// After the last run inside the window, the rows from its end to the window's end
				// are empty.
				if (finished)
				{
					if ((types & CriteriaTypeFlags.Empty) == CriteriaTypeFlags.Empty && end > row + length)
					{
						matched += end - (row + length);
					}
					break;
				}
				// Rows between this run's end and the next run's start are empty.
				if ((types & CriteriaTypeFlags.Empty) == CriteriaTypeFlags.Empty)
				{
					matched += run.OldStart - (row + length);
				}
				row = run.OldStart;
			}
			return matched;
		}

		/// <summary>
		/// Counting twin of MarkMixed with the same choice of run types per criteria type.
		/// </summary>
		private int CountMixedMatching(int row, int count, CompareOp op, object criteria, InvariantFormats formats)
		{
			int matched = 0;
			int runIndex = Store.FindRunIndex(row);
			if (runIndex < 0)
			{
				return 0;
			}
			RangeShift run = Store.Runs[runIndex];
			int end = row + count;
			if (row < run.OldStart)
			{
				row = run.OldStart;
			}
			while (row < end)
			{
				int offset = row - run.OldStart + run.NewStart;
				int stop = Math.Min(run.OldEnd, end);
				if (criteria is double)
				{
					switch (run.Target)
					{
					case ValueTypeFlags.Number:
						matched += CountNumbers(offset, stop - row, op, (double)criteria);
						break;
					case ValueTypeFlags.Text:
						matched += CountTexts(offset, stop - row, op, criteria, formats);
						break;
					case ValueTypeFlags.Formula:
						matched += CountFormulaMatching(runIndex, row, offset, stop - row, op, criteria, formats);
						break;
					case ValueTypeFlags.SpillValue:
						matched += CountSpillMatching(runIndex, row, offset, stop - row, op, criteria, formats);
						break;
					}
				}
				else if (criteria is string || criteria is System.Text.RegularExpressions.Regex)
				{
					switch (run.Target)
					{
					case ValueTypeFlags.Text:
						matched += CountTexts(offset, stop - row, op, criteria, formats);
						break;
					case ValueTypeFlags.Formula:
						matched += CountFormulaMatching(runIndex, row, offset, stop - row, op, criteria, formats);
						break;
					case ValueTypeFlags.SpillValue:
						matched += CountSpillMatching(runIndex, row, offset, stop - row, op, criteria, formats);
						break;
					}
				}
				else if (criteria is bool)
				{
					switch (run.Target)
					{
					case ValueTypeFlags.Logical:
						matched += CountLogicals(offset, stop - row, op, (bool)criteria);
						break;
					case ValueTypeFlags.Formula:
						matched += CountFormulaMatching(runIndex, row, offset, stop - row, op, criteria, formats);
						break;
					case ValueTypeFlags.SpillValue:
						matched += CountSpillMatching(runIndex, row, offset, stop - row, op, criteria, formats);
						break;
					}
				}
				else if (criteria is CalcError)
				{
					switch (run.Target)
					{
					case ValueTypeFlags.Error:
						matched += CountErrors(offset, stop - row, op, (CalcError)criteria);
						break;
					case ValueTypeFlags.Formula:
						matched += CountFormulaMatching(runIndex, row, offset, stop - row, op, criteria, formats);
						break;
					case ValueTypeFlags.SpillValue:
						matched += CountSpillMatching(runIndex, row, offset, stop - row, op, criteria, formats);
						break;
					}
				}
				runIndex++;
				if (runIndex >= Store.RunCount)
				{
					break;
				}
				run = Store.Runs[runIndex];
				row = run.OldStart;
			}
			return matched;
		}

		/// <summary>
		/// Largest value among count rows from relative index start, with NaN meaning nothing
		/// contributed. Text counts as 0, and logicals as 0 or 1, only with includeText; otherwise
		/// such windows give NaN. An error window records its error when none is known and returns
		/// NaN. A number window starts from double.MinValue, so count 0 returns that value.
		/// </summary>
		internal double MaxValue(ref CalcError error, int start, int count, bool includeText)
		{
			switch (Kind)
			{
			case ValueTypeFlags.Number:
			{
				double max = double.MinValue;
				// start is already relative to TopRow here, so it is added to ValueOffset
				// directly.
				int offset = ValueOffset + start;
				for (int i = 0; i < count; i++)
				{
					double number = Store.Numbers[offset + i];
					if (max < number)
					{
						max = number;
					}
				}
				return max;
			}
			case ValueTypeFlags.Text:
				if (includeText)
				{
					return 0.0;
				}
				break;
			case ValueTypeFlags.Logical:
				// A logical window's maximum is 1 if any TRUE is present, else 0.
				if (includeText)
				{
					double result = 0.0;
					int offset = ValueOffset + start;
					for (int i = 0; i < count; i++)
					{
						if (Store.Logicals[offset + i])
						{
							result = 1.0;
							break;
						}
					}
					return result;
				}
				break;
			case ValueTypeFlags.Error:
				if (error == CalcError.None)
				{
					error = Store.Errors[ValueOffset + start];
				}
				return double.NaN;
			case ValueTypeFlags.Mixed:
				return MaxMixedValue(ref error, start, count, includeText);
			case ValueTypeFlags.Formula:
				// Formula and spill readers take sheet rows, hence TopRow + start.
				return MaxFormulaValue(ref error, BlockIndex, Context.TopRow + start, ValueOffset + start, count, includeText);
			case ValueTypeFlags.SpillValue:
				return MaxSpillValue(ref error, Context.TopRow + start, count, includeText);
			}
			return double.NaN;
		}

		/// <summary>
		/// Mirror of MaxValue: a number window starts from double.MaxValue, and a logical window's
		/// minimum is 0 if any FALSE is present, else 1.
		/// </summary>
		internal double MinValue(ref CalcError error, int start, int count, bool includeText)
		{
			switch (Kind)
			{
			case ValueTypeFlags.Number:
			{
				double min = double.MaxValue;
				int offset = ValueOffset + start;
				for (int i = 0; i < count; i++)
				{
					double number = Store.Numbers[offset + i];
					if (min > number)
					{
						min = number;
					}
				}
				return min;
			}
			case ValueTypeFlags.Text:
				if (includeText)
				{
					return 0.0;
				}
				break;
			case ValueTypeFlags.Logical:
				if (includeText)
				{
					double result = 1.0;
					int offset = ValueOffset + start;
					for (int i = 0; i < count; i++)
					{
						if (!Store.Logicals[offset + i])
						{
							result = 0.0;
							break;
						}
					}
					return result;
				}
				break;
			case ValueTypeFlags.Error:
				if (error == CalcError.None)
				{
					error = Store.Errors[ValueOffset + start];
				}
				return double.NaN;
			case ValueTypeFlags.Mixed:
				return MinMixedValue(ref error, start, count, includeText);
			case ValueTypeFlags.Formula:
				return MinFormulaValue(ref error, BlockIndex, Context.TopRow + start, ValueOffset + start, count, includeText);
			case ValueTypeFlags.SpillValue:
				return MinSpillValue(ref error, Context.TopRow + start, count, includeText);
			}
			return double.NaN;
		}

		/// <summary>
		/// Formula search for FindFirstOfKind: start and end are inclusive relative indices,
		/// scanned forward when start &lt;= end and backward otherwise, and the relative index of
		/// the first result of the kind is returned.
		/// </summary>
		private int FindFormulaOfKind(ValueKind2 kind, int start, int end, out CalcValue value)
		{
			value = default(CalcValue);
			if (start <= end)
			{
				for (int i = start; i <= end; i++)
				{
					CellValue4 cell = Store.GetFormulaResult(Context.TopRow + i, ValueOffset + i, false, false, false);
					if (cell.Kind == ValueKind2.Number)
					{
						if (kind == ValueKind2.Number)
						{
							value.NumberValue = cell.NumberValue;
							return i;
						}
					}
					else if (cell.Kind == ValueKind2.Text)
					{
						if (kind == ValueKind2.Text)
						{
							value.TextIndex = (int)cell.NumberValue;
							return i;
						}
					}
					else if (cell.Kind == ValueKind2.Logical)
					{
						if (kind == ValueKind2.Logical)
						{
							value.LogicalValue = cell.NumberValue != 0.0;
							return i;
						}
					}
					else if (cell.Kind == ValueKind2.Error && kind == ValueKind2.Error)
					{
						value.ErrorValue = (CalcError)(int)cell.NumberValue;
						return i;
					}
				}
			}
			else
			{
				for (int i = start; i >= end; i--)
				{
					CellValue4 cell = Store.GetFormulaResult(Context.TopRow + i, ValueOffset + i, false, false, false);
					if (cell.Kind == ValueKind2.Number)
					{
						if (kind == ValueKind2.Number)
						{
							value.NumberValue = cell.NumberValue;
							return i;
						}
					}
					else if (cell.Kind == ValueKind2.Text)
					{
						if (kind == ValueKind2.Text)
						{
							value.TextIndex = (int)cell.NumberValue;
							return i;
						}
					}
					else if (cell.Kind == ValueKind2.Logical)
					{
						if (kind == ValueKind2.Logical)
						{
							value.LogicalValue = cell.NumberValue != 0.0;
							return i;
						}
					}
					else if (cell.Kind == ValueKind2.Error && kind == ValueKind2.Error)
					{
						value.ErrorValue = (CalcError)(int)cell.NumberValue;
						return i;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Formula value lookup. start and end are store positions, [start, end), and row is the
		/// sheet row at position start, so position index lies on row index - start + row; exact
		/// hits return that row, while fallbacks are recorded as index - ValueOffset +
		/// Context.TopRow. A text target is an exact hit only for results of the same character
		/// length.
		/// </summary>
		private int FindFormulaValueIndex(CalcValue value, int row, int start, int end, int matchMode = 0, bool forward = true)
		{
			SharedStringSink strings = Strings;
			int targetLength = 0;
			int result = -1;
			object best = null;
			if (value.Type == ValueKind2.Text)
			{
				targetLength = value.TextValue.Length;
			}
			for (int i = start; i < end; i++)
			{
				int index = (forward ? i : (end - 1 - i + start));
				CellValue4 cell = Store.GetFormulaResult(index - start + row, index, false, false, false);
				// Empty target: the first empty result wins. In mode -1 numbers, as
				// current-culture ToString text, and texts compete for the largest
				// case-insensitive string; a TRUE result returns at once, and a FALSE one becomes
				// best and stops later numbers and texts from replacing it.
				if (value.Type == ValueKind2.Empty)
				{
					if (cell.Kind == ValueKind2.Empty)
					{
						return index - start + row;
					}
					if (matchMode == -1)
					{
						if (cell.Kind == ValueKind2.Number)
						{
							if (!(best is bool))
							{
								string text = cell.NumberValue.ToString();
								if (best == null || string.Compare(text, (string)best, StringComparison.OrdinalIgnoreCase) > 0)
								{
									best = text;
									result = index - ValueOffset + Context.TopRow;
								}
							}
						}
						else if (cell.Kind == ValueKind2.Text)
						{
							if (!(best is bool))
							{
								int textId = cell.GetInt();
								string text = strings.GetString(textId);
								if (best == null || string.Compare(text, (string)best, StringComparison.OrdinalIgnoreCase) > 0)
								{
									best = text;
									result = index - ValueOffset + Context.TopRow;
								}
							}
						}
						else if (cell.Kind == ValueKind2.Logical)
						{
							if (cell.NumberValue != 0.0)
							{
								return index - start + row;
							}
							best = !(cell.NumberValue == 0.0);
							result = index - ValueOffset + Context.TopRow;
						}
					}
					continue;
				}
				if (cell.Kind == ValueKind2.Number && value.Type == ValueKind2.Number)
				{
					if (value.NumberValue == cell.NumberValue)
					{
						return index - start + row;
					}
					if (matchMode == 1 && cell.NumberValue > value.NumberValue)
					{
						if (best == null || cell.NumberValue < (double)best)
						{
							best = cell.NumberValue;
							result = index - ValueOffset + Context.TopRow;
						}
					}
					else if (matchMode == -1 && cell.NumberValue < value.NumberValue && (best == null || cell.NumberValue > (double)best))
					{
						best = cell.NumberValue;
						result = index - ValueOffset + Context.TopRow;
					}
				}
				else if (cell.Kind == ValueKind2.Text && value.Type == ValueKind2.Text)
				{
					int textId = cell.GetInt();
					string text = strings.GetString(textId);
					int length = text.Length;
					if (length == targetLength)
					{
						int comparison = string.Compare(value.TextValue, text, StringComparison.OrdinalIgnoreCase);
						if (comparison == 0)
						{
							return index - start + row;
						}
						if (matchMode == 1 && comparison > 0)
						{
							if (best == null || string.Compare(text, (string)best, StringComparison.OrdinalIgnoreCase) < 0)
							{
								best = text;
								result = index - ValueOffset + Context.TopRow;
							}
						}
						else if (matchMode == -1 && comparison < 0 && (best == null || string.Compare(text, (string)best, StringComparison.OrdinalIgnoreCase) > 0))
						{
							best = text;
							result = index - ValueOffset + Context.TopRow;
						}
					}
					else
					{
						if (matchMode == 1 && length > targetLength)
						{
							if (best == null || string.Compare(text, (string)best, StringComparison.OrdinalIgnoreCase) < 0)
							{
								best = text;
								result = index - ValueOffset + Context.TopRow;
							}
							continue;
						}
						if (matchMode == -1 && length < targetLength && (best == null || string.Compare(text, (string)best, StringComparison.OrdinalIgnoreCase) > 0))
						{
							best = text;
							result = index - ValueOffset + Context.TopRow;
						}
					}
				}
				else
				{
					if (cell.Kind != ValueKind2.Logical || value.Type != ValueKind2.Logical)
					{
						continue;
					}
					if (value.LogicalValue && cell.NumberValue != 0.0 || !value.LogicalValue && cell.NumberValue == 0.0)
					{
						return index - start + row;
					}
					if (matchMode == 1 && cell.NumberValue != 0.0 && !value.LogicalValue)
					{
						return index - ValueOffset + Context.TopRow;
					}
					if (matchMode == -1 && cell.NumberValue == 0.0 && value.LogicalValue)
					{
						return index - ValueOffset + Context.TopRow;
					}
				}
			}
			// result stays -1 unless mode 1 or -1 recorded a fallback.
			if (matchMode != 0)
			{
				return result;
			}
			return -1;
		}

		/// <summary>
		/// Regex search over formula results at positions [start, end), where row is the sheet row
		/// of position start; only text results are tested and the hit's sheet row is returned.
		/// </summary>
		private int FindFormulaMatch(System.Text.RegularExpressions.Regex pattern, int row, int start, int end, bool forward = true)
		{
			SharedStringSink strings = Strings;
			for (int i = start; i < end; i++)
			{
				int index = (forward ? i : (end - 1 - i + start));
				CellValue4 cell = Store.GetFormulaResult(index - start + row, index, false, false, false);
				if (cell.Kind == ValueKind2.Text)
				{
					string input = strings.GetString((int)cell.NumberValue);
					if (pattern.IsMatch(input))
					{
						return index - start + row;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Converts the formula result at a relative index into a CalcValue by unpacking
		/// NumberValue according to the result kind; other kinds give the default value.
		/// </summary>
		public CalcValue GetFormulaValue(int index)
		{
			CellValue4 cell = Store.GetFormulaResult(Context.TopRow + index, ValueOffset + index, false, false, false);
			CalcValue result = default(CalcValue);
			switch (cell.Kind)
			{
			case ValueKind2.Number:
				result.NumberValue = cell.NumberValue;
				break;
			case ValueKind2.Text:
				result.TextIndex = (int)cell.NumberValue;
				break;
			case ValueKind2.Logical:
				result.LogicalValue = cell.NumberValue != 0.0;
				break;
			case ValueKind2.Error:
				result.ErrorValue = (CalcError)(int)cell.NumberValue;
				break;
			case ValueKind2.UserDefined:
				result.UserIndex = (int)cell.NumberValue;
				break;
			}
			return result;
		}

		/// <summary>
		/// Same conversion as GetFormulaValue for an explicit sheet row and store position, as the
		/// mixed walkers need.
		/// </summary>
		public CalcValue GetValueAtPosition(int runIndex, int row, int offset)
		{
			CellValue4 cell = Store.GetFormulaResult(row, offset, false, false, false);
			CalcValue result = default(CalcValue);
			switch (cell.Kind)
			{
			case ValueKind2.Number:
				result.NumberValue = cell.NumberValue;
				break;
			case ValueKind2.Text:
				result.TextIndex = (int)cell.NumberValue;
				break;
			case ValueKind2.Logical:
				result.LogicalValue = cell.NumberValue != 0.0;
				break;
			case ValueKind2.Error:
				result.ErrorValue = (CalcError)(int)cell.NumberValue;
				break;
			case ValueKind2.UserDefined:
				result.UserIndex = (int)cell.NumberValue;
				break;
			}
			return result;
		}

		/// <summary>
		/// Reads one formula result as a number. true means handled: a number, or an error or, when
		/// strict, a text or logical, both of which give value 0 and record an error only when none
		/// is known, #VALUE in the strict case. false means no number, e.g. an empty result, or
		/// text when not strict.
		/// </summary>
		private bool TryGetFormulaNumber(int runIndex, int row, int offset, ref CalcError error, bool strict, out double value)
		{
			CellValue4 cell = Store.GetFormulaResult(row, offset, false, false, false);
			if (cell.Kind == ValueKind2.Number)
			{
				value = cell.NumberValue;
				return true;
			}
			if (cell.Kind == ValueKind2.Error)
			{
				if (error == CalcError.None)
				{
					error = (CalcError)(int)cell.NumberValue;
				}
				value = 0.0;
				return true;
			}
			if (strict && (cell.Kind == ValueKind2.Text || cell.Kind == ValueKind2.Logical))
			{
				if (error == CalcError.None)
				{
					error = CalcError.Value;
				}
				value = 0.0;
				return true;
			}
			value = 0.0;
			return false;
		}

		/// <summary>
		/// Formula read used by GetNumber: numbers and logicals pass NumberValue through, text is
		/// parsed by TryParseText, and an error returns true with value 0 after recording its code
		/// when none is known.
		/// </summary>
		public bool TryGetNumberOrText(ref CalcError error, int index, out double value, InvariantFormats formats)
		{
			CellValue4 cell = Store.GetFormulaResult(Context.TopRow + index, ValueOffset + index, false, false, false);
			if (cell.Kind == ValueKind2.Number || cell.Kind == ValueKind2.Logical)
			{
				value = cell.NumberValue;
				return true;
			}
			if (cell.Kind == ValueKind2.Text)
			{
				int textId = (int)cell.NumberValue;
				return TryParseText(ref error, textId, out value, formats);
			}
			if (cell.Kind == ValueKind2.Error)
			{
				if (error == CalcError.None)
				{
					error = (CalcError)(int)cell.NumberValue;
				}
				value = 0.0;
				return true;
			}
			value = 0.0;
			return false;
		}

		/// <summary>
		/// Advances the saved iteration to the next number result, skipping others.
		/// </summary>
		public bool TryNextFormulaNumber(out double value)
		{
			while (iterPos < iterEnd)
			{
				RangeShift run = Store.Runs[iterRun];
				// The run at iterRun maps the position back to a sheet row; OldStart 10, NewStart
				// 40 and iterPos 43 give row 13.
				int row = run.OldStart + iterPos - run.NewStart;
				CellValue4 cell = Store.GetFormulaResult(row, iterPos, false, false, false);
				if (cell.Kind == ValueKind2.Number)
				{
					value = cell.NumberValue;
					iterPos++;
					return true;
				}
				iterPos++;
			}
			value = 0.0;
			return false;
		}

		/// <summary>
		/// Adds number results among count rows from row to sum and total, keeping the earliest
		/// error row. An array result contributes only its top-left element.
		/// </summary>
		private void SumFormulaRange(ref CalcError error, ref int errorRow, int runIndex, int row, int offset, int count, ref double sum, ref int total)
		{
			for (int i = 0; i < count; i++)
			{
				CellValue4 cell = Store.GetFormulaResult(row + i, offset + i, false, false, false);
				if (cell.Kind == ValueKind2.Number)
				{
					sum += cell.NumberValue;
					total++;
					continue;
				}
				if (cell.Kind == ValueKind2.Error)
				{
					if (error == CalcError.None || row + i < errorRow)
					{
						error = (CalcError)(int)cell.NumberValue;
						errorRow = row + i;
					}
					continue;
				}
				if (cell.Kind != ValueKind2.Array)
				{
					continue;
				}
				object first = null;
				CalcValue value = cell.Array[0, 0];
				if (value.Type == ValueKind2.Number)
				{
					first = value.NumberValue;
				}
				else if (value.Type == ValueKind2.Error)
				{
					first = value.ErrorValue;
				}
				if (first is double)
				{
					sum += (double)first;
					total++;
				}
				else if (first is CalcError && (error == CalcError.None || row + i < errorRow))
				{
					error = (CalcError)first;
					errorRow = row + i;
				}
			}
		}

		/// <summary>
		/// Largest formula result, starting from NaN for none; text counts as 0 and logicals as
		/// their 0 or 1 only with includeText. The first error ends the scan and returns the
		/// maximum so far, recording the error when none was known.
		/// </summary>
		private double MaxFormulaValue(ref CalcError error, int runIndex, int row, int offset, int count, bool includeText)
		{
			double max = double.NaN;
			for (int i = 0; i < count; i++)
			{
				CellValue4 cell = Store.GetFormulaResult(row + i, offset + i, false, false, false);
				if (cell.Kind == ValueKind2.Number)
				{
					if (double.IsNaN(max) || max < cell.NumberValue)
					{
						max = cell.NumberValue;
					}
				}
				else if (cell.Kind == ValueKind2.Text && includeText)
				{
					if (double.IsNaN(max) || max < 0.0)
					{
						max = 0.0;
					}
				}
				else if (cell.Kind == ValueKind2.Logical && includeText)
				{
					if (double.IsNaN(max) || max < cell.NumberValue)
					{
						max = cell.NumberValue;
					}
				}
				else if (cell.Kind == ValueKind2.Error)
				{
					if (error == CalcError.None)
					{
						error = (CalcError)(int)cell.NumberValue;
					}
					return max;
				}
			}
			return max;
		}

		/// <summary>
		/// Mirror of MaxFormulaValue for the smallest result.
		/// </summary>
		private double MinFormulaValue(ref CalcError error, int runIndex, int row, int offset, int count, bool includeText)
		{
			double min = double.NaN;
			for (int i = 0; i < count; i++)
			{
				CellValue4 cell = Store.GetFormulaResult(row + i, offset + i, false, false, false);
				if (cell.Kind == ValueKind2.Number)
				{
					if (double.IsNaN(min) || min > cell.NumberValue)
					{
						min = cell.NumberValue;
					}
				}
				else if (cell.Kind == ValueKind2.Text && includeText)
				{
					if (double.IsNaN(min) || min > 0.0)
					{
						min = 0.0;
					}
				}
				else if (cell.Kind == ValueKind2.Logical && includeText)
				{
					if (double.IsNaN(min) || min > cell.NumberValue)
					{
						min = cell.NumberValue;
					}
				}
				else if (cell.Kind == ValueKind2.Error)
				{
					if (error == CalcError.None)
					{
						error = (CalcError)(int)cell.NumberValue;
					}
					return min;
				}
			}
			return min;
		}

		/// <summary>
		/// Finds the first error result among count rows from row, with offset the store position
		/// of row. A known error limits the scan to rows before errorRow, so any error found is
		/// earlier and replaces it; returns whether one was found.
		/// </summary>
		public bool FindErrorInFormula(int runIndex, int row, int offset, int count, ref CalcError error, ref int errorRow)
		{
			int end;
			if (error == CalcError.None)
			{
				end = row + count;
			}
			else
			{
				end = Math.Min(row + count, errorRow);
			}
			// Constant gap between a row and its store position inside this run.
			int shift = offset - row;
			for (int i = row; i < end; i++)
			{
				CellValue4 cell = Store.GetFormulaResult(i, i + shift, false, false, false);
				if (cell.Kind == ValueKind2.Error)
				{
					error = (CalcError)(int)cell.NumberValue;
					errorRow = i;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Advances to the next result that is a number, text, logical or error, skipping the rest;
		/// text comes back as its string-table index.
		/// </summary>
		public bool TryNextFormulaValue(out CalcValue value)
		{
			value = default(CalcValue);
			while (iterPos < iterEnd)
			{
				RangeShift run = Store.Runs[iterRun];
				int row = run.OldStart + iterPos - run.NewStart;
				CellValue4 cell = Store.GetFormulaResult(row, iterPos, false, false, false);
				switch (cell.Kind)
				{
				case ValueKind2.Number:
					value.NumberValue = cell.NumberValue;
					iterPos++;
					return true;
				case ValueKind2.Text:
					value.TextIndex = (int)cell.NumberValue;
					iterPos++;
					return true;
				case ValueKind2.Logical:
					value.LogicalValue = cell.NumberValue != 0.0;
					iterPos++;
					return true;
				case ValueKind2.Error:
					value.ErrorValue = (CalcError)(int)cell.NumberValue;
					iterPos++;
					return true;
				default:
					iterPos++;
					break;
				}
			}
			return false;
		}

		/// <summary>
		/// Spill search for FindFirstOfKind: the inclusive block between start and end is read in
		/// one GetArrayValues call and scanned backward when start &gt; end; the result is the
		/// chunk's first row plus the item's index.
		/// </summary>
		private int FindSpillOfKind(ValueKind2 kind, int start, int end, out CalcValue value)
		{
			value = default(CalcValue);
			int low = Math.Min(start, end);
			int high = Math.Max(start, end);
			ValueTuple<int, CalcValue[]>[] chunks = Store.GetArrayValues(low, high - low + 1, false);
			if (chunks == null)
			{
				return -1;
			}
			for (int i = 0; i < chunks.Length; i++)
			{
				ValueTuple<int, CalcValue[]> chunk = ((start <= end) ? chunks[i] : chunks[chunks.Length - 1 - i]);
				for (int j = 0; j < chunk.Item2.Length; j++)
				{
					int index = ((start <= end) ? j : (chunk.Item2.Length - 1 - j));
					CalcValue item = chunk.Item2[index];
					if (item.Type == kind)
					{
						value = item;
						return index + chunk.Item1;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Spill value lookup over sheet rows [start, end), returning sheet rows (chunk.Item1 +
		/// item index). Text lengths are UTF-8 byte counts here, while FindFormulaValueIndex and
		/// FindValueIndex count characters, so texts that share a length there can differ here.
		/// </summary>
		private int FindSpillValueIndex(CalcValue value, int start, int end, int matchMode = 0, bool forward = true)
		{
			int count = end - start;
			ValueTuple<int, CalcValue[]>[] chunks = Store.GetArrayValues(start, count, false);
			if (chunks == null)
			{
				return -1;
			}
			int targetLength = 0;
			int result = -1;
			object best = null;
			if (value.Type == ValueKind2.Text)
			{
				targetLength = Encoding.UTF8.GetBytes(value.TextValue).Length;
			}
			for (int i = 0; i < chunks.Length; i++)
			{
				ValueTuple<int, CalcValue[]> chunk = (forward ? chunks[i] : chunks[chunks.Length - 1 - i]);
				// start is reused as the current chunk's first row.
				start = chunk.Item1;
				CalcValue[] items = chunk.Item2;
				for (int j = 0; j < items.Length; j++)
				{
					int index = (forward ? j : (items.Length - 1 - j));
					CalcValue item = items[index];
					if (value.Type == ValueKind2.Empty)
					{
						if (item.Type == ValueKind2.Empty)
						{
							return index + start;
						}
						if (matchMode == -1)
						{
							if (item.Type == ValueKind2.Number)
							{
								if (!(best is bool))
								{
									string text = item.NumberValue.ToString();
									if (best == null || string.Compare(text, (string)best, StringComparison.OrdinalIgnoreCase) > 0)
									{
										best = text;
										result = index + start;
									}
								}
							}
							else if (item.Type == ValueKind2.Text)
							{
								if (!(best is bool))
								{
									string text = item.GetText(Context.Sheet3.Book);
									if (best == null || string.Compare(text, (string)best, StringComparison.OrdinalIgnoreCase) > 0)
									{
										best = text;
										result = index + start;
									}
								}
							}
							else if (item.Type == ValueKind2.Logical)
							{
								if (item.LogicalValue)
								{
									return index + start;
								}
								best = item.LogicalValue;
								result = index + start;
							}
						}
						continue;
					}
					if (item.Type == ValueKind2.Number && value.Type == ValueKind2.Number)
					{
						if (value.NumberValue == item.NumberValue)
						{
							return index + start;
						}
						if (matchMode == 1 && item.NumberValue > value.NumberValue)
						{
							if (best == null || item.NumberValue < (double)best)
							{
								best = item.NumberValue;
								result = index + start;
							}
						}
						else if (matchMode == -1 && item.NumberValue < value.NumberValue && (best == null || item.NumberValue > (double)best))
						{
							best = item.NumberValue;
							result = index + start;
						}
						continue;
					}
					if (item.Type == ValueKind2.Text && value.Type == ValueKind2.Text)
					{
						string text = item.GetText(Context.Sheet3.Book);
						int length = Encoding.UTF8.GetBytes(text).Length;
						if (length == targetLength)
						{
							int comparison = string.Compare(value.TextValue, text, StringComparison.OrdinalIgnoreCase);
							if (comparison == 0)
							{
								return index + start;
							}
							if (matchMode == 1 && comparison > 0)
							{
								if (best == null || string.Compare(text, (string)best, StringComparison.OrdinalIgnoreCase) < 0)
								{
									best = text;
									result = index + start;
								}
							}
							else if (matchMode == -1 && comparison < 0 && (best == null || string.Compare(text, (string)best, StringComparison.OrdinalIgnoreCase) > 0))
							{
								best = text;
								result = index + start;
							}
						}
						else
						{
							if (matchMode == 1 && length > targetLength)
							{
								if (best == null || string.Compare(text, (string)best, StringComparison.OrdinalIgnoreCase) < 0)
								{
									best = text;
									result = index + start;
								}
								continue;
							}
							if (matchMode == -1 && length < targetLength && (best == null || string.Compare(text, (string)best, StringComparison.OrdinalIgnoreCase) > 0))
							{
								best = text;
								result = index + start;
							}
						}
						continue;
					}
					if (item.Type != ValueKind2.Logical || value.Type != ValueKind2.Logical)
					{
						continue;
					}
					if (value.LogicalValue == item.LogicalValue)
					{
						return index + start;
					}
					if (matchMode == 1 && item.LogicalValue && !value.LogicalValue)
					{
						return index + start;
					}
					if (matchMode == -1 && !item.LogicalValue && value.LogicalValue)
					{
						return index + start;
					}
				}
			}
			if (matchMode != 0)
			{
				return result;
			}
			return -1;
		}

		/// <summary>
		/// Regex search over spilled text in sheet rows [start, end), returning the hit's sheet
		/// row; backward order reverses both the chunks and the items in each.
		/// </summary>
		private int FindSpillMatch(System.Text.RegularExpressions.Regex pattern, int start, int end, bool forward = true)
		{
			int count = end - start;
			ValueTuple<int, CalcValue[]>[] chunks = Store.GetArrayValues(start, count, false);
			if (chunks == null)
			{
				return -1;
			}
			for (int i = 0; i < chunks.Length; i++)
			{
				ValueTuple<int, CalcValue[]> chunk = (forward ? chunks[i] : chunks[chunks.Length - 1 - i]);
				start = chunk.Item1;
				CalcValue[] items = chunk.Item2;
				for (int j = 0; j < items.Length; j++)
				{
					int index = (forward ? j : (items.Length - 1 - j));
					CalcValue item = items[index];
					if (item.Type == ValueKind2.Text)
					{
						string input = item.GetText(Context.Sheet3.Book);
						if (pattern.IsMatch(input))
						{
							return index + start;
						}
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Spilled value at one sheet row via a one-row GetArrayValues call; no chunk gives the
		/// default CalcValue.
		/// </summary>
		public CalcValue GetSpillValue(int row)
		{
			ValueTuple<int, CalcValue[]>[] chunks = Store.GetArrayValues(row, 1, false);
			if (chunks == null)
			{
				return default(CalcValue);
			}
			return chunks[0].Item2[0];
		}

		/// <summary>
		/// Spill counterpart of TryGetFormulaNumber with the same meaning of true and false.
		/// </summary>
		private bool TryGetSpillNumber(int row, ref CalcError error, bool strict, out double value)
		{
			CalcValue item = GetSpillValue(row);
			if (item.Type == ValueKind2.Number)
			{
				value = item.NumberValue;
				return true;
			}
			if (item.Type == ValueKind2.Error)
			{
				if (error == CalcError.None)
				{
					error = item.ErrorValue;
				}
				value = 0.0;
				return true;
			}
			if (strict && (item.Type == ValueKind2.Text || item.Type == ValueKind2.Logical))
			{
				if (error == CalcError.None)
				{
					error = CalcError.Value;
				}
				value = 0.0;
				return true;
			}
			value = 0.0;
			return false;
		}

		/// <summary>
		/// Spill read used by GetNumber: logicals give 1 or 0, text is parsed with TryParseNumeric,
		/// and an error returns true with value 0 after recording when none is known.
		/// </summary>
		public bool TryGetSpillCoerced(ref CalcError error, int index, out double value, InvariantFormats formats)
		{
			CalcValue item = GetSpillValue(Context.TopRow + index);
			if (item.Type == ValueKind2.Number)
			{
				value = item.NumberValue;
				return true;
			}
			if (item.Type == ValueKind2.Logical)
			{
				value = (item.LogicalValue ? 1 : 0);
				return true;
			}
			if (item.Type == ValueKind2.Text)
			{
				string numberText = item.GetText(Context.Sheet3.Book);
				return ValueConversion.TryParseNumeric(ref error, numberText, out value, formats);
			}
			if (item.Type == ValueKind2.Error)
			{
				if (error == CalcError.None)
				{
					error = item.ErrorValue;
				}
				value = 0.0;
				return true;
			}
			value = 0.0;
			return false;
		}

		/// <summary>
		/// Spill counterpart of TryNextFormulaNumber; each step makes one GetArrayValues call for a
		/// single row.
		/// </summary>
		public bool TryNextSpillNumber(out double value)
		{
			while (iterPos < iterEnd)
			{
				RangeShift run = Store.Runs[iterRun];
				int row = run.OldStart + iterPos - run.NewStart;
				CalcValue item = GetSpillValue(row);
				if (item.Type == ValueKind2.Number)
				{
					value = item.NumberValue;
					iterPos++;
					return true;
				}
				iterPos++;
			}
			value = 0.0;
			return false;
		}

		/// <summary>
		/// Adds the number items of the spilled rows to sum and total and keeps the earliest error
		/// row; rows without a chunk add nothing.
		/// </summary>
		private void SumSpillRange(ref CalcError error, ref int errorRow, int runIndex, int row, int offset, int count, ref double sum, ref int total)
		{
			ValueTuple<int, CalcValue[]>[] chunks = Store.GetArrayValues(row, count, false);
			if (chunks == null)
			{
				return;
			}
			foreach (ValueTuple<int, CalcValue[]> chunk in chunks)
			{
				row = chunk.Item1;
				CalcValue[] items = chunk.Item2;
				for (int i = 0; i < items.Length; i++)
				{
					CalcValue item = items[i];
					if (item.Type == ValueKind2.Number)
					{
						sum += item.NumberValue;
						total++;
					}
					else if (item.Type == ValueKind2.Error && (error == CalcError.None || row + i < errorRow))
					{
						error = item.ErrorValue;
						errorRow = row + i;
					}
				}
			}
		}

		/// <summary>
		/// Spill form of MaxFormulaValue, with logical items turned into 0 or 1 and the same stop
		/// at the first error.
		/// </summary>
		private double MaxSpillValue(ref CalcError error, int row, int count, bool includeText)
		{
			ValueTuple<int, CalcValue[]>[] chunks = Store.GetArrayValues(row, count, false);
			double max = double.NaN;
			if (chunks == null)
			{
				return max;
			}
			foreach (ValueTuple<int, CalcValue[]> chunk in chunks)
			{
				CalcValue[] items = chunk.Item2;
				for (int i = 0; i < items.Length; i++)
				{
					CalcValue item = items[i];
					if (item.Type == ValueKind2.Number)
					{
						if (double.IsNaN(max) || max < item.NumberValue)
						{
							max = item.NumberValue;
						}
					}
					else if (item.Type == ValueKind2.Text && includeText)
					{
						if (double.IsNaN(max) || max < 0.0)
						{
							max = 0.0;
						}
					}
					else if (item.Type == ValueKind2.Logical && includeText)
					{
						double logical = 0.0;
						if (item.LogicalValue)
						{
							logical = 1.0;
						}
						if (double.IsNaN(max) || max < logical)
						{
							max = logical;
						}
					}
					else if (item.Type == ValueKind2.Error)
					{
						if (error == CalcError.None)
						{
							error = item.ErrorValue;
						}
						return max;
					}
				}
			}
			return max;
		}

		/// <summary>
		/// Spill form of MinFormulaValue.
		/// </summary>
		private double MinSpillValue(ref CalcError error, int row, int count, bool includeText)
		{
			ValueTuple<int, CalcValue[]>[] chunks = Store.GetArrayValues(row, count, false);
			double min = double.NaN;
			if (chunks == null)
			{
				return min;
			}
			foreach (ValueTuple<int, CalcValue[]> chunk in chunks)
			{
				CalcValue[] items = chunk.Item2;
				for (int i = 0; i < items.Length; i++)
				{
					CalcValue item = items[i];
					if (item.Type == ValueKind2.Number)
					{
						if (double.IsNaN(min) || min > item.NumberValue)
						{
							min = item.NumberValue;
						}
					}
					else if (item.Type == ValueKind2.Text && includeText)
					{
						if (double.IsNaN(min) || min > 0.0)
						{
							min = 0.0;
						}
					}
					else if (item.Type == ValueKind2.Logical && includeText)
					{
						double logical = 0.0;
						if (item.LogicalValue)
						{
							logical = 1.0;
						}
						if (double.IsNaN(min) || min > logical)
						{
							min = logical;
						}
					}
					else if (item.Type == ValueKind2.Error)
					{
						if (error == CalcError.None)
						{
							error = item.ErrorValue;
						}
						return min;
					}
				}
			}
			return min;
		}

		/// <summary>
		/// Spill form of FindErrorInFormula: chunks starting at or after the limit are passed over
		/// and a known error's row bounds the scan.
		/// </summary>
		public bool FindSpillError(int row, int count, ref CalcError error, ref int errorRow)
		{
			int end;
			if (error == CalcError.None)
			{
				end = row + count;
			}
			else
			{
				end = Math.Min(row + count, errorRow);
			}
			ValueTuple<int, CalcValue[]>[] chunks = Store.GetArrayValues(row, count, false);
			if (chunks == null)
			{
				return false;
			}
			foreach (ValueTuple<int, CalcValue[]> chunk in chunks)
			{
				if (chunk.Item1 >= end)
				{
					break;
				}
				CalcValue[] items = chunk.Item2;
				for (int i = 0; i < items.Length; i++)
				{
					if (i + chunk.Item1 >= end)
					{
						break;
					}
					CalcValue item = items[i];
					if (item.Type == ValueKind2.Error)
					{
						error = item.ErrorValue;
						errorRow = i + chunk.Item1;
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Advances to the next spilled number, text, logical or error, skipping other items.
		/// </summary>
		public bool TryNextSpillValue(out CalcValue value)
		{
			value = default(CalcValue);
			while (iterPos < iterEnd)
			{
				RangeShift run = Store.Runs[iterRun];
				int row = run.OldStart + iterPos - run.NewStart;
				CalcValue item = GetSpillValue(row);
				if (item.Type == ValueKind2.Number || item.Type == ValueKind2.Text || item.Type == ValueKind2.Logical || item.Type == ValueKind2.Error)
				{
					value = item;
					iterPos++;
					return true;
				}
				iterPos++;
			}
			return false;
		}

		/// <summary>
		/// GetNumber for a Mixed window. The BlockIndex run is tried first, and another is searched
		/// for only when the row lies past its end. A row before the chosen run's start is in a gap
		/// and has no number. Text parses and logicals give 1 or 0; formula and spill results use
		/// the strict-aware readers, and error and user-defined runs reach the default and return
		/// false.
		/// </summary>
		private bool TryGetMixedNumber(ref CalcError error, int index, bool strict, out double value, InvariantFormats formats)
		{
			value = 0.0;
			int runIndex = BlockIndex;
			RangeShift run = Store.Runs[BlockIndex];
			int row = Context.TopRow + index;
			if (row >= run.OldEnd)
			{
				runIndex = Store.FindRunIndex(row);
				if (runIndex < 0)
				{
					return false;
				}
				run = Store.Runs[runIndex];
			}
			if (row < run.OldStart)
			{
				return false;
			}
			int offset = row - run.OldStart + run.NewStart;
			switch (run.Target)
			{
			case ValueTypeFlags.Number:
				value = Store.Numbers[offset];
				return true;
			case ValueTypeFlags.Text:
			{
				int textId = Store.TextIds[offset];
				return TryParseText(ref error, textId, out value, formats);
			}
			case ValueTypeFlags.Logical:
				value = ((!Store.Logicals[offset]) ? 0.0 : 1.0);
				return true;
			case ValueTypeFlags.Formula:
				return TryGetFormulaNumber(runIndex, row, offset, ref error, strict, out value);
			case ValueTypeFlags.SpillValue:
				return TryGetSpillNumber(row, ref error, strict, out value);
			default:
				return false;
			}
		}

		/// <summary>
		/// Maps a scalar value kind to the run type storing it; any other kind gives None.
		/// </summary>
		private static ValueTypeFlags ToValueTypeFlags(ValueKind2 kind)
		{
			switch (kind)
			{
			case ValueKind2.Number:
				return ValueTypeFlags.Number;
			case ValueKind2.Text:
				return ValueTypeFlags.Text;
			case ValueKind2.Logical:
				return ValueTypeFlags.Logical;
			case ValueKind2.Error:
				return ValueTypeFlags.Error;
			default:
				return ValueTypeFlags.None;
			}
		}

		/// <summary>
		/// Mixed form of FindFirstOfKind with start and end inclusive indices relative to TopRow,
		/// scanned forward when start &lt;= end. A run of the requested stored type answers with
		/// its first row in the window, or its last when backward, without reading further; formula
		/// and spill runs are read row by row, and other runs and gaps are passed over.
		/// </summary>
		private int FindMixedOfKind(ValueKind2 kind, int start, int end, out CalcValue value)
		{
			ValueTypeFlags flags = ToValueTypeFlags(kind);
			value = default(CalcValue);
			int runIndex = BlockIndex;
			RangeShift run = Store.Runs[runIndex];
			if (start <= end)
			{
				int first = Context.TopRow + start;
				int last = Context.TopRow + end;
				// The cached run is kept when it overlaps the window; otherwise the run at or
				// after the first row is searched for.
				if (first >= run.OldEnd || last < run.OldStart)
				{
					runIndex = Store.FindRunIndex(first);
					if (runIndex < 0)
					{
						return -1;
					}
					run = Store.Runs[runIndex];
				}
				while (true)
				{
					// A run starting after the window's last row ends the search.
					if (last < run.OldStart)
					{
						return -1;
					}
					if (first < run.OldEnd)
					{
						if (run.Target == flags)
						{
							int row = Math.Max(first, run.OldStart);
							int offset = row - run.OldStart + run.NewStart;
							switch (flags)
							{
							case ValueTypeFlags.Number:
								value.NumberValue = Store.Numbers[offset];
								break;
							case ValueTypeFlags.Text:
								value.TextIndex = Store.TextIds[offset];
								break;
							case ValueTypeFlags.Logical:
								value.LogicalValue = Store.Logicals[offset];
								break;
							case ValueTypeFlags.Error:
								value.ErrorValue = Store.Errors[offset];
								break;
							}
							return row - Context.TopRow;
						}
						if (run.Target == ValueTypeFlags.Formula)
						{
							int row = Math.Max(first, run.OldStart);
							for (int stop = Math.Min(last, run.OldEnd - 1); row <= stop; row++)
							{
								value = GetValueAtPosition(runIndex, row, row - run.OldStart + run.NewStart);
								if (value.Type == kind)
								{
									return row - Context.TopRow;
								}
							}
						}
						else if (run.Target == ValueTypeFlags.SpillValue)
						{
							int row = Math.Max(first, run.OldStart);
							for (int stop = Math.Min(last, run.OldEnd - 1); row <= stop; row++)
							{
								value = GetSpillValue(row);
								if (value.Type == kind)
								{
									return row - Context.TopRow;
								}
							}
						}
					}
					runIndex++;
					if (runIndex >= Store.RunCount)
					{
						return -1;
					}
					run = Store.Runs[runIndex];
				}
			}
			// Backward: low and high are the window's first and last rows.
			int low = Context.TopRow + end;
			int high = Context.TopRow + start;
			if (low >= run.OldEnd || high < run.OldStart)
			{
				// A window ending before the first run holds no cells; one ending past every run
				// starts from the last run.
				if (high < Store.Runs[0].OldStart)
				{
					return -1;
				}
				runIndex = Store.FindRunIndex(high);
				if (runIndex < 0)
				{
					runIndex = Store.RunCount - 1;
				}
				run = Store.Runs[runIndex];
			}
			while (true)
			{
				// A run ending at or before low lies wholly before the window, and so do all
				// earlier runs.
				if (low >= run.OldEnd)
				{
					return -1;
				}
				if (high >= run.OldStart)
				{
					if (run.Target == flags)
					{
						int row = Math.Min(high, run.OldEnd - 1);
						int offset = row - run.OldStart + run.NewStart;
						switch (flags)
						{
						case ValueTypeFlags.Number:
							value.NumberValue = Store.Numbers[offset];
							break;
						case ValueTypeFlags.Text:
							value.TextIndex = Store.TextIds[offset];
							break;
						case ValueTypeFlags.Logical:
							value.LogicalValue = Store.Logicals[offset];
							break;
						case ValueTypeFlags.Error:
							value.ErrorValue = Store.Errors[offset];
							break;
						}
						return row - Context.TopRow;
					}
					if (run.Target == ValueTypeFlags.Formula)
					{
						int row = Math.Min(high, run.OldEnd - 1);
						for (int stop = Math.Max(low, run.OldStart); row >= stop; row--)
						{
							value = GetValueAtPosition(runIndex, row, row - run.OldStart + run.NewStart);
							if (value.Type == kind)
							{
								return row - Context.TopRow;
							}
						}
					}
					else if (run.Target == ValueTypeFlags.SpillValue)
					{
						int row = Math.Min(high, run.OldEnd - 1);
						for (int stop = Math.Max(low, run.OldStart); row >= stop; row--)
						{
							value = GetSpillValue(row);
							if (value.Type == kind)
							{
								return row - Context.TopRow;
							}
						}
					}
				}
				runIndex--;
				if (runIndex < 0)
				{
					break;
				}
				run = Store.Runs[runIndex];
			}
			return -1;
		}

		/// <summary>
		/// Empty-target lookup for a Mixed window over sheet rows [start, end). It walks runs
		/// forward from BlockIndex, or backward from the last run, and returns the row just past a
		/// run's end, or just before its start, when the neighbouring run leaves that row
		/// uncovered. In mode -1 it also keeps a fallback in result from the runs it passes, with
		/// formula and spill runs replacing it by their own search.
		/// </summary>
		private int FindMixedEmptyIndex(CalcValue value, int start, int end, int matchMode = 0, bool forward = true)
		{
			int runIndex = (forward ? BlockIndex : (Store.RunCount - 1));
			RangeShift run = Store.Runs[runIndex];
			if (start >= run.OldEnd || end <= run.OldStart)
			{
				runIndex = Store.FindRunIndex(start);
				if (runIndex < 0)
				{
					return -1;
				}
				run = Store.Runs[runIndex];
			}
			SharedStringSink strings = Strings;
			int result = -1;
			object best = null;
			int boundary = -1;
			while (true)
			{
				if (end <= run.OldStart)
				{
					if (matchMode != 0)
					{
						return result;
					}
					return -1;
				}
				if (matchMode == -1)
				{
					int first = Math.Max(start, run.OldStart) - run.OldStart + run.NewStart;
					int last = Math.Min(end, run.OldEnd) - run.OldStart + run.NewStart;
					if (start < run.OldEnd)
					{
						if (run.Target == ValueTypeFlags.Number)
						{
							if (best == null || best is double)
							{
								for (int i = first; i < last; i++)
								{
									int index = (forward ? i : (last - 1 - i + first));
									double number = Store.Numbers[index];
									if (best == null || (double)best < number)
									{
										best = number;
										result = index - run.NewStart + run.OldStart;
									}
								}
							}
						}
						else if (run.Target == ValueTypeFlags.Text)
						{
							if (best == null || best is double || best is string)
							{
								for (int i = first; i < last; i++)
								{
									int index = (forward ? i : (last - 1 - i + first));
									string text = strings.GetString(Store.TextIds[index]);
									if (best == null || string.Compare(text, (string)best, StringComparison.OrdinalIgnoreCase) > 0)
									{
										best = text;
										result = index - run.NewStart + run.OldStart;
									}
								}
							}
						}
						else if (run.Target == ValueTypeFlags.Logical)
						{
							for (int i = first; i < last; i++)
							{
								int index = (forward ? i : (last - 1 - i + first));
								bool logical = Store.Logicals[index];
								if (best == null || !(best is bool) || (!(bool)best && logical))
								{
									best = logical;
									result = index - run.NewStart + run.OldStart;
								}
							}
						}
						else if (run.Target == ValueTypeFlags.Formula)
						{
							int row = Math.Max(start, run.OldStart);
							int stop = Math.Min(end, run.OldEnd);
							result = FindFormulaValueIndex(value, row, row - run.OldStart + run.NewStart, stop - run.OldStart + run.NewStart, matchMode, forward);
						}
						else if (run.Target == ValueTypeFlags.SpillValue)
						{
							int row = Math.Max(start, run.OldStart);
							int stop = Math.Min(end, run.OldEnd);
							result = FindSpillValueIndex(value, row, stop, matchMode, forward);
						}
					}
				}
				// boundary is the first row outside this run in the walking direction.
				boundary = (forward ? run.OldEnd : (run.OldStart - 1));
				runIndex = (forward ? (runIndex + 1) : (runIndex - 1));
				if (runIndex >= Store.RunCount || runIndex < 0)
				{
					break;
				}
				run = Store.Runs[runIndex];
				// The next run starts after boundary, so that row is empty.
				if (forward && boundary < run.OldStart)
				{
					return boundary;
				}
				if (!forward && boundary >= run.OldEnd)
				{
					return boundary;
				}
			}
			// The runs ran out without an empty row between them; only non-zero modes report the
			// fallback.
			if (matchMode != 0)
			{
				return result;
			}
			return -1;
		}

		/// <summary>
		/// Mixed value lookup over sheet rows [start, end). Runs of the target's stored type are
		/// scanned like FindValueIndex, except that text is compared at every length. Formula and
		/// spill runs use their own lookups, and any non-negative answer from them, fallback
		/// included, ends the search; runs of other types are skipped.
		/// </summary>
		private int FindMixedValueIndex(CalcValue value, int start, int end, int matchMode = 0, bool forward = true)
		{
			if (value.Type == ValueKind2.Empty)
			{
				return FindMixedEmptyIndex(value, start, end, matchMode, forward);
			}
			ValueTypeFlags flags = ToValueTypeFlags(value.Type);
			int runIndex = BlockIndex;
			RangeShift run = Store.Runs[runIndex];
			if (start >= run.OldEnd || end <= run.OldStart)
			{
				runIndex = Store.FindRunIndex(start);
				if (runIndex < 0)
				{
					return -1;
				}
				run = Store.Runs[runIndex];
			}
			SharedStringSink strings = Strings;
			int result = -1;
			while (true)
			{
				// A window ending before this run returns the fallback for non-zero modes, whereas
				// running out of runs below returns -1.
				if (end <= run.OldStart)
				{
					if (matchMode != 0)
					{
						return result;
					}
					return -1;
				}
				if (start < run.OldEnd)
				{
					if (run.Target == flags)
					{
						int first = Math.Max(start, run.OldStart) - run.OldStart + run.NewStart;
						int last = Math.Min(end, run.OldEnd) - run.OldStart + run.NewStart;
						switch (flags)
						{
						case ValueTypeFlags.Number:
						{
							double target = value.NumberValue;
							double? best = null;
							for (int i = first; i < last; i++)
							{
								int index = (forward ? i : (last - 1 - i + first));
								double number = Store.Numbers[index];
								if (number == target)
								{
									return index - run.NewStart + run.OldStart;
								}
								if (matchMode == 1 && number > target && (!best.HasValue || number < best))
								{
									best = number;
									result = index - run.NewStart + run.OldStart;
								}
								else if (matchMode == -1 && number < target && (!best.HasValue || number > best))
								{
									best = number;
									result = index - run.NewStart + run.OldStart;
								}
							}
							break;
						}
						case ValueTypeFlags.Text:
						{
							string best = null;
							for (int i = first; i < last; i++)
							{
								int index = (forward ? i : (last - 1 - i + first));
								string text = strings.GetString(Store.TextIds[index]);
								int comparison = string.Compare(value.TextValue, text, StringComparison.OrdinalIgnoreCase);
								if (comparison == 0)
								{
									return index - run.NewStart + run.OldStart;
								}
								if (matchMode == 1 && comparison > 0)
								{
									if (string.IsNullOrEmpty(best) || string.Compare(text, best, StringComparison.OrdinalIgnoreCase) < 0)
									{
										best = text;
										result = index - ValueOffset + Context.TopRow;
									}
								}
								else if (matchMode == -1 && comparison < 0 && (string.IsNullOrEmpty(best) || string.Compare(text, best, StringComparison.OrdinalIgnoreCase) > 0))
								{
									best = text;
									result = index - ValueOffset + Context.TopRow;
								}
							}
							break;
						}
						case ValueTypeFlags.Logical:
						{
							bool target = value.LogicalValue;
							for (int i = first; i < last; i++)
							{
								int index = (forward ? i : (last - 1 - i + first));
								bool logical = Store.Logicals[index];
								if (logical == target)
								{
									return index - run.NewStart + run.OldStart;
								}
								if (matchMode == 1 && logical && !target)
								{
									return index - ValueOffset + Context.TopRow;
								}
								if (matchMode == -1 && !logical && target)
								{
									return index - ValueOffset + Context.TopRow;
								}
							}
							break;
						}
						}
					}
					else if (run.Target == ValueTypeFlags.Formula)
					{
						int row = Math.Max(start, run.OldStart);
						int stop = Math.Min(end, run.OldEnd);
						int found = FindFormulaValueIndex(value, row, row - run.OldStart + run.NewStart, stop - run.OldStart + run.NewStart, matchMode, forward);
						if (found >= 0)
						{
							return found;
						}
					}
					else if (run.Target == ValueTypeFlags.SpillValue)
					{
						int row = Math.Max(start, run.OldStart);
						int stop = Math.Min(end, run.OldEnd);
						int found = FindSpillValueIndex(value, row, stop, matchMode, forward);
						if (found >= 0)
						{
							return found;
						}
					}
				}
				runIndex++;
				if (runIndex >= Store.RunCount)
				{
					return -1;
				}
				run = Store.Runs[runIndex];
			}
		}

		/// <summary>
		/// Mixed regex search over sheet rows [start, end). Runs are visited in ascending order;
		/// forward false reverses the scan only within each run.
		/// </summary>
		private int FindMixedMatch(System.Text.RegularExpressions.Regex pattern, int start, int end, bool forward = true)
		{
			int runIndex = BlockIndex;
			RangeShift run = Store.Runs[runIndex];
			if (start >= run.OldEnd || end <= run.OldStart)
			{
				runIndex = Store.FindRunIndex(start);
				if (runIndex < 0)
				{
					return -1;
				}
				run = Store.Runs[runIndex];
			}
			SharedStringSink strings = Strings;
			while (true)
			{
				if (end <= run.OldStart)
				{
					return -1;
				}
				if (start < run.OldEnd)
				{
					if (run.Target == ValueTypeFlags.Text)
					{
						int first = Math.Max(start, run.OldStart) - run.OldStart + run.NewStart;
						for (int i = first, last = Math.Min(end, run.OldEnd) - run.OldStart + run.NewStart; i < last; i++)
						{
							int index = (forward ? i : (last - 1 - i + first));
							string text = strings.GetString(Store.TextIds[index]);
							if (pattern.IsMatch(text))
							{
								return index - run.NewStart + run.OldStart;
							}
						}
					}
					else if (run.Target == ValueTypeFlags.Formula)
					{
						int row = Math.Max(start, run.OldStart);
						int stop = Math.Min(end, run.OldEnd);
						int found = FindFormulaMatch(pattern, row, row - run.OldStart + run.NewStart, stop - run.OldStart + run.NewStart, forward);
						if (found >= 0)
						{
							return found;
						}
					}
					else if (run.Target == ValueTypeFlags.SpillValue)
					{
						int row = Math.Max(start, run.OldStart);
						int stop = Math.Min(end, run.OldEnd);
						int found = FindSpillMatch(pattern, row, stop, forward);
						if (found >= 0)
						{
							return found;
						}
					}
				}
				runIndex++;
				if (runIndex >= Store.RunCount)
				{
					break;
				}
				run = Store.Runs[runIndex];
			}
			return -1;
		}

		/// <summary>
		/// Value at a relative index of a Mixed window, from the cached run or else the run found
		/// for its row; a row in a gap gives the default CalcValue.
		/// </summary>
		private CalcValue GetMixedValue(int index)
		{
			CalcValue result = default(CalcValue);
			int row = Context.TopRow + index;
			int runIndex = BlockIndex;
			RangeShift run = Store.Runs[runIndex];
			if (row >= run.OldEnd || row < run.OldStart)
			{
				runIndex = Store.FindRunIndex(row);
				if (runIndex < 0)
				{
					return result;
				}
				run = Store.Runs[runIndex];
				if (row < run.OldStart)
				{
					return result;
				}
			}
			int offset = row - run.OldStart + run.NewStart;
			switch (run.Target)
			{
			case ValueTypeFlags.Number:
				result.NumberValue = Store.Numbers[offset];
				break;
			case ValueTypeFlags.Text:
				result.TextIndex = Store.TextIds[offset];
				break;
			case ValueTypeFlags.Logical:
				result.LogicalValue = Store.Logicals[offset];
				break;
			case ValueTypeFlags.Error:
				result.ErrorValue = Store.Errors[offset];
				break;
			case ValueTypeFlags.Formula:
				result = GetValueAtPosition(runIndex, row, offset);
				break;
			case ValueTypeFlags.SpillValue:
				result = GetSpillValue(row);
				break;
			case ValueTypeFlags.UserDefined:
				result.UserIndex = Store.UserDefinedIds[offset];
				break;
			}
			return result;
		}

		/// <summary>
		/// Mixed error search from the BlockIndex run. An error run reports the error at its first
		/// position and row, formula runs are scanned within FirstRow..LastRow and spill runs over
		/// their whole length. Returns true when an error was set.
		/// </summary>
		public bool ContainsError(ref CalcError error, ref int errorRow)
		{
			int runIndex = BlockIndex;
			RangeShift run = Store.Runs[runIndex];
			while (true)
			{
				if (run.Target == ValueTypeFlags.Error)
				{
					if (error == CalcError.None || run.OldStart < errorRow)
					{
						error = Store.Errors[run.NewStart];
						errorRow = run.OldStart;
						return true;
					}
				}
				else if (run.Target == ValueTypeFlags.Formula)
				{
					int row = Math.Max(run.OldStart, Context.FirstRow);
					int count = Math.Min(run.OldEnd, Context.LastRow + 1) - row;
					if (FindErrorInFormula(runIndex, row, run.NewStart + row - run.OldStart, count, ref error, ref errorRow))
					{
						break;
					}
				}
				else if (run.Target == ValueTypeFlags.SpillValue && FindSpillError(run.OldStart, run.Length, ref error, ref errorRow))
				{
					break;
				}
				runIndex++;
				if (runIndex < Store.RunCount)
				{
					run = Store.Runs[runIndex];
					// The walk continues only to runs starting at or before LastRow and, once an
					// error is known, before errorRow.
					if (run.OldStart <= Context.LastRow && (error == CalcError.None || run.OldStart < errorRow))
					{
						continue;
					}
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Advances the Mixed iteration SaveState set up. A used-up run hands over to the next one
		/// if it starts at or before LastRow; that run is read from its first position with its end
		/// clipped to LastRow. Formula and spill runs delegate to their iterators, which read
		/// iterRun and iterPos, and runs of other types are passed over.
		/// </summary>
		public bool TryNextMixedValue(out CalcValue value)
		{
			value = default(CalcValue);
			while (true)
			{
				if (iterPos < iterEnd)
				{
					switch (iterKind)
					{
					case ValueTypeFlags.Number:
						value.NumberValue = Store.Numbers[iterPos];
						iterPos++;
						return true;
					case ValueTypeFlags.Text:
						value.TextIndex = Store.TextIds[iterPos];
						iterPos++;
						return true;
					case ValueTypeFlags.Logical:
						value.LogicalValue = Store.Logicals[iterPos];
						iterPos++;
						return true;
					case ValueTypeFlags.Error:
						value.ErrorValue = Store.Errors[iterPos];
						iterPos++;
						return true;
					case ValueTypeFlags.UserDefined:
						value.UserIndex = Store.UserDefinedIds[iterPos];
						iterPos++;
						return true;
					case ValueTypeFlags.Formula:
						if (TryNextFormulaValue(out value))
						{
							return true;
						}
						break;
					case ValueTypeFlags.SpillValue:
						if (TryNextSpillValue(out value))
						{
							return true;
						}
						break;
					}
				}
				iterRun++;
				if (iterRun < Store.RunCount)
				{
					RangeShift run = Store.Runs[iterRun];
					if (run.OldStart <= Context.LastRow)
					{
						iterPos = run.NewStart;
						iterEnd = Math.Min(run.OldEnd, Context.LastRow + 1) - run.OldStart + run.NewStart;
						iterKind = run.Target;
						continue;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Number-only form of TryNextMixedValue. When advancing, runs other than Number and
		/// Formula are passed over without reading, and the walk ends when the runs run out or the
		/// next one starts after LastRow.
		/// </summary>
		public bool TryNextMixedNumber(out double value)
		{
			value = 0.0;
			while (true)
			{
				if (iterPos < iterEnd)
				{
					switch (iterKind)
					{
					case ValueTypeFlags.Number:
						value = Store.Numbers[iterPos];
						iterPos++;
						return true;
					case ValueTypeFlags.Formula:
						if (TryNextFormulaNumber(out value))
						{
							return true;
						}
						break;
					case ValueTypeFlags.SpillValue:
						if (TryNextSpillNumber(out value))
						{
							return true;
						}
						break;
					}
				}
				RangeShift run = default(RangeShift);
				while (true)
				{
					iterRun++;
					if (iterRun >= Store.RunCount)
					{
						return false;
					}
					run = Store.Runs[iterRun];
					if (run.Target == ValueTypeFlags.Number || run.Target == ValueTypeFlags.Formula)
					{
						break;
					}
				}
				if (run.OldStart <= Context.LastRow)
				{
					iterPos = run.NewStart;
					iterEnd = Math.Min(run.OldEnd, Context.LastRow + 1) - run.OldStart + run.NewStart;
					iterKind = run.Target;
					continue;
				}
				break;
			}
			return false;
		}

		/// <summary>
		/// Mixed sum over count rows from sheet row row: number runs are added directly, formula
		/// and spill runs through their helpers. The first error run inside the span ends the walk,
		/// setting its error when its row is before errorRow; text, logical and user-defined runs
		/// and gaps add nothing.
		/// </summary>
		private void SumMixedRange(ref CalcError error, ref int errorRow, int row, int count, ref double sum, ref int total)
		{
			int runIndex = Store.FindRunIndex(row);
			if (runIndex < 0)
			{
				return;
			}
			RangeShift run = Store.Runs[runIndex];
			int end = row + count;
			if (row < run.OldStart)
			{
				row = run.OldStart;
			}
			while (row < end)
			{
				if (run.Target == ValueTypeFlags.Error || run.Target == ValueTypeFlags.Number || run.Target == ValueTypeFlags.Formula || run.Target == ValueTypeFlags.SpillValue)
				{
					int first = row - run.OldStart + run.NewStart;
					int stop = Math.Min(run.OldEnd, end);
					int last = stop - run.OldStart + run.NewStart;
					if (run.Target == ValueTypeFlags.Error)
					{
						int index = first;
						if (index < last)
						{
							if (row < errorRow)
							{
								error = Store.Errors[index];
								errorRow = row;
							}
							break;
						}
					}
					if (run.Target == ValueTypeFlags.Number)
					{
						for (int i = first; i < last; i++)
						{
							sum += Store.Numbers[i];
						}
						total += last - first;
					}
					else if (run.Target == ValueTypeFlags.Formula)
					{
						SumFormulaRange(ref error, ref errorRow, runIndex, row, first, stop - row, ref sum, ref total);
					}
					else if (run.Target == ValueTypeFlags.SpillValue)
					{
						SumSpillRange(ref error, ref errorRow, runIndex, row, first, stop - row, ref sum, ref total);
					}
				}
				runIndex++;
				if (runIndex >= Store.RunCount)
				{
					break;
				}
				run = Store.Runs[runIndex];
				row = run.OldStart;
			}
		}

		/// <summary>
		/// Mixed maximum over count rows from relative index start, beginning at the BlockIndex
		/// run, with NaN for none. An error run sets error and returns 0 at once. Number runs, text
		/// (as 0) and logicals (0 or 1) with includeText, and formula and spill maxima are
		/// combined, ignoring parts that return NaN.
		/// </summary>
		private double MaxMixedValue(ref CalcError error, int start, int count, bool includeText)
		{
			double max = double.NaN;
			int runIndex = BlockIndex;
			RangeShift run = Store.Runs[runIndex];
			int row = Context.TopRow + start;
			int end = row + count;
			if (row < run.OldStart)
			{
				row = run.OldStart;
			}
			while (row < end)
			{
				int first = row - run.OldStart + run.NewStart;
				int stop = Math.Min(run.OldEnd, end);
				int last = stop - run.OldStart + run.NewStart;
				if (run.Target == ValueTypeFlags.Error)
				{
					error = Store.Errors[first];
					return 0.0;
				}
				if (run.Target == ValueTypeFlags.Number)
				{
					if (double.IsNaN(max))
					{
						max = double.MinValue;
					}
					for (int i = first; i < last; i++)
					{
						double number = Store.Numbers[i];
						if (max < number)
						{
							max = number;
						}
					}
				}
				else if (run.Target == ValueTypeFlags.Text && includeText)
				{
					if (double.IsNaN(max) || max < 0.0)
					{
						max = 0.0;
					}
				}
				else if (run.Target == ValueTypeFlags.Logical && includeText)
				{
					// Logical run: the first TRUE gives 1 and stops; each FALSE before it gives at
					// least 0.
					if (double.IsNaN(max))
					{
						max = double.MinValue;
					}
					for (int i = first; i < last; i++)
					{
						if (Store.Logicals[i])
						{
							if (max < 1.0)
							{
								max = 1.0;
							}
							break;
						}
						if (max < 0.0)
						{
							max = 0.0;
						}
					}
				}
				else if (run.Target == ValueTypeFlags.Formula)
				{
					double formulaMax = MaxFormulaValue(ref error, runIndex, row, first, stop - row, includeText);
					if (!double.IsNaN(formulaMax) && (double.IsNaN(max) || max < formulaMax))
					{
						max = formulaMax;
					}
				}
				else if (run.Target == ValueTypeFlags.SpillValue)
				{
					double spillMax = MaxSpillValue(ref error, row, stop - row, includeText);
					if (!double.IsNaN(spillMax) && (double.IsNaN(max) || max < spillMax))
					{
						max = spillMax;
					}
				}
				runIndex++;
				if (runIndex >= Store.RunCount)
				{
					break;
				}
				run = Store.Runs[runIndex];
				row = run.OldStart;
			}
			return max;
		}

		/// <summary>
		/// Mirror of MaxMixedValue for the smallest value; text with includeText lowers the minimum
		/// to 0.
		/// </summary>
		private double MinMixedValue(ref CalcError error, int start, int count, bool includeText)
		{
			double min = double.NaN;
			int runIndex = BlockIndex;
			RangeShift run = Store.Runs[runIndex];
			int row = Context.TopRow + start;
			int end = row + count;
			if (row < run.OldStart)
			{
				row = run.OldStart;
			}
			while (row < end)
			{
				int first = row - run.OldStart + run.NewStart;
				int stop = Math.Min(run.OldEnd, end);
				int last = stop - run.OldStart + run.NewStart;
				if (run.Target == ValueTypeFlags.Error)
				{
					error = Store.Errors[first];
					return 0.0;
				}
				if (run.Target == ValueTypeFlags.Number)
				{
					if (double.IsNaN(min))
					{
						min = double.MaxValue;
					}
					for (int i = first; i < last; i++)
					{
						double number = Store.Numbers[i];
						if (min > number)
						{
							min = number;
						}
					}
				}
				else if (run.Target == ValueTypeFlags.Text && includeText)
				{
					if (double.IsNaN(min))
					{
						min = 0.0;
					}
					else if (min > 0.0)
					{
						min = 0.0;
					}
				}
				else if (run.Target == ValueTypeFlags.Logical && includeText)
				{
					if (double.IsNaN(min))
					{
						min = double.MaxValue;
					}
					// Logical run, read only when min could still drop: TRUE caps min at 1 and the
					// first FALSE sets 0 and stops.
					if (min > 0.0)
					{
						for (int i = first; i < last; i++)
						{
							if (Store.Logicals[i])
							{
								if (min > 1.0)
								{
									min = 1.0;
								}
								continue;
							}
							min = 0.0;
							break;
						}
					}
				}
				else if (run.Target == ValueTypeFlags.Formula)
				{
					double formulaMin = MinFormulaValue(ref error, runIndex, row, first, stop - row, includeText);
					if (!double.IsNaN(formulaMin) && (double.IsNaN(min) || min > formulaMin))
					{
						min = formulaMin;
					}
				}
				else if (run.Target == ValueTypeFlags.SpillValue)
				{
					double spillMin = MinSpillValue(ref error, row, stop - row, includeText);
					if (!double.IsNaN(spillMin) && (double.IsNaN(min) || min > spillMin))
					{
						min = spillMin;
					}
				}
				runIndex++;
				if (runIndex >= Store.RunCount)
				{
					break;
				}
				run = Store.Runs[runIndex];
				row = run.OldStart;
			}
			return min;
		}

		/// <summary>
		/// Resolves a string-table id and parses the text as a number through
		/// ValueConversion.TryParseNumeric, which receives error by reference.
		/// </summary>
		private bool TryParseText(ref CalcError error, int textId, out double value, InvariantFormats formats)
		{
			string numberText = Strings.GetString(textId);
			return ValueConversion.TryParseNumeric(ref error, numberText, out value, formats);
		}
	}
}
