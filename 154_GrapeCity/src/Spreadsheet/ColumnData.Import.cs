/*
 * Writes cell contents into one column's storage, both while a workbook is being imported and
 * through the public setters. Each value goes to the heap that matches its storage width, and
 * PrepareMemorySpaceToStorage records its DataType tag and returns the slot index. Types without
 * their own heap are stored by reusing bits: floats go in the int heap, and longs, dates and time
 * spans go in the double heap. Import methods pass the last block of _dataBlock as a hint. When
 * the row falls inside that trailing formula block, they write the value as the formula's cached
 * result instead of replacing the formula. Formula setters register the stored expression range
 * with the calculation engine's untouched node when it belongs to no calc node yet.
 */
using System;
using System.Security;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;

namespace GrapeCity.Spreadsheet
{
	internal partial class ColumnData : IExpressionRangeContainer, IEquatable<ColumnData>
	{
		/// <summary>
		/// Imports a string cell, or the text result of a formula when the row lies inside the last
		/// formula block.
		/// </summary>
		internal void ImportValue(int row, string value, ref long[] stringStorageRefCounts)
		{
			// Index of the last block, or 0 when there are none. It is used both to test for a
			// trailing formula block and as the search hint for PrepareMemorySpaceToStorage.
			int num = this._dataBlock.HeadLength;
			if (num != 0)
			{
				num--;
			}
			if (this._dataBlock.Values[num].DataType == ColumnData.DataType.Formula)
			{
				DataEntry dataEntry = this._dataBlock.Values[num];
				// BottomRow is treated as one past the block's last row. A block with RowIndex 10
				// and BottomRow 13 covers rows 10 to 12, so row 12 maps to formula slot ArrayIndex
				// + 2.
				if (dataEntry.BottomRow > row)
				{
					num = dataEntry.ArrayIndex + (row - dataEntry.RowIndex);
					// An empty string is recorded only as the EmptyText type, with no text stored.
					bool flag = value.Length == 0;
					if (flag)
					{
						this._formulaDataHeap.Values[num]._valueType = FormulaData.ValueType.EmptyText;
					}
					else
					{
						this._formulaDataHeap.Values[num]._valueType = FormulaData.ValueType.Text;
						this._formulaDataHeap.Values[num].TextValue = value;
					}
					return;
				}
			}
			// Outside a formula block the cell becomes a String cell whose int slot holds the
			// shared-string id.
			num = this.PrepareMemorySpaceToStorage<int>(row, num, ColumnData.DataType.String, ref this._intHeap, true);
			GenericStorage<string> stringStorage = this._worksheet._workbook._sharedStrings._stringStorage;
			// Interning adds one reference for this cell to the shared string storage.
			int stringId = stringStorage.Intern(value, 1L);
			this._intHeap.Values[num] = stringId;
			// Hands the caller the storage's current ref-count array, so a reference cached across
			// calls stays current if interning replaced the array.
			stringStorageRefCounts = stringStorage._refCounts;
		}

		/// <summary>
		/// Imports a formula's cached text result. Its slot flags are reset to UndefinedValue
		/// alone.
		/// </summary>
		internal void ImportFormulaValue(int row, string value, ref long[] stringStorageRefCounts)
		{
			int num = ((this._dataBlock.HeadLength == 0) ? 0 : (this._dataBlock.HeadLength - 1));
			DataEntry dataEntry = this._dataBlock.Values[num];
			// The row is treated as a formula cell when it lies within the row range of the last
			// block.
			bool flag = dataEntry.BottomRow > row;
			if (flag)
			{
				num = dataEntry.ArrayIndex + (row - dataEntry.RowIndex);
				FormulaData[] values = this._formulaDataHeap.Values;
				// This assignment replaces every earlier flag on the slot rather than adding one.
				values[num]._flags = FormulaData.FormulaDataFlags.UndefinedValue;
				values[num]._valueType = FormulaData.ValueType.Text;
				values[num].TextValue = value;
			}
			else
			{
				// Outside the last block the text is written as a plain value through SetValue,
				// and the caller's ref-count array is refreshed in the same way as in ImportValue.
				this.SetValue(row, value);
				stringStorageRefCounts = this._worksheet._workbook._sharedStrings._stringStorage._refCounts;
			}
		}

		/// <summary>
		/// Routes a calculated CellValue to the ImportFormulaValue overload for its type. Text is
		/// the only case that passes on the ref-count array.
		/// </summary>
		internal void ImportFormulaValue(int row, ref CellValue cellValue, ref long[] stringStorageRefCounts)
		{
			switch (cellValue._valueType)
			{
			case GrapeCity.CalcEngine.ValueType.Error:
				this.ImportFormulaValue(row, cellValue._error);
				break;
			case GrapeCity.CalcEngine.ValueType.Boolean:
				this.ImportFormulaValue(row, cellValue._boolean);
				break;
			case GrapeCity.CalcEngine.ValueType.Text:
				this.ImportFormulaValue(row, cellValue._text, ref stringStorageRefCounts);
				break;
			case GrapeCity.CalcEngine.ValueType.Number:
				this.ImportFormulaValue(row, cellValue._number);
				break;
			case GrapeCity.CalcEngine.ValueType.TimeSpan:
				this.ImportFormulaValue(row, cellValue._timeSpan);
				break;
			case GrapeCity.CalcEngine.ValueType.DateTime:
				this.ImportFormulaValue(row, cellValue._date);
				break;
			case GrapeCity.CalcEngine.ValueType.Object:
				this.ImportFormulaValue(row, (object)cellValue._obj);
				break;
			// Any value type not listed is imported as the number 0.
			default:
				this.ImportFormulaValue(row, 0.0);
				break;
			}
		}

