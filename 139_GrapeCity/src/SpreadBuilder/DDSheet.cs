using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.SpreadBuilder.Cells;
using GrapeCity.SpreadBuilder.Imaging;
using GrapeCity.SpreadBuilder.Printing;
using GrapeCity.SpreadBuilder.Style;

namespace GrapeCity.SpreadBuilder
{
	/// <summary>
	/// One worksheet: rows of cells with their cell format records, column settings, merged
	/// areas, hyperlinks, pictures and lines, page setup and window settings. Cells are reached
	/// through <see cref="Cell"/>; a cell format is never changed in place, its changed copy is
	/// mapped to an equal record of the workbook or added.
	/// </summary>
	public class DDSheet
	{
		/// <summary>Characters Excel refuses in a sheet name.</summary>
		private static readonly char[] InvalidNameChars = { ':', '\\', '/', '?', '*', '[', ']' };

		private readonly DDSheets _parentSheets;
		private string _name;
		private Window2_BIFF8 _window2;

		internal DDSheet(DDSheets parentSheets, string name)
		{
			CheckName(name);
			this._parentSheets = parentSheets;
			this._name = name;
			this.BiffRows = new BiffRowTable(this);
			this.ColInfos = new BiffColInfos();
			this.PageSetup = new PageSetup();
			this.PageBreaksHorizontal = new PageBreaks();
			this.PageBreaksVertical = new PageBreaks();
			this.MergeAreasRecord = new MergeAreasRecord();
			this.DisplayGridLines = true;
			this.BWriteanIndexRecord = true;
			this._window2.grbit = Window2Flags.DisplayGrid | Window2Flags.DisplayRowColHeaders | Window2Flags.DisplayZeroValues
				| Window2Flags.DefaultHeader | Window2Flags.DisplayOutline;
			// Grid lines in the window text colour.
			this._window2.icvHdr = 0x40;
		}

		/// <summary>Name of the sheet: 1 to 31 characters, none of : \ / ? * [ ].</summary>
		public string Name
		{
			get { return this._name; }
			set
			{
				CheckName(value);
				if (!string.Equals(this._name, value, StringComparison.OrdinalIgnoreCase))
				{
					this._parentSheets.UpdateKey(this._name, value);
				}

				this._name = value;
			}
		}

		/// <summary>Whether the sheet's tab is selected.</summary>
		public bool Selected { get; set; }

		/// <summary>Whether the grid lines are shown.</summary>
		public bool DisplayGridLines { get; set; }

		/// <summary>Print settings of the sheet.</summary>
		public PageSetup PageSetup { get; private set; }

		public PageBreaks PageBreaksHorizontal { get; private set; }

		public PageBreaks PageBreaksVertical { get; private set; }

		/// <summary>The cell at a zero-based row and column.</summary>
		public DDCell Cell(int row, int column)
		{
			FileFormat format = this.OwnerBook.FileFormat;
			if (row < 0 || row >= SpreadUtility.GetMaxRowCount(format))
			{
				throw new RowCountOutOfRangeException();
			}

			if (column < 0 || column >= SpreadUtility.GetMaxColumnCount(format))
			{
				throw new ColumnCountOutOfRangeException();
			}

			return new DDCell(this, row, column);
		}

		/// <summary>The cells of the rectangle between two cells.</summary>
		public DDCells Range(DDCell start, DDCell end)
		{
			return new DDCells(this, start, end);
		}

		/// <summary>A row, for its height.</summary>
		public DDRow Rows(int row)
		{
			return new DDRow(this, row);
		}

		/// <summary>A column, for its width.</summary>
		public DDColumn Columns(short column)
		{
			return new DDColumn(this, column);
		}

		internal DDSheets ParentSheets
		{
			get { return this._parentSheets; }
		}

		private Workbook OwnerBook
		{
			get { return this._parentSheets.OwnerBook; }
		}

		internal BiffRowTable BiffRows { get; private set; }

		internal BiffColInfos ColInfos { get; private set; }

		internal MergeAreasRecord MergeAreasRecord { get; private set; }

		/// <summary>The merged areas, in the order they were made.</summary>
		internal IList<MergeArea> FixedMergedCells
		{
			get
			{
				var areas = new List<MergeArea>(this.MergeAreasRecord.Count);
				foreach (MergeArea area in this.MergeAreasRecord)
				{
					areas.Add(area);
				}

				return areas;
			}
		}

