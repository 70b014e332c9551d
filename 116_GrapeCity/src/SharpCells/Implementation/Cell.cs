using System;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.SharpCells.Implementation.Cells;

namespace GrapeCity.SharpCells.Implementation
{
	/// <summary>
	/// One cell of a worksheet: its place, its content (a number, text, a boolean, an error, a
	/// formula, nothing, or a place in a merged area) and its cell format.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class Cell
	{
		private readonly WorksheetData worksheet;
		private int row;
		private int column;
		private CellImplementation impl = new Blank();
		private CellXf cellXf;

		internal Cell(WorksheetData worksheet, int row, int column)
		{
			this.worksheet = worksheet;
			this.row = row;
			this.column = column;
		}

		public int Row
		{
			get { return row; }
		}

		/// <summary>Gives the cell another place when cells are inserted or deleted before it.</summary>
		internal void MoveTo(int newRow, int newColumn)
		{
			row = newRow;
			column = newColumn;
			FormulaCell formulaCell = impl as FormulaCell;
			if (formulaCell != null)
				formulaCell.baseCell = new CellReference.Cell(newColumn, newRow);
		}

		public int Column
		{
			get { return column; }
		}

		public WorksheetData Worksheet
		{
			get { return worksheet; }
		}

		internal CellType CellType
		{
			get { return impl.CellType; }
		}

		/// <summary>
		/// The cell format; a new cell has the workbook's default cell format.
		/// </summary>
		internal CellXf CellXf
		{
			get
			{
				if (cellXf == null)
					cellXf = worksheet.Workbook.XfTable.CreateCellXf();
				return cellXf;
			}
		}

		/// <summary>
		/// The value: a double, a string, a bool, a BoolErr or null for an empty cell or a formula
		/// (nothing here computes formulas). Setting a Formula object makes the cell a formula
		/// cell; other numbers are stored as doubles, dates as their serial number.
		/// </summary>
		public object Value
		{
			get
			{
				switch (impl.CellType)
				{
					case CellType.Blank:
					case CellType.Formula:
						return null;
					default:
						return impl.Value;
				}
			}
			set
			{
				if (impl.CellType == CellType.Merged)
				{
					impl.Value = value;
					return;
				}
				impl = Create(value);
			}
		}

		private CellImplementation Create(object value)
		{
			if (value == null)
				return new Blank();
			if (value is Formula)
				return new FormulaCell((Formula)value, new CellReference.Cell(column, row));
			if (value is string)
				return ((string)value).Length == 0 ? (CellImplementation)new Blank() : new Label((string)value);
			if (value is bool)
				return new Bool((bool)value);
			if (value is BoolErr)
				return new ErrorCell((BoolErr)value);
			if (value is DateTime)
				return new Number(((DateTime)value).ToOADate());
			if (value is IConvertible && IsNumber(value))
				return new Number(Convert.ToDouble(value, CultureInfo.InvariantCulture));
			return new Label(Convert.ToString(value, worksheet.Workbook.CultureInfo));
		}

		private static bool IsNumber(object value)
		{
			switch (Type.GetTypeCode(value.GetType()))
			{
				case TypeCode.Byte:
				case TypeCode.SByte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// The formula ("=..." in A1 style) of a formula cell, or else the value as text. Setting
		/// text that starts with '=' makes the cell a formula cell; other text is its value.
		/// </summary>
		public string Formula
		{
			get
			{
				if (impl.CellType == CellType.Blank)
					return string.Empty;
				return impl.Formula;
			}
			set { SetFormula(value, ReferenceStyle.A1); }
		}

		public string FormulaR1C1
		{
			get { return impl.FormulaR1C1; }
			set { SetFormula(value, ReferenceStyle.R1C1); }
		}

		private void SetFormula(string value, ReferenceStyle rs)
		{
			if (value != null && value.StartsWith("=", StringComparison.Ordinal))
				Value = Implementation.Formula.Parse(value, worksheet.Workbook, worksheet, rs, row, column);
			else
				Value = value;
		}

		/// <summary>The formula of a formula cell; null for any other cell.</summary>
		internal Formula FormulaInternal
		{
			get
			{
				FormulaCell formulaCell = impl as FormulaCell;
				return formulaCell != null ? formulaCell.formula : null;
			}
		}

		public bool HasFormula
		{
			get { return impl.CellType == CellType.Formula; }
		}

		/// <summary>The value as it is shown: the formula of a formula cell, else the value as text.</summary>
		public string Text
		{
			get
			{
				if (HasFormula)
					return impl.Formula;
				object value = Value;
				if (value is double)
					return ((double)value).ToString(worksheet.Workbook.CultureInfo);
				return value == null ? string.Empty : value.ToString();
			}
		}

		/// <summary>Makes the cell a part of the merged area whose first cell is given.</summary>
		internal void Merge(Cell keyCell)
		{
			impl = new MergedCell(keyCell);
		}

		internal void Unmerge()
		{
			if (impl.CellType == CellType.Merged)
				impl = new Blank();
		}

		/// <summary>Empties the cell and gives it the default cell format.</summary>
		internal void Clear()
		{
			impl = new Blank();
			RemoveFormat();
		}

		internal void RemoveFormat()
		{
			if (cellXf != null)
				cellXf.Reset(DefaultCellXfIndex);
		}

		/// <summary>The default cell format's place, which XfTable.CreateCellXf hands out.</summary>
		private const int DefaultCellXfIndex = 15;

		internal void SetParent(StyleXf style)
		{
			CellXf.Parent = style;
		}

		internal void CopyFormat(Cell source)
		{
			CellXf.Reset(source.CellXf.Index);
		}
	}
}