		/// <summary>
		/// Imports text already interned as stringId. A formula result keeps the text itself, so
		/// the id is resolved through the shared string storage.
		/// </summary>
		internal void ImportText(int row, int stringId)
		{
			int num = this._dataBlock.HeadLength;
			if (num != 0)
			{
				num--;
			}
			if (this._dataBlock.Values[num].DataType == ColumnData.DataType.Formula)
			{
				DataEntry dataEntry = this._dataBlock.Values[num];
				if (dataEntry.BottomRow > row)
				{
					num = dataEntry.ArrayIndex + (row - dataEntry.RowIndex);
					this._formulaDataHeap.Values[num]._valueType = FormulaData.ValueType.Text;
					this._formulaDataHeap.Values[num].TextValue = this._worksheet._workbook._sharedStrings._stringStorage.Get(stringId);
					return;
				}
			}
			// A plain cell stores only the id.
			num = this.PrepareMemorySpaceToStorage<int>(row, num, ColumnData.DataType.String, ref this._intHeap, true);
			this._intHeap.Values[num] = stringId;
		}

		/// <summary>
		/// Assumes the row falls in the last block: the slot is computed from that block's
		/// ArrayIndex and RowIndex with no range or DataType test.
		/// </summary>
		internal void ImportFormulaText(int row, int stringId)
		{
			int num = ((this._dataBlock.HeadLength == 0) ? 0 : (this._dataBlock.HeadLength - 1));
			DataEntry dataEntry = this._dataBlock.Values[num];
			num = dataEntry.ArrayIndex + (row - dataEntry.RowIndex);
			FormulaData[] values = this._formulaDataHeap.Values;
			values[num]._flags = FormulaData.FormulaDataFlags.UndefinedValue;
			values[num]._valueType = FormulaData.ValueType.Text;
			values[num].TextValue = this._worksheet._workbook._sharedStrings._stringStorage.Get(stringId);
		}

		/// <summary>
		/// Imports a number. NaN becomes the #N/A error, whether it is a formula result or a plain
		/// cell.
		/// </summary>
		internal void ImportValue(int row, double value)
		{
			int num = this._dataBlock.HeadLength;
			if (num != 0)
			{
				num--;
			}
			if (this._dataBlock.Values[num].DataType == ColumnData.DataType.Formula)
			{
				DataEntry dataEntry = this._dataBlock.Values[num];
				if (dataEntry.BottomRow > row)
				{
					num = dataEntry.ArrayIndex + (row - dataEntry.RowIndex);
					bool flag = double.IsNaN(value);
					if (flag)
					{
						this._formulaDataHeap.Values[num]._valueType = FormulaData.ValueType.Error;
						this._formulaDataHeap.Values[num].Error = CalcError.NA;
					}
					else
					{
						this._formulaDataHeap.Values[num]._valueType = FormulaData.ValueType.Number;
						this._formulaDataHeap.Values[num].Value = value;
					}
					return;
				}
			}
			bool flag2 = double.IsNaN(value);
			if (flag2)
			{
				num = this.PrepareMemorySpaceToStorage<byte>(row, num, ColumnData.DataType.Error, ref this._byteHeap, true);
				// The NaN case is stored as the #N/A error code; CalcError values are stored
				// through a byte cast.
				this._byteHeap.Values[num] = (byte)CalcError.NA;
			}
			else
			{
				num = this.PrepareMemorySpaceToStorage<double>(row, num, ColumnData.DataType.Double, ref this._doubleHeap, true);
				this._doubleHeap.Values[num] = value;
			}
		}

		/// <summary>
		/// Always stores a plain Double cell. There is no formula-result check and no NaN
		/// conversion, so NaN is kept as is.
		/// </summary>
		internal void ImportValueDirect(int row, double value)
		{
			int num = this._dataBlock.HeadLength;
			if (num != 0)
			{
				num--;
			}
			num = this.PrepareMemorySpaceToStorage<double>(row, num, ColumnData.DataType.Double, ref this._doubleHeap, true);
			this._doubleHeap.Values[num] = value;
		}

		internal void ImportValue(int row, char value)
		{
			int num = this._dataBlock.HeadLength;
			if (num != 0)
			{
				num--;
			}
			num = this.PrepareMemorySpaceToStorage<short>(row, num, ColumnData.DataType.Char, ref this._shortHeap, true);
			this._shortHeap.Values[num] = (short)value;
		}

		internal void ImportValue(int row, byte value)
		{
			int num = this._dataBlock.HeadLength;
			if (num != 0)
			{
				num--;
			}
			num = this.PrepareMemorySpaceToStorage<byte>(row, num, ColumnData.DataType.Byte, ref this._byteHeap, true);
			this._byteHeap.Values[num] = value;
		}

		/// <summary>
		/// The sbyte is stored by bit cast in the byte heap. -1 becomes 255, and the SByte tag
		/// keeps the sign meaning.
		/// </summary>
		internal void ImportValue(int row, sbyte value)
		{
			int num = this._dataBlock.HeadLength;
			if (num != 0)
			{
				num--;
			}
			num = this.PrepareMemorySpaceToStorage<byte>(row, num, ColumnData.DataType.SByte, ref this._byteHeap, true);
			this._byteHeap.Values[num] = (byte)value;
		}

		internal void ImportValue(int row, short value)
		{
			int num = this._dataBlock.HeadLength;
			if (num != 0)
			{
				num--;
			}
			num = this.PrepareMemorySpaceToStorage<short>(row, num, ColumnData.DataType.Int16, ref this._shortHeap, true);
			this._shortHeap.Values[num] = value;
		}

