/*
 * Walks one column from row to row2 and splits it into runs of rows that share the same style
 * source, handing each run to an abstract hook that a subclass implements. When the icon flag is
 * in the type, Process first divides the rows by the kind of value stored. Numeric-looking runs go
 * to conditional-format icon evaluation and the rest go down the layered path. That path takes
 * direct cell styles first, then row styles in the gaps, and finally the column style for rows
 * with neither. Conditional-format styling is added on top of non-icon runs when rules or
 * color-filter plugins apply, and StyleEntry turns a resolved style into a fill, an ARGB font
 * color and an icon, keeping only the parts chosen by the StyleType mask.
 */
using System;

namespace GrapeCity.Spreadsheet
{
	internal abstract class ColumnStyleProcessor
	{
		protected Worksheet _worksheet;
		/// <summary>
		/// Style-id intervals for this column's cells, taken once in the constructor; when null,
		/// every row falls through to row and column styles.
		/// </summary>
		private IntervalArray<int> _cellStyles;
		/// <summary>
		/// Sheet-wide row style intervals, shared by all columns and consulted only where no cell
		/// style is set.
		/// </summary>
		private IntervalArray<int> _rowStyles;
		protected StyleType _type;
		private int _column, _row, _row2;

		public ColumnStyleProcessor(Worksheet worksheet, int column, int row, int row2)
		{
			_worksheet = worksheet;
			_column = column;
			_row = row;
			_row2 = row2;
			WorksheetStyleStorage styleStorage = _worksheet._styleStorage;
			_cellStyles = styleStorage._cellStyles[column];
			_rowStyles = styleStorage._rowStyles;
		}

		public ColumnStyleProcessor(Worksheet worksheet, int column, int row, int row2, StyleType type) : this(worksheet, column, row, row2)
		{
			_type = type;
		}

		public int Row { get { return _row; } }
		public int Column { get { return _column; } }

		/// <summary>
		/// Receives rows whose conditional-format result is known: either a run of rows with equal
		/// icons, or a single row together with its merged format.
		/// </summary>
		protected abstract void ProcessRange(int row, int row2, ref CfExecutedResult result);
		protected abstract void ProcessCfStyle(int row, int row2);
		protected abstract void ProcessColumnStyle(int row, int row2);
		protected abstract void ProcessRowStyle(int row, int row2, int rowStyleDataId);
		protected abstract void ProcessCellStyle(int row, int row2, int cellStyleDataId);

		/// <summary>
		/// Enumerates [index, index2] of a style interval array as alternating runs: gaps without a
		/// style, reported with StyleDataId int.MinValue, and style blocks clipped to index2
		/// together with their style id.
		/// </summary>
		protected struct StyleVectorJumper
		{
			int _quickAccessKey;
			int _index2;

			IntervalArray<int> _vectorStyles;
			int _prevIndex;
			int _startIndex;
			int _endIndex;
			int _styleDataId;
			public int Index;
			public int Index2;
			public int StyleDataId;

			internal StyleVectorJumper(IntervalArray<int> vectorStyles, int index, int index2)
			{
				_vectorStyles = vectorStyles;
				_index2 = index2;
				_prevIndex = index - 1;

				// StyleDataId works as a pending flag here: int.MinValue when the first block
				// begins exactly at index, so the first MoveNext yields that block, and
				// int.MaxValue when a gap comes first; with no block in range, the whole span is
				// one gap ending at index2.
				if ((_quickAccessKey = vectorStyles.NextNonEmptyBlockByIndex(_prevIndex, out _startIndex, out _endIndex,
					out _styleDataId)) >= 0 && _startIndex <= index2)
					StyleDataId = (_prevIndex + 1 == _startIndex) ? (StyleDataId = int.MinValue) : (StyleDataId = int.MaxValue);
				else
				{
					StyleDataId = int.MaxValue;
					_styleDataId = int.MinValue;
					_startIndex = index2 + 1;
				}
				Index = Index2 = 0;
			}

