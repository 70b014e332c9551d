/*
 * Puts typed values into cells. Cell2 sorts each incoming value into an Excel value type.
 * CellValueWriter stores a value and then swaps any string for its index in the workbook's
 * shared-string table. CellView gives a read-only row and column view over any styled cell, with
 * or without a value.
 */
using System.Collections.Specialized;
using System.Globalization;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml;
using GrapeCity.SharpCells;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal class CellValueWriter : IDelayedContext
	{
		private readonly ICell _cell;
		private readonly IWorksheet _worksheet;

		public CellValueWriter(ICell cell, IWorksheet worksheet)
		{
			_cell = cell;
			_worksheet = worksheet;
		}

		/// <summary>
		/// The order matters because ShareString acts only on a cell whose DataType is String, and
		/// the Value setter has just set that.
		/// </summary>
		public void SetValue(object value)
		{
			_cell.Value = value;
			_cell.ShareString(_worksheet.Workbook.SharedStrings);
		}
	}

	internal class StyledCellBase : IStyledCell
	{
		private ICellStyle _style;
		public ICellStyle Style
		{
			get => _style;
			set => _style = value;
		}
	}

	internal sealed class Cell2 : StyledCellBase, ICell
	{
		private object _value;
		private ExcelCellValueType _dataType;

		public Cell2() { }

		public Cell2(IStyledCell styledCell)
		{
			Style = styledCell.Style;
		}

		public object Value
		{
			get => _value;
			set
			{
				// Every listed numeric type is stored unchanged as Number. A DateTime is stored as
				// its OLE Automation date double, and any other object falls back to its ToString
				// text.
				switch (value)
				{
					case null:
						_value = null;
						break;
					case string stringValue:
						SetStringValue(stringValue);
						break;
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
						break;
					case System.DateTime date:
						SetNumberValue(date.ToOADate());
						break;
					case bool boolValue:
						SetBoolValue(boolValue);
						break;
					case BoolErr errValue:
						SetErrorValue(errValue);
						break;
					default:
						SetStringValue(value.ToString());
						break;
				}
			}
		}

		public void ShareString(IOrderedDictionary sharedStrings)
		{
			if (DataType != ExcelCellValueType.String)
			{
				return;
			}
			// OrderedDictionary returns null for a missing key, so a first-seen string gets the
			// current entry count as its index. With 2 entries already present, a new text maps to
			// "2", and every later cell with that text reuses "2".
			var stringValue = (string)sharedStrings[_value];
			if (stringValue == null)
			{
				stringValue = sharedStrings.Count.ToString(CultureInfo.InvariantCulture);
				sharedStrings[_value] = stringValue;
			}
			_value = stringValue;
			DataType = ExcelCellValueType.SharedString;
		}
		
		public ExcelCellValueType DataType
		{
			get => _dataType;
			private set => _dataType = value;
		}

		private void SetStringValue(string value)
		{
			// An empty string leaves the cell with a null value rather than storing zero-length
			// text.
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

		private void SetBoolValue(object value)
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

	internal sealed class CellView : ICellValue
	{
		private readonly IStyledCell _styledCell;
		private readonly int _row;
		private readonly int _column;

		public CellView(int row, int column, IStyledCell styledCell)
		{
			_styledCell = styledCell;
			_row = row;
			_column = column;
		}

		public int Column => _column;

		public int Row => _row;

		/// <summary>
		/// A cell with no style reports style index 0. One that is only styled and not an ICell
		/// reports DataType Unknown and a null Value.
		/// </summary>
		public int StyleIndex => _styledCell.Style?.Index ?? 0;

		public ExcelCellValueType DataType => (_styledCell as ICell)?.DataType ?? ExcelCellValueType.Unknown;

		public object Value => (_styledCell as ICell)?.Value;
	}
}