		/// <summary>
		/// The ushort is cast to short, so 65535 is stored as -1 under the UInt16 tag.
		/// </summary>
		internal void ImportValue(int row, ushort value)
		{
			int num = this._dataBlock.HeadLength;
			if (num != 0)
			{
				num--;
			}
			num = this.PrepareMemorySpaceToStorage<short>(row, num, ColumnData.DataType.UInt16, ref this._shortHeap, true);
			this._shortHeap.Values[num] = (short)value;
		}

		internal void ImportValue(int row, int value)
		{
			int num = this._dataBlock.HeadLength;
			if (num != 0)
			{
				num--;
			}
			num = this.PrepareMemorySpaceToStorage<int>(row, num, ColumnData.DataType.Int32, ref this._intHeap, true);
			this._intHeap.Values[num] = value;
		}

		/// <summary>
		/// The uint is cast to int, so 4294967295 is stored as -1 under the UInt32 tag.
		/// </summary>
		internal void ImportValue(int row, uint value)
		{
			int num = this._dataBlock.HeadLength;
			if (num != 0)
			{
				num--;
			}
			num = this.PrepareMemorySpaceToStorage<int>(row, num, ColumnData.DataType.UInt32, ref this._intHeap, true);
			this._intHeap.Values[num] = (int)value;
		}

		/// <summary>
		/// Stores the float's 32 bits in the int heap by pinning the array and writing through a
		/// float pointer at the slot.
		/// </summary>
		[SecuritySafeCritical]
		internal void ImportValue(int row, float value)
		{
			int num = this._dataBlock.HeadLength;
			if (num != 0)
			{
				num--;
			}
			num = this.PrepareMemorySpaceToStorage<int>(row, num, ColumnData.DataType.Single, ref this._intHeap, true);
			unsafe
			{
                fixed (int* ptr = this._intHeap.Values)
                {
                    *(float*)(ptr + num) = value;
                }
            }
		}

		/// <summary>
		/// The double slot only carries the long's 64 bits, not its numeric value. For example, 1L
		/// becomes the double whose bit pattern is 1.
		/// </summary>
		internal void ImportValue(int row, long value)
		{
			int num = this._dataBlock.HeadLength;
			if (num != 0)
			{
				num--;
			}
			num = this.PrepareMemorySpaceToStorage<double>(row, num, ColumnData.DataType.Int64, ref this._doubleHeap, true);
			this._doubleHeap.Values[num] = BitConverter.Int64BitsToDouble(value);
		}

		/// <summary>
		/// The ulong is cast to long first, which keeps all 64 bits, so values above long.MaxValue
		/// come out as negative bit patterns.
		/// </summary>
		internal void ImportValue(int row, ulong value)
		{
			int num = this._dataBlock.HeadLength;
			if (num != 0)
			{
				num--;
			}
			num = this.PrepareMemorySpaceToStorage<double>(row, num, ColumnData.DataType.UInt64, ref this._doubleHeap, true);
			this._doubleHeap.Values[num] = BitConverter.Int64BitsToDouble((long)value);
		}

		internal void ImportValue(int row, decimal value)
		{
			int num = this._dataBlock.HeadLength;
			if (num != 0)
			{
				num--;
			}
			num = this.PrepareMemorySpaceToStorage<decimal>(row, num, ColumnData.DataType.Decimal, ref this._decimalHeap, true);
			this._decimalHeap.Values[num] = value;
		}

		/// <summary>
		/// A null object imports nothing and leaves the row untouched.
		/// </summary>
		internal void ImportValue(int row, object value)
		{
			bool flag = value != null;
			if (flag)
			{
				int num = this._dataBlock.HeadLength;
				if (num != 0)
				{
					num--;
				}
				num = this.PrepareMemorySpaceToStorage<object>(row, num, ColumnData.DataType.Object, ref this._objectHeap, true);
				this._objectHeap.Values[num] = value;
			}
		}

		/// <summary>
		/// A formula result is turned into a serial number using this column's Date1904 and
		/// ExcelDateTimeCompatible settings. A plain cell keeps the DateTime.ToBinary bits, which
		/// include its Kind.
		/// </summary>
		internal void ImportValue(int row, DateTime value)
		{
			int num = this._dataBlock.HeadLength;
			if (num != 0)
			{
				num--;
			}
			if (this._dataBlock.Values[num].DataType == ColumnData.DataType.Formula)
			{
				DataEntry dataEntry = this._dataBlock.Values[num];
				if (dataEntry.BottomRow > row)
				{
					num = dataEntry.ArrayIndex + (row - dataEntry.RowIndex);
					this._formulaDataHeap.Values[num]._valueType = FormulaData.ValueType.Number;
					this._formulaDataHeap.Values[num].Value = CalcHelper.ToNumber(value, this.Date1904, this.ExcelDateTimeCompatible);
					return;
				}
			}
			num = this.PrepareMemorySpaceToStorage<double>(row, num, ColumnData.DataType.DateTime, ref this._doubleHeap, true);
			this._doubleHeap.Values[num] = BitConverter.Int64BitsToDouble(value.ToBinary());
		}

