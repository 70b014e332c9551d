using GrapeCity.QuaveRen.Export.Excel.AR;
using System;

namespace GrapeCity.SpreadBuilder.Cells
{
	/// <summary>
	/// <p class="Description">This class represents the range of merged cells.</p>
	/// </summary>
	public struct MergeArea
	{
		/// <summary>
		/// Size of <see cref="MergeArea"/> in bytes.
		/// </summary>
		public static readonly short SizeOf = 8;

		/// <summary>
		/// Bounds are inclusive row and column indexes.
		/// </summary>
		private readonly ushort _rowFrom;
		private readonly ushort _rowTo;
		private readonly ushort _columnFrom;
		private readonly ushort _columnTo;

		/// <summary>
		/// Constructs <see cref="MergeArea"/>.
		/// </summary>
		public MergeArea(ushort rowFrom, ushort rowTo, ushort columnFrom, ushort columnTo)
		{
			// A zero-size range is allowed; only reversed bounds are rejected.
			if (rowFrom > rowTo)
			{
				throw new ArgumentException(Resources.ROWFROMRANGE, "rowFrom");
			}

			if (columnFrom > columnTo)
			{
				throw new ArgumentException(Resources.COLUMNFROMRANGE, "columnFrom");
			}

			_rowFrom = rowFrom;
			_rowTo = rowTo;
			_columnFrom = columnFrom;
			_columnTo = columnTo;
		}

		#region Properties

		/// <summary>
		/// The number of first row to merge.
		/// </summary>  		
		public ushort RowFrom
		{
			get { return _rowFrom; }
		}

		/// <summary>
		/// The number of last row to merge.
		/// </summary>  					
		public ushort RowTo
		{
			get { return _rowTo; }
		}

		/// <summary>
		/// The number of first column to merge.
		/// </summary>  					
		public ushort ColumnFrom
		{
			get { return _columnFrom; }
		}

		/// <summary>
		/// The number of last column to merge.
		/// </summary>  					
		public ushort ColumnTo
		{
			get { return _columnTo; }
		}
		#endregion

		public bool ContainsCell(int row, int column)
		{
			// Bounds are inclusive on both ends.
			return (_rowFrom <= row && _rowTo >= row
			        && _columnFrom <= column && ColumnTo >= column);
		}

		/// <summary>
		/// The empty <see cref="MergeArea"/>.
		/// </summary>
		public static readonly MergeArea Empty = new MergeArea(0, 0, 0, 0);

	}
}