			public bool MoveNext()
			{
				// Emits the gap from the row after the last block up to the row before the next
				// block; for example, after a block ending at 7 with the next one starting at 10,
				// this yields 8..9.
				if (StyleDataId != int.MinValue)
				{
					StyleDataId = int.MinValue;
					Index = _prevIndex + 1;
					Index2 = _startIndex - 1;
					return true;
				}
				else if (_styleDataId != int.MinValue)
				{
					StyleDataId = _styleDataId;
					Index = _startIndex;
					Index2 = _endIndex > _index2 ? _index2 : _endIndex;
					_prevIndex = Index2;
					// Looks ahead to the next block; once none remains or it starts past index2,
					// the next gap runs to index2 and the enumeration then stops.
					if ((_quickAccessKey = _vectorStyles.NextNonEmptyBlock(_quickAccessKey, out _startIndex, out _endIndex,
						out _styleDataId)) < 0 || _startIndex > _index2)
					{
						_styleDataId = int.MinValue;
						_startIndex = _index2 + 1;
					}
					return true;
				}
				return false;
			}
		}

		public void Process()
		{
			FormatConditions formatConditions = _worksheet._formatConditions;
			int c = _column;
			int r = _row;
			int r2 = _row2;
			// Decided once for the whole column range and reused for every non-icon run.
			bool applyCfStyle = formatConditions != null && formatConditions.IsAvailable(r, c, r2, c) || _worksheet.IsColorFilterPluginsAvailable();
			if ((_type & StyleType.CfIcon) != 0)
			{
				Worksheet ws = _worksheet;
				ColumnData columnData = ws._dataStorage[c];
				if (columnData != null && !columnData.IsEmpty(r, r2))
				{
					ColumnDataJumper jumper = new ColumnDataJumper();
					jumper.Init(ws, c, c, r, r2);
					// The first block only sets the starting run type; runs change at the blocks
					// that follow.
					jumper.MoveNextBlock();
					bool inCfIcon;
					int row = jumper.RowIndex;
					// Empty, text, boolean and error values carry no icon; every other data type
					// starts an icon run.
					switch (jumper.DataType)
					{
						case ColumnData.DataType.Undefined:
						case ColumnData.DataType.String:
						case ColumnData.DataType.Boolean:
						case ColumnData.DataType.Error:
						case ColumnData.DataType.StringFx:
						case ColumnData.DataType.BooleanFx:
							inCfIcon = false;
							break;
						default:
							inCfIcon = true;
							break;
					}

					// Each change of run type closes the current run at the row before the new
					// block. Example: numeric blocks at 3 and 5, a string block at 8 and a range
					// ending at 10 send rows 3..7 to ProcessCfIcon and rows 8..10 to the layered
					// styles.
					while (jumper.MoveNextBlock())
					{
						switch (jumper.DataType)
						{
							case ColumnData.DataType.Undefined:
							case ColumnData.DataType.String:
							case ColumnData.DataType.Boolean:
							case ColumnData.DataType.Error:
							case ColumnData.DataType.StringFx:
							case ColumnData.DataType.BooleanFx:
								if (inCfIcon)
								{
									ProcessCfIcon(row, jumper.RowIndex - 1);
									inCfIcon = false;
									row = jumper.RowIndex;
								}
								break;
							default:
								if (!inCfIcon)
								{
									ProcessNoCfIcon(row, jumper.RowIndex - 1);
									if (applyCfStyle)
										ProcessCfStyle(row, jumper.RowIndex - 1);
									inCfIcon = true;
									row = jumper.RowIndex;
								}
								break;
						}
					}
					// Flushes the last open run up to r2.
					if (row <= r2)
					{
						if (inCfIcon)
							ProcessCfIcon(row, r2);
						else
						{
							ProcessNoCfIcon(row, r2);
							if (applyCfStyle)
								ProcessCfStyle(row, r2);
						}
					}
					return;
				}
			}
			// Reached when icons are not requested or the column holds no data in the range, so
			// the whole range takes the layered path.
			ProcessNoCfIcon(_row, _row2);
			if (applyCfStyle)
				ProcessCfStyle(_row, _row2);
		}