		/// <summary>
		/// A formula result is turned into a number by CalcHelper.ToNumber. A plain cell keeps the
		/// raw tick count as double bits.
		/// </summary>
		internal void ImportValue(int row, TimeSpan value)
		{
			int num = this._dataBlock.HeadLength;
			if (num != 0)
			{
				num--;
			}
			if (this._dataBlock.Values[num].DataType == ColumnData.DataType.Formula)
			{
				DataEntry dataEntry = this._dataBlock.Values[num];
				if (dataEntry.BottomRow > row)
				{
					num = dataEntry.ArrayIndex + (row - dataEntry.RowIndex);
					this._formulaDataHeap.Values[num]._valueType = FormulaData.ValueType.Number;
					this._formulaDataHeap.Values[num].Value = CalcHelper.ToNumber(value);
					return;
				}
			}
			num = this.PrepareMemorySpaceToStorage<double>(row, num, ColumnData.DataType.TimeSpan, ref this._doubleHeap, true);
			this._doubleHeap.Values[num] = BitConverter.Int64BitsToDouble(value.Ticks);
		}

		/// <summary>
		/// Stores the error as a formula result, or as its byte code in an Error cell.
		/// </summary>
		internal void ImportValue(int row, CalcError value)
		{
			int num = this._dataBlock.HeadLength;
			if (num != 0)
			{
				num--;
			}
			if (this._dataBlock.Values[num].DataType == ColumnData.DataType.Formula)
			{
				DataEntry dataEntry = this._dataBlock.Values[num];
				if (dataEntry.BottomRow > row)
				{
					num = dataEntry.ArrayIndex + (row - dataEntry.RowIndex);
					this._formulaDataHeap.Values[num]._valueType = FormulaData.ValueType.Error;
					this._formulaDataHeap.Values[num].Error = value;
					return;
				}
			}
			num = this.PrepareMemorySpaceToStorage<byte>(row, num, ColumnData.DataType.Error, ref this._byteHeap, true);
			this._byteHeap.Values[num] = (byte)value;
		}

		/// <summary>
		/// A plain true is stored as 255 and false as 0 in the byte heap.
		/// </summary>
		internal void ImportValue(int row, bool value)
		{
			int num = this._dataBlock.HeadLength;
			if (num != 0)
			{
				num--;
			}
			if (this._dataBlock.Values[num].DataType == ColumnData.DataType.Formula)
			{
				DataEntry dataEntry = this._dataBlock.Values[num];
				if (dataEntry.BottomRow > row)
				{
					num = dataEntry.ArrayIndex + (row - dataEntry.RowIndex);
					this._formulaDataHeap.Values[num]._valueType = FormulaData.ValueType.Logical;
					this._formulaDataHeap.Values[num].Boolean = value;
					return;
				}
			}
			num = this.PrepareMemorySpaceToStorage<byte>(row, num, ColumnData.DataType.Boolean, ref this._byteHeap, true);
			this._byteHeap.Values[num] = (value ? byte.MaxValue : (byte)0);
		}

		/// <summary>
		/// The public setters use the PrepareMemorySpaceToStorage overload that takes no block
		/// hint. This one writes the float bits into the int heap as in ImportValue.
		/// </summary>
		[SecuritySafeCritical]
		public unsafe void SetValue(int row, float value)
		{
			int num = this.PrepareMemorySpaceToStorage<int>(row, ColumnData.DataType.Single, ref this._intHeap, true, true);
			fixed (int* ptr = this._intHeap.Values)
			{
                *(float*)(ptr + num) = value;
            }
		}

		/// <summary>
		/// Fills rows row through row2 with one float. The count is row2 - row + 1, so rows 3 to 5
		/// give 3 slots.
		/// </summary>
		public void SetValue(int row, int row2, float value)
		{
			int num = row2 - row + 1;
			int num2 = this.PrepareMemorySpaceToStorage<int>(row, num, ColumnData.DataType.Single, ref this._intHeap, true, true, true);
			int[] values = this._intHeap.Values;
			byte[] bytes = BitConverter.GetBytes(value);
			// Copies the 4 float bytes to byte offset slot * 4 of the int array, then repeats that
			// int in every following slot.
			Buffer.BlockCopy(bytes, 0, values, num2 << 2, 4);
			int num3 = num2 + num;
			int num4 = values[num2];
			num2++;
			while (num2 < num3)
			{
				values[num2] = num4;
				num2++;
			}
		}

		public void SetValue(int row, long value)
		{
			int num = this.PrepareMemorySpaceToStorage<double>(row, ColumnData.DataType.Int64, ref this._doubleHeap, true, true);
			this._doubleHeap.Values[num] = BitConverter.Int64BitsToDouble(value);
		}

		/// <summary>
		/// Fills rows row through row2 with one long. The bit pattern is computed once and copied
		/// into each of the row2 - row + 1 slots.
		/// </summary>
		public void SetValue(int row, int row2, long value)
		{
			int num = row2 - row + 1;
			int num2 = this.PrepareMemorySpaceToStorage<double>(row, num, ColumnData.DataType.Int64, ref this._doubleHeap, true, true, true);
			double[] values = this._doubleHeap.Values;
			int num3 = num2 + num;
			double num4 = (values[num2] = BitConverter.Int64BitsToDouble(value));
			num2++;
			while (num2 < num3)
			{
				values[num2] = num4;
				num2++;
			}
		}

		public void SetValue(int row, ulong value)
		{
			int num = this.PrepareMemorySpaceToStorage<double>(row, ColumnData.DataType.UInt64, ref this._doubleHeap, true, true);
			this._doubleHeap.Values[num] = BitConverter.Int64BitsToDouble((long)value);
		}

		/// <summary>
		/// Same fill as the long range, using the ulong's bits cast to long.
		/// </summary>
		public void SetValue(int row, int row2, ulong value)
		{
			int num = row2 - row + 1;
			int num2 = this.PrepareMemorySpaceToStorage<double>(row, num, ColumnData.DataType.UInt64, ref this._doubleHeap, true, true, true);
			double[] values = this._doubleHeap.Values;
			int num3 = num2 + num;
			double num4 = (values[num2] = BitConverter.Int64BitsToDouble((long)value));
			num2++;
			while (num2 < num3)
			{
				values[num2] = num4;
				num2++;
			}
		}

