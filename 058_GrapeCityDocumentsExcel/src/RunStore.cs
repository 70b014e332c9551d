/*
 * Stores values at integer positions as typed runs: a sorted RangeShift array maps spans of
 * positions to slices of separate value arrays (numbers, text ints, user-defined ints, logical
 * bits, errors, formulas), and blank runs hold positions without values. Values enter only by
 * appending at or past the last run's end through the Add methods. ClearRange removes a span in
 * three steps: MeasureRange counts what the span covers, ShiftValueArrays compacts the value
 * arrays, and the runs are then trimmed, split or dropped and reindexed by ShiftValueIndices.
 * FindRunIndex keeps a shared cursor so that nearby lookups skip a full search, and CopyRunsTo
 * replays the runs into a CellRunStore. ChildCollection2 is a list of CellRunStore objects that
 * keeps their Owner pointing at one worksheet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel {
	/// <summary>
	/// Pairs an object with an integer index; Index stays -1 when the one-argument constructor is
	/// used.
	/// </summary>
	internal class ObjectSlot {
		public object Value;
		public int Index = -1;
		public ObjectSlot(object value)
		{
			this.Value = value;
		}
		public ObjectSlot(object value, int index)
		{
			this.Value = value;
			this.Index = index;
		}
	}
	/// <summary>
	/// Holds four edge coordinates and a depth as plain mutable fields with no logic of its own.
	/// </summary>
	internal class SpanBounds {
		public int Top;
		public int Left;
		public int Bottom;
		public int Right;
		public int Depth;
	}
	/// <summary>
	/// Each Runs entry covers Length consecutive positions from OldStart that share one value type,
	/// and its NewStart is where that run's values begin in the array for its type. Runs are kept
	/// in ascending position order without overlap, and each type's values sit in the same position
	/// order, so a later run of a type always points past an earlier one of that type.
	/// </summary>
	internal class RunStore {
		internal double[] NumberValues;
		internal int[] TextValues;
		internal int[] UserDefinedValues;
		internal BitArray LogicalValues;
		internal CalcError[] ErrorValues;
		internal CellValue4[] FormulaValues;
		internal RangeShift[] Runs;
		/// <summary>
		/// Each count is the used prefix of its array; after growth the array itself may be longer.
		/// </summary>
		internal int NumberCount;
		internal int TextCount;
		internal int UserDefinedCount;
		internal int LogicalCount;
		internal int ErrorCount;
		internal int FormulaCount;
		internal int RunCount;
		/// <summary>
		/// Run index last returned by FindRunIndex, used as the first guess for the next lookup; it
		/// can equal RunCount after a miss past the end and is clamped on the next call.
		/// </summary>
		internal int CursorIndex;
		/// <summary>
		/// 0 for an empty store, otherwise the end of the first run.
		/// </summary>
		public int FirstRunEnd { get {
			if (RunCount == 0) {
				return 0;
			}
			return Runs[0].OldEnd;
		}}
		/// <summary>
		/// Appends one value at position and succeeds only at or past the end of the last run.
		/// Example: with a Number run OldStart 5, Length 2 (end 7), adding at 7 lengthens it to 3,
		/// adding at 9 opens a new run at 9 and leaves 7 and 8 uncovered, and adding at 6 returns
		/// false and changes nothing.
		/// </summary>
		public bool AddNumber(int position, double value)
		{
			// First value: arrays are allocated with one slot only when absent, so a store emptied
			// by ClearRange reuses what it already has.
			if (RunCount == 0) {
				if (Runs == null) {
					Runs = new RangeShift[1];
				}
				if (NumberValues == null) {
					NumberValues = new double[1];
				}
				NumberValues[0] = value;
				Runs[0] = new RangeShift{Target = ValueTypeFlags.Number, OldStart = position, NewStart = 0, Length = 1};
				RunCount = 1;
				NumberCount = 1;
				return true;
			}
			int last = RunCount - 1;
			int end = Runs[last].OldEnd;
			// Same type and exactly contiguous, so the last run is lengthened and no run entry is
			// added.
			if (Runs[last].Target == ValueTypeFlags.Number && position == end) {
				Runs[last].Length++;
			} else {
				// A position inside the last run would break the ascending order that FindRunIndex
				// and ClearRange rely on, so the value is refused.
				if (position < end) {
					return false;
				}
				if (RunCount == Runs.Length) {
					Runs = ArrayExtensions.Resize<RangeShift>(Runs, int.MaxValue, 0);
				}
				// NewStart is the current count, which is the index the value is written to below.
				Runs[RunCount] = new RangeShift{Target = ValueTypeFlags.Number, OldStart = position, NewStart = NumberCount, Length = 1};
				RunCount++;
				if (NumberValues == null) {
					NumberValues = new double[1];
				}
			}
			// Grows the value array when full; this is reached both when extending a run and when
			// starting one.
			if (NumberCount == NumberValues.Length) {
				NumberValues = ArrayExtensions.Resize<double>(NumberValues, int.MaxValue, 0);
			}
			NumberValues[NumberCount] = value;
			NumberCount++;
			return true;
		}
		/// <summary>
		/// Same append rules as AddNumber, storing one int per position in TextValues.
		/// </summary>
		public bool AddText(int position, int value)
		{
			if (RunCount == 0) {
				if (Runs == null) {
					Runs = new RangeShift[1];
				}
				if (TextValues == null) {
					TextValues = new int[1];
				}
				TextValues[0] = value;
				Runs[0] = new RangeShift{Target = ValueTypeFlags.Text, OldStart = position, NewStart = 0, Length = 1};
				RunCount = 1;
				TextCount = 1;
				return true;
			}
			int last = RunCount - 1;
			int end = Runs[last].OldEnd;
			if (Runs[last].Target == ValueTypeFlags.Text && position == end) {
				Runs[last].Length++;
			} else {
				if (position < end) {
					return false;
				}
				if (RunCount == Runs.Length) {
					Runs = ArrayExtensions.Resize<RangeShift>(Runs, int.MaxValue, 0);
				}
				Runs[RunCount] = new RangeShift{Target = ValueTypeFlags.Text, OldStart = position, NewStart = TextCount, Length = 1};
				RunCount++;
				if (TextValues == null) {
					TextValues = new int[1];
				}
			}
			if (TextCount == TextValues.Length) {
				TextValues = ArrayExtensions.Resize<int>(TextValues, int.MaxValue, 0);
			}
			TextValues[TextCount] = value;
			TextCount++;
			return true;
		}
		/// <summary>
		/// Same append rules as AddNumber, with values kept as bits in a BitArray.
		/// </summary>
		public bool AddLogical(int position, bool value)
		{
			if (RunCount == 0) {
				if (Runs == null) {
					Runs = new RangeShift[1];
				}
				if (LogicalValues == null) {
					LogicalValues = new BitArray(1);
				}
				LogicalValues[0] = value;
				Runs[0] = new RangeShift{Target = ValueTypeFlags.Logical, OldStart = position, NewStart = 0, Length = 1};
				RunCount = 1;
				LogicalCount = 1;
				return true;
			}
			int last = RunCount - 1;
			int end = Runs[last].OldEnd;
			if (Runs[last].Target == ValueTypeFlags.Logical && position == end) {
				Runs[last].Length++;
			} else {
				if (position < end) {
					return false;
				}
				if (RunCount == Runs.Length) {
					Runs = ArrayExtensions.Resize<RangeShift>(Runs, int.MaxValue, 0);
				}
				Runs[RunCount] = new RangeShift{Target = ValueTypeFlags.Logical, OldStart = position, NewStart = LogicalCount, Length = 1};
				RunCount++;
				if (LogicalValues == null) {
					LogicalValues = new BitArray(1);
				}
			}
			if (LogicalCount == LogicalValues.Length) {
				// Doubling BitArray.Length keeps the existing bits and adds false bits after them.
				LogicalValues.Length *= 2;
			}
			LogicalValues[LogicalCount] = value;
			LogicalCount++;
			return true;
		}
		/// <summary>
		/// Same append rules as AddNumber, for CalcError values.
		/// </summary>
		public bool AddError(int position, CalcError value)
		{
			if (RunCount == 0) {
				if (Runs == null) {
					Runs = new RangeShift[1];
				}
				if (ErrorValues == null) {
					ErrorValues = new CalcError[1];
				}
				ErrorValues[0] = value;
				Runs[0] = new RangeShift{Target = ValueTypeFlags.Error, OldStart = position, NewStart = 0, Length = 1};
				RunCount = 1;
				ErrorCount = 1;
				return true;
			}
			int last = RunCount - 1;
			int end = Runs[last].OldEnd;
			if (Runs[last].Target == ValueTypeFlags.Error && position == end) {
				Runs[last].Length++;
			} else {
				if (position < end) {
					return false;
				}
				if (RunCount == Runs.Length) {
					Runs = ArrayExtensions.Resize<RangeShift>(Runs, int.MaxValue, 0);
				}
				Runs[RunCount] = new RangeShift{Target = ValueTypeFlags.Error, OldStart = position, NewStart = ErrorCount, Length = 1};
				RunCount++;
				if (ErrorValues == null) {
					ErrorValues = new CalcError[1];
				}
			}
			if (ErrorCount == ErrorValues.Length) {
				ErrorValues = ArrayExtensions.Resize<CalcError>(ErrorValues, int.MaxValue, 0);
			}
			ErrorValues[ErrorCount] = value;
			ErrorCount++;
			return true;
		}
		/// <summary>
		/// Same append rules as AddNumber, storing one int per position in UserDefinedValues.
		/// </summary>
		public bool AddUserDefined(int position, int value)
		{
			if (RunCount == 0) {
				if (Runs == null) {
					Runs = new RangeShift[1];
				}
				if (UserDefinedValues == null) {
					UserDefinedValues = new int[1];
				}
				UserDefinedValues[0] = value;
				Runs[0] = new RangeShift{Target = ValueTypeFlags.UserDefined, OldStart = position, NewStart = 0, Length = 1};
				RunCount = 1;
				UserDefinedCount = 1;
				return true;
			}
			int last = RunCount - 1;
			int end = Runs[last].OldEnd;
			if (Runs[last].Target == ValueTypeFlags.UserDefined && position == end) {
				Runs[last].Length++;
			} else {
				if (position < end) {
					return false;
				}
				if (RunCount == Runs.Length) {
					Runs = ArrayExtensions.Resize<RangeShift>(Runs, int.MaxValue, 0);
				}
				Runs[RunCount] = new RangeShift{Target = ValueTypeFlags.UserDefined, OldStart = position, NewStart = UserDefinedCount, Length = 1};
				RunCount++;
				if (UserDefinedValues == null) {
					UserDefinedValues = new int[1];
				}
			}
			if (UserDefinedCount == UserDefinedValues.Length) {
				UserDefinedValues = ArrayExtensions.Resize<int>(UserDefinedValues, int.MaxValue, 0);
			}
			UserDefinedValues[UserDefinedCount] = value;
			UserDefinedCount++;
			return true;
		}
		/// <summary>
		/// Records a position as part of a blank run under the same ordering rule; no value array
		/// or count is touched.
		/// </summary>
		public bool AddBlank(int position)
		{
			if (RunCount == 0) {
				if (Runs == null) {
					Runs = new RangeShift[1];
				}
				Runs[0] = new RangeShift{Target = ValueTypeFlags.None, OldStart = position, NewStart = 0, Length = 1};
				RunCount = 1;
				return true;
			}
			int last = RunCount - 1;
			int end = Runs[last].OldEnd;
			if (Runs[last].Target == ValueTypeFlags.None && position == end) {
				Runs[last].Length++;
			} else {
				if (position < end) {
					return false;
				}
				if (RunCount == Runs.Length) {
					Runs = ArrayExtensions.Resize<RangeShift>(Runs, int.MaxValue, 0);
				}
				Runs[RunCount] = new RangeShift{Target = ValueTypeFlags.None, OldStart = position, NewStart = UserDefinedCount, Length = 1};
				RunCount++;
			}
			return true;
		}
		/// <summary>
		/// After values were deleted from the arrays, moves each run from startRun onward back by
		/// the amount removed from its own type; a run matches at most one branch, a zero shift
		/// leaves its type alone, and blank runs are never changed.
		/// </summary>
		void ShiftValueIndices(int startRun, int numberShift, int textShift, int userDefinedShift, int logicalShift, int errorShift, int formulaShift)
		{
			for (int index = startRun; index < RunCount; index++) {
				if (numberShift != 0 && Runs[index].Target == ValueTypeFlags.Number) {
					Runs[index].NewStart -= numberShift;
				} else if (textShift != 0 && Runs[index].Target == ValueTypeFlags.Text) {
					Runs[index].NewStart -= textShift;
				} else if (userDefinedShift != 0 && Runs[index].Target == ValueTypeFlags.UserDefined) {
					Runs[index].NewStart -= userDefinedShift;
				} else if (logicalShift != 0 && Runs[index].Target == ValueTypeFlags.Logical) {
					Runs[index].NewStart -= logicalShift;
				} else if (errorShift != 0 && Runs[index].Target == ValueTypeFlags.Error) {
					Runs[index].NewStart -= errorShift;
				} else if (formulaShift != 0 && Runs[index].Target == ValueTypeFlags.Formula) {
					Runs[index].NewStart -= formulaShift;
				}
			}
		}
		/// <summary>
		/// For the range [start, end) whose first touched run is runIndex, finds for each type the
		/// array index of the first value inside the range (-1 when the type has none there) and
		/// how many of its values lie inside. endRun is the first run that reaches end or lies
		/// beyond it, or -1 when the range extends past the last run.
		/// </summary>
		void MeasureRange(int start, int end, int runIndex, out int endRun, out int numberStart, out int numberRemoved, out int textStart, out int textRemoved, out int userDefinedStart, out int userDefinedRemoved, out int logicalStart, out int logicalRemoved, out int errorStart, out int errorRemoved, out int formulaStart, out int formulaRemoved)
		{
			numberStart = -1;
			numberRemoved = 0;
			textStart = -1;
			textRemoved = 0;
			userDefinedStart = -1;
			userDefinedRemoved = 0;
			logicalStart = -1;
			logicalRemoved = 0;
			errorStart = -1;
			errorRemoved = 0;
			formulaStart = -1;
			formulaRemoved = 0;
			endRun = -1;
			RangeShift first = Runs[runIndex];
			// The first run starts before the range, so its first offset values stay: the start
			// index moves by offset, and the count is pre-reduced by offset because the loop below
			// adds the run's full length. Example: a Number run OldStart 10, Length 5, NewStart 3
			// with start 12 gives numberStart 5 and numberRemoved -2.
			if (first.OldStart < start) {
				int offset = start - first.OldStart;
				if (first.Target == ValueTypeFlags.Number) {
					numberStart = first.NewStart + offset;
					numberRemoved -= offset;
				} else if (first.Target == ValueTypeFlags.Text) {
					textStart = first.NewStart + offset;
					textRemoved -= offset;
				} else if (first.Target == ValueTypeFlags.UserDefined) {
					userDefinedStart = first.NewStart + offset;
					userDefinedRemoved -= offset;
				} else if (first.Target == ValueTypeFlags.Logical) {
					logicalStart = first.NewStart + offset;
					logicalRemoved -= offset;
				} else if (first.Target == ValueTypeFlags.Error) {
					errorStart = first.NewStart + offset;
					errorRemoved -= offset;
				} else if (first.Target == ValueTypeFlags.Formula) {
					formulaStart = first.NewStart + offset;
					formulaRemoved -= offset;
				}
			}
			for (int index = runIndex; index < RunCount; index++) {
				RangeShift run = Runs[index];
				// A run starting at or past end lies outside the range; it becomes endRun and adds
				// nothing.
				if (run.OldStart >= end) {
					endRun = index;
					return;
				}
				// Blank runs fall through every branch, so they add nothing and never set endRun,
				// even when they cross end.
				if (run.Target == ValueTypeFlags.Number) {
					if (numberStart == -1) {
						numberStart = run.NewStart;
					}
					numberRemoved += run.Length;
					// A run crossing end has the part past end taken back out. Continuing the
					// example with end 14: -2 + 5 - 1 = 2, the values at indices 5 and 6.
					if (run.OldStart + run.Length > end) {
						numberRemoved -= run.OldEnd - end;
						endRun = index;
						return;
					}
				} else if (run.Target == ValueTypeFlags.Text) {
					if (textStart == -1) {
						textStart = run.NewStart;
					}
					textRemoved += run.Length;
					if (run.OldStart + run.Length > end) {
						textRemoved -= run.OldEnd - end;
						endRun = index;
						return;
					}
				} else if (run.Target == ValueTypeFlags.UserDefined) {
					if (userDefinedStart == -1) {
						userDefinedStart = run.NewStart;
					}
					userDefinedRemoved += run.Length;
					if (run.OldStart + run.Length > end) {
						userDefinedRemoved -= run.OldEnd - end;
						endRun = index;
						return;
					}
				} else if (run.Target == ValueTypeFlags.Logical) {
					if (logicalStart == -1) {
						logicalStart = run.NewStart;
					}
					logicalRemoved += run.Length;
					if (run.OldStart + run.Length > end) {
						logicalRemoved -= run.OldEnd - end;
						endRun = index;
						return;
					}
				} else if (run.Target == ValueTypeFlags.Error) {
					if (errorStart == -1) {
						errorStart = run.NewStart;
					}
					errorRemoved += run.Length;
					if (run.OldStart + run.Length > end) {
						errorRemoved -= run.OldEnd - end;
						endRun = index;
						return;
					}
				} else if (run.Target == ValueTypeFlags.Formula) {
					if (formulaStart == -1) {
						formulaStart = run.NewStart;
					}
					formulaRemoved += run.Length;
					if (run.OldStart + run.Length > end) {
						formulaRemoved -= run.OldEnd - end;
						endRun = index;
						return;
					}
				}
			}
		}
		/// <summary>
		/// Applies a delta to each type's array. A positive delta deletes that many values starting
		/// at the given index by moving the rest down. A negative delta opens that many slots there
		/// by moving the rest up, growing the array to at least the needed size. Zero leaves the
		/// type untouched, and with a negative start only the count grows.
		/// </summary>
		void ShiftValueArrays(int numberStart, int numberDelta, int textStart, int textDelta, int userDefinedStart, int userDefinedDelta, int logicalStart, int logicalDelta, int errorStart, int errorDelta, int formulaStart, int formulaDelta)
		{
			if (numberDelta > 0) {
				// Example: NumberCount 8, numberStart 5, delta 2 moves the value at 7 to 5 and
				// leaves the count at 6.
				Array.Copy(NumberValues, numberStart + numberDelta, NumberValues, numberStart, NumberCount - (numberStart + numberDelta));
				NumberCount -= numberDelta;
			} else if (numberDelta < 0) {
				numberDelta = -numberDelta;
				if (NumberValues == null) {
					// A null array is created with exactly the opened slots, all holding default
					// values.
					NumberValues = new double[numberDelta];
					NumberCount = numberDelta;
				} else {
					if (NumberCount + numberDelta > NumberValues.Length) {
						NumberValues = ArrayExtensions.Resize<double>(NumberValues, int.MaxValue, NumberCount + numberDelta);
					}
					if (numberStart >= 0) {
						Array.Copy(NumberValues, numberStart, NumberValues, numberStart + numberDelta, NumberCount - numberStart);
					}
					NumberCount += numberDelta;
				}
			}
			if (textDelta > 0) {
				Array.Copy(TextValues, textStart + textDelta, TextValues, textStart, TextCount - (textStart + textDelta));
				TextCount -= textDelta;
			} else if (textDelta < 0) {
				textDelta = -textDelta;
				if (TextValues == null) {
					TextValues = new int[textDelta];
					TextCount = textDelta;
				} else {
					if (TextCount + textDelta > TextValues.Length) {
						TextValues = ArrayExtensions.Resize<int>(TextValues, int.MaxValue, TextCount + textDelta);
					}
					if (textStart >= 0) {
						Array.Copy(TextValues, textStart, TextValues, textStart + textDelta, TextCount - textStart);
					}
					TextCount += textDelta;
				}
			}
			if (userDefinedDelta > 0) {
				Array.Copy(UserDefinedValues, userDefinedStart + userDefinedDelta, UserDefinedValues, userDefinedStart, UserDefinedCount - (userDefinedStart + userDefinedDelta));
				UserDefinedCount -= userDefinedDelta;
			} else if (userDefinedDelta < 0) {
				userDefinedDelta = -userDefinedDelta;
				if (UserDefinedValues == null) {
					UserDefinedValues = new int[userDefinedDelta];
					UserDefinedCount = userDefinedDelta;
				} else {
					if (UserDefinedCount + userDefinedDelta > UserDefinedValues.Length) {
						UserDefinedValues = ArrayExtensions.Resize<int>(UserDefinedValues, int.MaxValue, UserDefinedCount + userDefinedDelta);
					}
					if (userDefinedStart >= 0) {
						Array.Copy(UserDefinedValues, userDefinedStart, UserDefinedValues, userDefinedStart + userDefinedDelta, UserDefinedCount - userDefinedStart);
					}
					UserDefinedCount += userDefinedDelta;
				}
			}
			if (logicalDelta > 0) {
				// Bits are moved one at a time, front to back, so each source bit is read before
				// it could be overwritten.
				int remaining = LogicalCount - logicalStart - logicalDelta;
				for (int offset = 0; offset < remaining; offset++) {
					LogicalValues[logicalStart + offset] = LogicalValues[logicalStart + offset + logicalDelta];
				}
				LogicalCount -= logicalDelta;
			} else if (logicalDelta < 0) {
				logicalDelta = -logicalDelta;
				if (LogicalValues == null) {
					LogicalValues = new BitArray(logicalDelta);
					LogicalCount = logicalDelta;
				} else {
					if (LogicalCount + logicalDelta > LogicalValues.Length) {
						// Grows to whichever is larger, double the length or the exact need.
						LogicalValues.Length = Math.Max(LogicalValues.Length * 2, LogicalCount + logicalDelta);
					}
					if (logicalStart >= 0) {
						// Runs back to front so that each bit is read before the shift up
						// overwrites it.
						for (int bit = LogicalCount + logicalDelta - 1; bit >= logicalStart + logicalDelta; bit--) {
							LogicalValues[bit] = LogicalValues[bit - logicalDelta];
						}
					}
					LogicalCount += logicalDelta;
				}
			}
			if (errorDelta > 0) {
				Array.Copy(ErrorValues, errorStart + errorDelta, ErrorValues, errorStart, ErrorCount - (errorStart + errorDelta));
				ErrorCount -= errorDelta;
			} else if (errorDelta < 0) {
				errorDelta = -errorDelta;
				if (ErrorValues == null) {
					ErrorValues = new CalcError[errorDelta];
					ErrorCount = errorDelta;
				} else {
					if (ErrorCount + errorDelta > ErrorValues.Length) {
						ErrorValues = ArrayExtensions.Resize<CalcError>(ErrorValues, int.MaxValue, ErrorCount + errorDelta);
					}
					if (errorStart >= 0) {
						Array.Copy(ErrorValues, errorStart, ErrorValues, errorStart + errorDelta, ErrorCount - errorStart);
					}
					ErrorCount += errorDelta;
				}
			}
			if (formulaDelta > 0) {
				Array.Copy(FormulaValues, formulaStart + formulaDelta, FormulaValues, formulaStart, FormulaCount - (formulaStart + formulaDelta));
				FormulaCount -= formulaDelta;
			} else if (formulaDelta < 0) {
				formulaDelta = -formulaDelta;
				if (FormulaValues == null) {
					FormulaValues = new CellValue4[formulaDelta];
					FormulaCount = formulaDelta;
				} else {
					if (FormulaCount + formulaDelta > FormulaValues.Length) {
						FormulaValues = ArrayExtensions.Resize<CellValue4>(FormulaValues, int.MaxValue, FormulaCount + formulaDelta);
					}
					if (formulaStart >= 0) {
						Array.Copy(FormulaValues, formulaStart, FormulaValues, formulaStart + formulaDelta, FormulaCount - formulaStart);
					}
					FormulaCount += formulaDelta;
				}
			}
		}
		/// <summary>
		/// Returns the index of the run that contains position, or of the first run after it when
		/// position is in a gap or before the first run. Returns -1 when position is at or past the
		/// end of the last run, or when there are no runs. The cursor run and its neighbours are
		/// checked first, and a binary search covers the side that remains.
		/// </summary>
		public int FindRunIndex(int position)
		{
			// A cursor left past the end is pulled back to the last run.
			if (CursorIndex >= RunCount) {
				if (RunCount == 0) {
					return -1;
				}
				CursorIndex = RunCount - 1;
			}
			int low = 0;
			int high = RunCount - 1;
			RangeShift current = Runs[CursorIndex];
			// Position is before the cursor run's end, so the answer is the cursor run or an
			// earlier one.
			if (position < current.OldEnd) {
				if (position >= current.OldStart || CursorIndex == 0) {
					return CursorIndex;
				}
				RangeShift previous = Runs[CursorIndex - 1];
				// Position lies in the gap between the previous run and the cursor run, so the
				// answer is the following run.
				if (position >= previous.OldEnd) {
					return CursorIndex;
				}
				CursorIndex--;
				if (position >= previous.OldStart || CursorIndex == 0) {
					return CursorIndex;
				}
				// Within or before run 0 ends the search early; otherwise the binary search runs
				// from 0 up to the stepped-back cursor.
				if (position < Runs[0].OldEnd) {
					CursorIndex = 0;
					return CursorIndex;
				}
				high = CursorIndex;
			} else {
				// Position is past the cursor run: try the next run, then the one after it and the
				// very last run, before searching forward.
				CursorIndex++;
				if (CursorIndex >= RunCount) {
					return -1;
				}
				if (position < Runs[CursorIndex].OldEnd) {
					return CursorIndex;
				}
				CursorIndex++;
				if (CursorIndex >= RunCount) {
					return -1;
				}
				if (position >= Runs[RunCount - 1].OldEnd) {
					// Cursor is parked at RunCount, and the next call clamps it.
					CursorIndex = RunCount;
					return -1;
				}
				low = CursorIndex;
			}
			while (low <= high) {
				int mid = (low + high) / 2;
				// Position is before mid: search left only while it is still before the previous
				// run's end; otherwise it sits in the gap ahead of mid, and mid is the following
				// run.
				if (position < Runs[mid].OldStart) {
					if (mid > low && position < Runs[mid - 1].OldEnd) {
						high = mid - 1;
					} else {
						CursorIndex = mid;
						return CursorIndex;
					}
				} else if (position >= Runs[mid].OldEnd) {
					low = mid + 1;
				} else {
					CursorIndex = mid;
					return CursorIndex;
				}
			}
			return -1;
		}
		/// <summary>
		/// Removes every value at positions start through start+count-1 and compacts the value
		/// arrays, so that no run covers the range afterwards. Later runs keep their positions and
		/// only their NewStart moves. Throws ArgumentOutOfRangeException for a negative start or a
		/// non-positive count.
		/// </summary>
		public void ClearRange(int start, int count)
		{
			if (start < 0 || count <= 0) {
				throw new ArgumentOutOfRangeException("index");
			}
			int runIndex = FindRunIndex(start);
			// -1 means start is past the last run, so there is nothing to clear.
			if (runIndex < 0) {
				return;
			}
			int rangeStart = start;
			int rangeEnd = start + count;
			RangeShift run = Runs[runIndex];
			// The found run may be the one after a gap; if it starts at or after the range end,
			// the range covers no values.
			if (run.OldStart >= rangeEnd) {
				return;
			}
			int numberStart, numberRemoved, textStart, textRemoved, userDefinedStart, userDefinedRemoved, logicalStart, logicalRemoved, errorStart, errorRemoved, formulaStart, formulaRemoved, endRun;
			MeasureRange(start, start + count, runIndex, out endRun, out numberStart, out numberRemoved, out textStart, out textRemoved, out userDefinedStart, out userDefinedRemoved, out logicalStart, out logicalRemoved, out errorStart, out errorRemoved, out formulaStart, out formulaRemoved);
			// The value arrays are compacted before the runs are rewritten; the run fix-ups below
			// use the counts from MeasureRange, not the arrays.
			ShiftValueArrays(numberStart, numberRemoved, textStart, textRemoved, userDefinedStart, userDefinedRemoved, logicalStart, logicalRemoved, errorStart, errorRemoved, formulaStart, formulaRemoved);
			// The range reaches past the last run: keep only the head of the first run, if it
			// starts before the range, and drop every later run.
			if (endRun < 0) {
				if (run.OldStart < rangeStart) {
					Runs[runIndex].Length = rangeStart - run.OldStart;
					RunCount = runIndex + 1;
					return;
				}
				RunCount = runIndex;
				return;
			}
			// The range ends inside the first run it touches.
			if (endRun == runIndex) {
				// The range is strictly inside the run, so the run is split. Example: Number run
				// OldStart 10, Length 5, NewStart 3, clearing 12 and 13 leaves a head of Length 2
				// (values 3 and 4) and a tail at 14 with Length 1 and NewStart 3 + 2 = 5, where
				// the old value 7 now sits.
				if (run.OldStart < rangeStart) {
					Runs[runIndex].Length = rangeStart - run.OldStart;
					if (RunCount == Runs.Length) {
						Runs = ArrayExtensions.Resize<RangeShift>(Runs, int.MaxValue, 0);
					}
					// The head's length is set before this copy, so the trimmed head stays at
					// endRun and slot endRun+1 is then overwritten by the tail.
					Array.Copy(Runs, endRun, Runs, endRun + 1, RunCount - endRun);
					RunCount++;
					RangeShift tail = default(RangeShift);
					tail.Target = run.Target;
					tail.OldStart = rangeEnd;
					tail.Length = run.OldEnd - rangeEnd;
					tail.NewStart = rangeStart - run.OldStart + run.NewStart;
					Runs[endRun = endRun + 1] = tail;
				} else {
					// The range cuts off the run's front; NewStart stays because its remaining
					// values moved down to that index.
					Runs[endRun].OldStart = rangeEnd;
					Runs[endRun].Length = run.OldEnd - rangeEnd;
				}
				// Only the runs after the affected one need their value indices moved.
				ShiftValueIndices(endRun + 1, numberRemoved, textRemoved, userDefinedRemoved, logicalRemoved, errorRemoved, formulaRemoved);
				return;
			}
			// The slot where the first run after the cleared part will end up.
			int firstKept = runIndex;
			if (run.OldStart < rangeStart) {
				Runs[runIndex].Length = rangeStart - run.OldStart;
				firstKept = runIndex + 1;
			}
			RangeShift last = Runs[endRun];
			// endRun crosses the range end, so its front is cut. NewStart is moved past its
			// removed values here and brought back by the full removed count in ShiftValueIndices.
			// Example: NewStart 10, OldStart 20, rangeEnd 22, with 3 numbers removed before it: 10
			// + 2 - 5 = 7.
			if (last.OldStart < rangeEnd) {
				Runs[endRun].OldStart = rangeEnd;
				Runs[endRun].NewStart += rangeEnd - last.OldStart;
				Runs[endRun].Length = last.OldEnd - rangeEnd;
			}
			// Runs wholly inside the range are dropped by moving endRun and every run after it
			// down.
			if (endRun > firstKept) {
				Array.Copy(Runs, endRun, Runs, firstKept, RunCount - endRun);
				RunCount -= endRun - firstKept;
			}
			// Starting at firstKept covers endRun in its new slot, but not a head run that kept
			// its place.
			ShiftValueIndices(firstKept, numberRemoved, textRemoved, userDefinedRemoved, logicalRemoved, errorRemoved, formulaRemoved);
		}
		/// <summary>
		/// Replays each run into the target by type, passing the whole value array with the run's
		/// NewStart as offset; blank runs clear those positions in the target.
		/// </summary>
		public void CopyRunsTo(CellRunStore target)
		{
			for (int index = 0; index <= RunCount - 1; index++) {
				int start = Runs[index].OldStart;
				int length = Runs[index].Length;
				int valueIndex = Runs[index].NewStart;
				if (Runs[index].Target == ValueTypeFlags.Number) {
					target.SetNumberRange(start, length, NumberValues, valueIndex);
				} else if (Runs[index].Target == ValueTypeFlags.Text) {
					target.SetTextRange(start, length, TextValues, valueIndex);
				} else if (Runs[index].Target == ValueTypeFlags.Logical) {
					target.SetLogicalRange(start, length, LogicalValues, valueIndex);
				} else if (Runs[index].Target == ValueTypeFlags.Error) {
					target.SetErrorRange(start, length, ErrorValues, valueIndex);
				} else if (Runs[index].Target == ValueTypeFlags.Formula) {
					target.SetFormulaRange(start, length, FormulaValues, valueIndex);
				} else if (Runs[index].Target == ValueTypeFlags.UserDefined) {
					target.SetUserDefinedRange(start, length, UserDefinedValues, valueIndex);
				} else if (Runs[index].Target == ValueTypeFlags.None) {
					target.ClearRange(start, length);
				}
			}
		}
		/// <summary>
		/// Returns null when there are no runs; otherwise returns a RangeSet with each run's span
		/// added in order, blank runs included.
		/// </summary>
		public RangeSet ToRunIndex()
		{
			if (RunCount <= 0) {
				return null;
			}
			RangeSet result = new RangeSet();
			for (int index = 0; index < RunCount; index++) {
				RangeShift run = Runs[index];
				result.Add(run.OldStart, run.Length, true);
			}
			return result;
		}
		/// <summary>
		/// Makes a deep copy of the value arrays and runs, trimmed to their used counts. Arrays
		/// that are empty or null are left null in the copy. The copy's CursorIndex is
		/// kept as it is, and FindRunIndex clamps it when needed.
		/// </summary>
		public RunStore Clone()
		{
			// MemberwiseClone carries over the counts and CursorIndex; the array fields are then
			// cleared so that the copy shares none with the source, and any array with nothing in
			// use stays null.
			RunStore copy = (RunStore)MemberwiseClone();
			copy.NumberValues = null;
			copy.TextValues = null;
			copy.UserDefinedValues = null;
			copy.LogicalValues = null;
			copy.ErrorValues = null;
			copy.FormulaValues = null;
			copy.Runs = null;
			if (NumberValues != null && NumberCount > 0) {
				copy.NumberValues = new double[NumberCount];
				Array.Copy(NumberValues, copy.NumberValues, NumberCount);
			}
			if (TextValues != null && TextCount > 0) {
				copy.TextValues = new int[TextCount];
				Array.Copy(TextValues, copy.TextValues, TextCount);
			}
			if (UserDefinedValues != null && UserDefinedCount > 0) {
				copy.UserDefinedValues = new int[UserDefinedCount];
				Array.Copy(UserDefinedValues, copy.UserDefinedValues, UserDefinedCount);
			}
			if (LogicalValues != null && LogicalCount > 0) {
				copy.LogicalValues = new BitArray(LogicalValues);
				copy.LogicalValues.Length = LogicalCount;
			}
			if (ErrorValues != null && ErrorCount > 0) {
				copy.ErrorValues = new CalcError[ErrorCount];
				Array.Copy(ErrorValues, copy.ErrorValues, ErrorCount);
			}
			if (FormulaValues != null && FormulaCount > 0) {
				copy.FormulaValues = new CellValue4[FormulaCount];
				Array.Copy(FormulaValues, copy.FormulaValues, FormulaCount);
			}
			if (Runs != null && RunCount > 0) {
				copy.Runs = new RangeShift[RunCount];
				Array.Copy(Runs, copy.Runs, RunCount);
			}
			return copy;
		}
	}
	/// <summary>
	/// A list of CellRunStore that sets Owner to the worksheet given at construction on items that
	/// are added, inserted or assigned, and sets Owner to null on items taken out through RemoveAt,
	/// Remove, the indexer or Clear.
	/// </summary>
	internal class ChildCollection2 : IList<CellRunStore> {
		readonly Worksheet5 owner;
		List<CellRunStore> items = new List<CellRunStore>();
		public ChildCollection2(Worksheet5 worksheet)
		{
			owner = worksheet;
		}
		public int IndexOf(CellRunStore item)
		{
			return items.IndexOf(item);
		}
		public void Insert(int index, CellRunStore item)
		{
			items.Insert(index, item);
			item.Owner = owner;
		}
		public void RemoveAt(int index)
		{
			if (items[index] != null) {
				items[index].Owner = null;
			}
			items.RemoveAt(index);
		}
		public CellRunStore this[int index] { get {
			return items[index];
		} set {
			// Assigning null detaches the old item and leaves a null slot in the list.
			CellRunStore previous = items[index];
			if (previous != null) {
				previous.Owner = null;
			}
			items[index] = value;
			if (value != null) {
				value.Owner = owner;
			}
		}}
		public void Add(CellRunStore item)
		{
			items.Add(item);
			item.Owner = owner;
		}
		public void Clear()
		{
			foreach (CellRunStore item in items) {
				if (item != null) {
					item.Owner = null;
				}
			}
			items.Clear();
		}
		public bool Contains(CellRunStore item)
		{
			return items.Contains(item);
		}
		public void CopyTo(CellRunStore[] array, int arrayIndex)
		{
			items.CopyTo(array, arrayIndex);
		}
		public int Count { get {
			return items.Count;
		} set {
			// Raising Count appends new CellRunStore instances through Add so they get the owner;
			// lowering it cuts the tail with RemoveRange, and setting the current value removes
			// nothing.
			int difference = value - items.Count;
			if (difference > 0) {
				for (int i = 0; i < difference; i++) {
					Add(new CellRunStore());
				}
			} else {
				items.RemoveRange(value, -difference);
			}
		}}
		public bool IsReadOnly { get {
			return false;
		}}
		public bool Remove(CellRunStore item)
		{
			if (items.Remove(item)) {
				if (item != null) {
					item.Owner = null;
				}
				return true;
			}
			return false;
		}
		public IEnumerator<CellRunStore> GetEnumerator()
		{
			return items.GetEnumerator();
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return items.GetEnumerator();
		}
		/// <summary>
		/// Drops null and empty stores from the end, keeping everything up to the last non-empty
		/// one. Example: [A, empty, null] with A non-empty keeps 1 item, an all-empty list keeps 0,
		/// and a non-empty last entry changes nothing. The list is rebuilt as a new List instead of
		/// being trimmed in place.
		/// </summary>
		internal void TrimTrailing()
		{
			int keep = 0;
			for (int index = items.Count - 1; index >= 0; index--) {
				CellRunStore store = items[index];
				if (store != null && !store.IsEmpty) {
					keep = index + 1;
					break;
				}
			}
			if (keep == items.Count) {
				return;
			}
			List<CellRunStore> old = items;
			items = new List<CellRunStore>();
			for (int i = 0; i < keep; i++) {
				items.Add(old[i]);
			}
		}
	}
}
