/*
 * Feeds cell values from a worksheet range, a reference union or a constant array to the formula
 * engine's BufferLoader as doubles, in batches of at most 8192. The constructor creates one
 * ColumnDataJumper per column of a reference and sets the total cell count. Callers then loop on
 * IsAvailable and FetchValues, read NumberBufferArray after each call, and call Dispose at the
 * end. Empty cells become negative infinity, or zero when emptyAsZero is set, and other
 * non-numeric cells become positive infinity; error values also set context.Error. Reference reads
 * go row by row, and ActiveColumn remembers where a batch stopped inside a row.
 */
using System;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet
{
	internal sealed class SpreadsheetBufferLoader : GrapeCity.CalcEngine.BufferLoader
	{
		/// <summary>
		/// Cells not yet delivered; IsAvailable reports more data while this is nonzero.
		/// </summary>
		internal int _remainCount;
		/// <summary>
		/// Cells delivered so far across all calls; the constant-array path also uses it as the
		/// next item to read.
		/// </summary>
		internal int _fetchCount;
		internal double[] _numberBufferArray;

		internal int ColumnCount;
		internal ColumnDataJumper[] Jumpers;
		/// <summary>
		/// Absolute column at which the next reference batch resumes within the current row.
		/// </summary>
		internal int ActiveColumn;
		internal bool _isUsingDataSource;
		private bool _emptyAsZero;

		/// <summary>
		/// Throws ArgumentException for any value that is neither a values array nor one of the
		/// three reference kinds.
		/// </summary>
		internal SpreadsheetBufferLoader(Value result, EvaluationContext context, bool emptyAsZero = false)
		{
			this._emptyAsZero = emptyAsZero;
			switch (result._valueType)
			{
				case ValueType.ValuesArray:
					break;

				case ValueType.Reference:
				case ValueType.AdjustableReference:
				case ValueType.ReferenceUnion:
					WorksheetBase referenceSource = (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource);
					WorksheetDataStorage dataStorage = referenceSource._dataStorage;
					RangeReference range = result.GetAccessibleReference(context);
					// Holds one slot per column of the accessible range. A slot is initialized
					// only when the sheet is data bound or the column has stored data, so the
					// other slots keep a null ColumnData and read as empty.
					this.Jumpers = new ColumnDataJumper[range.Column2 - range.Column + 1];
					int firstColumn = range.Column;
					int lastColumn = range.Column2;
					int firstRow = range.Row;
					int lastRow = range.Row2;
					int col = firstColumn;
					bool isDataBinding = dataStorage.IsBindingData();
					for (int i = 0; i < lastColumn - firstColumn + 1; ++i)
					{
						if (isDataBinding || dataStorage[col] != null)
						{
							this.Jumpers[i].Init(referenceSource, col, col, firstRow, lastRow, direct: false, allowAggregateFunctions: true);
						}
						++col;
					}
					// The first column's jumper decides whether Dispose releases interned strings.
					this._isUsingDataSource = this.Jumpers[0]._isUsedDataBinding;
					this.ActiveColumn = (this.Jumpers[0].ColumnData != null) ? this.Jumpers[0].ColumnData.ColumnIndex : range.Column;
					this.ColumnCount = result.GetColumnCount(context);
					break;

				default:
					throw new ArgumentException();
			}
			// The total cell count is rows times columns; 10 rows by 3 columns gives 30, which one
			// batch serves.
			this._remainCount = result.GetRowCount(context, false) * result.GetColumnCount(context);
			this._fetchCount = 0;
			this._numberBufferArray = new double[8192];
		}

		public override int FetchCount
		{
			get { return this._fetchCount; }
		}

		public override double[] NumberBufferArray
		{
			get { return this._numberBufferArray; }
		}

		public override bool IsAvailable()
		{
			return this._remainCount != 0;
		}

		public override void Dispose()
		{
			if (this._isUsingDataSource)
				this.ReleaseInternedStrings();
		}

		public override void FetchValues(Value result, EvaluationContext context)
		{
			switch (result._valueType)
			{
				case ValueType.Reference:
				case ValueType.AdjustableReference:
				case ValueType.ReferenceUnion:
					this.ImportData(context, result);
					break;

				case ValueType.ValuesArray:
					ArrayConstants valuesArray = result.GetValuesArray();
					this.ImportData(context, valuesArray);
					break;
			}
		}

		/// <summary>
		/// Fills the buffer with up to 8192 cells in row-major order, where offset is how far into
		/// the current row the previous batch stopped. A batch that covers the rest of the row
		/// reads it and resets ActiveColumn to the first column. Otherwise the method reads the
		/// part that fits, records the stop column and returns. With 3 columns, 8192 cells are 2730
		/// full rows plus 2, so the next call starts at offset 2.
		/// </summary>
		private void ImportData(EvaluationContext context, Value result)
		{
			bool emptyAsZero = this._emptyAsZero;
			int count = Math.Min(8192, this._remainCount);
			this._remainCount -= count;
			this._fetchCount += count;
			int index = 0;
			RangeReference rangeReference = result.GetAccessibleReference(context);
			do
			{
				int offset = this.ActiveColumn - rangeReference.Column;
				int i;
				if (count >= this.ColumnCount - offset)
				{
					for (i = offset; i < this.ColumnCount; i++)
					{
						// A column with no stored data has a null ColumnData and reads as empty,
						// either zero or negative infinity.
						if (this.Jumpers[i].ColumnData != null)
						{
							this.Jumpers[i].MoveNext();
							this._numberBufferArray[index] = this.GetValue(this.Jumpers[i], context);
						}
						else
							this._numberBufferArray[index] = emptyAsZero ? 0 : Double.NegativeInfinity;
						index++;
					}
					if (this.Jumpers[0].ColumnData != null)
					{
						ActiveColumn = this.Jumpers[0].ColumnData.ColumnIndex;
					}
					else
					{
						ActiveColumn = rangeReference.Column;
					}

					count -= this.ColumnCount - offset;
				}
				else if (count < this.ColumnCount - offset)
				{
					for (i = offset; i < offset + count; i++)
					{
						if (this.Jumpers[i].ColumnData != null)
						{
							this.Jumpers[i].MoveNext();
							this._numberBufferArray[index] = this.GetValue(this.Jumpers[i], context);
						}
						else
							this._numberBufferArray[index] = emptyAsZero ? 0 : Double.NegativeInfinity;
						index++;
					}
					ActiveColumn = i + rangeReference.Column;
					return;
				}
			}
			while (count > 0);
		}

		/// <summary>
		/// Converts the jumper's current cell to a double. It returns negative infinity, or zero,
		/// for empty cells, and positive infinity for strings, booleans, errors and any unhandled
		/// type. Errors also set context.Error.
		/// </summary>
		private double GetValue(ColumnDataJumper jumper, EvaluationContext context)
		{
			int index = jumper.ArrayIndex;
			ColumnData columnData = jumper.ColumnData;
			switch (jumper.DataType)
			{
				case ColumnData.DataType.Empty:
					if (!this._emptyAsZero)
						return Double.NegativeInfinity;
					return 0;
				// Signed and unsigned types share one heap and are recast, so a stored byte 200
				// reads as -56 for SByte.
				case ColumnData.DataType.SByte:
					return (sbyte)jumper.ColumnData._byteHeap.Values[index];
				case ColumnData.DataType.Byte:
					return columnData._byteHeap.Values[index];
				case ColumnData.DataType.Int16:
					return columnData._shortHeap.Values[index];
				case ColumnData.DataType.UInt16:
					return (ushort)columnData._shortHeap.Values[index];
				case ColumnData.DataType.Int32:
					return columnData._intHeap.Values[index];
				case ColumnData.DataType.UInt32:
					return (uint)columnData._intHeap.Values[index];
				case ColumnData.DataType.Int64:
					return jumper.GetInt64Array()[index];
				case ColumnData.DataType.UInt64:
					return jumper.GetUInt64Array()[index];
				case ColumnData.DataType.Single:
					return jumper.GetFloatArray()[index];
				case ColumnData.DataType.Double:
					return columnData._doubleHeap.Values[index];
				case ColumnData.DataType.Decimal:
					return (double)jumper.GetDecimalArray()[index];
				case ColumnData.DataType.DateTime:
					return CalcHelper.ToNumber(
						DateTime.FromBinary(jumper.GetInt64Array()[index]), context._date1904,
						context.ExcelDateTimeCompatible);
				case ColumnData.DataType.Error:
					context.Error = jumper.GetCalcErrorArray()[index];
					break;
				// Formula cells are calculated on demand first. A result of 1 while circular
				// references are being detected marks a circular reference in the context.
				case ColumnData.DataType.Formula:
					FormulaData[] formulaDataHeap = columnData._formulaDataHeap.Values;
					if (formulaDataHeap[index].EnsureCalculated((CalcEngine.SpreadEvaluationContext)context, columnData, jumper.RowIndex) == 1 && context._detectingCircularReferences)
						context._circularDetected = true;
					switch (formulaDataHeap[index]._valueType)
					{
						case FormulaData.ValueType.Null:
							if (!this._emptyAsZero)
								return Double.NegativeInfinity;
							return 0;
						case FormulaData.ValueType.Error:
							context.Error = formulaDataHeap[index].Error;
							break;
						case FormulaData.ValueType.Number:
							return formulaDataHeap[index].Value;
						case FormulaData.ValueType.Date:
							return CalcHelper.ToNumber(formulaDataHeap[index].Date, context.Date1904,
								context.ExcelDateTimeCompatible);
						case FormulaData.ValueType.TimeSpan:
							return CalcHelper.ToNumber(formulaDataHeap[index].TimeSpan);
						case FormulaData.ValueType.Zero:
							return 0;
						case FormulaData.ValueType.SpilledArrayError:
							context.Error = CalcError.Spill;
							break;
						// A spilled array contributes only its first value.
						case FormulaData.ValueType.SpilledArray:
							ref CellValue cellValue = ref formulaDataHeap[index].ArrayReference.FirstValue;
							switch (cellValue._valueType)
							{
								case ValueType.String:
								case ValueType.Boolean:
									break;
								case ValueType.Error:
									context.Error = cellValue._error;
									break;
								case ValueType.Reference:
									context.Error = CalcError.Reference;
									break;
								case ValueType.Number:
									return cellValue._number;
								case ValueType.Date:
									return CalcHelper.ToNumber(cellValue._date, context.Date1904, context.ExcelDateTimeCompatible);
								case ValueType.TimeSpan:
									return CalcHelper.ToNumber(cellValue._timeSpan);
							}
							break;
					}
					break;
				// The time span's ticks are stored as the bit pattern of a double and are
				// recovered with DoubleToInt64Bits.
				case ColumnData.DataType.TimeSpan:
					return
						CalcHelper.ToNumber(new TimeSpan(BitConverter.DoubleToInt64Bits(columnData._doubleHeap.Values[index])));
			}

			return Double.PositiveInfinity;
		}

		/// <summary>
		/// Reads up to 8192 constant items starting at index _fetchCount, using the same empty and
		/// non-numeric markers as GetValue. An error item sets context.Error and returns at once,
		/// before the counters move.
		/// </summary>
		private void ImportData(EvaluationContext context, ArrayConstants valuesArray)
		{
			int pos = 0;
			var valueArray = valuesArray.GetArrayItems();
			for (int i = this._fetchCount, count = valuesArray.Length; i < count; i++)
			{
				switch (valueArray[i]._valueType)
				{
					case ValueType.Error:
						context.Error = valueArray[i]._error;
						return;
					case ValueType.Number:
						this._numberBufferArray[pos] = valueArray[i]._number;
						break;
					case ValueType.Date:
						this._numberBufferArray[pos] = CalcHelper.ToNumber(valueArray[i]._date, context._date1904,
							context.ExcelDateTimeCompatible);
						break;
					case ValueType.TimeSpan:
						this._numberBufferArray[pos] = CalcHelper.ToNumber(valueArray[i]._timeSpan);
						break;
					case ValueType.Empty:
						this._numberBufferArray[pos] = this._emptyAsZero ? 0 : Double.NegativeInfinity;
						break;
					default:
						this._numberBufferArray[pos] = Double.PositiveInfinity;
						break;
				}
				pos++;
				if (pos == 8192)
					break;
			}

			this._remainCount -= pos;
			this._fetchCount += pos;
		}

		#region Interned String Reference

		/// <summary>
		/// Releases the interned strings held by every column's data.
		/// </summary>
		internal void ReleaseInternedStrings()
		{
			for (int i = 0; i < this.Jumpers.Length; i++)
			{
				this.Jumpers[i].ColumnData.ReleaseInternedStrings();
			}
		}

		#endregion
	}
}