		public void SetValue(int row, DateTime value)
		{
			int num = this.PrepareMemorySpaceToStorage<double>(row, ColumnData.DataType.DateTime, ref this._doubleHeap, true, true);
			this._doubleHeap.Values[num] = BitConverter.Int64BitsToDouble(value.ToBinary());
		}

		/// <summary>
		/// Fills the range with the ToBinary bits of one DateTime.
		/// </summary>
		public void SetValue(int row, int row2, DateTime value)
		{
			int num = row2 - row + 1;
			int num2 = this.PrepareMemorySpaceToStorage<double>(row, num, ColumnData.DataType.DateTime, ref this._doubleHeap, true, true, true);
			double[] values = this._doubleHeap.Values;
			int num3 = num2 + num;
			double num4 = (values[num2] = BitConverter.Int64BitsToDouble(value.ToBinary()));
			num2++;
			while (num2 < num3)
			{
				values[num2] = num4;
				num2++;
			}
		}

		public void SetValue(int row, TimeSpan value)
		{
			int num = this.PrepareMemorySpaceToStorage<double>(row, ColumnData.DataType.TimeSpan, ref this._doubleHeap, true, true);
			this._doubleHeap.Values[num] = BitConverter.Int64BitsToDouble(value.Ticks);
		}

		/// <summary>
		/// Fills the range with the tick bits of one TimeSpan.
		/// </summary>
		public void SetValue(int row, int row2, TimeSpan value)
		{
			int num = row2 - row + 1;
			int num2 = this.PrepareMemorySpaceToStorage<double>(row, num, ColumnData.DataType.TimeSpan, ref this._doubleHeap, true, true, true);
			double[] values = this._doubleHeap.Values;
			int num3 = num2 + num;
			double num4 = (values[num2] = BitConverter.Int64BitsToDouble(value.Ticks));
			num2++;
			while (num2 < num3)
			{
				values[num2] = num4;
				num2++;
			}
		}

		public void SetValue(int row, double value)
		{
			int num = this.PrepareMemorySpaceToStorage<double>(row, ColumnData.DataType.Double, ref this._doubleHeap, true, true);
			this._doubleHeap.Values[num] = value;
		}

		public void SetValue(int row, int row2, double value)
		{
			int num = row2 - row + 1;
			int num2 = this.PrepareMemorySpaceToStorage<double>(row, num, ColumnData.DataType.Double, ref this._doubleHeap, true, true, true);
			double[] values = this._doubleHeap.Values;
			int num3 = num2 + num;
			while (num2 < num3)
			{
                values[num2] = value;
                num2++;
			}
		}

		/// <summary>
		/// A formula result keeps the DateTime itself as the Date type, unlike ImportValue, which
		/// converts it to a serial number. Outside the last block it falls back to SetValue.
		/// </summary>
		internal void ImportFormulaValue(int row, DateTime value)
		{
			int num = ((this._dataBlock.HeadLength == 0) ? 0 : (this._dataBlock.HeadLength - 1));
			DataEntry dataEntry = this._dataBlock.Values[num];
			bool flag = dataEntry.BottomRow > row;
			if (flag)
			{
				num = dataEntry.ArrayIndex + (row - dataEntry.RowIndex);
				FormulaData[] values = this._formulaDataHeap.Values;
				values[num]._flags = FormulaData.FormulaDataFlags.UndefinedValue;
				values[num]._valueType = FormulaData.ValueType.Date;
				values[num].Date = value;
			}
			else
			{
				this.SetValue(row, value);
			}
		}

		/// <summary>
		/// A formula result is stored as a TimeSpan value, with its flags reset to UndefinedValue.
		/// </summary>
		internal void ImportFormulaValue(int row, TimeSpan value)
		{
			int num = ((this._dataBlock.HeadLength == 0) ? 0 : (this._dataBlock.HeadLength - 1));
			DataEntry dataEntry = this._dataBlock.Values[num];
			bool flag = dataEntry.BottomRow > row;
			if (flag)
			{
				num = dataEntry.ArrayIndex + (row - dataEntry.RowIndex);
				FormulaData[] values = this._formulaDataHeap.Values;
				values[num]._flags = FormulaData.FormulaDataFlags.UndefinedValue;
				values[num]._valueType = FormulaData.ValueType.TimeSpan;
				values[num].TimeSpan = value;
			}
			else
			{
				this.SetValue(row, value);
			}
		}

		/// <summary>
		/// NaN becomes #N/A in both branches. Outside the last block it is written through the
		/// CalcError overload of SetValue.
		/// </summary>
		internal void ImportFormulaValue(int row, double value)
		{
			int num = ((this._dataBlock.HeadLength == 0) ? 0 : (this._dataBlock.HeadLength - 1));
			DataEntry dataEntry = this._dataBlock.Values[num];
			bool flag = dataEntry.BottomRow > row;
			if (flag)
			{
				num = dataEntry.ArrayIndex + (row - dataEntry.RowIndex);
				FormulaData[] values = this._formulaDataHeap.Values;
				bool flag2 = double.IsNaN(value);
				if (flag2)
				{
					values[num]._flags = FormulaData.FormulaDataFlags.UndefinedValue;
					values[num]._valueType = FormulaData.ValueType.Error;
					values[num].Error = CalcError.NA;
				}
				else
				{
					values[num]._flags = FormulaData.FormulaDataFlags.UndefinedValue;
					values[num]._valueType = FormulaData.ValueType.Number;
					values[num].Value = value;
				}
			}
			else
			{
				bool flag3 = double.IsNaN(value);
				if (flag3)
				{
					this.SetValue(row, CalcError.NA);
				}
				else
				{
					this.SetValue(row, value);
				}
			}
		}

