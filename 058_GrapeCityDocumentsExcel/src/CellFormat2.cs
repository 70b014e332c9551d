/*
 * Exposes the formatting of a worksheet range or of a workbook style entry, together with its
 * font, fill and gradient sub-objects. CellFormat2 answers alignment and protection queries from
 * its range and reads a cached format record. It also works out the displayed edge borders from
 * the sheet's border segments, borrowing lines from neighbouring visible cells across hidden rows
 * and columns. SheetCellStyle plays the same source role for a style index and merges edits into
 * that style. FontFormat, InteriorFormat and the gradient classes keep no copy of the record: each
 * getter asks the source for it, and each setter builds a fresh partial record flagged with only
 * the changed parts and hands it to ApplyFormat. Because CellFormat2.ApplyFormat throws, those
 * setters only take effect through a source that accepts edits.
 */
using System;
using System.Drawing;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Represents the display and conditional formatting attributes that are applied to a range of cells or a cell.    
	/// </summary>
	internal class CellFormat2 : IDisplayFormat, IPivotCellSource
	{
		/// <summary>
		/// Range whose first area drives border lookups and whose properties answer the alignment
		/// and protection getters; the owner sheet and workbook are also reached through it.
		/// </summary>
		private readonly CellRange range;
		/// <summary>
		/// Cached format data. Do not use directly, use GetFormat().
		/// </summary>
		private CellFormat3 cachedFormat;

		//child objects:
		private Borders borders;
		/// <summary>
		/// Child wrappers are created on first access and then reused; each holds this object as
		/// its source, so it reads through GetFormat.
		/// </summary>
		private FontFormat font;
		private InteriorFormat interior;

		public CellFormat2(CellRange range)
		{
			this.range = range;
		}

		/// <summary>
		/// Whether indentation of text is increased for cells with Horizontal alignment set as
		/// xlGeneral and Xlright.    
		/// </summary>
		public bool AddIndent
		{
			// This and the following alignment and protection getters forward straight to the
			// range, with no caching of their own.
			get { return this.range.AddIndent; }
		}

		/// <summary>
		/// Whether the formula is hidden in worksheets with Protection enabled.    
		/// </summary>
		public bool FormulaHidden
		{
			get { return this.range.FormulaHidden; }
		}

		/// <summary>
		/// The type of horizontal alignment for the object.    
		/// </summary>
		public HorizontalAlignment HorizontalAlignment
		{
			get { return this.range.HorizontalAlignment; }
		}

		/// <summary>
		/// The indent level for the cell format. Can be an integer from 0 to 15.    
		/// </summary>
		public int IndentLevel
		{
			get { return this.range.IndentLevel; }
		}

		/// <summary>
		/// Whether the formatting is locked when the worksheet protection is turned on.    
		/// </summary>
		public bool Locked
		{
			get { return this.range.Locked; }
		}

		/// <summary>
		/// The type of alignment for the object. True if the merge cell feature in Excel is
		///enabled for this object.    
		/// </summary>
		public bool MergeCells
		{
			get { return this.range.MergeCells; }
		}

		/// <summary>
		/// The text orientation.    
		/// </summary>
		public int Orientation
		{
			get { return this.range.Orientation; }
		}

		/// <summary>
		/// The reading direction of text.    
		/// </summary>
		public ReadingOrder ReadingOrder
		{
			get { return this.range.ReadingOrder; }
		}

		/// <summary>
		/// Whether the text in the cell should be shrunk to fit in the cell.    
		/// </summary>
		public bool ShrinkToFit
		{
			get { return this.range.ShrinkToFit; }
		}

		/// <summary>
		/// The type of vertical alignment for the specified object.    
		/// </summary>
		public VerticalAlignment VerticalAlignment
		{
			get { return this.range.VerticalAlignment; }
		}

		/// <summary>
		/// Whether Microsoft Excel wraps the text in this object.    
		/// </summary>
		public bool WrapText
		{
			get { return this.range.WrapText; }
		}

		#region child objects
		/// <summary>
		/// Returns a Borders object that represents all the borders of the object.    
		/// </summary>
		public IBorders Borders
		{
			// Built once with this object as owner and null as the second argument, then cached.
			get { return borders ?? (borders = new Borders(this, null)); }
		}

		/// <summary>
		/// Gets the font of the range or conditional format.    
		/// </summary>
		public IFont Font
		{
			// Built with the owning workbook, from which FontFormat takes its theme provider for
			// resolving theme font names.
			get { return this.font ?? (font = new FontFormat(this, this.range.OwnerSheet.Book)); }
		}

		/// <summary>
		/// Gets the Interior object that represents the interior of the range or conditional format.    
		/// </summary>
		public IInterior Interior
		{
			// The interior is given Color2.ey as the color its Color getter reports for automatic
			// or kind-zero backgrounds, instead of the value the one-argument constructor uses.
			get { return interior ?? (interior = new InteriorFormat(this, Color2.ey)); }
		}
		#endregion

		/// <summary>
		/// Gets the number format of the range or conditional format.
		/// </summary>
		public string NumberFormat
		{
			get
			{
				// A null or empty format code in the record is reported as "General", so callers
				// never see an empty number format.
				var fmt = this.GetFormat().FormatCode;
				if (string.IsNullOrEmpty(fmt))
					fmt = "General";
				return fmt;
			}
		}

		/// <summary>
		/// Gets the name of the style.
		/// </summary>
		public IStyle Style
		{
			get { return this.range.Style; }
		}

		/// <summary>
		/// Despite the name, this returns the workbook that owns the range's sheet.
		/// </summary>
		public WorkbookContext3 Worksheet
		{
			get { return this.range.OwnerSheet.Book; }
		}

		/// <summary>
		/// Works out the line shown on one edge of one cell. When the cell's own row or column is
		/// hidden, it returns that cell's own line unchanged. Otherwise, if the neighbour across
		/// the requested edge is hidden, the nearest visible cell beyond the hidden run is found,
		/// and the result is BorderLine2.Max of this cell's edge and that cell's facing edge, since
		/// both sit on the same visible boundary. Example: with column 3 hidden, EdgeLeft of column
		/// 4 is compared with the right line of the column GetVisibleEnd(3) returns.
		/// </summary>
		private BorderEdge GetVisibleBorder(int row, int column, BordersIndex index)
		{
			if (range.OwnerSheet.Core.GetRowHiddenState(row, 1) == true || range.OwnerSheet.Core.GetColumnHiddenState(column, 1) == true)
				return this.ToBorderEdge(this.GetBorderLine(row, column, index));

			BorderLine2 line = this.GetBorderLine(row, column, index);

			// Only one neighbour check runs per call, chosen by index; a negative index from the
			// axis means no visible cell was found, and the cell's own line stands.
			if (index == BordersIndex.EdgeLeft && column > 0 && range.OwnerSheet.Core.GetColumnHiddenState(column - 1, 1) == true)
			{
				var visibleColumn = ((Worksheet3)range.OwnerSheet.Core).ColumnAxis2.GetVisibleEnd(column - 1);
				if (visibleColumn >= 0)
					line = BorderLine2.Max(line, this.GetBorderLine(row, visibleColumn, BordersIndex.EdgeRight));
			}
			else if (index == BordersIndex.EdgeRight && column < 16384 && range.OwnerSheet.Core.GetColumnHiddenState(column + 1, 1) == true)
			{
				var visibleColumn = ((Worksheet3)range.OwnerSheet.Core).ColumnAxis2.GetVisibleStart(column + 1);
				if (visibleColumn >= 0)
					line = BorderLine2.Max(line, this.GetBorderLine(row, visibleColumn, BordersIndex.EdgeLeft));
			}
			else if (index == BordersIndex.EdgeTop && row > 0 && range.OwnerSheet.Core.GetRowHiddenState(row - 1, 1) == true)
			{
				var visibleRow = ((Worksheet3)range.OwnerSheet.Core).ColumnAxis.GetVisibleEnd(row - 1);
				if (visibleRow >= 0)
					line = BorderLine2.Max(line, this.GetBorderLine(visibleRow, column, BordersIndex.EdgeBottom));
			}
			else if (index == BordersIndex.EdgeBottom && column < 1048576 && range.OwnerSheet.Core.GetRowHiddenState(row + 1, 1) == true)
			{
				var visibleRow = ((Worksheet3)range.OwnerSheet.Core).ColumnAxis.GetVisibleStart(row + 1);
				if (visibleRow >= 0)
					line = BorderLine2.Max(line, this.GetBorderLine(visibleRow, column, BordersIndex.EdgeTop));
			}

			return this.ToBorderEdge(line);
		}

		/// <summary>
		/// Returns the stored line for one edge of a cell, or null when that edge lies inside a
		/// larger area. The cell starts as a 1x1 range, and each range GetCellsInRange yields
		/// replaces it, so the last one sets the bounds. An edge is read only when the cell sits on
		/// that side of those bounds; end values are exclusive, hence EndColumn - 1 and EndRow - 1.
		/// Example: an area over columns 2 to 4 has EndColumn 5, so EdgeRight is read for column 4
		/// but is null for column 3.
		/// </summary>
		private BorderLine2 GetBorderLine(int row, int column, BordersIndex index)
		{
			CellRange4 cell = new CellRange4(row, column, 1, 1);
			foreach (var merged in this.range.OwnerSheet.GetCellsInRange(cell))
				cell = merged;

			BorderLine2 line = null;
			if (index == BordersIndex.EdgeLeft)
			{
				if (column == cell.Column)
					line = ((Worksheet3)range.OwnerSheet.Core).GetVerticalBorderSegments(new CellRange4(row, column, 1, 1), false).GetValue(row, column);
			}
			else if (index == BordersIndex.EdgeRight)
			{
				// Segments are indexed by boundary, so a cell's right edge is the vertical
				// boundary at column + 1, and its bottom edge is the horizontal boundary at row +
				// 1.
				if (column == cell.EndColumn - 1)
					line = ((Worksheet3)range.OwnerSheet.Core).GetVerticalBorderSegments(new CellRange4(row, column, 1, 1), false).GetValue(row, column + 1);
			}
			else if (index == BordersIndex.EdgeTop)
			{
				if (row == cell.FirstRow)
					line = ((Worksheet3)range.OwnerSheet.Core).GetHorizontalBorderSegments(new CellRange4(row, column, 1, 1), false).GetValue(row, column);
			}
			else if (index == BordersIndex.EdgeBottom)
			{
				if (row == cell.EndRow - 1)
					line = ((Worksheet3)range.OwnerSheet.Core).GetHorizontalBorderSegments(new CellRange4(row, column, 1, 1), false).GetValue(row + 1, column);
			}
			return line;
		}

		/// <summary>
		/// A null line becomes an empty BorderEdge. The native style value is shifted down by one
		/// and clamped at zero before the cast, so native values 0 and 1 both map to
		/// BorderLineStyle value 0, and native 2 maps to 1.
		/// </summary>
		private BorderEdge ToBorderEdge(BorderLine2 line)
		{
			BorderEdge edge = new BorderEdge();
			if (line != null)
			{
				int style = (int)line.Style - 1;
				if (style < 0)
					style = 0;
				edge.LineStyle = (BorderLineStyle)style;
				edge.Color = line.ColorValue;
			}
			return edge;
		}

		/// <summary>
		/// Only the first area of the range is consulted. Left and top edges come from its top-left
		/// cell; bottom and right come from its bottom-right cell, because EndRow and EndColumn are
		/// exclusive. Inside borders are read as the bottom or right edge of the top-left cell, and
		/// they are empty when the area has a single row or column. Diagonals come from the cached
		/// format record rather than from border segments, and any other index yields an empty
		/// edge.
		/// </summary>
		public BorderEdge GetEdgeBorder(BordersIndex index)
		{
			CellRange4 area = range.AreaRanges[0];

			if (index == BordersIndex.EdgeLeft || index == BordersIndex.EdgeTop)
				return this.GetVisibleBorder(area.Row, area.Column, index);

			if (index == BordersIndex.EdgeBottom || index == BordersIndex.EdgeRight)
				return this.GetVisibleBorder(area.EndRow - 1, area.EndColumn - 1, index);

			if (index == BordersIndex.InsideHorizontal)
			{
				if (area.RowCount == 1)
					return new BorderEdge();
				return this.GetVisibleBorder(area.Row, area.Column, BordersIndex.EdgeBottom);
			}

			if (index == BordersIndex.InsideVertical)
			{
				if (area.ColumnCount == 1)
					return new BorderEdge();
				return this.GetVisibleBorder(area.Row, area.Column, BordersIndex.EdgeRight);
			}

			// Diagonals are not stored as segments, so they are taken from the record's border
			// part.
			if (index == BordersIndex.DiagonalDown || index == BordersIndex.DiagonalUp)
				return CellFormat2.GetFormatBorder(this.GetFormat(), index);

			return new BorderEdge();
		}

		/// <summary>
		/// Maps an index to the matching edge of the record's border part. Both diagonals share
		/// DiagonalBorder and are returned only when their DiagonalDown or DiagonalUp flag is on. A
		/// missing border part or an unflagged diagonal gives an empty edge.
		/// </summary>
		private static BorderEdge GetFormatBorder(CellFormat3 format, BordersIndex index)
		{
			if (format.Border == null)
				return new BorderEdge();

			switch (index)
			{
				case BordersIndex.DiagonalDown:
					if (format.Border.DiagonalDown)
						return format.Border.DiagonalBorder;
					break;
				case BordersIndex.DiagonalUp:
					if (format.Border.DiagonalUp)
						return format.Border.DiagonalBorder;
					break;
				case BordersIndex.EdgeBottom:
					return format.Border.BottomBorder;
				case BordersIndex.EdgeLeft:
					return format.Border.LeftBorder;
				case BordersIndex.EdgeRight:
					return format.Border.RightBorder;
				case BordersIndex.EdgeTop:
					return format.Border.TopBorder;
				case BordersIndex.InsideHorizontal:
					return format.Border.HorizontalBorder;
				case BordersIndex.InsideVertical:
					return format.Border.VerticalBorder;
			}

			return new BorderEdge();
		}

		#region interface IPivotCellSource
		/// <summary>
		/// A display format can't be modified.
		/// </summary>
		public void ApplyFormat(CellFormat3 format, bool applyChanges = true)
		{
			// Every FontFormat, InteriorFormat or gradient setter that routes through this source
			// reaches this throw, so through a CellFormat2 they are read-only.
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Gets the format data.
		/// </summary>
		/// <returns></returns>
		public CellFormat3 GetFormat()
		{
			// The record for the range's cells is fetched once and kept; nothing in this class
			// clears cachedFormat, so later reads on this instance return the same record.
			return cachedFormat ?? (cachedFormat = this.range.OwnerSheet.GetCellsBuffer(this.range.CellRanges));
		}

		public void SaveFormatTo(BorderEdges edges)
		{
			// This passes the cached field directly rather than calling GetFormat, and that field
			// stays null until GetFormat has filled it.
			range.OwnerSheet.Book.WorkbookModel.RenderContext.SetRangeFormat(edges, cachedFormat);
		}

		/// <summary>
		/// RGB colors are converted directly. Any other kind is resolved by the workbook's
		/// GetFontInfo, and a default Color2 is returned only when the range is null.
		/// </summary>
		public Color2 GetColor(ExcelColor color)
		{
			if (color.Kind == ColorKind.RGB)
				return Color2.b(color.Value);

			if (this.range != null)
				return this.range.OwnerSheet.Book.GetFontInfo(color);

			return new Color2();
		}
		#endregion
	}

	/// <summary>
	/// Source bound to a workbook and a style index; reads and edits go straight to the layout's
	/// cell style at that index, so unlike CellFormat2 it accepts edits and keeps no cache.
	/// </summary>
	internal class SheetCellStyle : IPivotCellSource
	{
		readonly IWorkbook2 workbook;
		readonly int styleIndex;

		public SheetCellStyle(IWorkbook2 workbook, int styleIndex)
		{
			this.workbook = workbook;
			this.styleIndex = styleIndex;
		}

		public WorkbookContext3 Worksheet
		{
			get { return this.workbook; }
		}

		public void ApplyFormat(CellFormat3 format, bool applyChanges = true)
		{
			// The partial record built by a setter is merged into the style object that the layout
			// returns for this index.
			this.workbook.RenderContext.Layout.GetCellStyle(this.styleIndex).Merge(format, true);
		}

		public CellFormat3 GetFormat()
		{
			return this.workbook.RenderContext.Layout.GetCellStyle(this.styleIndex);
		}

		public void SaveFormatTo(BorderEdges edges)
		{
			// Records the style by its index rather than as a record, unlike
			// CellFormat2.SaveFormatTo.
			this.workbook.RenderContext.SetRangeFormatIndex(edges, this.styleIndex);
		}

		public Color2 GetColor(ExcelColor color)
		{
			if (color.Kind == ColorKind.RGB)
				return Color2.b(color.Value);

			// Non-RGB colors are resolved by the render context's GetCellFormat.
			return this.workbook.RenderContext.GetCellFormat(color);
		}
	}

	/// <summary>
	/// Represents the font of characters.
	/// </summary>
	internal class FontFormat : IFont
	{
		/// <summary>
		/// The record source that every getter reads and every setter writes through; this wrapper
		/// stores no font values itself.
		/// </summary>
		private readonly IPivotCellSource source;
		private readonly Workbook workbook;
		/// <summary>
		/// Taken from the workbook's render context styles at construction; the ThemeFont setter
		/// uses it to look up a scheme font name.
		/// </summary>
		private readonly IThemeColorProvider themeProvider;

		/// <summary>
		/// Returns or sets a value indicating whether the object is bold.    
		/// </summary>
		public bool Bold
		{
			get
			{
				// A record with no font part reads as not bold; the same null-font fallback
				// appears in each getter below.
				FontStyle2 style = this.source.GetFormat().Font;
				if (style == null)
					return false;
				return style.Bold;
			}
			set
			{
				// Each setter builds a new record holding only one font property, and Flags marks
				// that single part; the Is...Set getters test the same flag bits.
				CellFormat3 format = new CellFormat3();
				format.Font = new FontStyle2();
				format.Font.Bold = value;
				format.Font.Flags = FontParts.Bold;
				this.source.ApplyFormat(format, true);
			}
		}

		/// <summary>
		/// Differs from Bold itself: a flagged false value counts as set, while an unflagged font
		/// does not.
		/// </summary>
		public bool IsBoldSet
		{
			get
			{
				FontStyle2 style = this.source.GetFormat().Font;
				if (style == null)
					return false;
				return (style.Flags & FontParts.Bold) == FontParts.Bold;
			}
		}

		/// <summary>
		/// Returns or sets a System.Drawing.Color object or a numeric color value.    
		/// </summary>
		public System.Drawing.Color Color
		{
			get
			{
				FontStyle2 style = this.source.GetFormat().Font;
				// A missing font part falls back to a new FontStyle2's color, which the source
				// then resolves like any stored color.
				return (System.Drawing.Color)this.source.GetColor((style ?? new FontStyle2()).Color);
			}
			set
			{
				// The new color is stored as RGB with all color parts flagged; the font's own
				// Flags are not assigned here.
				ExcelColor color = new ExcelColor();
				color.Kind = ColorKind.RGB;
				color.Value = ((Color2)value).fl;
				color.Flags = ColorParts.All;

				CellFormat3 format = new CellFormat3();
				format.Font = new FontStyle2();
				format.Font.Color = color;
				this.source.ApplyFormat(format, true);
			}
		}

		public bool IsColorSet
		{
			get
			{
				FontStyle2 style = this.source.GetFormat().Font;
				if (style == null)
					return false;
				return (style.Flags & FontParts.Color) == FontParts.Color;
			}
		}

		/// <summary>
		/// Gets or sets the color of the font.    
		/// </summary>
		public int ColorIndex
		{
			get
			{
				// Auto and kind-zero colors give -4105; indexed colors are shifted down by 7, and
				// any other kind gives -2. Example: a stored index of 10 reads as 3.
				FontStyle2 style = this.source.GetFormat().Font;
				ExcelColor color = (style == null ? (new FontStyle2()).Color : style.Color);
				if (color.Kind == ColorKind.Auto || (byte)color.Kind == 0)
					return -4105;
				if (color.Kind == ColorKind.Index)
					return color.Value - 7;
				return -2;
			}
			set
			{
				// -1 and -4142 are accepted and ignored. Otherwise only -1 to 56 plus -4105 are
				// allowed, and anything else throws. 0 and -4105 store an Auto color with value 0;
				// other values are stored as an Index of value + 7, so setting 3 stores 10, and
				// reading gives 3 back.
				if (value == -1 || value == -4142)
					return;
				if (value < -1 || value > 56)
				{
					if (value != -4105)
						throw new System.ArgumentOutOfRangeException();
				}

				ExcelColor color = new ExcelColor();
				color.Kind = ColorKind.Index;
				if (value == -4105 || value == 0)
				{
					color.Kind = ColorKind.Auto;
					color.Value = 0;
				}
				else
					color.Value = value + 7;
				color.Flags = ColorParts.All;

				CellFormat3 format = new CellFormat3();
				format.Font = new FontStyle2();
				format.Font.Color = color;
				this.source.ApplyFormat(format, true);
			}
		}

		/// <summary>
		/// Returns or sets a value indicating whether the object is italic.    
		/// </summary>
		public bool Italic
		{
			get
			{
				FontStyle2 style = this.source.GetFormat().Font;
				if (style == null)
					return false;
				return style.Italic;
			}
			set
			{
				CellFormat3 format = new CellFormat3();
				format.Font = new FontStyle2();
				format.Font.Italic = value;
				format.Font.Flags = FontParts.Italic;
				this.source.ApplyFormat(format, true);
			}
		}

		public bool IsItalicSet
		{
			get
			{
				FontStyle2 style = this.source.GetFormat().Font;
				if (style == null)
					return false;
				return (style.Flags & FontParts.Italic) == FontParts.Italic;
			}
		}

		/// <summary>
		/// Returns or sets the name of the font.    
		/// </summary>
		public string Name
		{
			get
			{
				FontStyle2 style = this.source.GetFormat().Font;
				return (style == null ? (new FontStyle2()).Name : style.Name);
			}
			set
			{
				// Null, empty or whitespace names are ignored without error.
				if (string.IsNullOrWhiteSpace(value))
					return;
				CellFormat3 format = new CellFormat3();
				format.Font = new FontStyle2();
				format.Font.Name = value;
				// Name and Scheme are flagged together; the ThemeFont assignment that follows
				// sends a second record with Scheme None, so the new name is no longer tied to a
				// theme font.
				format.Font.Flags = FontParts.Name | FontParts.Scheme;
				this.source.ApplyFormat(format, true);
				this.ThemeFont = ThemeFont.None;
				// Names starting with '@' skip the row-height update; the whitespace check above
				// guarantees value is non-empty, so indexing [0] cannot fail.
				if (value[0] != '@')
					UpdateRowHeight();
			}
		}

		public bool IsNameSet
		{
			get
			{
				FontStyle2 style = this.source.GetFormat().Font;
				if (style == null)
					return false;
				return (style.Flags & FontParts.Name) == FontParts.Name;
			}
		}

		/// <summary>
		/// Returns or sets a value that indicates whether to display outline font.    
		/// </summary>
		public bool Outline
		{
			get
			{
				FontStyle2 style = this.source.GetFormat().Font;
				if (style == null)
					return false;
				return style.Outline;
			}
			set
			{
				CellFormat3 format = new CellFormat3();
				format.Font = new FontStyle2();
				format.Font.Outline = value;
				format.Font.Flags = FontParts.Outline;
				this.source.ApplyFormat(format, true);
			}
		}

		public bool IsOutlineSet
		{
			get
			{
				FontStyle2 style = this.source.GetFormat().Font;
				if (style == null)
					return false;
				return (style.Flags & FontParts.Outline) == FontParts.Outline;
			}
		}

		/// <summary>
		/// Returns or sets a value that indicates whether to display shadowed font.    
		/// </summary>
		public bool Shadow
		{
			get
			{
				FontStyle2 style = this.source.GetFormat().Font;
				if (style == null)
					return false;
				return style.Shadow;
			}
			set
			{
				CellFormat3 format = new CellFormat3();
				format.Font = new FontStyle2();
				format.Font.Shadow = value;
				format.Font.Flags = FontParts.Shadow;
				this.source.ApplyFormat(format, true);
			}
		}

		public bool IsShadowSet
		{
			get
			{
				FontStyle2 style = this.source.GetFormat().Font;
				if (style == null)
					return false;
				return (style.Flags & FontParts.Shadow) == FontParts.Shadow;
			}
		}

		/// <summary>
		/// Returns or sets the size (in points) of the font.
		/// </summary>
		public double Size
		{
			get
			{
				CellFormat3 format = this.source.GetFormat();
				// The size of a new FontStyle2 is reported when the record has no font part.
				return (format.Font == null ? (new FontStyle2()).Size : format.Font.Size);
			}
			set
			{
				CellFormat3 format = new CellFormat3();
				format.Font = new FontStyle2();
				format.Font.Size = value;
				format.Font.Flags = FontParts.Size;
				this.source.ApplyFormat(format, true);
				// The row-height update runs only after the size record has been applied.
				this.UpdateRowHeight();
			}
		}

		/// <summary>
		/// Acts only when the source is a RangeStyleTarget; other sources return at once.
		/// autoHeight is the negation of WrapRuns.CheckRange over the target rows, with a null
		/// result treated as true: CheckRange true gives false, while false or null gives true. The
		/// result is passed to SetFontFlag for the same rows.
		/// </summary>
		private void UpdateRowHeight()
		{
			if (!(this.source is RangeStyleTarget))
				return;
			var target = ((RangeStyleTarget)this.source).Range;
			Worksheet3 sheet = (Worksheet3)target.OwnerSheet.Core;
			var autoHeight = !sheet.ColumnAxis.WrapRuns.CheckRange(target.Row, target.RowCount) ?? true;
			sheet.ColumnAxis.SetFontFlag(target.Row, target.RowCount, autoHeight);
		}

		public bool IsSizeSet
		{
			get
			{
				FontStyle2 style = this.source.GetFormat().Font;
				if (style == null)
					return false;
				return (style.Flags & FontParts.Size) == FontParts.Size;
			}
		}

		/// <summary>
		/// Returns or sets a value that indicates whether to display strikethrough font.    
		/// </summary>
		public bool Strikethrough
		{
			get
			{
				CellFormat3 format = this.source.GetFormat();
				if (format.Font == null)
					return false;
				return format.Font.Strike;
			}
			set
			{
				CellFormat3 format = new CellFormat3();
				format.Font = new FontStyle2();
				format.Font.Strike = value;
				format.Font.Flags = FontParts.Strike;
				this.source.ApplyFormat(format, true);
			}
		}

		public bool IsStrikeSet
		{
			get
			{
				FontStyle2 style = this.source.GetFormat().Font;
				if (style == null)
					return false;
				return (style.Flags & FontParts.Strike) == FontParts.Strike;
			}
		}

		/// <summary>
		/// Returns or sets a value that indicates whether to display subscripted font.    
		/// </summary>
		public bool Subscript
		{
			get
			{
				CellFormat3 format = this.source.GetFormat();
				if (format.Font == null)
					return false;
				return format.Font.VertAlign == ScriptPosition.Subscript;
			}
			set
			{
				CellFormat3 format = new CellFormat3();
				format.Font = new FontStyle2();
				// False writes Baseline rather than leaving the position alone, so clearing
				// Subscript also clears any superscript.
				if (value == false)
					format.Font.VertAlign = ScriptPosition.Baseline;
				else
					format.Font.VertAlign = ScriptPosition.Subscript;
				format.Font.Flags = FontParts.VertAlign;
				this.source.ApplyFormat(format, true);
			}
		}

		public bool IsVertAlignSet
		{
			get
			{
				FontStyle2 style = this.source.GetFormat().Font;
				if (style == null)
					return false;
				return (style.Flags & FontParts.VertAlign) == FontParts.VertAlign;
			}
		}

		/// <summary>
		/// Returns or sets a value that indicates whether to display superscripted font.    
		/// </summary>
		public bool Superscript
		{
			get
			{
				CellFormat3 format = this.source.GetFormat();
				if (format.Font == null)
					return false;
				return format.Font.VertAlign == ScriptPosition.Superscript;
			}
			set
			{
				// While the font is subscript, assigning Superscript does nothing, whatever the
				// value; Subscript must be cleared first.
				if (!Superscript && Subscript)
					return;
				CellFormat3 format = new CellFormat3();
				format.Font = new FontStyle2();
				if (value == false)
					format.Font.VertAlign = ScriptPosition.Baseline;
				else
					format.Font.VertAlign = ScriptPosition.Superscript;
				format.Font.Flags = FontParts.VertAlign;
				this.source.ApplyFormat(format, true);
			}
		}

		/// <summary>
		/// Tests the same VertAlign flag as IsVertAlignSet.
		/// </summary>
		public bool IsVertAlignFlagSet
		{
			get
			{
				FontStyle2 style = this.source.GetFormat().Font;
				if (style == null)
					return false;
				return (style.Flags & FontParts.VertAlign) == FontParts.VertAlign;
			}
		}

		/// <summary>
		/// Returns or sets the theme color.    
		/// </summary>
		public ThemeColor ThemeColor
		{
			get
			{
				CellFormat3 format = this.source.GetFormat();
				// Only theme-kind font colors map to a ThemeColor; any other kind reads as None,
				// and the stored value is cast straight to the enum.
				if (format.Font == null || format.Font.Color.Kind != ColorKind.Theme)
					return ThemeColor.None;
				else
					return (ThemeColor)format.Font.Color.Value;
			}
			set
			{
				ExcelColor color = new ExcelColor();
				color.Kind = ColorKind.Theme;
				// Theme colors are stored by the enum's integer value; the tint stays as a new
				// ExcelColor has it.
				color.Value = (int)value;
				color.Flags = ColorParts.All;

				CellFormat3 format = new CellFormat3();
				format.Font = new FontStyle2();
				format.Font.Color = color;
				this.source.ApplyFormat(format, true);
			}
		}

		/// <summary>
		/// Returns or sets a Double value from -1,0 (darken) to 1.0 (lighten) that specifies the luminance modifier for the font theme color.
		/// </summary>
		public double TintAndShade
		{
			get
			{
				CellFormat3 format = this.source.GetFormat();
				if (format.Font == null || format.Font.Color.Kind != ColorKind.Theme)
					return 0;
				else
					return format.Font.Color.Tint;
			}
			set
			{
				// Values outside -1 to 1 throw. The record pairs the new tint with the current
				// theme index; when the font color is not a theme color, ThemeColor reads None,
				// and that is the value stored.
				if (value < -1 || value > 1)
					throw new System.ArgumentOutOfRangeException();

				ExcelColor color = new ExcelColor();
				color.Kind = ColorKind.Theme;
				color.Tint = value;
				color.Flags = ColorParts.All;
				color.Value = (int)this.ThemeColor;

				CellFormat3 format = new CellFormat3();
				format.Font = new FontStyle2();
				format.Font.Color = color;
				this.source.ApplyFormat(format, true);
			}
		}

		/// <summary>
		/// Returns or sets the type of underline applied to the font.    
		/// </summary>
		public UnderlineType Underline
		{
			get
			{
				CellFormat3 format = this.source.GetFormat();
				if (format.Font == null)
					return UnderlineType.None;
				return format.Font.Underline;
			}
			set
			{
				CellFormat3 format = new CellFormat3();
				format.Font = new FontStyle2();
				format.Font.Underline = value;
				format.Font.Flags = FontParts.Underline;
				this.source.ApplyFormat(format, true);
			}
		}

		public bool IsUnderlineSet
		{
			get
			{
				if (this.source.GetFormat().Font == null)
					return false;
				return (this.source.GetFormat().Font.Flags & FontParts.Underline) == FontParts.Underline;
			}
		}

		/// <summary>
		/// The theme provider is read from the workbook's render context here, so the workbook must
		/// already have a model with a render context.
		/// </summary>
		public FontFormat(IPivotCellSource source, Workbook workbook)
		{
			this.source = source;
			this.workbook = workbook;
			this.themeProvider = workbook.WorkbookModel.RenderContext.Styles;
		}

		/// <summary>
		/// Exposes the source's current record to internal callers.
		/// </summary>
		internal CellFormat3 Record
		{
			get { return this.source.GetFormat(); }
		}

		/// <summary>
		/// Gets or Sets the font type of the theme.
		/// </summary>
		public ThemeFont ThemeFont
		{
			// Reads the font part directly with no null fallback, so it expects the record to have
			// a font part.
			get { return this.source.GetFormat().Font.Scheme; }
			set
			{
				CellFormat3 format = new CellFormat3();
				format.Font = new FontStyle2();
				format.Font.Scheme = value;
				// For a real theme font, the name is looked up in the theme's font scheme for this
				// workbook and flagged as Name. Scheme is flagged in every case, so setting None
				// only clears the scheme link.
				if (value != ThemeFont.None)
				{
					format.Font.Name = this.themeProvider.ThemeSettings.FontScheme[value, this.workbook];
					format.Font.Flags |= FontParts.Name;
				}
				format.Font.Flags |= FontParts.Scheme;
				this.source.ApplyFormat(format, true);
			}
		}
	}

	/// <summary>
	/// Represents the interior of an object.    
	/// </summary>
	internal class InteriorFormat : IInterior
	{
		private readonly IPivotCellSource source;
		/// <summary>
		/// Color reported for automatic backgrounds; the constructor overwrites this initializer
		/// with its argument.
		/// </summary>
		private readonly Color2 defaultColor = Color2.lop;
		/// <summary>
		/// Cached wrapper handed out by Gradient; reset to null when Pattern is set to a
		/// non-gradient value.
		/// </summary>
		private object gradient;

		/// <summary>
		/// Gets or sets the color of an object's interior.    
		/// </summary>
		public System.Drawing.Color Color
		{
			get
			{
				// No fill gives DefaultColorSource.a, and a non-pattern fill such as a gradient
				// gives an empty Color2. An automatic or kind-zero background gives defaultColor;
				// otherwise the source resolves the background color.
				CellFormat3 format = this.source.GetFormat();
				if (format.Fill == null)
					return (System.Drawing.Color)DefaultColorSource.a;
				PatternFillStyle fill = format.Fill as PatternFillStyle;
				if (fill == null)
					return (System.Drawing.Color)new Color2();

				if (fill.Background.Kind == ColorKind.Auto || (byte)fill.Background.Kind == 0)
					return (System.Drawing.Color)this.defaultColor;

				return (System.Drawing.Color)this.source.GetColor(fill.Background);
			}
			set
			{
				// Assigning Color.Empty removes the fill by setting Pattern to None instead of
				// storing an empty color.
				if (value == System.Drawing.Color.Empty)
				{
					this.Pattern = Pattern.None;
					return;
				}

				PatternFillStyle fill = new PatternFillStyle();
				fill.Background = new ExcelColor();
				fill.Background.Kind = ColorKind.RGB;
				fill.Background.Value = ((Color2)value).fl;
				fill.Background.Flags = ColorParts.All;
				// Only the Background part is flagged; no pattern type is sent with this record.
				fill.Flags = FillParts.Background;


				CellFormat3 format = new CellFormat3();
				format.Fill = fill;
				this.source.ApplyFormat(format, true);
			}
		}

		public bool HasColor
		{
			get
			{
				var fill = this.source.GetFormat().Fill as PatternFillStyle;
				// True only for a pattern fill whose background has all its feature parts set.
				return fill != null && fill.Background.HasAllFeatures();
			}
		}

		private enum FillTarget
		{
			Background, Foreground
		}

		/// <summary>
		/// Accepts -1 to 56 plus -4105 and -4142; any other value throws. 0 and -4142 remove the
		/// fill through Pattern None. When the cell has no pattern yet, a Solid pattern type is
		/// added. -1 and -4105 store index 64 for the foreground or 65 for the background; other
		/// values store value + 7. Example: PatternColorIndex = 5 writes foreground index 12.
		/// </summary>
		private void SetColorIndex(FillTarget target, int value)
		{
			if (value < -1 || value > 56)
			{
				if (value != -4105 && value != -4142)
					throw new System.ArgumentOutOfRangeException();
			}

			if (value == 0 || value == -4142)
			{
				this.Pattern = Pattern.None;
				return;
			}

			CellFormat3 format = new CellFormat3();
			format.Fill = new PatternFillStyle();
			if (this.Pattern == Pattern.None)
			{
				((PatternFillStyle)format.Fill).PatternType = FillPattern.Solid;
				((PatternFillStyle)format.Fill).Flags = FillParts.PatterType;
			}

			int colorValue = 0;
			ColorKind kind = ColorKind.Index;
			if (value == -1 || value == -4105)
			{
				if (target == FillTarget.Foreground)
					colorValue = 64;
				else
					colorValue = 65;
			}
			else
			{
				colorValue = value + 7;
			}
			if (target == FillTarget.Background)
			{
				((PatternFillStyle)format.Fill).Background = new ExcelColor();
				((PatternFillStyle)format.Fill).Background.Kind = kind;
				((PatternFillStyle)format.Fill).Background.Value = colorValue;
				((PatternFillStyle)format.Fill).Background.Flags = ColorParts.All;
				((PatternFillStyle)format.Fill).Flags |= FillParts.Background;
			}
			else
			{
				((PatternFillStyle)format.Fill).Foreground = new ExcelColor();
				((PatternFillStyle)format.Fill).Foreground.Kind = kind;
				((PatternFillStyle)format.Fill).Foreground.Value = colorValue;
				((PatternFillStyle)format.Fill).Foreground.Flags = ColorParts.All;
				((PatternFillStyle)format.Fill).Flags |= FillParts.Foreground;
			}
			this.source.ApplyFormat(format, true);

			return;
		}

		/// <summary>
		/// No fill, a non-pattern fill, pattern None or a kind-zero color all read -4142. Indexed
		/// values of 64 or more read -4105, matching what SetColorIndex writes for -1 and -4105;
		/// other indexed values are shifted down by 7. Auto reads -4105, and any other kind reads
		/// -2.
		/// </summary>
		private int GetColorIndex(FillTarget target)
		{
			CellFormat3 format = this.source.GetFormat();
			if (format.Fill == null)
				return -4142;
			PatternFillStyle fill = format.Fill as PatternFillStyle;
			if (fill == null || fill.PatternType == FillPattern.None)
				return -4142;

			ExcelColor color;
			if (target == FillTarget.Background)
				color = fill.Background;
			else
				color = fill.Foreground;

			if ((byte)color.Kind == 0)
				return -4142;

			if (color.Kind == ColorKind.Index)
			{
				if (color.Value >= 64)
					return -4105;
				return color.Value - 7;
			}
			if (color.Kind == ColorKind.Auto)
				return -4105;
			return -2;
		}

		/// <summary>
		/// Gets or sets the color of an object's interior.
		/// </summary>
		public int ColorIndex
		{
			get
			{
				return GetColorIndex(FillTarget.Background);
			}
			set
			{
				SetColorIndex(FillTarget.Background, value);
			}
		}

		/// <summary>
		/// Returns or sets the theme color.    
		/// </summary>
		public ThemeColor ThemeColor
		{
			get
			{
				CellFormat3 format = this.source.GetFormat();
				if (format.Fill == null)
					return ThemeColor.None;

				PatternFillStyle fill = format.Fill as PatternFillStyle;
				if (fill == null)
					return ThemeColor.None;

				// Only theme-kind backgrounds report a ThemeColor.
				if (fill.Background.Kind != ColorKind.Theme)
					return ThemeColor.None;

				return (ThemeColor)fill.Background.Value;
			}
			set
			{
				PatternFillStyle fill = new PatternFillStyle();
				fill.Background = new ExcelColor();
				fill.Background.Kind = ColorKind.Theme;
				fill.Background.Value = (int)value;
				fill.Background.Flags = ColorParts.All;
				CellFormat3 format = new CellFormat3();
				format.Fill = fill;
				// A Solid pattern type is added only when the cell has no pattern, so an existing
				// pattern type is kept.
				if (this.Pattern == Pattern.None)
				{
					fill.PatternType = FillPattern.Solid;
					fill.Flags |= FillParts.PatterType;
				}
				this.source.ApplyFormat(format, true);
			}
		}

		/// <summary>
		/// Returns or sets a Double value from -1,0 (darken) to 1.0 (lighten) that specifies the luminance modifier for the interior.
		/// </summary>
		public double TintAndShade
		{
			get
			{
				CellFormat3 format = this.source.GetFormat();
				if (format.Fill == null)
					return 0;

				PatternFillStyle fill = format.Fill as PatternFillStyle;
				if (fill == null)
					return 0;

				if (fill.Background.Kind != ColorKind.Theme)
					return 0;

				return fill.Background.Tint;
			}
			set
			{
				// Values outside -1 to 1 throw. Only the Tint color part is flagged, and no theme
				// index is set here.
				if (value < -1 || value > 1)
					throw new System.ArgumentOutOfRangeException();

				PatternFillStyle fill = new PatternFillStyle();
				fill.Background = new ExcelColor();
				fill.Background.Kind = ColorKind.Theme;
				fill.Background.Tint = value;
				fill.Background.Flags = ColorParts.Tint;
				CellFormat3 format = new CellFormat3();
				format.Fill = fill;
				this.source.ApplyFormat(format, true);
			}
		}


		public Pattern Pattern
		{
			get
			{
				// Gradients map by fill type: Linear to LinearGradient and any other type to
				// RectangularGradient. Pattern fills convert through PatternConverter, and no fill
				// or another fill kind gives None.
				var format = this.source.GetFormat();
				if (format.Fill == null)
					return Pattern.None;
				var gradientFill = format.Fill as GradientFillStyle;
				if (gradientFill != null)
				{
					if (gradientFill.FillType == GradientFillType.Linear)
						return Pattern.LinearGradient;
					return Pattern.RectangularGradient;
				}
				var patternFill = format.Fill as PatternFillStyle;
				if (patternFill != null)
					return PatternConverter.ToPattern(patternFill.PatternType);
				return Pattern.None;
			}
			set
			{
				CellFormat3 format = new CellFormat3();
				if (value == Pattern.LinearGradient || value == Pattern.RectangularGradient)
				{
					// An existing GradientFillStyle instance from the current record is reused;
					// otherwise a new one is made. FillType and Stops are flagged, with Path used
					// for a rectangular gradient.
					var gradientFill = (this.source.GetFormat().Fill as GradientFillStyle) ?? new GradientFillStyle();
					gradientFill.Flags = GradientParts.FillType | GradientParts.Stops;
					if (value == Pattern.RectangularGradient)
						gradientFill.FillType = GradientFillType.Path;
					else
						gradientFill.FillType = GradientFillType.Linear;
					format.Fill = gradientFill;
				}
				else
				{
					var patternFill = new PatternFillStyle();
					patternFill.PatternType = PatternConverter.ToNativePattern(value);
					// A None pattern flags every fill part; any other pattern flags only the
					// pattern type.
					if (patternFill.PatternType == FillPattern.None)
						patternFill.SetAllFeatures();
					else
						patternFill.Flags = FillParts.PatterType;
					format.Fill = patternFill;
					// Dropping the cached wrapper makes Gradient build a fresh one the next time a
					// gradient pattern is read.
					this.gradient = null;
				}

				// AppliedFlags marks the fill as the changed style part in both branches.
				format.AppliedFlags = StyleParts.Fill;
				this.source.ApplyFormat(format, true);
			}
		}

		/// <summary>
		/// True when the record holds a pattern fill flagged with a pattern type.
		/// </summary>
		public bool HasPatternType
		{
			get
			{
				var fill = this.source.GetFormat().Fill as PatternFillStyle;
				return fill != null && (fill.Flags & (FillParts.PatterType)) == (FillParts.PatterType);
			}
		}

		/// <summary>
		/// Gets or sets the pattern color for the specified object. Used with objects that
		///have a pattern interior. 
		/// </summary>
		public System.Drawing.Color PatternColor
		{
			get
			{
				CellFormat3 format = this.source.GetFormat();
				if (format.Fill == null)
					return (System.Drawing.Color)new Color2();
				PatternFillStyle fill = format.Fill as PatternFillStyle;
				if (fill == null)
					return (System.Drawing.Color)new Color2();
				ExcelColor color = fill.Foreground;
				// An index of 64 or more is what SetColorIndex writes for an automatic foreground.
				// It is swapped for Auto on a clone before resolving, so the stored record is left
				// untouched.
				if (color.Kind == ColorKind.Index && color.Value >= 64)
				{
					color = color.Clone();
					color.Kind = ColorKind.Auto;
					color.Value = 0;
				}
				return (System.Drawing.Color)this.source.GetColor(color);
			}
			set
			{
				// Only the foreground color is sent; no pattern type is flagged, unlike
				// SetColorIndex and ThemeColor.
				PatternFillStyle fill = new PatternFillStyle();
				fill.Foreground = new ExcelColor();
				fill.Foreground.Kind = ColorKind.RGB;
				fill.Foreground.Value = ((Color2)value).fl;
				fill.Foreground.Flags = ColorParts.All;

				CellFormat3 format = new CellFormat3();
				format.Fill = fill;
				this.source.ApplyFormat(format, true);
			}
		}

		public bool HasBackgroundFlag
		{
			get
			{
				var fill = this.source.GetFormat().Fill as PatternFillStyle;
				// Tests the Background flag of a pattern fill; false when there is no fill or the
				// fill is a gradient.
				return fill != null && (fill.Flags & (FillParts.Background)) == (FillParts.Background);
			}
		}

		/// <summary>
		/// Reads and writes the foreground through the shared index helpers, using the same numeric
		/// mapping as ColorIndex.
		/// </summary>
		public int PatternColorIndex
		{
			get
			{
				return GetColorIndex(FillTarget.Foreground);
			}
			set
			{
				SetColorIndex(FillTarget.Foreground, value);
			}
		}

		/// <summary>
		/// Returns or sets the theme color.    
		/// </summary>
		public ThemeColor PatternThemeColor
		{
			get
			{
				CellFormat3 format = this.source.GetFormat();
				if (format.Fill == null)
					return ThemeColor.None;

				PatternFillStyle fill = format.Fill as PatternFillStyle;
				if (fill == null)
					return ThemeColor.None;

				// Only a theme-kind foreground reports a theme color.
				if (fill.Foreground.Kind != ColorKind.Theme)
					return ThemeColor.None;

				return (ThemeColor)fill.Foreground.Value;
			}
			set
			{
				PatternFillStyle fill = new PatternFillStyle();
				fill.Foreground = new ExcelColor();
				fill.Foreground.Kind = ColorKind.Theme;
				fill.Foreground.Value = (int)value;
				// Unlike the background ThemeColor setter, no Solid pattern type is added here.
				fill.Foreground.Flags = ColorParts.All;
				CellFormat3 format = new CellFormat3();
				format.Fill = fill;
				this.source.ApplyFormat(format, true);
			}
		}


		public double PatternTintAndShade
		{
			get
			{
				CellFormat3 format = this.source.GetFormat();
				if (format.Fill == null)
					return 0;

				PatternFillStyle fill = format.Fill as PatternFillStyle;
				if (fill == null)
					return 0;

				if (fill.Foreground.Kind != ColorKind.Theme)
					return 0;

				return fill.Foreground.Tint;
			}
			set
			{
				// Values outside -1 to 1 throw; only the Tint part of a theme foreground color is
				// flagged.
				if (value < -1 || value > 1)
					throw new System.ArgumentOutOfRangeException();

				PatternFillStyle fill = new PatternFillStyle();
				fill.Foreground = new ExcelColor();
				fill.Foreground.Kind = ColorKind.Theme;
				fill.Foreground.Tint = value;
				fill.Foreground.Flags = ColorParts.Tint;
				CellFormat3 format = new CellFormat3();
				format.Fill = fill;
				this.source.ApplyFormat(format, true);
			}
		}


		/// <summary>
		/// object
		///Returns a gradient fill.Gradient object
		/// </summary>
		public object Gradient
		{
			get
			{
				// Returns null unless the current pattern is a gradient. Otherwise the wrapper is
				// created on first use to match the pattern at that moment, and it stays cached
				// until a non-gradient Pattern is set.
				if (Pattern != Pattern.LinearGradient && Pattern != Pattern.RectangularGradient)
					return null;
				if (Pattern == Pattern.LinearGradient)
				{
					if (gradient == null)
						gradient = new LinearGradientFormat(this.source);
				}
				else if (Pattern == Pattern.RectangularGradient)
				{
					if (gradient == null)
						gradient = new RectangularGradientFormat(this.source);
				}


				return this.gradient;
			}
		}

		/// <summary>
		/// Uses Color2.lop as the automatic background color.
		/// </summary>
		public InteriorFormat(IPivotCellSource source) : this(source, Color2.lop) { }

		public InteriorFormat(IPivotCellSource source, Color2 defaultColor)
		{
			this.source = source;
			this.defaultColor = defaultColor;
		}

		internal CellFormat3 Record
		{
			get { return this.source.GetFormat(); }
		}

		/// <summary>
		/// Returns the record's fill, or a new empty PatternFillStyle when there is none, so
		/// callers never get null.
		/// </summary>
		internal StyleBase GetFill()
		{
			CellFormat3 format = this.source.GetFormat();
			if (format.Fill == null)
				return new PatternFillStyle();
			return format.Fill;
		}
	}

	/// <summary>
	/// Linear gradient view over a source; it holds no values and reads the fill from the source on
	/// every access.
	/// </summary>
	internal class LinearGradientFormat : ILinearGradient
	{
		private readonly IPivotCellSource source;

		public IColorStops ColorStops
		{
			get
			{
				// Each access returns a new stop collection over the same source.
				return new GradientStopCollection(source);
			}
		}

		public double Degree
		{
			get
			{
				// Expects the current fill to be a GradientFillStyle; the cast throws
				// InvalidCastException for a pattern fill.
				return ((GradientFillStyle)this.source.GetFormat().Fill).Degree;
			}
			set
			{
				// Sends only the angle, flagged as Degree, with Fill marked as the applied style
				// part.
				GradientFillStyle fill = new GradientFillStyle();
				fill.Degree = value;
				fill.Flags = GradientParts.Degree;

				CellFormat3 format = new CellFormat3();
				format.Fill = fill;
				format.AppliedFlags = StyleParts.Fill;
				this.source.ApplyFormat(format, true);
			}
		}

		public LinearGradientFormat(IPivotCellSource source)
		{
			this.source = source;
		}
	}

	/// <summary>
	/// Rectangular gradient view; each edge property reads the gradient fill's value and writes a
	/// record that carries only that edge, under its own flag.
	/// </summary>
	internal class RectangularGradientFormat : IRectangularGradient
	{
		private readonly IPivotCellSource source;
		private readonly GradientFillStyle initialFill;

		public IColorStops ColorStops
		{
			get
			{
				return new GradientStopCollection(source);
			}
		}

		public double Bottom
		{
			get
			{
				// Like Degree on the linear view, this cast expects a gradient fill in the record.
				return ((GradientFillStyle)this.source.GetFormat().Fill).Bottom;
			}
			set
			{
				GradientFillStyle fill = new GradientFillStyle();
				fill.Bottom = value;
				fill.Flags = GradientParts.Bottom;

				CellFormat3 format = new CellFormat3();
				format.Fill = fill;
				format.AppliedFlags = StyleParts.Fill;
				this.source.ApplyFormat(format, true);
			}
		}

		public double Left
		{
			get
			{
				return ((GradientFillStyle)this.source.GetFormat().Fill).Left;
			}
			set
			{
				GradientFillStyle fill = new GradientFillStyle();
				fill.Left = value;
				fill.Flags = GradientParts.Left;

				CellFormat3 format = new CellFormat3();
				format.Fill = fill;
				format.AppliedFlags = StyleParts.Fill;
				this.source.ApplyFormat(format, true);
			}
		}

		public double Right
		{
			get
			{
				return ((GradientFillStyle)this.source.GetFormat().Fill).Right;
			}
			set
			{
				GradientFillStyle fill = new GradientFillStyle();
				fill.Right = value;
				fill.Flags = GradientParts.Right;

				CellFormat3 format = new CellFormat3();
				format.Fill = fill;
				format.AppliedFlags = StyleParts.Fill;
				this.source.ApplyFormat(format, true);
			}
		}

		public double Top
		{
			get
			{
				return ((GradientFillStyle)this.source.GetFormat().Fill).Top;
			}
			set
			{
				GradientFillStyle fill = new GradientFillStyle();
				fill.Top = value;
				fill.Flags = GradientParts.Top;

				CellFormat3 format = new CellFormat3();
				format.Fill = fill;
				format.AppliedFlags = StyleParts.Fill;
				this.source.ApplyFormat(format, true);
			}
		}

		public RectangularGradientFormat(IPivotCellSource source)
		{
			this.source = source;
			// The source's fill is read at construction; a non-gradient fill leaves initialFill
			// null through the as-cast.
			this.initialFill = source.GetFormat().Fill as GradientFillStyle;
		}
	}
}
