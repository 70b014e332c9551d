/*
 * Represents one table cell that holds already-formatted lines of text and pictures and draws them
 * onto a Graphics surface or onto a page. Layout code fills the cell's sizes through SetMinSize
 * and the IInternalTableCell properties, assigns Bounds and Lines, and later calls Render, which
 * picks the graphics path or the page path by the type of the render context. Both paths pass
 * Bounds through GetContentBounds, which applies border widths and padding, before they place
 * lines. Each path then walks the pieces of each line and moves down by line height. Whether the
 * cell came from HTML changes its default padding, its starting height and how column span affects
 * width.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Collections;
using GrapeCity.QuaveRen.Drawing;
using System.ComponentModel;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Controls.Table;
using System.IO;

namespace DataDynamics.EvviRio
{
	using GraphicsRenderContext = GrapeCity.QuaveRen.Document.Section.GraphicsRenderContext;
	internal class WPTableCell : ITableCell, IDisposable, IInternalTableCell, IComparable
	{
		/// <summary>
		/// Start position, end position and length begin at -1, and both clone methods copy them.
		/// </summary>
		private int cp = -1;
		private int len = -1;
		private int endPos = -1;
		/// <summary>
		/// Grid column and row set by layout. They are -1 until set, and ResetLayoutData returns
		/// them to -1. CompareTo orders cells by the column.
		/// </summary>
		private int startingColumn = -1;
		private int startingRow = -1;
		private bool isVisible = true;

		private bool hasOwnPadding = false;
		private WPBorderWidth m_borderWidth;
		private WPTableRow m_parentRow;
		private WPTable childTable;
		private TableCellInfo m_tableCellInfo;
		/// <summary>
		/// Set once at construction. It decides the default padding, the starting height in
		/// SetMinSize and whether GetContentlayoutWidth multiplies by column span.
		/// </summary>
		private readonly bool m_isHtmlCell;

		internal RichText Parent;
		/// <summary>
		/// The constructor replaces this white default with Color.Empty, so a new cell paints no
		/// background on the page path until BackColor is set.
		/// </summary>
		private Color backColor = Color.White;
		private Color foreColor = Color.Black;
		/// <summary>
		/// Holds WPFormatter.LineDesc items that the render methods walk in order; each one carries
		/// pieces with x positions, heights and baselines.
		/// </summary>
		private ArrayList m_lines;
		private RectangleF m_contentBounds;

		internal bool ShouldUpdateBorder = true;
		private SizeF cellSpacing;
		/// <summary>
		/// Cell rectangle in inches. The graphics path multiplies it by the surface DPI to get
		/// device units.
		/// </summary>
		private RectangleF bounds;
		private ICellSite site;
		/// <summary>
		/// Layout sizes in inches. SetMinSize gives both widths the same measured value, and the
		/// Calculate methods just return these fields.
		/// </summary>
		private float minWidth;
		private float maxWidth;
		private float height;
		private float actualWidth;
		private float actualHeight;
		private TableCellAttributes attributes = new TableCellAttributes();
		private readonly string tagName = "TD";
		private bool hasNoWidthUnit = false;

		/// <summary>
		/// Padding is in inches: 0.002 for HTML cells and -1.1 otherwise. The border starts with no
		/// line style.
		/// </summary>
		internal WPTableCell(bool isHtmlCell)
		{
			m_isHtmlCell = isHtmlCell;
			m_tableCellInfo = new TableCellInfo();
			m_borderWidth = new WPBorderWidth();
			m_contentBounds = RectangleF.Empty;
			m_lines = new System.Collections.ArrayList();

			Attributes.Padding.SameAsWholeTable = false;
			attributes.Border = new Border();
			attributes.Border.Style = BorderLineStyle.None;
			// Overrides the white field default, so no background is filled until a colour is
			// assigned.
			backColor = Color.Empty;
			Attributes.Padding.Type = UnitType.Inches;
			if (m_isHtmlCell)
			{
				Attributes.Padding.Value = 0.002F;
				Attributes.Padding.SameAsWholeTable = false;
			}
			else
				Attributes.Padding.Value = -1.1F;
		}

		internal WPTableCell():this(false)
		{
		}
	
		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}

		internal bool HasNoWidthUnit
		{
			get { return hasNoWidthUnit; }
			set { hasNoWidthUnit = value; }
		}

		internal WPTable ChildTable
		{
			get { return childTable; }
			set { childTable = value; }
		}

		internal WPTableRow ParentRow
		{
			get { return this.m_parentRow; }
			set { this.m_parentRow = value; }
		}

		internal TableCellInfo TableCellInfo
		{
			get { return this.m_tableCellInfo; }
			set { this.m_tableCellInfo = value; }
		}

		internal WPBorderWidth BorderWidth
		{
			get { return this.m_borderWidth; }
			set { this.m_borderWidth = value; }
		}

		internal int CurrentPosition
		{
			get { return cp; }
			set { cp = value; }
		}

		internal int EndPosition
		{
			get { return endPos; }
			set { endPos = value; }
		}
	
		internal int Length
		{
			get { return len; }
			set 
			{
				if(len == value)
					return;
				len = EndPosition - CurrentPosition;
			}
		}
		internal bool HasOwnPadding
		{
			get { return hasOwnPadding; }
			set { hasOwnPadding = value; }
		}
		public override string ToString()
		{
			return this.Attributes.Width.ToString();
		}

		public Color BackColor
		{
			get { return backColor; }
			set { backColor = value; }
		}

		public Color ForeColor
		{
			get { return foreColor; }
			set { foreColor = value; }
		}

		public event PropertyChangedEventHandler PropertyChanged;

		#region ITableCell Members

		float IInternalTableCell.ActualWidth
		{
			get
			{
				return actualWidth;
			}
			set
			{
				actualWidth = value;
			}
		}

		float IInternalTableCell.ActualHeight
		{
			get
			{
				return actualHeight;
			}
			set
			{
				actualHeight = value;
			}
		}

		float IInternalTableCell.MinWidth
		{
			get
			{
				return minWidth;
			}
			set
			{
				minWidth = value;
			}
		}

		float IInternalTableCell.MaxWidth
		{
			get
			{
				return maxWidth;
			}
			set
			{
				maxWidth = value;
			}
		}

		float IInternalTableCell.Height
		{
			get { return height; }
		}

		float IInternalTableCell.CalculateMinWidth(Graphics graphics, bool noWrap)
		{
			return minWidth;
		}

		float IInternalTableCell.CalculateMaxWidth(Graphics graphics, bool noWrap)
		{
			return maxWidth;
		}

		float IInternalTableCell.CalculateHeight(Graphics graphics, float width)
		{
			return height;
		}

		RectangleF IInternalTableCell.Bounds
		{
			get
			{
				return bounds;
			}
			set
			{
				bounds = value;
			}
		}

		SizeF IInternalTableCell.CellSpacing
		{
			get
			{
				return cellSpacing;
			}
			set
			{
				cellSpacing = value;
			}
		}

		ICellSite IInternalTableCell.Site
		{
			get
			{
				return site;
			}
			set
			{
				site = value;
			}
		}

		int IInternalTableCell.StartingColumn
		{
			get
			{
				return startingColumn;
			}
			set
			{
				startingColumn = value;
			}
		}

		int IInternalTableCell.StartingRow
		{
			get
			{
				return startingRow;
			}
			set
			{
				startingRow = value;
			}
		}

		/// <summary>
		/// Clears layout results so the next layout pass starts from unset grid positions and zero
		/// sizes.
		/// </summary>
		void IInternalTableCell.ResetLayoutData()
		{
			bounds = RectangleF.Empty;
			startingColumn = -1;
			startingRow = -1;
			cellSpacing = SizeF.Empty;
			actualHeight = actualWidth = 0;
		}

		/// <summary>
		/// Sorting cells puts them left to right by starting column; for columns 3 and 1 the result
		/// is 2, which is positive. obj must be an IInternalTableCell or the cast throws.
		/// </summary>
		int IComparable.CompareTo(object obj)
		{
			IInternalTableCell cell = (IInternalTableCell)obj;
			return startingColumn - cell.StartingColumn;
		}

		void IInternalTableCell.Save(BinaryWriter writer, short fileVersion)
		{
		}

		void IInternalTableCell.Load(BinaryReader reader, short fileVersion)
		{
		}

		bool IInternalTableCell.ReadXml(XmlNode cellNode)
		{
			return true;
		}

		bool IInternalTableCell.WriteXml(XmlElement cellNode)
		{
			return true;
		}

		/// <summary>
		/// Invisible cells draw nothing. On a graphics context the background is drawn first, then
		/// the border, then the content, so text lands over the fill.
		/// </summary>
		void IInternalTableCell.Render(IRenderContext context)
		{
			if (!((ITableCell)this).Visible)
				return;
			if (context is PagesRenderContext)
			{
				PagesRenderContext ctx = (PagesRenderContext)context;
				RenderToPage(ctx);
			}
			else if (context is GraphicsRenderContext)
			{
				GraphicsRenderContext ctx = context as GraphicsRenderContext;
				RectangleF rect = bounds;
				// Shifts the inch-based bounds by the context offset before scaling.
				rect.Offset(ctx.Offset);

				if (BackColor != Color.Transparent || BackColor != Color.Empty)
				{
					Brush brush = new SolidBrush(this.BackColor);
					// Converts inches to device pixels; 0.5 inch at 96 DPI becomes 48.
					float x = rect.X * ctx.Graphics.DpiX;
					float y = rect.Y * ctx.Graphics.DpiY;
					float width = rect.Width * ctx.Graphics.DpiX;
					float height = rect.Height * ctx.Graphics.DpiY;
					ctx.Graphics.FillRectangle(brush, x, y, width, height);
					brush.Dispose();
				}

				Attributes.Border.Render(ctx.Graphics, rect);

				RectangleF contentArea = GetContentBounds(ctx.Graphics);
				contentArea.Offset(ctx.Offset);
				// Starts at offset 0 and stops only after 100 inches of lines.
				RenderToGraphics(ctx.Graphics, contentArea, 0, 100);
			}
		}

		RectangleF ITableCell.Bounds
		{
			get
			{
				return bounds;
			}
		}

		public TableCellAttributes Attributes
		{
			get
			{
				return attributes;
			}
			set
			{
				attributes = value;
			}
		}

		string ITableCell.TagName
		{
			get
			{
				return (tagName);
			}
		}

		bool ITableCell.Visible
		{
			get
			{
				return isVisible;
			}
			set
			{
				this.isVisible = value;
			}
		}

		/// <summary>
		/// The copy shares TableCellInfo, attributes and BorderWidth with this cell. Layout sizes
		/// and lines are not carried over, so the copy starts with an empty line list and default
		/// visibility.
		/// </summary>
		IInternalTableCell IInternalTableCell.ShallowClone()
		{
			var cell = new WPTableCell(m_isHtmlCell)
			{
				TableCellInfo = this.TableCellInfo,
				attributes = attributes,
				BorderWidth = BorderWidth,
				cp = cp,
				endPos = endPos,
				Parent = this.Parent,
				BackColor = BackColor
			};
			return cell;
		}
		ITableCell ITableCell.Clone()
		{
			// Unlike ShallowClone, this clones the cell info and any child table. Attributes and
			// BorderWidth stay shared, so editing them through either cell affects both.
			var cellInfo = m_tableCellInfo.Clone() as TableCellInfo;

			var cell = new WPTableCell(m_isHtmlCell);
			cell.m_tableCellInfo = cellInfo;
			cell.BorderWidth = this.BorderWidth;
			cell.cp = cp;
			cell.endPos = endPos;
			cell.Parent = Parent;
			cell.backColor = backColor;
			cell.bounds = bounds;
			cell.actualWidth = actualWidth;
			cell.actualHeight = actualHeight;
			cell.attributes = attributes;
			cell.cellSpacing = cellSpacing;
			cell.foreColor = foreColor;
			cell.height = height;
			cell.len = len;
			cell.maxWidth = maxWidth;
			cell.minWidth = minWidth;
			cell.isVisible = isVisible;
			cell.hasOwnPadding = hasOwnPadding;
			if (childTable != null)
				cell.childTable = childTable.Clone() as WPTable;
			cell.hasNoWidthUnit = this.hasNoWidthUnit;
			// Makes a new list holding the same line descriptors, so adding or removing lines in
			// the copy leaves this cell's list alone.
			cell.Lines = new ArrayList(this.Lines);

			return cell;
		}

		#endregion

		/// <summary>
		/// Divides the row height in twips by 1440 to get inches (288 gives 0.2); HTML cells start
		/// at zero. A larger measured height replaces it, then non-negative top and bottom borders
		/// are added: start 0.2, measured 0.15, borders 0.01 each gives 0.22.
		/// </summary>
		internal void SetMinSize(SizeF sizeInDpi, int rowHeight)
		{
			SizeF sizeInInch = new SizeF(sizeInDpi.Width, sizeInDpi.Height);

			height = m_isHtmlCell ? 0 : (rowHeight / 1440.0f);
			// An empty measured size leaves both widths at zero and skips the border additions.
			if (sizeInInch == SizeF.Empty)
			{
				minWidth = 0;
				maxWidth = 0;
				height = m_isHtmlCell ? 0 : (rowHeight / 1440.0f);
				return;
			}
			float w = (sizeInInch.Width);
			float h = sizeInInch.Height;

			if (height <= h)
				height = h;
			minWidth = w;
			maxWidth = w;

			// Handle the Borders
			float borderWidth = this.m_borderWidth.Top;
			if (borderWidth >= 0)
				height = height + borderWidth;
			borderWidth = this.m_borderWidth.Bottom;
			if (borderWidth >= 0)
				height = height + borderWidth;
		}

		/// <summary>
		/// Border widths of zero or less count as none, and padding is converted to inches by its
		/// own unit type. The result is kept in m_contentBounds, which RenderToPage reads right
		/// after. If the result equals RectangleF.Empty, the full bounds are returned instead.
		/// </summary>
		private RectangleF GetContentBounds(Graphics g)
		{
			RectangleF rect = bounds;
			float left, right, top, bottom;

			left = (this.m_borderWidth.Left <= 0) ? 0 : this.m_borderWidth.Left;
			right = (this.m_borderWidth.Right <= 0) ? 0 : this.m_borderWidth.Right;
			top = (this.m_borderWidth.Top <= 0) ? 0 : this.m_borderWidth.Top;
			bottom = (this.m_borderWidth.Bottom <= 0) ? 0 : this.m_borderWidth.Bottom;

			rect = WPTable.OffSet(rect, left, right, top, bottom);

			left = CalculateValue(null, attributes.Padding.Left.Value, attributes.Padding.Left.Type);
			right = CalculateValue(null, attributes.Padding.Right.Value, attributes.Padding.Right.Type);
			top = CalculateValue(null, attributes.Padding.Top.Value, attributes.Padding.Top.Type);
			bottom = CalculateValue(null, attributes.Padding.Bottom.Value, attributes.Padding.Bottom.Type);
			rect = WPTable.OffSet(rect, left, right, top, bottom);
			this.m_contentBounds = rect;
			if (m_contentBounds == RectangleF.Empty)
				return bounds;
			return m_contentBounds;
		}

		/// <summary>
		/// Works in inches. A 1 inch width with column span 2 on a non-HTML cell gives 2; minus
		/// padding 0.1 + 0.1 gives 1.8; minus borders 0.01 + 0.01 gives 1.78. A width of zero or
		/// less, before or after subtraction, yields 0.
		/// </summary>
		internal float GetContentlayoutWidth(float docWidth, bool isDesigntime)
		{
			float w = CalculateValue(null, this.Attributes.Width.Value, this.Attributes.Width.Type);
			if (w <= 0)
			{
				w = 0;
				return w;
			}
			else if (!m_isHtmlCell)
				w = w * this.Attributes.ColSpan;

			w = w - CalculateValue(null, this.Attributes.Padding.Left.Value + this.Attributes.Padding.Right.Value, this.Attributes.Padding.Type);
			w = w - CalculateValue(null, this.BorderWidth.Left + this.BorderWidth.Right, UnitType.Inches);
			if (w <= 0)
			{
				w = 0;
				return w;
			}
			return w;
		}

		/// <summary>
		/// Setting null is allowed; the getter creates a new empty list the next time it is read.
		/// </summary>
		internal ArrayList Lines
		{
			set { m_lines = value; }
			get 
			{
				if (m_lines == null)
					m_lines = new ArrayList();
				return this.m_lines; 
			}
		}

		/// <summary>
		/// Draws lines from the top of outRect, converting inch values to device units by DPI. It
		/// stops when a line starts below the bottom of outRect or when the drawn height reaches
		/// endOffset inches.
		/// </summary>
		private void RenderToGraphics(Graphics g, RectangleF outRect, float startOffset, float endOffset)
		{
			if (this.m_lines == null)
				return;
			int linesCount = m_lines.Count;
			if (linesCount <= 0)
				return;
			float dpix = g.DpiX;
			float dpiy = g.DpiY;

			RectangleF docRect = new RectangleF(
				outRect.Left*dpix,
				outRect.Top*dpiy,
				outRect.Width*dpix,
				outRect.Height*dpiy
				);
			
			// Coarse text rendering hints are switched to ClearTypeGridFit while drawing and
			// restored at the end.
			bool changedHint = false;
			System.Drawing.Text.TextRenderingHint oldHint = g.TextRenderingHint;
			switch (oldHint)
			{
			case System.Drawing.Text.TextRenderingHint.SystemDefault:
			case System.Drawing.Text.TextRenderingHint.SingleBitPerPixel:
			case System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit:
				{
					changedHint = true;
					g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
				}
				break;
			}

			RectangleF rect = RectangleF.Empty;
			// rect.Y tracks the top of the current line in device units. Each text piece moves it
			// down to its baseline and then moves it back.
			rect.Y = docRect.Top;

			StringFormat strFmt = (StringFormat)StringFormat.GenericTypographic.Clone();
			strFmt.FormatFlags = 0;
			for (int i = 0; i < linesCount; i++)
			{
				WPFormatter.LineDesc lineDesc = (WPFormatter.LineDesc)m_lines[i];

				float bottom = outRect.Bottom * dpiy;
				if (rect.Y > bottom)
					break;
				int pieceCount = lineDesc.GetPieceCount();
				for (int j = 0; j < pieceCount; j++)
				{
					WPFormatter.LineDesc.TextPiece piece = lineDesc.GetPiece(j);
					rect.X = docRect.Left + piece.X * dpix;
					rect.Width = docRect.Width - (piece.X) * dpix;
					rect.Height = piece.fontHeightInch*dpiy;
					// A piece that runs past the bottom of outRect is clipped to the height that
					// remains.
					if (rect.Y + rect.Height > bottom)
					{
						rect.Height = bottom - rect.Y;
					}

					// For justify 2 the last piece is drawn far-aligned. Earlier pieces are
					// shifted right by the width left over after the line's content, less the
					// right indent.
					if (lineDesc.justify == 2)
					{
						if (j == pieceCount - 1)
						{
							strFmt.Alignment = StringAlignment.Far;
							strFmt.FormatFlags |= StringFormatFlags.FitBlackBox;
						}
						else
						{
							strFmt.Alignment = StringAlignment.Near;
							float stringFinalWidth = (outRect.Width - lineDesc.contentWidth) * dpiy;
							rect.X += stringFinalWidth;
							rect.Width -= stringFinalWidth;
							rect.X -= lineDesc.rightIndent;
						}
					}
					if (lineDesc.righttoleft != 0)
						strFmt.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

					if (piece.pictureIndex == -1) // no picture
					{
						// Saves the line top so the background fill covers the whole line height
						// and not only the part below the baseline offset.
						float rmY = rect.Y;

						rect.Y += (lineDesc.baseLinePos - piece.yOffset) * dpiy;

						// Justify values other than 1 and 2 draw from a point at the piece's
						// position with near alignment.
						if (lineDesc.justify != 1 && lineDesc.justify != 2)
						{
							strFmt.Alignment = StringAlignment.Near;
							PointF p = new PointF(rect.Left, rect.Top);
							if (piece.backColor != Color.Empty)
							{
								using (Brush br = new SolidBrush(piece.backColor))
								{
									g.FillRectangle(br, p.X, rmY, piece.width * dpix, lineDesc.lineHeight * dpiy);
								}
							}
							using (Brush br = new SolidBrush(piece.color))
							{
								g.DrawString(piece.Text, piece.font, br, p, strFmt);
							}
						}
						else if (lineDesc.justify == 2)
						{
							// Trims trailing spaces so they don't push aligned text; a piece that
							// is only whitespace draws nothing.
							string str = piece.Text.TrimEnd();
							if (str.Length != 0)
							{
								if (lineDesc.righttoleft != 0)
									strFmt.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

								if (piece.backColor != Color.Empty)
								{
									using (Brush br = new SolidBrush(piece.backColor))
									{
										g.FillRectangle(br, rect.Left, rmY, piece.width * dpix, lineDesc.lineHeight * dpiy);
									}
								}
								using (Brush br = new SolidBrush(piece.color))
								{
									g.DrawString(str, piece.font, br, rect, strFmt);
								}
							}
						}
						else if (lineDesc.justify == 1)
						{
							strFmt.Alignment = StringAlignment.Center;
							string str = piece.Text.TrimEnd();
							if (str.Length != 0)
							{
								// Replaces the shared StringFormat with a fresh copy, so later
								// pieces in this call also use this near-aligned format.
								strFmt = (StringFormat)StringFormat.GenericTypographic.Clone();
								strFmt.Alignment = StringAlignment.Near;
								strFmt.FormatFlags = 0;
								if (lineDesc.righttoleft != 0)
									strFmt.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

								// The center offset is half the unused width: a 200-pixel
								// rectangle with 1.5 inches of content at 96 DPI gives (200 - 144)
								// / 2 = 28.
								float stringFinalWidth = (docRect.Width - lineDesc.contentWidth * dpix) / 2;
								rect.Width -= stringFinalWidth;
								rect.X += stringFinalWidth;
								if (piece.backColor != Color.Empty)
								{
									using (Brush br = new SolidBrush(piece.backColor))
									{
										g.FillRectangle(br, rect.Left, rmY, piece.width * dpix, lineDesc.lineHeight * dpiy);
									}
								}
								using (Brush br = new SolidBrush(piece.color))
								{
									g.DrawString(str, piece.font, br, rect, strFmt);
								}
							}
						}
						rect.Y -= (lineDesc.baseLinePos - piece.yOffset) * dpiy;
					}
					else if (Parent != null && Parent.Pictures != null)
					{
						// Pictures go through the parent's picture list. The line top is converted
						// back to inches for the offset calculation, and the result is converted
						// to pixels.
						float yOffset = Parent.Pictures.CalculateImageYOffset(piece.pictureIndex, (rect.Y / g.DpiY) + piece.yOffset, lineDesc.baseLinePos);
						Parent.Pictures.Render(g, piece.pictureIndex, rect.X, yOffset * g.DpiY);
					}
				}
				rect.Y += lineDesc.lineHeight * dpiy;
				// Stops once the lines drawn so far reach endOffset inches below the top of the
				// rectangle.
				if (rect.Y - docRect.Top >= endOffset * dpiy)
					break;
			}
			if (changedHint)
				g.TextRenderingHint = oldHint;
		}

		/// <summary>
		/// Uses page coordinates as given, with no DPI scaling. Lines lying fully above
		/// pageOffset.Y are skipped, and a line starting past endPos (with a 1e-5 tolerance) ends
		/// the loop. startPos shifts the content upward. The page's fore and back colours change
		/// only when they differ from the current ones.
		/// </summary>
		private void RenderContentToPage(Page page, PointF pageOffset, float docWidth, float startPos, float endPos)
		{
			if (this.BackColor != Color.Empty)
			{
				page.BackColor = this.BackColor;
				page.FillRect(bounds);
			}

			// lines
			if (this.m_lines == null)
				return;

			int linesCount = m_lines.Count;
			if (linesCount <= 0)
				return;

			RectangleF docRect = new RectangleF(
				pageOffset.X,
				pageOffset.Y,
				docWidth,
				endPos - startPos);

			RectangleF rect = RectangleF.Empty;
			// Content starts startPos above the page offset, so that much of its height falls
			// above the drawn area.
			rect.Y = pageOffset.Y - startPos;

			for (int i = 0; i < linesCount; i++)
			{
				WPFormatter.LineDesc lineDesc = (WPFormatter.LineDesc)m_lines[i];

				if (rect.Y + lineDesc.lineHeight < pageOffset.Y)
				{
					rect.Y += lineDesc.lineHeight;
					continue;
				}

				if (rect.Y - pageOffset.Y + startPos + 1e-5f > endPos)
					break;

				float bottom = pageOffset.Y + endPos - startPos;
				float stringX = 0;
				int pieceCount = lineDesc.GetPieceCount();
				for (int j = 0; j < pieceCount; j++)
				{
					WPFormatter.LineDesc.TextPiece piece = lineDesc.GetPiece(j);
					// The first piece's x position becomes the line's left inset, which the right
					// and center shifts subtract.
					if (j == 0)
						stringX = piece.X;
					rect.X = docRect.Left + piece.X;
					rect.Width = docRect.Width - piece.X;
					rect.Height = piece.fontHeightInch;
					if (rect.Y + rect.Height > bottom)
						rect.Height = bottom - rect.Y;

					if (lineDesc.justify == 2)
					{
						// The width left after the content and the left inset, then moved back
						// left by the right indent.
						float space = docRect.Width - lineDesc.contentWidth - stringX;
						rect.X += space;
						rect.X -= lineDesc.rightIndent;
						rect.Width -= space;
					}

					if (piece.pictureIndex == -1) // no picture
					{
						rect.Y += lineDesc.baseLinePos - piece.yOffset;

						// Overwrites each text piece's back colour with the cell's, so the fill
						// behind each line matches the cell background.
						piece.backColor = this.BackColor;
						if (piece.backColor != Color.Empty)
						{
							if (page.BackColor != piece.backColor)
								page.BackColor = piece.backColor;
							page.FillRect(rect.Left, rect.Y - (lineDesc.baseLinePos - piece.yOffset), piece.width, lineDesc.lineHeight);
						}

						if (piece.Text.TrimEnd().Length != 0)
						{
							if (page.ForeColor != piece.color)
								page.ForeColor = piece.color;
							if (lineDesc.justify != 2 && lineDesc.justify != 1)
								page.TextAlignment = TextAlignment.Left;
							page.Font = piece.font;

							if (lineDesc.righttoleft != 0)
							{
								page.RightToLeft = true;
							}
							else
							{
								page.RightToLeft = false;
							}

							float stringFinalWidth = 0;
							// Centered text shifts by half the spare width: width 2, content 1.2
							// and inset 0.2 give (2 - 1.2 - 0.2) / 2 = 0.3.
							if (lineDesc.justify == 1)
								stringFinalWidth = (docRect.Width - lineDesc.contentWidth - stringX) / 2;

							// A piece with a hyperlink uses the DrawText overload that takes the
							// link.
							if (!string.IsNullOrEmpty(piece.hyperlink))
								page.DrawText(new string[] { piece.Text }, rect.Left + stringFinalWidth, rect.Top, rect.Width, rect.Height, piece.hyperlink);
							else
								page.DrawText(new string[] { piece.Text }, rect.Left + stringFinalWidth, rect.Top, rect.Width, rect.Height);
						}

						rect.Y -= lineDesc.baseLinePos - piece.yOffset;
					}
					else
					{
						float stringFinalWidth = 0;
						// Pictures center on the full spare width, without subtracting the first
						// piece's inset.
						if (lineDesc.justify == 1)
							stringFinalWidth = (docRect.Width - lineDesc.contentWidth) / 2;

						if (Parent != null && Parent.Pictures != null)
						{
							float yOffset = Parent.Pictures.CalculateImageYOffset(piece.pictureIndex, rect.Y + piece.yOffset, lineDesc.baseLinePos);
							Parent.Pictures.RenderToPage(page, piece.pictureIndex, rect.Left + stringFinalWidth, yOffset);
						}
					}
				}
				rect.Y += lineDesc.lineHeight;
			}
		}
		
		/// <summary>
		/// Draws the content first, then the border over the full cell bounds so the border sits on
		/// top. GetContentBounds must run before docW is read because it refreshes m_contentBounds;
		/// when the content rectangle comes out empty, the width is zero. Border widths are
		/// multiplied by 144 before they go to DrawBorder.
		/// </summary>
		public void RenderToPage(PagesRenderContext ctx)
		{
			Page page = (Page)ctx.tag;
			float endPos = ctx.endPos;

			RectangleF bounds = GetContentBounds(ctx.cache.Graphics);
			float docW = this.m_contentBounds.Width;
            RenderContentToPage(page, new PointF(bounds.X, bounds.Y), docW, 0, endPos);

			RectangleF r = this.bounds;
			page.DrawBorder(Attributes.Border, r, m_borderWidth.Top * 144.0f, m_borderWidth.Left * 144.0f,
							   m_borderWidth.Bottom * 144.0f, m_borderWidth.Right * 144.0f);
		}

		/// <summary>
		/// Converts a length to inches. Inches pass through, twips are divided by 1440 (720 gives
		/// 0.5) and pixels by the horizontal DPI. Other units, or pixels with a null Graphics, are
		/// returned unchanged. Every caller in this class passes null, so pixel values are treated
		/// as inches.
		/// </summary>
		internal static float CalculateValue(Graphics graphics, float val, UnitType unitType)
		{
			switch (unitType)
			{
				case UnitType.Inches:
					return val;
				case UnitType.Pixel:
					if (graphics == null)
						return val;
					return (val / graphics.DpiX);
				case UnitType.Twips:
					return (val / 1440F);
				default:
					return val;
			}
		}

		/// <summary>
		/// Builds a text dump of the line count, each line's piece count and piece x positions, and
		/// each line's height and baseline.
		/// </summary>
		internal string DebugLines()
		{
			System.Text.StringBuilder st = new System.Text.StringBuilder();
			int lCount = m_lines.Count;
			st.AppendFormat("\r\nlineCount: " + lCount.ToString());
			for (int i = 0; i < lCount; i++)
			{
				WPFormatter.LineDesc lineDesc = (WPFormatter.LineDesc)m_lines[i];
				st.AppendFormat("\r\nlinePieceCount: " + lineDesc.GetPieceCount());
				for (int j = 0; j < lineDesc.GetPieceCount(); j++)
				{
					st.AppendFormat("\r\npiece.X: " + lineDesc.GetPiece(j).X.ToString());
				}
				st.AppendFormat("\r\nline lineHeight: {0} baselinepos: {1} ", lineDesc.lineHeight, lineDesc.baseLinePos);
			}
			return st.ToString();
		}

		internal RectangleF GetBounds()
		{
			return this.bounds;
		}
	}
}