		public void SetValue(int row, decimal value)
		{
			int num = this.PrepareMemorySpaceToStorage<decimal>(row, ColumnData.DataType.Decimal, ref this._decimalHeap, true, true);
			this._decimalHeap.Values[num] = value;
		}

		public void SetValue(int row, int row2, decimal value)
		{
			int num = row2 - row + 1;
			int num2 = this.PrepareMemorySpaceToStorage<decimal>(row, num, ColumnData.DataType.Decimal, ref this._decimalHeap, true, true, true);
			decimal[] values = this._decimalHeap.Values;
			int num3 = num2 + num;
			while (num2 < num3)
			{
				values[num2] = value;
				num2++;
			}
		}

		/// <summary>
		/// Makes the cell a single-row formula. Processing of untouched expression ranges stays
		/// suspended throughout, and the saved mode is passed back to Resume at the end.
		/// </summary>
		public void SetExpression(int row, Expression expression)
		{
			WorksheetBase worksheet = this._worksheet;
			CalculationEngine calculationEngine = worksheet._workbookSet._calcEngine;
			bool mode = calculationEngine.SuspendProcessingUntouchedExpressionRanges();
			// The expression's count is raised before the slot is prepared and lowered only after
			// StoreExpression returns, so it is held across both steps.
			expression.IncreaseRefCount();
			int arrayIndex = this.PrepareMemorySpaceToStorage<FormulaData>(row, ColumnData.DataType.Formula, ref this._formulaDataHeap, true, true);
			// If the slot held a spill anchor, its spilled cells are cleared before the new
			// expression takes the slot.
			bool flag = this._formulaDataHeap.Values[arrayIndex]._valueType == FormulaData.ValueType.SpilledArray;
			if (flag)
			{
				this.ClearSpilledRange(row, ref this._formulaDataHeap.Values[arrayIndex], true, true);
			}
			int exprRangeIndex = this.StoreExpression(row, row, expression);
			expression.DecreaseRefCount();
			bool setTableIndex = expression._exprType == ExpressionTypes.Table;
			this._formulaDataHeap.Values[arrayIndex].SetExpressionRangeIndex(exprRangeIndex, setTableIndex);
			// Only an expression that is not a table formula is checked for lying inside a data
			// table.
			bool flag2 = expression._exprType != ExpressionTypes.Table && worksheet.IsTableFormulaAvailable();
			if (flag2)
			{
				int column = this.ColumnIndex;
				Reference reference = worksheet.FindDataTable(row, column, true);
				bool flag3 = !reference.IsEmpty();
				if (flag3)
				{
					// The table's formula is read from one row below and one column right of the
					// table reference, and cast to TableFormulaExpression.
					TableFormulaExpression tableFormulaExpression = (TableFormulaExpression)worksheet.GetExpression(reference.Row + 1, reference.Column + 1);
					this.MarkDataTableFormulaFlags(ref reference, row, column, ref this._formulaDataHeap.Values[arrayIndex], tableFormulaExpression);
				}
			}
			// A range that belongs to no calc node yet is queued on the untouched node for later
			// calculation.
			bool flag4 = calculationEngine._expressionRanges[exprRangeIndex].CalcNodeType == CalcNodeType.None;
			if (flag4)
			{
				calculationEngine._untouchedCalcNode.AddNewExpressionRange(exprRangeIndex);
			}
			calculationEngine.ResumeProcessingUntouchedExpressionRanges(mode, false, false, false);
		}

		/// <summary>
		/// Flags a cell inside a data table range as a calculation formula or an input value. The
		/// choice depends on which of the table function's Cell1 and Cell2 are set and on whether
		/// the cell is on the range's first row or first column. With both set, the corner cell is
		/// the calculation formula, the rest of the first row and first column are inputs, and
		/// inner cells get no flag. With only Cell1, first-row cells are inputs and others are
		/// formulas. With only Cell2 the same rule applies to the first column. With neither,
		/// nothing is flagged.
		/// </summary>
		internal void MarkDataTableFormulaFlags(ref Reference tableRange, int row, int column, ref FormulaData formulaData, TableFormulaExpression tblFormulaExpr)
		{
			TableFunctionExpression tableFuncExpr = tblFormulaExpr._tableFuncExpr;
			bool flag = !tableFuncExpr.Cell1(row, column).IsEmpty();
			if (flag)
			{
				bool flag2 = !tableFuncExpr.Cell2(row, column).IsEmpty();
				if (flag2)
				{
					bool flag3 = row == tableRange.Row;
					if (flag3)
					{
						bool flag4 = column == tableRange.Column;
						if (flag4)
						{
							formulaData._flags |= FormulaData.FormulaDataFlags.TableCalculationFormula;
						}
						else
						{
							formulaData._flags |= FormulaData.FormulaDataFlags.TableInputValue;
						}
					}
					else
					{
						bool flag5 = column == tableRange.Column;
						if (flag5)
						{
							formulaData._flags |= FormulaData.FormulaDataFlags.TableInputValue;
						}
					}
				}
				else
				{
					bool flag6 = row != tableRange.Row;
					if (flag6)
					{
						formulaData._flags |= FormulaData.FormulaDataFlags.TableCalculationFormula;
					}
					else
					{
						formulaData._flags |= FormulaData.FormulaDataFlags.TableInputValue;
					}
				}
			}
			else
			{
				bool flag7 = !tableFuncExpr.Cell2(row, column).IsEmpty();
				if (flag7)
				{
					bool flag8 = column != tableRange.Column;
					if (flag8)
					{
						formulaData._flags |= FormulaData.FormulaDataFlags.TableCalculationFormula;
					}
					else
					{
						formulaData._flags |= FormulaData.FormulaDataFlags.TableInputValue;
					}
				}
			}
		}

