/*
 * Models worksheet cells. StyledCell carries only a style, ExcelCell adds a typed value, and
 * ExcelCellEx is a read-only view pairing a styled cell with its row and column. Assigning Value
 * classifies the object as a number, boolean, error or string, and ShareString later swaps a
 * string for its index in the shared-string table.
 */
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml;
using System;
using System.Collections.Specialized;
using System.Globalization;
using GrapeCity.SharpCells;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{
	internal class StyledCell : IStyledCell
	{
		public ICellStyle Style { get; set; }
	}

	internal sealed class ExcelCell : StyledCell, IExcelCell
	{
		private object _value;

		public ExcelCell()
		{
		}

		public ExcelCell(IStyledCell styledCell)
		{
			Style = styledCell.Style;
		}

		public object Value
		{
			get => _value;
			set
			{
				if (value == null)
				{
					_value = null;
					return;
				}
				switch (value)
				{
					case string stringValue:
						SetStringValue(stringValue);
						return;
					case decimal _:
					case double _:
					case float _:
					case short _:
					case int _:
					case long _:
					case ushort _:
					case uint _:
					case ulong _:
						SetNumberValue(value);
						return;
					case DateTime date:
						// Dates are stored as OLE Automation serial numbers, the numeric form
						// Excel uses for dates.
						SetNumberValue(date.ToOADate());
						return;
					case bool boolean:
						SetBooleanValue(boolean);
						return;
					case BoolErr errorValue:
						SetErrorValue(errorValue);
						return;
					default:
						SetStringValue(value.ToString());
						break;
				}
			}
		}

		public void ShareString(IOrderedDictionary sharedStrings)
		{
			if (DataType != ExcelCellValueType.String)
				return;
			// The table maps text to its index, held as a string. An unseen string gets the
			// current Count, so with two entries it becomes "2". Afterwards the type is
			// SharedString, so a second call returns at once.
			var sharedStringsIdx = (string) sharedStrings[_value];
			if (sharedStringsIdx == null)
			{
				sharedStringsIdx = sharedStrings.Count.ToString(CultureInfo.InvariantCulture);
				sharedStrings[_value] = sharedStringsIdx;
			}

			_value = sharedStringsIdx;
			DataType = ExcelCellValueType.SharedString;
		}

		public ExcelCellValueType DataType { get; private set; }

		private void SetStringValue(string value)
		{
			// An empty string is stored as null, leaving the cell without a value.
			if (value.Length == 0)
			{
				_value = null;
				return;
			}
			_value = value;
			DataType = ExcelCellValueType.String;
		}

		private void SetNumberValue(object value)
		{
			_value = value;
			DataType = ExcelCellValueType.Number;
		}

		private void SetBooleanValue(object value)
		{
			_value = value;
			DataType = ExcelCellValueType.Boolean;
		}

		private void SetErrorValue(BoolErr value)
		{
			_value = value;
			DataType = ExcelCellValueType.Error;
		}
	}

	internal sealed class ExcelCellEx : IExcelCellEx
	{
		private readonly IStyledCell _styledCell;

		public ExcelCellEx(int row, int column, IStyledCell styledCell)
		{
			_styledCell = styledCell;
			Row = row;
			Column = column;
		}

		public int Column { get; }

		public int Row { get; }

		/// <summary>
		/// StyleIndex falls back to 0 when there is no style. DataType reports Unknown, and Value
		/// reports null, when the wrapped cell is not an IExcelCell.
		/// </summary>
		public int StyleIndex => _styledCell.Style?.Index ?? 0;

		public ExcelCellValueType DataType => (_styledCell as IExcelCell)?.DataType ?? ExcelCellValueType.Unknown;

		public object Value => (_styledCell as IExcelCell)?.Value;
	}
}