		internal Window2_BIFF8 Window2
		{
			get
			{
				Window2_BIFF8 window2 = this._window2;
				// A selected sheet's window shows it selected and as the displayed tab.
				if (this.Selected)
				{
					window2.grbit |= Window2Flags.IsSelected | Window2Flags.IsPaged;
				}
				else
				{
					window2.grbit &= Window2Flags.IsSelectedInverse & Window2Flags.IsPagedInverse;
				}

				return window2;
			}
			set { this._window2 = value; }
		}

		internal List<OBJImage> imagesList = new List<OBJImage>();

		/// <summary>
		/// Adds a PNG picture anchored from the cell (colL, rwT) with offsets (dxL, dyT) to the cell (colR, rwB) with
		/// offsets (dxR, dyB) (1024 and 256 reach a cell's far edge), with the layout, outline and fill of
		/// <paramref name="info"/> and its hyperlink. Written from its callers (the section Excel export's picture items).
		/// </summary>
		public void AddImage(byte[] imageData, ImageInfo info, Color lineColor, Color backColor, int colL, int dxL, int rwT, int dyT, int colR, int dxR, int rwB, int dyB, string hyperlink)
		{
			var image = Image.FromStream(new System.IO.MemoryStream(imageData));
			var picture = new OBJImage(image, imageData, new SizeF(image.Width / image.HorizontalResolution, image.Height / image.VerticalResolution), MSOBLIPTYPE.msoblipPNG)
			{
				Top = info.Top,
				Left = info.Left,
				LineWidth = info.LineWidth,
				DisplayWidth = info.DisplayWidth,
				DisplayHeight = info.DisplayHeight,
				CropFromTop = info.CropFromTop,
				CropFromLeft = info.CropFromLeft,
				CropFromRight = info.CropFromRight,
				CropFromBottom = info.CropFromBottom,
				AnchorType = AnchorType.TwoCellAnchor,
				m_hyperlink = hyperlink,
			};
			picture.head.colL = colL;
			picture.head.dxL = (short)dxL;
			picture.head.rwT = rwT;
			picture.head.dyT = (short)dyT;
			picture.head.colR = colR;
			picture.head.dxR = (short)dxR;
			picture.head.rwB = rwB;
			picture.head.dyB = (short)dyB;
			picture.head.grbit.fMove = info.MoveWithCells;
			picture.head.grbit.fAutoSize = info.AutoSize;
			picture.tail.lns = (byte)info.LineStyle;
			picture.tail.fls = (byte)(info.FillPattern ? 1 : 0);
			picture.linecolorindex = this.OwnerBook.AddColor(lineColor);
			picture.backcolorindex = this.OwnerBook.AddColor(backColor);
			this.imagesList.Add(picture);
		}

		internal List<OBJ_line> m_linelist = new List<OBJ_line>();

		internal List<int> m_hyperlinkrow = new List<int>();

		internal List<int> m_hyperlinkcol = new List<int>();

		internal List<string> m_hyperlinkStrings = new List<string>();

		/// <summary>Stream position of this sheet's BOF record, written into its BOUNDSHEET record.</summary>
		internal uint SheetOffset { get; set; }

		/// <summary>Stream position of the sheet position field of this sheet's BOUNDSHEET record.</summary>
		internal int BoundSheetOffset { get; set; }

		/// <summary>Stream position of the DBCell offsets of this sheet's INDEX record.</summary>
		internal uint IndexRecordOffset { get; set; }

		internal bool BWriteanIndexRecord { get; set; }

		/// <summary>Number of drawing objects: pictures, then lines.</summary>
		internal int CountMSOObj()
		{
			return this.imagesList.Count + this.m_linelist.Count;
		}

		/// <summary>Used rows and columns; all zero for an empty sheet.</summary>
		internal DDDimensions GetDimensions()
		{
			var dimensions = new DDDimensions();
			if (this.BiffRows.Count != 0)
			{
				dimensions.FirstRow = this.BiffRows.GetFirstRow();
				dimensions.LastRow = this.BiffRows.GetLastRow();
				dimensions.FirstColumn = Math.Max(0, this.BiffRows.GetFirstCol());
				dimensions.LastColumn = Math.Max(0, this.BiffRows.GetLastCol());
			}

			return dimensions;
		}

		internal CellBase GetBiffCell(int row, int column, bool create)
		{
			BiffRow biffRow = this.BiffRows[row, create];
			return biffRow == null ? null : biffRow.BiffCells[column, create];
		}

		#region Rows

		/// <summary>Height of a row in twips.</summary>
		internal int GetRowHeight(int row)
		{
			BiffRow biffRow = this.BiffRows[row, false];
			return biffRow == null ? BiffRow.DEFAULT_EXCEL_ROW_HEIGHT : biffRow.m_rowHeight;
		}