		private void ProcessCfIcon(int row, int row2)
		{
			Worksheet ws = _worksheet;
			Styles styles = ws.Workbook.Styles;
			int col = _column;
			// Icon-only mode evaluates the conditional formats row by row and merges consecutive
			// rows with equal icons into one ProcessRange call.
			if (_type == StyleType.CfIcon)
			{
				FormatConditions formatConditions = ws.FormatConditions;
				CfExecutedResult result = formatConditions.Execute(row, col, null);
				CfIcon icon = result.Icon;
				int icon_r = row;
				for (int r = row + 1; r <= row2; r++)
				{
					result = formatConditions.Execute(r, col, null);
					CfIcon resultIcon = result.Icon;
					if (!resultIcon.Equals(ref icon))
					{
						CfExecutedResult r1 = new CfExecutedResult();
						r1.SetIconInternal(icon);
						ProcessRange(icon_r, r - 1, ref r1);
						icon = resultIcon;
						icon_r = r;
					}
				}

				// The last run reuses the final row's result object, with the run's icon set into
				// it.
				result.SetIconInternal(icon);
				ProcessRange(icon_r, row2, ref result);
			}
			else
			{
				// For other type masks, each row is sent alone, with its own style format overlaid
				// by the format of a matched styling rule.
				FormatConditions Cf = ws._formatConditions;
				bool hasCf = (Cf != null && Cf.IsAvailable(row, col, row2, col)) 
					|| ws.IsColorFilterPluginsAvailable();
				StyleFormat format;
				CfExecutedResult icon;
				for (int r = row; r <= row2; r++)
				{
					format = ws.GetStyleFormat(r, col, false);
					if (hasCf)
					{
						icon = ws.FormatConditions.Execute(r, col, null);
						if (icon.Success && icon._isMatchedStylishRule)
						{
							StyleFormat cfFormat = icon.Format;
							Styles.Composite(ref format, ref cfFormat);
						}
					}
					else
						icon = CfExecutedResult.EmptyInternal;
					// Format is replaced by the merged cell format even when no rule matched.
					icon.Format = format;
					ProcessRange(r, r, ref icon);
				}
			}
		}

		private void ProcessNoCfIcon(int row, int row2)
		{
			// Cell style blocks win, and each gap before, between or after them passes on to the
			// row style layer. Example: rows 5..20 with a cell style block 8..12 send 5..7 to row
			// styles, 8..12 to ProcessCellStyle and 13..20 to row styles.
			IntervalArray<int> cellStyles = _cellStyles;
			IntervalArray<int> rowStyles = _rowStyles;
			if (cellStyles != null)
			{
				int row1 = row - 1;
				int start, end, cellStyleDataId;
				int key = cellStyles.NextNonEmptyBlockByIndex(row1, out start, out end, out cellStyleDataId);
				if (key >= 0 && start <= row2)
				{
					do
					{
						if (row1 + 1 != start)
							ProcessNoDirectCellStyle(rowStyles, row1 + 1, start - 1);
						// Blocks that run past row2 are clipped, and row1 tracks the last row
						// covered so the next gap starts right after it.
						ProcessCellStyle(start, end > row2 ? row2 : end, cellStyleDataId);
						row1 = end;
					} while ((key = cellStyles.NextNonEmptyBlock(key, out start, out end, out cellStyleDataId)) >= 0
						&& start <= row2);
					if (row1 < row2)
						ProcessNoDirectCellStyle(rowStyles, row1 + 1, row2);
				}
				else
					ProcessNoDirectCellStyle(rowStyles, row, row2);
			}
			else
				ProcessNoDirectCellStyle(rowStyles, row, row2);
		}

		/// <summary>
		/// Runs the same walk over row style blocks; rows in the gaps have no row style and fall
		/// back to the column style.
		/// </summary>
		private void ProcessNoDirectCellStyle(IntervalArray<int> rowStyles, int row, int row2)
		{
			int row1 = row - 1;
			int start, end, rowStyleDataId;
			int key = rowStyles.NextNonEmptyBlockByIndex(row1, out start, out end, out rowStyleDataId);
			if (key >= 0 && start <= row2)
			{
				do
				{
					if (row1 + 1 != start)
						ProcessColumnStyle(row1 + 1, start - 1);
					ProcessRowStyle(start, end > row2 ? row2 : end, rowStyleDataId);
					row1 = end;
				} while ((key = rowStyles.NextNonEmptyBlock(key, out start, out end, out rowStyleDataId)) >= 0 && start <= row2);

				if (row1 < row2)
					ProcessColumnStyle(row1 + 1, row2);
			}
			else
				ProcessColumnStyle(row, row2);
		}

		protected StyleVectorJumper GetRowStyleJumper(int row, int row2)
		{
			return new StyleVectorJumper(_rowStyles, row, row2);
		}
	}

