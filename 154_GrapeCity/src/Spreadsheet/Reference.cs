using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
	/// <summary>
	/// An absolute block of cells in one worksheet, rows Row..Row2 and columns Column..Column2, both
	/// ends inclusive. As in the formula engine's references, a row of -1 stands for whole columns and
	/// a column of -1 for whole rows; Empty has no cells at all.
	/// </summary>
	public struct Reference : IEquatable<Reference>
	{
		public static readonly Reference Empty = new Reference { _row = int.MinValue, _column = int.MinValue, _row2 = int.MinValue, _column2 = int.MinValue };

		internal int _row;
		internal int _column;
		internal int _row2;
		internal int _column2;

		public Reference(int row, int column, int row2, int column2)
		{
			_row = Math.Min(row, row2);
			_column = Math.Min(column, column2);
			_row2 = Math.Max(row, row2);
			_column2 = Math.Max(column, column2);
		}

		public Reference(int row, int column) : this(row, column, row, column)
		{
		}

		public int Row { get => _row; set => _row = value; }
		public int Column { get => _column; set => _column = value; }
		public int Row2 { get => _row2; set => _row2 = value; }
		public int Column2 { get => _column2; set => _column2 = value; }
		/// <summary>The corner cells; an Empty block gives empty corners (its fields are int.MinValue).</summary>
		public CellReference TopLeft => new CellReference(_row, _column);
		public CellReference BottomRight => new CellReference(_row2, _column2);
		/// <summary>Setting a count moves the bottom (right) end and keeps the top (left) one.</summary>
		public int RowCount { get => _row2 - _row + 1; set => _row2 = _row + value - 1; }
		public int ColumnCount { get => _column2 - _column + 1; set => _column2 = _column + value - 1; }
		public bool IsWholeRow => _column == -1 && _row >= 0;
		public bool IsWholeColumn => _row == -1 && _column >= 0;

		public bool IsEmpty() => _row == int.MinValue || _column == int.MinValue;

		public bool IsValid() => !IsEmpty() && _row >= -1 && _column >= -1;

		public bool IsOneCell() => !IsEmpty() && _row >= 0 && _column >= 0 && _row == _row2 && _column == _column2;

		public bool Contains(int row, int column) => !IsEmpty() && ContainsRows(row, row) && ContainsColumns(column, column);

		public bool Contains(ref Reference other) => !IsEmpty() && !other.IsEmpty() && ContainsRows(other._row, other._row2) && ContainsColumns(other._column, other._column2);

		private bool ContainsRows(int row, int row2) => _row < 0 || (row >= 0 && _row <= row && row2 <= _row2);

		private bool ContainsColumns(int column, int column2) => _column < 0 || (column >= 0 && _column <= column && column2 <= _column2);

		public bool IsRowIntersected(int row) => IsRowIntersected(row, row);

		/// <summary>Whether rows row..row2 share a row with this block (whole columns take every row).</summary>
		public bool IsRowIntersected(int row, int row2) => !IsEmpty() && (_row < 0 || row < 0 || (row <= _row2 && _row <= row2));

		public bool IsColumnIntersected(int column, int column2) => !IsEmpty() && (_column < 0 || column < 0 || (column <= _column2 && _column <= column2));

		/// <summary>Whether the block row..column2 shares at least one cell with this one.</summary>
		public bool IsIntersected(int row, int column, int row2, int column2) => IsRowIntersected(row, row2) && IsColumnIntersected(column, column2);

		public bool IsIntersected(ref Reference other) => !other.IsEmpty() && IsIntersected(other._row, other._column, other._row2, other._column2);

		public bool IsIntersected(Reference other) => IsIntersected(ref other);

		public static bool IsIntersected(int row, int column, int row2, int column2, int otherRow, int otherColumn, int otherRow2, int otherColumn2)
			=> row <= otherRow2 && otherRow <= row2 && column <= otherColumn2 && otherColumn <= column2;

		/// <summary>Whether any two of the blocks share a cell.</summary>
		public static bool IsIntersected(Reference[] references)
		{
			for (int i = 0; i < references.Length; i++)
				for (int j = i + 1; j < references.Length; j++)
					if (references[i].IsIntersected(ref references[j]))
						return true;
			return false;
		}

		/// <summary>Whether this block lies within the other (-1: all rows or columns), as RTree's node test.</summary>
		public bool IsOverlapped(int row, int column, int row2, int column2)
			=> (row == -1 || (row <= _row && _row2 <= row2)) && (column == -1 || (column <= _column && _column2 <= column2));

		public bool IsOverlapped(ref Reference other) => IsOverlapped(other._row, other._column, other._row2, other._column2);

		public bool IsOverlapped(Reference other) => IsOverlapped(ref other);

		public bool Overlaps(int row, int column, int row2, int column2) => IsIntersected(row, column, row2, column2);

		public bool Overlaps(ref Reference other) => IsIntersected(ref other);

		public bool Overlaps(Reference other) => IsIntersected(ref other);

		/// <summary>The cells both blocks share, or Empty when they share none.</summary>
		public Reference IntersectWith(ref Reference other)
		{
			if (!IsIntersected(ref other))
				return Empty;
			Reference result;
			IntersectPart(_row, _row2, other._row, other._row2, out result._row, out result._row2);
			IntersectPart(_column, _column2, other._column, other._column2, out result._column, out result._column2);
			return result;
		}

		public Reference IntersectWith(Reference other) => IntersectWith(ref other);

		private static void IntersectPart(int start, int end, int otherStart, int otherEnd, out int resultStart, out int resultEnd)
		{
			if (start < 0)
			{
				resultStart = otherStart;
				resultEnd = otherEnd;
			}
			else if (otherStart < 0)
			{
				resultStart = start;
				resultEnd = end;
			}
			else
			{
				resultStart = Math.Max(start, otherStart);
				resultEnd = Math.Min(end, otherEnd);
			}
		}

		/// <summary>Widens this block to the smallest one that holds both; an Empty side is ignored.</summary>
		public void Union(ref Reference other)
		{
			if (other.IsEmpty())
				return;
			if (IsEmpty())
			{
				this = other;
				return;
			}
			UnionPart(ref _row, ref _row2, other._row, other._row2);
			UnionPart(ref _column, ref _column2, other._column, other._column2);
		}

		public void Union(Reference other) => Union(ref other);

		/// <summary>
		/// Joins other into this block when the two together are exactly one block: one holds the
		/// other, or they share their rows (columns) and their columns (rows) overlap or touch.
		/// </summary>
		public bool TryMerge(ref Reference other, out Reference merged)
		{
			merged = this;
			if (IsEmpty() || other.IsEmpty())
				return false;
			if (Contains(ref other))
				return true;
			if (other.Contains(ref this))
			{
				merged = other;
				return true;
			}
			if ((_row == other._row && _row2 == other._row2 && _column <= other._column2 + 1 && other._column <= _column2 + 1)
				|| (_column == other._column && _column2 == other._column2 && _row <= other._row2 + 1 && other._row <= _row2 + 1))
			{
				merged.Union(ref other);
				return true;
			}
			return false;
		}

		public void Union(int row, int column, int row2, int column2) => Union(new Reference(row, column, row2, column2));


		/// <summary>Raises maxRow and maxColumn to this block's last row and column where they are lower.</summary>
		public void MaximizeRange(ref int maxRow, ref int maxColumn)
		{
			if (IsEmpty())
				return;
			if (_row2 > maxRow)
				maxRow = _row2;
			if (_column2 > maxColumn)
				maxColumn = _column2;
		}

		private static void UnionPart(ref int start, ref int end, int otherStart, int otherEnd)
		{
			if (start < 0 || otherStart < 0)
			{
				start = end = -1;
				return;
			}
			start = Math.Min(start, otherStart);
			end = Math.Max(end, otherEnd);
		}

		/// <summary>The smallest block that holds the first count references.</summary>
		public static Reference Union(IList<Reference> references, int count)
		{
			Reference result = Empty;
			for (int i = 0; i < count; i++)
			{
				Reference item = references[i];
				result.Union(ref item);
			}
			return result;
		}

		/// <summary>Moves the block by the given rows and columns; whole-row or whole-column parts stay.</summary>
		public Reference Offset(int rows, int columns)
		{
			if (IsEmpty())
				return this;
			if (_row >= 0)
			{
				_row += rows;
				_row2 += rows;
			}
			if (_column >= 0)
			{
				_column += columns;
				_column2 += columns;
			}
			return this;
		}

		/// <summary>Moves this block by the given rows and columns (as <see cref="Offset"/>).</summary>
		public void TranslateTo(int rows, int columns) => Offset(rows, columns);

		/// <summary>A copy of the block moved by the given rows and columns.</summary>
		public Reference Translate(int rows, int columns)
		{
			Reference result = this;
			result.Offset(rows, columns);
			return result;
		}


		/// <summary>
		/// The block a transposed paste gives: its place relative to the source corner (row, column)
		/// is turned rows for columns and put at the target corner (toRow, toColumn).
		/// </summary>
		public Reference Transpose(int row, int column, int toRow, int toColumn)
		{
			if (IsEmpty())
				return this;
			return new Reference(toRow + _column - column, toColumn + _row - row, toRow + _column2 - column, toColumn + _row2 - row);
		}

		/// <summary>True when this block meets one of the given blocks.</summary>
		public bool IsIntersectedWith(IList<Reference> references) => IsIntersectedWith(references, references.Count);

		/// <summary>True when this block meets one of the first count blocks.</summary>
		public bool IsIntersectedWith(IList<Reference> references, int count)
		{
			for (int i = 0; i < count; i++)
			{
				Reference other = references[i];
				if (IsIntersected(ref other))
					return true;
			}
			return false;
		}


		/// <summary>The formula engine's absolute reference to the same block.</summary>
		public static explicit operator RangeReference(Reference reference) => new RangeReference(reference._row, reference._column, reference._row2, reference._column2);

		/// <summary>The block a formula engine reference covers, as ToReference takes it.</summary>
		public static explicit operator Reference(RangeReference reference) => reference.IsEmpty() ? Empty : new Reference(reference.Row, reference.Column, reference.Row2, reference.Column2);

		/// <summary>The absolute blocks of the formula engine's references.</summary>
		public static Reference[] ToReference(IList<RangeReference> references)
		{
			Reference[] result = new Reference[references.Count];
			for (int i = 0; i < result.Length; i++)
			{
				RangeReference reference = references[i];
				result[i] = reference.IsEmpty() ? Empty : new Reference(reference.Row, reference.Column, reference.Row2, reference.Column2);
			}
			return result;
		}

		/// <summary>The blocks with those that lie inside another one dropped, and repeats joined.</summary>
		public static Reference[] Merge(Reference[] references)
		{
			if (references == null || references.Length < 2)
				return references;
			List<Reference> result = new List<Reference>(references.Length);
			for (int i = 0; i < references.Length; i++)
			{
				Reference item = references[i];
				if (item.IsEmpty())
					continue;
				bool covered = false;
				for (int j = 0; j < references.Length && !covered; j++)
				{
					Reference other = references[j];
					covered = j != i && other.Contains(ref item) && (!item.Contains(ref other) || j < i);
				}
				if (!covered)
					result.Add(item);
			}
			return result.ToArray();
		}

		public bool Equals(Reference other) => _row == other._row && _column == other._column && _row2 == other._row2 && _column2 == other._column2;

		public bool Equals(ref Reference other) => Equals(other);

		public override bool Equals(object obj) => obj is Reference other && Equals(other);

		public override int GetHashCode() => ((_row * 397 ^ _column) * 397 ^ _row2) * 397 ^ _column2;

		public static bool operator ==(Reference left, Reference right) => left.Equals(right);

		public static bool operator !=(Reference left, Reference right) => !left.Equals(right);

		public override string ToString() => IsEmpty() ? string.Empty : $"R{_row + 1}C{_column + 1}:R{_row2 + 1}C{_column2 + 1}";
	}
}
