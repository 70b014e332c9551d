using System;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// Neighbouring columns of a worksheet that share their settings: width, visibility, outline
	/// level and format. The worksheet's blocks cover all its columns, in order.
	/// </summary>
	internal sealed class WorksheetColumnBlock
	{
		#region Member Variables

		private short _firstColumnIndex;
		private short _lastColumnIndex;
		private WorksheetCellFormatData _cellFormat;
		private int _width = -1;
		private bool _hidden;
		private bool _isCustomWidth;
		private byte _outlineLevel;

		#endregion // Member Variables

		#region Constructors

		internal WorksheetColumnBlock(short firstColumnIndex, short lastColumnIndex, WorksheetCellFormatData cellFormat)
		{
			_firstColumnIndex = firstColumnIndex;
			_lastColumnIndex = lastColumnIndex;
			_cellFormat = cellFormat;
		}

		/// <summary>A block over the columns with the settings of another block; the format is shared with it.</summary>
		internal WorksheetColumnBlock(short firstColumnIndex, short lastColumnIndex, WorksheetColumnBlock source)
		{
			_firstColumnIndex = firstColumnIndex;
			_lastColumnIndex = lastColumnIndex;
			_width = source._width;
			_hidden = source._hidden;
			_isCustomWidth = source._isCustomWidth;
			_outlineLevel = source._outlineLevel;
			_cellFormat = source._cellFormat;
			if (_cellFormat != null)
				_cellFormat.IncrementReferenceCount();
		}

		#endregion // Constructors

		#region Properties

		internal short FirstColumnIndex
		{
			get { return _firstColumnIndex; }
			set { _firstColumnIndex = value; }
		}

		internal short LastColumnIndex
		{
			get { return _lastColumnIndex; }
			set { _lastColumnIndex = value; }
		}

		internal int CountOfColumns { get { return _lastColumnIndex - _firstColumnIndex + 1; } }

		internal WorksheetCellFormatData CellFormat
		{
			get { return _cellFormat; }
			set { _cellFormat = value; }
		}

		/// <summary>The width in 256ths of the width of "0"; -1 for the worksheet's default width.</summary>
		internal int Width
		{
			get { return _width; }
			set { _width = value; }
		}

		internal bool Hidden
		{
			get { return _hidden; }
			set { _hidden = value; }
		}

		internal bool IsCustomWidth
		{
			get { return _isCustomWidth; }
			set { _isCustomWidth = value; }
		}

		internal byte OutlineLevel
		{
			get { return _outlineLevel; }
			set { _outlineLevel = value; }
		}

		/// <summary>True where the block holds only default settings (its format may be the workbook's default one).</summary>
		internal bool IsEmpty
		{
			get
			{
				return _width < 0 && _hidden == false && _outlineLevel == 0 && _isCustomWidth == false
					&& (_cellFormat == null || _cellFormat.IsEmpty
						|| (_cellFormat.Workbook != null && _cellFormat.EqualsInternal(_cellFormat.Workbook.CellFormats.DefaultElement)));
			}
		}

		#endregion // Properties

		#region Methods

		internal bool ContainsColumn(short columnIndex)
		{
			return _firstColumnIndex <= columnIndex && columnIndex <= _lastColumnIndex;
		}

		/// <summary>A copy of the settings over the given columns, for the workbook.</summary>
		internal WorksheetColumnBlock Clone(Workbook workbook, short firstColumnIndex, short lastColumnIndex)
		{
			WorksheetCellFormatData format = _cellFormat;
			if (format != null && format.Workbook != workbook)
				format = format.CloneInternal(workbook);

			WorksheetColumnBlock clone = new WorksheetColumnBlock(firstColumnIndex, lastColumnIndex, format);
			clone._width = _width;
			clone._hidden = _hidden;
			clone._isCustomWidth = _isCustomWidth;
			clone._outlineLevel = _outlineLevel;
			if (format != null)
				format.IncrementReferenceCount();
			return clone;
		}

		/// <summary>The width of one column of the block in the units; 0 while hidden unless all count as visible.</summary>
		internal double GetWidth(Worksheet worksheet, WorksheetColumnWidthUnit units, bool treatAllAsVisible = false)
		{
			int width = worksheet.GetColumnWidthIn256ths(this, treatAllAsVisible);
			return worksheet.ConvertFromCharacter256thsIntHorizontal(width, units);
		}

		/// <summary>True where the other block has the same settings, a default width counting as the default.</summary>
		internal bool HasSameValues(WorksheetColumnBlock other, int defaultColumnWidth)
		{
			if (other == null)
				return false;

			int width = _width < 0 ? defaultColumnWidth : _width;
			int otherWidth = other._width < 0 ? defaultColumnWidth : other._width;

			return width == otherWidth && _hidden == other._hidden && _isCustomWidth == other._isCustomWidth
				&& _outlineLevel == other._outlineLevel
				&& (object.ReferenceEquals(_cellFormat, other._cellFormat) || (_cellFormat != null && _cellFormat.HasSameData(other._cellFormat)));
		}

		/// <summary>Reports a block with settings past the last column the format allows.</summary>
		internal void VerifyFormatLimits(FormatLimitErrors limitErrors, WorkbookFormat testFormat)
		{
			int maxColumnCount = Workbook.GetMaxColumnCount(testFormat);
			if (_lastColumnIndex >= maxColumnCount && this.IsEmpty == false && _firstColumnIndex < Workbook.GetMaxColumnCount(WorkbookFormat.Excel2007))
				limitErrors.AddError(Utilities.GetString("LE_FormatLimitError_MaxColumns", _lastColumnIndex + 1, maxColumnCount));
		}

		#endregion // Methods
	}
}