		public void SetExpressionWithoutChangingValue(int row, Expression expression)
		{
			// The old formula data is copied before PrepareMemorySpaceToStorage runs, because that
			// call takes the heap by ref and may replace it. The slot is later restored from this
			// copy.
			int arrayIndex = this.GetArrayIndex(row);
			FormulaData formulaData = this._formulaDataHeap.Values[arrayIndex];
			CalculationEngine calculationEngine = this._worksheet._workbookSet._calcEngine;
			expression.IncreaseRefCount();
			int arrayIndex2 = this.PrepareMemorySpaceToStorage<FormulaData>(row, ColumnData.DataType.Formula, ref this._formulaDataHeap, true, false);
			bool flag = this._formulaDataHeap.Values[arrayIndex2]._valueType == FormulaData.ValueType.SpilledArray;
			if (flag)
			{
				this.ClearSpilledRange(row, ref this._formulaDataHeap.Values[arrayIndex2], true, true);
			}
			int exprRangeIndex = this.StoreExpressionWhenAdjusting(row, row, expression);
			expression.DecreaseRefCount();
			// Value types numbered 11 or higher are not copied whole. Instead the new slot takes
			// the first value of the old array reference through FormulaData.SetValue.
			bool flag2 = (int)formulaData._valueType >= 11;
			if (flag2)
			{
				this._formulaDataHeap.Values[arrayIndex2].SetValue(calculationEngine._evaluationContext, ref formulaData.ArrayReference.FirstValue);
			}
			else
			{
				this._formulaDataHeap.Values[arrayIndex2] = formulaData;
			}
			this._formulaDataHeap.Values[arrayIndex2]._exprRangeIndex = exprRangeIndex;
			// Keeps the old flag bits under mask 17152. Bit 16 is set when auto calculation is on;
			// otherwise the old bit 16 is carried over.
			this._formulaDataHeap.Values[arrayIndex2]._flags = (FormulaData.FormulaDataFlags)((ushort)((int)formulaData._flags & 17152 | (calculationEngine.AutoCalculation ? 16 : (((int)formulaData._flags & 16) != 0 ? 16 : 0))));
			CalcNodeType calcNodeType;
			// A range in no calc node is added to the untouched node, a range in another node is
			// moved there, and one already untouched is left alone.
			if ((calcNodeType = calculationEngine._expressionRanges[exprRangeIndex].CalcNodeType) != CalcNodeType.None)
			{
				if (calcNodeType != CalcNodeType.Untouched)
				{
					calculationEngine.MoveToUntouchedCalcNode(exprRangeIndex);
				}
			}
			else
			{
				calculationEngine._untouchedCalcNode.AddNewExpressionRange(exprRangeIndex);
			}
		}

		/// <summary>
		/// Range form of the value-preserving formula setter. It assumes rows row to row2 occupy
		/// consecutive heap slots starting at GetArrayIndex(row), since that many entries are
		/// copied from there.
		/// </summary>
		public void SetExpressionWithoutChangingValue(int row, int row2, Expression expression)
		{
			int num = row2 - row + 1;
			FormulaData[] array = new FormulaData[num];
			Array.Copy(this._formulaDataHeap.Values, this.GetArrayIndex(row), array, 0, num);
			CalculationEngine calculationEngine = this._worksheet._workbookSet._calcEngine;
			expression.IncreaseRefCount();
			bool flag = (calculationEngine.CalcFeatures & CalcFeatures.DynamicArray) != 0;
			if (flag)
			{
				// With dynamic arrays enabled, any spilled range overlapping these rows is cleared
				// first.
				this.ClearIntersectedSpilledRange(row, row2, false);
			}
			int i = this.PrepareMemorySpaceToStorage<FormulaData>(row, num, ColumnData.DataType.Formula, ref this._formulaDataHeap, true, true, false);
			int num2 = this.StoreExpressionWhenAdjusting(row, row2, expression);
			expression.DecreaseRefCount();
			FormulaData[] values = this._formulaDataHeap.Values;
			// The saved values are copied back over the prepared slots, and then each slot is
			// pointed at the new expression range.
			Array.Copy(array, 0, values, i, num);
			int num3 = 0;
			while (num3 < num)
			{
				values[i]._exprRangeIndex = num2;
				bool flag2 = (int)array[num3]._valueType >= 11;
				if (flag2)
				{
					values[i].SetValue(calculationEngine._evaluationContext, ref array[num3].ArrayReference.FirstValue);
				}
				// Each slot keeps its flag bits under mask 16896, plus UndefinedValue when auto
				// calculation is on.
				values[i]._flags = (FormulaData.FormulaDataFlags)((ushort)((int)values[i]._flags & 16896 | (int)(calculationEngine.AutoCalculation ? FormulaData.FormulaDataFlags.UndefinedValue : FormulaData.FormulaDataFlags.None)));
				num3++;
				i++;
			}
			switch (calculationEngine._expressionRanges[num2].CalcNodeType)
			{
			case CalcNodeType.None:
				calculationEngine._untouchedCalcNode.AddNewExpressionRange(num2);
				break;
			case CalcNodeType.Untouched:
				break;
			default:
				calculationEngine.MoveToUntouchedCalcNode(num2);
				break;
			}
		}