		/// <summary>Sets the height of a row in twips; the row then keeps it.</summary>
		internal void SetRowHeight(int row, short height)
		{
			BiffRow biffRow = this.BiffRows[row, true];
			biffRow.m_rowHeight = height;
			biffRow.SetRowUserModified();
		}

		internal bool GetRowAutoSize(int row)
		{
			BiffRow biffRow = this.BiffRows[row, false];
			return biffRow == null || biffRow.GetAutoHeight();
		}

		internal void SetRowAutoSize(int row, bool autoSize)
		{
			BiffRow biffRow = this.BiffRows[row, true];
			if (autoSize)
			{
				biffRow.m_flags &= BiffRow.ROWFLAG_UNSYNCH_INVERSE;
			}
			else
			{
				biffRow.SetRowUserModified();
			}
		}

		#endregion

		#region Cell formats

		/// <summary>Cell format record of a cell (the default one for a cell never written).</summary>
		internal XFRecord8 GetCellXF(int row, int column)
		{
			CellBase cell = this.GetBiffCell(row, column, false);
			return this.OwnerBook.XFRecords.GetRec(cell == null ? BiffRow.DEFAULT_CELL_XF : cell.XFIndex);
		}

		/// <summary>Changes a copy of a cell's format record and gives the cell the mapped record.</summary>
		private void ChangeCellXF(int row, int column, Action<XFRecord8> change)
		{
			CellBase cell = this.GetBiffCell(row, column, true);
			XFRecord8 xf = this.OwnerBook.XFRecords.GetRec(cell.XFIndex).Clone();
			change(xf);
			cell.XFIndex = this.OwnerBook.XFRecords.MapXFRecord(xf);
		}

		internal short GetXFProp(int row, int column, XFPropID property)
		{
			XFRecord8 xf = this.GetCellXF(row, column);
			switch (property)
			{
				case XFPropID.ALIGNMENT:
					return (short)xf.hAlignment;
				case XFPropID.VERTALIGNMENT:
					return (short)xf.vAlignment;
				default:
					return (short)xf.textRotation;
			}
		}

		internal void SetXFProp(int row, int column, XFPropID property, short value)
		{
			this.ChangeCellXF(row, column, xf =>
			{
				switch (property)
				{
					case XFPropID.ALIGNMENT:
						xf.hAlignment = (XFRecord8_hAlignments)value;
						break;
					case XFPropID.VERTALIGNMENT:
						xf.vAlignment = (XFRecord8_vAlignments)value;
						break;
					default:
						xf.textRotation = (ushort)value;
						break;
				}
			});
		}

		internal COLORREF GetBorderColor(int row, int column, WhichBorder border)
		{
			XFRecord8 xf = this.GetCellXF(row, column);
			switch (border)
			{
				case WhichBorder.Top:
					return this.OwnerBook.GetColor(xf.topBorderColor);
				case WhichBorder.Bottom:
					return this.OwnerBook.GetColor(xf.bottomBorderColor);
				case WhichBorder.Left:
					return this.OwnerBook.GetColor(xf.leftBorderColor);
				case WhichBorder.Right:
					return this.OwnerBook.GetColor(xf.rightBorderColor);
				default:
					return this.OwnerBook.GetColor(xf.icvDiag);
			}
		}

		internal void SetBorderColor(int row, int column, COLORREF color, WhichBorder border)
		{
			ushort index = this.OwnerBook.AddColor(color);
			this.ChangeCellXF(row, column, xf =>
			{
				switch (border)
				{
					case WhichBorder.Top:
						xf.topBorderColor = index;
						break;
					case WhichBorder.Bottom:
						xf.bottomBorderColor = index;
						break;
					case WhichBorder.Left:
						xf.leftBorderColor = index;
						break;
					case WhichBorder.Right:
						xf.rightBorderColor = index;
						break;
					default:
						xf.icvDiag = index;
						break;
				}
			});
		}

		internal BorderDiagonalStyles GetBorderDiagonalEnum(int row, int column)
		{
			return (BorderDiagonalStyles)this.GetCellXF(row, column).grbitDiag;
		}

		internal void SetBorderDiagonalEnum(int row, int column, BorderDiagonalStyles value)
		{
			this.ChangeCellXF(row, column, xf => xf.grbitDiag = (ushort)value);
		}