	/// <summary>
	/// Holds the fill, font color and icon resolved for display; parts outside the StyleType mask
	/// are left as no fill, automatic color and no icon.
	/// </summary>
	internal struct StyleEntry
	{
		public Fill Fill;
		public Color FontColor;
		public CfIcon Icon;

		/// <summary>
		/// Value for rows that carry no style of any kind.
		/// </summary>
		public static StyleEntry EmptyStyleEntry = new StyleEntry() {
			Fill = Fill.NoFillInternal, FontColor = Color.AutoInternal, Icon = CfIcon.NoIconInternal
		};

		public StyleEntry(ref CfExecutedResult result, StyleType type, Workbook workbook)
		{
			if ((type & StyleType.Fill) != 0)
			{
				Fill fill = result.Format.Fill;
				if (!fill.IsEmpty())
				{
					Fill = fill;
					// The copied fill gets automatic colors generated and is converted to ARGB
					// against the workbook.
					Fill.GenerateAutoColors();
					Fill.ConvertToArgb(workbook);
				}
				else
					Fill = Fill.NoFillInternal;
			}
			else
				Fill = Fill.NoFillInternal;

			if ((type & StyleType.Font) != 0)
			{
				Font font = result.Format.Font;
				Color color = font.Color;
				if (!color.IsEmpty())
				{
					FontColor = color;
					FontColor = workbook._workbookSet._colorManager.ToArgbColor(workbook, FontColor);
				}
				else
					FontColor = Color.AutoInternal;
			}
			else
				FontColor = Color.AutoInternal;
			

			if ((type & StyleType.CfIcon) != 0)
				Icon = result.Icon;
			else
				Icon = CfIcon.NoIconInternal;
		}

		/// <summary>
		/// A fillId below zero or a fontId of int.MinValue means there is no entry in the workbook
		/// style storage.
		/// </summary>
		public StyleEntry(int fillId, int fontId, StyleType type, Workbook workbook)
		{
			WorkbookStyleStorage styleStorage = workbook._styles._workbookStyleStorage;
			Icon = CfIcon.NoIconInternal;
			if (fillId >= 0 && (type & StyleType.Fill) != 0)
			{
				Fill = styleStorage._fills.Get(fillId);
				Fill.GenerateAutoColors();
				Fill.ConvertToArgb(workbook);
			}
			else
				Fill = Fill.NoFillInternal;
			if (fontId != int.MinValue && (type & StyleType.Font) != 0)
			{
				Font font = styleStorage._fonts.Get(fontId);
				// A font color counts only when the font sets its color attribute and the color
				// differs from the normal named font's color; otherwise the color is automatic.
				if ((font._attributes & FontAttributes.Color) != 0 && !font._color.Equals(ref styleStorage._normalNamedFont._color))
				{
					FontColor = workbook._workbookSet._colorManager.ToArgbColor(workbook, font._color);
					if (FontColor.IsEmpty())
						FontColor = Color.AutoInternal;
				}
				else
					FontColor = Color.AutoInternal;
			}
			else
				FontColor = Color.AutoInternal;
		}

		public StyleEntry(ref StyleFormat styleFormat, StyleType type, Workbook workbook)
		{
			Icon = CfIcon.NoIconInternal;
			if ((type & StyleType.Fill) != 0)
			{
				Fill fill = styleFormat.Fill;
				if (!fill.IsEmpty())
				{
					Fill = fill;
					Fill.GenerateAutoColors();
					Fill.ConvertToArgb(workbook);
				}
				else
					Fill = Fill.NoFillInternal;
			}
			else
				Fill = Fill.NoFillInternal;
			if ((type & StyleType.Font) != 0)
			{
				Font font = styleFormat.Font;
				Color color = font.Color;
				// A color equal to the normal named font's color is treated as automatic here, as
				// is an empty conversion result.
				if (!color.Equals(ref workbook._styles._workbookStyleStorage._normalNamedFont._color))
				{
					FontColor = color;
					FontColor = workbook._workbookSet._colorManager.ToArgbColor(workbook, FontColor);
					if (FontColor.IsEmpty())
						FontColor = Color.AutoInternal;
				}
				else
					FontColor = Color.AutoInternal;
			}
			else
				FontColor = Color.AutoInternal;
		}
	}
}