		/// <summary>
		/// Stores one expression range for rows row to row2. Unlike the single-row form, it does
		/// not suspend untouched-range processing.
		/// </summary>
		public void SetExpression(int row, int row2, Expression expression)
		{
			CalculationEngine calculationEngine = this._worksheet._workbookSet._calcEngine;
			expression.IncreaseRefCount();
			int num = row2 - row + 1;
			bool flag = (calculationEngine.CalcFeatures & CalcFeatures.DynamicArray) != 0;
			if (flag)
			{
				this.ClearIntersectedSpilledRange(row, row2, false);
			}
			int num2 = this.PrepareMemorySpaceToStorage<FormulaData>(row, num, ColumnData.DataType.Formula, ref this._formulaDataHeap, true, true, false);
			int num3 = this.StoreExpression(row, row2, expression);
			expression.DecreaseRefCount();
			ExpressionRange[] expressionRanges = calculationEngine._expressionRanges;
			bool setTableIndex = expression._exprType == ExpressionTypes.Table;
			FormulaData[] values = this._formulaDataHeap.Values;
			values[num2].SetExpressionRangeIndex(num3, setTableIndex);
			// The first slot is set up and then copied into the rest. For rows 2 to 4 the first
			// slot is followed by two copies.
			bool flag2 = row < row2;
			if (flag2)
			{
				FormulaData formulaData = values[num2++];
				int num4 = num2 + row2 - row;
				while (num2 < num4)
				{
					values[num2] = formulaData;
					num2++;
				}
			}
			bool flag3 = expressionRanges[num3].CalcNodeType == CalcNodeType.None;
			if (flag3)
			{
				calculationEngine._untouchedCalcNode.AddNewExpressionRange(num3);
			}
		}

		/// <summary>
		/// Writes one column of a spilled array down rows row to row2. The items are laid out row
		/// by row, so adding _columnCount moves down one row. With 3 columns and offset 1, items 1,
		/// 4 and 7 are used.
		/// </summary>
		public void SetSpilledArray(SpreadEvaluationContext context, int row, int row2, ArrayConstants arrayConstants, int arrayItemOffset, bool markEvaluated)
		{
			int num = this.GetArrayIndex(row);
			FormulaData[] values = this._formulaDataHeap.Values;
			CellValue[] arrayItems = arrayConstants.GetArrayItems();
			int columnCount = arrayConstants._columnCount;
			int num2 = num + row2 - row;
			while (num <= num2)
			{
				values[num].SetSpilledValue(context, ref arrayItems[arrayItemOffset], markEvaluated);
				num++;
				arrayItemOffset += columnCount;
			}
		}

		/// <summary>
		/// Marks rows row to row2 as spilled and calculated with the given value type. The flags
		/// replace any earlier ones.
		/// </summary>
		public void SetSpilledArray(int row, int row2, FormulaData.ValueType valueType)
		{
			int arrayIndex = this.GetArrayIndex(row);
			int num = row2 - row + 1;
			FormulaData[] values = this._formulaDataHeap.Values;
			int num2 = arrayIndex + num;
			while (arrayIndex != num2)
			{
				values[arrayIndex]._flags = (FormulaData.FormulaDataFlags.Calculated | FormulaData.FormulaDataFlags.SpilledArray);
				values[arrayIndex]._valueType = valueType;
				arrayIndex++;
			}
		}

		/// <summary>
		/// For the formula cells row..row2 of one formula block: true when all are part of a spill
		/// (the anchor holding the spilled array, or a cell it spilled into), false when none are,
		/// null when they are mixed.
		/// </summary>
		internal bool? HasSpill(int row, int row2)
		{
			FormulaData[] values = this._formulaDataHeap.Values;
			bool hasSpill = false;
			bool hasOther = false;
			for (int arrayIndex = this.GetArrayIndex(row), end = arrayIndex + row2 - row + 1; arrayIndex != end; arrayIndex++)
			{
				if ((values[arrayIndex]._flags & FormulaData.FormulaDataFlags.SpilledArray) != 0 || values[arrayIndex]._valueType == FormulaData.ValueType.SpilledArray)
					hasSpill = true;
				else
					hasOther = true;
			}
			// For example, two spilled slots and one ordinary slot give null, and no spilled slots
			// give false.
			return hasSpill ? (hasOther ? (bool?)null : true) : false;
		}

		/// <summary>
		/// Stores a formula during import, passing the last block as the search hint. The
		/// expression range is queued on the untouched node when it has no calc node.
		/// </summary>
		internal void SetExpressionDuringImport(int row, Expression expression)
		{
			CalculationEngine calculationEngine = this._worksheet._workbookSet._calcEngine;
			int num = ((this._dataBlock.HeadLength == 0) ? 0 : (this._dataBlock.HeadLength - 1));
			expression.IncreaseRefCount();
			num = this.PrepareMemorySpaceToStorage<FormulaData>(row, num, ColumnData.DataType.Formula, ref this._formulaDataHeap, true);
			int num2 = this.StoreExpressionDuringImport(row, expression);
			expression.DecreaseRefCount();
			bool setTableIndex = expression._exprType == ExpressionTypes.Table;
			this._formulaDataHeap.Values[num].SetExpressionRangeIndex(num2, setTableIndex);
			bool flag = calculationEngine._expressionRanges[num2].CalcNodeType == CalcNodeType.None;
			if (flag)
			{
				calculationEngine._untouchedCalcNode.AddNewExpressionRange(num2);
			}
		}
	}
}
