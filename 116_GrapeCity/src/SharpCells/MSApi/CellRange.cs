/*
 * Exposes a single worksheet cell through the Range interface, forwarding values, formulas and
 * format properties to the cell found at stored coordinates and to that cell's CellXf.
 * Size-related members are fixed at one, and Areas and enumeration wrap this one cell. Address
 * builds A1 or R1C1 text from the cell's position. Unmerge and MergeArea work with the worksheet's
 * MergedAreas collection as well as the cell.
 */
using System;
using System.Collections;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells.MSApi
{
	internal class CellRange : WorksheetRange
	{
		/// <summary>
		/// Fixed coordinates from construction, used by the cell lookup and MergeArea, while the
		/// Row and Column properties read back from the fetched cell.
		/// </summary>
		private readonly int row;

		private readonly int column;

		private System.Collections.Generic.IList<Cell> cells;

		public CellRange(WorksheetData worksheet, int row, int column)
			: base(worksheet)
		{
			this.row = row;
			this.column = column;
		}

		/// <summary>
		/// Looks the cell up again on every access instead of keeping it, so each property acts on
		/// whatever Worksheet.GetCell returns at that time.
		/// </summary>
		private Cell cell
		{
			get { return Worksheet.GetCell(row, column); }
		}

		public override int Height
		{
			get { return 1; }
		}

		public override int Width
		{
			get { return 1; }
		}

		public override string Address(bool rowAbsolute, bool columnAbsolute, ReferenceStyle referenceStyle, bool external, Range RelativeTo)
		{
			string address;
			// A1 style shows the zero-based row plus one, so row 4 gives "5", and puts "$" before
			// each absolute part, giving "$5" for an absolute row.
			if (referenceStyle == ReferenceStyle.A1)
			{
				string colStr = Utilities.GetLetter(Column);
				string rowStr = (Row + 1).ToString(Worksheet.Workbook.CultureInfo);
				if (rowAbsolute)
					rowStr = "$" + rowStr;
				if (columnAbsolute)
					colStr = "$" + colStr;
				address = colStr + rowStr;
			}
			else
			{
				// R1C1 style writes absolute parts as one-based numbers and relative parts as a
				// bracketed offset from RelativeTo that is left out when zero: Row 5 against
				// RelativeTo.Row 3 gives "R[2]", and an equal column gives a bare "C".
				string rowStr, colStr;
				if (rowAbsolute)
				{
					rowStr = (Row + 1).ToString(Worksheet.Workbook.CultureInfo);
				}
				else
				{
					if (Row - RelativeTo.Row == 0)
						rowStr = string.Empty;
					else
						rowStr = "[" + (Row - RelativeTo.Row).ToString(Worksheet.Workbook.CultureInfo) + "]";
				}
				if (columnAbsolute)
				{
					colStr = (Column + 1).ToString(Worksheet.Workbook.CultureInfo);
				}
				else
				{
					if (Column - RelativeTo.Column == 0)
						colStr = string.Empty;
					else
						colStr = "[" + (Column - RelativeTo.Column).ToString(Worksheet.Workbook.CultureInfo) + "]";
				}
				address = "R" + rowStr + "C" + colStr;
			}
			// The sheet name and "!" are put in front only when an external reference is
			// requested.
			if (external)
			{
				address = Worksheet.Name + "!" + address;
			}
			return address;
		}

		public override IList Areas
		{
			get { return new Range[] { this }; }
		}

		public override IBorders Borders
		{
			get
			{
				return cell.CellXf.Borders;
			}
		}

		public override int Column
		{
			get
			{
				return cell.Column;
			}
		}

		public override int Count
		{
			get
			{
				return 1;
			}
		}

		public override IFont Font
		{
			get
			{
				return cell.CellXf.Font;
			}
		}

		public override string Formula
		{
			get
			{
				return cell.Formula;
			}
			set
			{
				cell.Formula = value;
			}
		}

		public override string FormulaR1C1
		{
			get
			{
				return cell.FormulaR1C1;
			}
			set
			{
				cell.FormulaR1C1 = value;
			}
		}

		public override BooleanWrapper Hidden
		{
			get
			{
				return cell.CellXf.Hidden;
			}
			set
			{
				cell.CellXf.Hidden = value;
			}
		}

		internal override HAlign HorizontalAlignment
		{
			get
			{
				return cell.CellXf.HAlign;
			}
			set
			{
				cell.CellXf.HAlign = value;
			}
		}

		public override int IndentLevel
		{
			get
			{
				return cell.CellXf.Indent;
			}
			set
			{
				cell.CellXf.Indent = value;
			}
		}

		public override IInterior Interior
		{
			get
			{
				return cell.CellXf.Interior;
			}
		}

		public override void Merge(bool across)
		{
			// do nothing
		}

		public override void Unmerge()
		{
			// Keys are collected first and removed afterwards so MergedAreas is not changed while
			// it is being enumerated, and every area that contains the cell is dropped.
			var tobeRemoved = new System.Collections.Generic.List<WorksheetData.CellAddress>();
			foreach (var item in Worksheet.MergedAreas)
			{
				var area = item.Value;
				if (area.FirstColumn <= cell.Column && area.LastColumn >= cell.Column
					&& area.FirstRow <= cell.Row && area.LastRow >= cell.Row)
				{
					tobeRemoved.Add(item.Key);
				}
			}
			for (int i = 0; i < tobeRemoved.Count; i++)
			{
				Worksheet.MergedAreas.Remove(tobeRemoved[i]);
			}
			cell.Unmerge();

			// A copy of the current format is made with MergeCells cleared, and the cell's format
			// is reset to that copy's index.
			CellXf oldcxf = new CellXf(cell.CellXf);
			oldcxf.MergeCells = false;
			cell.CellXf.Reset(oldcxf.Index);
		}

		public override BooleanWrapper Locked
		{
			get
			{
				return cell.CellXf.Locked;
			}
			set
			{
				cell.CellXf.Locked = value;
			}
		}

		public override Range MergeArea
		{
			get
			{
				Range MergedCells = this;
				// Returns the first merged area that contains the stored coordinates, or this
				// single cell when no area does.
				foreach (var item in Worksheet.MergedAreas)
				{
					var area = item.Value;
					if (row >= area.FirstRow && row <= area.LastRow
						&& column >= area.FirstColumn && column <= area.LastColumn)
					{
						return GetRange(Worksheet, area.FirstRow, area.FirstColumn, area.LastRow, area.LastColumn);
					}
				}
				return MergedCells;
			}
		}

		public override string NumberFormat
		{
			get
			{
				return cell.CellXf.NumberFormat.Format;
			}
			set
			{
				// The workbook's format table derives a format carrying the new number format from
				// the cell's current impl, and the result replaces that impl.
				cell.CellXf.impl = this.Worksheet.Workbook.XfTable.SetNumberFormat(cell.CellXf.impl, value);
			}
		}

		public override int Row
		{
			get
			{
				return cell.Row;
			}
		}

		public override object Value
		{
			get
			{
				return cell.Value;
			}
			set
			{
				cell.Value = value;
			}
		}

		public override BooleanWrapper WrapText
		{
			get
			{
				return cell.CellXf.WrapText;
			}
			set
			{
				cell.CellXf.WrapText = value;
			}
		}

		public override IEnumerator GetEnumerator()
		{
			// The one-element list is built on the first enumeration and reused afterwards, so it
			// keeps the Cell that was fetched at that moment.
			if (cells == null)
			{
				cells = new System.Collections.Generic.List<Cell>(1);
				cells.Add(cell);
			}
			return cells.GetEnumerator();
		}

		public override BooleanWrapper HasFormula
		{
			get
			{
				return cell.HasFormula;
			}
		}

		/// <summary>
		/// Reads and writes the same CellXf.Hidden flag as the Hidden property.
		/// </summary>
		public override BooleanWrapper FormulaHidden
		{
			get
			{
				return cell.CellXf.Hidden;
			}
			set
			{
				cell.CellXf.Hidden = value;
			}
		}
	}
}
