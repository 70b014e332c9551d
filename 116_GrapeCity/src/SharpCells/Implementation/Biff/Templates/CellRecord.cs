using System;
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
	/// <summary>
	/// A cell record of a template sheet: its place, its cell format and, for a cell that is kept
	/// as read, the record's body after the row, column and format fields.
	/// </summary>
	internal class CellRecord : ICloneable
	{
		protected short id;
		protected ushort row;
		protected ushort column;
		private byte[] data;

		/// <summary>Index to the XF record of the cell.</summary>
		public short Xf;
		/// <summary>The outline level of a template tag; 0 for other cells.</summary>
		public short Level;

		protected CellRecord()
		{
		}

		public CellRecord(short id, ushort column, byte[] data, short xf, ushort row)
		{
			this.id = id;
			this.column = column;
			this.data = data;
			this.Xf = xf;
			this.row = row;
		}

		public ushort Row
		{
			get { return row; }
			set { row = value; }
		}

		public ushort Column
		{
			get { return column; }
			set { column = value; }
		}

		/// <summary>Writes the record: row, column and format, then the body as read.</summary>
		public virtual void Write(TemplateProcessingContext context)
		{
			BinaryWriter bw = context.Output;
			bw.Write(id);
			bw.Write((ushort)(6 + data.Length));
			bw.Write(row);
			bw.Write(column);
			bw.Write(Xf);
			bw.Write(data);
		}

		public virtual object Clone()
		{
			return new CellRecord(id, column, (byte[])data.Clone(), Xf, row) { Level = Level };
		}
	}

	/// <summary>A BLANK record: a cell with a format and no value.</summary>
	internal class BlankRecord : CellRecord
	{
		public BlankRecord(ushort row, ushort column, short xf)
		{
			this.id = (short)RecordId.Blank;
			this.row = row;
			this.column = column;
			this.Xf = xf;
		}

		/// <summary>The cell of a field whose value is empty.</summary>
		public BlankRecord(ResultArea.Field field) : this(field.Row, field.Column, field.Xf)
		{
		}

		public override void Write(TemplateProcessingContext context)
		{
			BinaryWriter bw = context.Output;
			bw.Write(id);
			bw.Write((short)6);
			bw.Write(row);
			bw.Write(column);
			bw.Write(Xf);
		}

		public override object Clone()
		{
			return new BlankRecord(row, column, Xf);
		}
	}

	/// <summary>
	/// The place of a cell; a class, so that the keys of the merge tables can be moved in place.
	/// </summary>
	internal class CellAddress : ICloneable
	{
		public ushort Row;
		public ushort Column;

		public CellAddress(ushort row, ushort column)
		{
			Row = row;
			Column = column;
		}

		public object Clone()
		{
			return new CellAddress(Row, Column);
		}
	}

	/// <summary>
	/// A block of cells by its first and last row and column, written as the 8-byte range of the
	/// MERGEDCELLS and CONDFMT records.
	/// </summary>
	internal class AreaAddress : ICloneable
	{
		public int FirstRow;
		public int LastRow;
		public ushort FirstColumn;
		public ushort LastColumn;

		public AreaAddress(int firstRow, int lastRow, ushort firstColumn, ushort lastColumn)
		{
			FirstRow = firstRow;
			LastRow = lastRow;
			FirstColumn = firstColumn;
			LastColumn = lastColumn;
		}

		public void Write(BinaryWriter bw)
		{
			bw.Write((ushort)FirstRow);
			bw.Write((ushort)LastRow);
			bw.Write(FirstColumn);
			bw.Write(LastColumn);
		}

		public object Clone()
		{
			return new AreaAddress(FirstRow, LastRow, FirstColumn, LastColumn);
		}

		/// <summary>Moves the block by count rows (Down, Up) or columns (Right, Left).</summary>
		public void Shift(ushort count, ShiftDirection shift)
		{
			switch (shift)
			{
				case ShiftDirection.Down:
					FirstRow += count;
					LastRow += count;
					break;
				case ShiftDirection.Up:
					FirstRow -= count;
					LastRow -= count;
					break;
				case ShiftDirection.Right:
					FirstColumn += count;
					LastColumn += count;
					break;
				case ShiftDirection.Left:
					FirstColumn -= count;
					LastColumn -= count;
					break;
			}
		}

		/// <summary>
		/// Moves the block as the cells of a sheet move when the block cr is inserted: its corners
		/// follow the same rule as a formula's references, so a block that starts on the inserted
		/// row (column) grows.
		/// </summary>
		public void Shift(CellReference cr, ShiftDirection shift)
		{
			CellReference.Cell first = new CellReference.Cell(FirstColumn, FirstRow);
			CellReference.Cell last = new CellReference.Cell(LastColumn, LastRow);
			first.Update(cr, shift, true);
			last.Update(cr, shift, true);
			FirstRow = first.Row.Index;
			LastRow = last.Row.Index;
			FirstColumn = (ushort)first.Col.Index;
			LastColumn = (ushort)last.Col.Index;
		}
	}
}