		/// <summary>Solid fill colour of a cell; transparent when the cell has no fill.</summary>
		internal Color GetFillColor(int row, int column)
		{
			XFRecord8 xf = this.GetCellXF(row, column);
			return xf.fillPattern == 0 ? Color.Transparent : (Color)this.OwnerBook.GetColor(xf.fillForeColor);
		}

		/// <summary>Fills a cell with a solid colour; a transparent colour removes the fill.</summary>
		internal void SetFillColor(int row, int column, Color color)
		{
			bool fill = color.A != 0;
			ushort index = fill ? this.OwnerBook.AddColor(color) : (ushort)0;
			this.ChangeCellXF(row, column, xf =>
			{
				xf.fillPattern = (ushort)(fill ? PatternType.Solid : PatternType.None);
				xf.fillForeColor = index;
				xf.fillBackColor = index;
				// Mapping drops the fill colours of a record that does not mark its pattern.
				xf.fAtrPattern = fill;
			});
		}

		private ExcelFont GetFont(int row, int column)
		{
			return this.OwnerBook.m_fonts.Items[this.GetCellXF(row, column).fontIndex];
		}

		/// <summary>Gives a cell the font that one change of its font makes.</summary>
		private void ChangeFont(int row, int column, Func<ExcelFonts, ushort, ushort> change)
		{
			ExcelFonts fonts = this.OwnerBook.m_fonts;
			this.ChangeCellXF(row, column, xf => xf.fontIndex = change(fonts, xf.fontIndex));
		}

		/// <summary>Text colour of a cell; black for the automatic colour.</summary>
		internal Color GetTextColor(int row, int column)
		{
			return (Color)this.OwnerBook.GetColor(this.GetFont(row, column).colorIndex);
		}

		internal void SetTextColor(int row, int column, Color color)
		{
			ushort index = this.OwnerBook.AddColor(color);
			this.ChangeFont(row, column, (fonts, font) => fonts.Trans_ColorIndex(font, index));
		}

		internal string GetFontName(int row, int column)
		{
			return this.GetFont(row, column).lfFaceName;
		}

		internal void SetFontName(int row, int column, string name)
		{
			this.ChangeFont(row, column, (fonts, font) => fonts.Trans_FontName(font, name));
		}

		internal bool GetFontBold(int row, int column)
		{
			return this.OwnerBook.m_fonts.get_FontBold(this.GetCellXF(row, column).fontIndex);
		}

		internal void SetFontBold(int row, int column, bool bold)
		{
			this.ChangeFont(row, column, (fonts, font) => fonts.Trans_FontBold(font, bold));
		}

		internal bool GetFontItalic(int row, int column)
		{
			return this.OwnerBook.m_fonts.get_FontItalic(this.GetCellXF(row, column).fontIndex);
		}

		internal void SetFontItalic(int row, int column, bool italic)
		{
			this.ChangeFont(row, column, (fonts, font) => fonts.Trans_FontItalic(font, italic));
		}

		internal bool GetFontStrikeOut(int row, int column)
		{
			return this.OwnerBook.m_fonts.get_FontStrikeOut(this.GetCellXF(row, column).fontIndex);
		}

		internal void SetFontStrikeOut(int row, int column, bool strikeOut)
		{
			this.ChangeFont(row, column, (fonts, font) => fonts.Trans_FontStrikeOut(font, strikeOut));
		}

		internal FontUnderlineStyles GetFontUnderlineStyle(int row, int column)
		{
			return this.OwnerBook.m_fonts.get_FontUnderlineStyle(this.GetCellXF(row, column).fontIndex);
		}

		internal void SetFontUnderlineStyle(int row, int column, FontUnderlineStyles style)
		{
			this.ChangeFont(row, column, (fonts, font) => fonts.Trans_FontUnderlineStyle(font, style));
		}

		/// <summary>Font size in points.</summary>
		internal double GetFontSize(int row, int column)
		{
			return this.OwnerBook.m_fonts.get_FontSize(this.GetCellXF(row, column).fontIndex);
		}

		/// <summary>
		/// Sets the font size in points; with <paramref name="fitRow"/> a row that sizes itself
		/// grows to the line height of the new size (10 points take the default 12.75).
		/// </summary>
		internal void SetFontSize(int row, int column, double size, bool fitRow)
		{
			this.ChangeFont(row, column, (fonts, font) => fonts.Trans_FontSize(font, size));
			if (fitRow && this.GetRowAutoSize(row))
			{
				BiffRow biffRow = this.BiffRows[row, true];
				int height = (int)Math.Ceiling(size * 20 * SpreadUtility.DefaultRowHeight / 10);
				biffRow.m_rowHeight = (short)Math.Max(biffRow.m_rowHeight, Math.Min(height, short.MaxValue));
			}
		}

