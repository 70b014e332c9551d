using System;
using System.Collections;
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
	/// <summary>
	/// A row of a template sheet: its ROW record settings and its cells keyed by column, in column
	/// order.
	/// </summary>
	internal class Row : IEnumerable, ICloneable
	{
		/// <summary>
		/// The settings of a ROW record: height in twentieths of a point, option flags, cell
		/// format, outline level, and whether Excel fits the height to the contents.
		/// </summary>
		internal class RowInfo : ICloneable
		{
			private const ushort OutlineLevelMask = 0x0007;
			private const ushort UnsyncedHeight = 0x0040;

			public ushort Height = 255;
			public ushort Options = 256;
			public ushort Xf = 15;
			public int OutlineLevel;
			public bool Autofit;

			public RowInfo()
			{
			}

			public RowInfo(ushort height, ushort options, ushort xf)
			{
				Height = height;
				Options = options;
				Xf = xf;
				OutlineLevel = options & OutlineLevelMask;
			}

			/// <summary>The option flags with the outline level; an auto-fit row drops its set height.</summary>
			public ushort GetOptions()
			{
				int options = (Options & ~OutlineLevelMask) | (OutlineLevel & OutlineLevelMask);
				if (Autofit)
					options &= ~UnsyncedHeight;
				return (ushort)options;
			}

			public object Clone()
			{
				return MemberwiseClone();
			}
		}

		private SortedList cells = new SortedList();
		private ushort rowNumber;
		public RowInfo Info;

		public Row(ushort firstColumn, ushort lastColumn, ushort row, ushort height, ushort grbit, ushort xf)
		{
			rowNumber = row;
			Info = new RowInfo(height, grbit, xf);
		}

		private Row(ushort row, RowInfo info)
		{
			rowNumber = row;
			Info = info;
		}

		public ushort RowNumber
		{
			get { return rowNumber; }
		}

		/// <summary>The outline level of the row.</summary>
		public short Level
		{
			get { return (short)Info.OutlineLevel; }
			set { Info.OutlineLevel = value; }
		}

		public CellRecord this[ushort column]
		{
			get { return (CellRecord)cells[column]; }
		}

		public bool Contains(ushort column)
		{
			return cells.Contains(column);
		}

		/// <summary>Puts a cell in the row; a later cell of the same column replaces the earlier.</summary>
		public void Add(ushort column, CellRecord record)
		{
			cells[column] = record;
		}

		/// <summary>Yields DictionaryEntry items in ascending column order, their values the cells.</summary>
		public IEnumerator GetEnumerator()
		{
			return cells.GetEnumerator();
		}

		public object Clone()
		{
			Row copy = new Row(rowNumber, (RowInfo)Info.Clone());
			foreach (DictionaryEntry de in cells)
				copy.cells.Add(de.Key, ((CellRecord)de.Value).Clone());
			return copy;
		}

		/// <summary>
		/// Writes the ROW record; its first and last column are those of the cells it holds.
		/// </summary>
		public void Write(BinaryWriter bw)
		{
			ushort first = cells.Count > 0 ? (ushort)cells.GetKey(0) : (ushort)0;
			ushort last = cells.Count > 0 ? (ushort)((ushort)cells.GetKey(cells.Count - 1) + 1) : (ushort)0;
			bw.Write((short)RecordId.Row);
			bw.Write((short)16);
			bw.Write(rowNumber);
			bw.Write(first);
			bw.Write(last);
			bw.Write(Info.Height);
			bw.Write(0);
			bw.Write(Info.GetOptions());
			bw.Write(Info.Xf);
		}
	}

	/// <summary>
	/// The COLINFO settings of one column: width in 1/256 of a character, cell format, option
	/// flags with the outline level, and whether the width is fitted to the contents.
	/// </summary>
	internal class ColInfo : ICloneable
	{
		private const ushort OutlineLevelMask = 0x0700;
		/// <summary>The width of a column that has none set: 8.43 characters.</summary>
		private const ushort DefaultWidth = 0x0924;

		public int Column;
		public ushort ColumnWidth;
		public ushort Xf;
		public ushort Options;
		public int OutlineLevel;
		public bool AutoFit;

		public ColInfo(int column) : this(column, 0, 15, 0, false)
		{
		}

		public ColInfo(int column, ushort width, ushort xf, ushort options, bool autoFit)
		{
			Column = column;
			ColumnWidth = width;
			Xf = xf;
			Options = options;
			OutlineLevel = (options & OutlineLevelMask) >> 8;
			AutoFit = autoFit;
		}

		object ICloneable.Clone()
		{
			return Clone();
		}

		public ColInfo Clone()
		{
			return (ColInfo)MemberwiseClone();
		}

		public void Write(BinaryWriter bw)
		{
			bw.Write((short)RecordId.ColInfo);
			bw.Write((short)12);
			bw.Write((ushort)Column);
			bw.Write((ushort)Column);
			bw.Write(ColumnWidth == 0 ? DefaultWidth : ColumnWidth);
			bw.Write(Xf);
			bw.Write((ushort)((Options & ~OutlineLevelMask) | ((OutlineLevel << 8) & OutlineLevelMask)));
			bw.Write((ushort)0);
		}
	}

	/// <summary>An XF record of the template, kept as read.</summary>
	internal class Xf
	{
		public readonly byte[] Data;

		public Xf(byte[] data)
		{
			Data = data;
		}
	}
}