		/// <summary>Number format of a cell; empty for the general format.</summary>
		internal string GetFormat(int row, int column)
		{
			ushort id = this.GetCellXF(row, column).formatIndex;
			return this.OwnerBook.m_formats.GetFormatById(id) ?? (id == 1 ? "0" : string.Empty);
		}

		internal void SetFormat(int row, int column, string format)
		{
			ushort id = this.OwnerBook.m_formats.GetIdFromFormat(format);
			this.ChangeCellXF(row, column, xf => xf.formatIndex = id);
		}

		internal bool GetWrapText(int row, int column)
		{
			return this.GetCellXF(row, column).bWrap;
		}

		internal void SetWrapText(int row, int column, bool wrap)
		{
			this.ChangeCellXF(row, column, xf => xf.bWrap = wrap);
		}

		#endregion

		#region Hyperlinks

		private int FindHyperlink(int row, int column)
		{
			for (int i = 0; i < this.m_hyperlinkStrings.Count; i++)
			{
				if (this.m_hyperlinkrow[i] == row && this.m_hyperlinkcol[i] == column)
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>Address a cell links to; empty when it has no link.</summary>
		internal string GetHyperlink(int row, int column)
		{
			int index = this.FindHyperlink(row, column);
			return index < 0 ? string.Empty : this.m_hyperlinkStrings[index];
		}

		/// <summary>Links a cell to an address; an empty address removes the link.</summary>
		internal void SetHyperlink(int row, int column, string target)
		{
			int index = this.FindHyperlink(row, column);
			if (string.IsNullOrEmpty(target))
			{
				if (index >= 0)
				{
					this.m_hyperlinkrow.RemoveAt(index);
					this.m_hyperlinkcol.RemoveAt(index);
					this.m_hyperlinkStrings.RemoveAt(index);
				}

				return;
			}

			if (index >= 0)
			{
				this.m_hyperlinkStrings[index] = target;
				return;
			}

			this.m_hyperlinkrow.Add(row);
			this.m_hyperlinkcol.Add(column);
			this.m_hyperlinkStrings.Add(target);
		}

		internal IEnumerable<Hyperlink> GetAllHyperlinks()
		{
			for (int i = 0; i < this.m_hyperlinkStrings.Count; i++)
			{
				yield return new Hyperlink { RowIndex = this.m_hyperlinkrow[i], ColumnIndex = this.m_hyperlinkcol[i], Target = this.m_hyperlinkStrings[i] };
			}
		}

		#endregion

		#region Merged areas

		/// <summary>
		/// Merges the rectangle of the given size whose top left cell is given; merged areas that
		/// overlap it are dropped first, as Excel allows no overlap.
		/// </summary>
		internal void MergeCells(ushort row, ushort column, ushort rowCount, ushort columnCount)
		{
			if (rowCount == 0 || columnCount == 0)
			{
				return;
			}

			var area = new MergeArea(row, (ushort)(row + rowCount - 1), column, (ushort)(column + columnCount - 1));
			for (int i = this.MergeAreasRecord.Count - 1; i >= 0; i--)
			{
				MergeArea other = this.MergeAreasRecord[i];
				if (other.RowFrom <= area.RowTo && area.RowFrom <= other.RowTo
					&& other.ColumnFrom <= area.ColumnTo && area.ColumnFrom <= other.ColumnTo)
				{
					this.MergeAreasRecord.RemoveAt(i);
				}
			}

			this.MergeAreasRecord.AddNew(area.RowFrom, area.RowTo, area.ColumnFrom, area.ColumnTo);
		}

		internal bool IsMerged(int row, int column)
		{
			foreach (MergeArea area in this.MergeAreasRecord)
			{
				if (area.ContainsCell(row, column))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>Removes the merged area that holds a cell.</summary>
		internal void UnMergeCells(int row, int column)
		{
			for (int i = this.MergeAreasRecord.Count - 1; i >= 0; i--)
			{
				if (this.MergeAreasRecord[i].ContainsCell(row, column))
				{
					this.MergeAreasRecord.RemoveAt(i);
				}
			}
		}

		#endregion

		private static void CheckName(string name)
		{
			if (string.IsNullOrEmpty(name) || name.Length > 31 || name.IndexOfAny(InvalidNameChars) >= 0)
			{
				throw new InvalidDDSheetNameException("name");
			}
		}
	}
}
