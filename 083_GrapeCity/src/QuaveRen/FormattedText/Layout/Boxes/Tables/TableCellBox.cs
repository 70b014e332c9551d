/*
 * Lays out and paints one table cell. The constructor reads rowspan, colspan and vertical-align,
 * and under collapsed borders it resets the flow offsets to margin plus padding. OnMeasure then
 * lays out the content and records the size and max size that Size, MaxSize, SetCellHeight and
 * AlignCell later read or adjust. CalculateMinimumWidth and CalculateMaximumWidth give the width
 * bounds; both add padding, and borders too unless they collapse. Draw fills the background from
 * the cell, its row or its column, draws the children for the current page range, then strokes the
 * borders, using half-border values read from the parent table's columns and rows.
 */
using System.Diagnostics;
using GrapeCity.QuaveRen.FormattedText.Layout.Rendering;
using GrapeCity.QuaveRen.FormattedText.Layout.Utils;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables
{
	/// <summary>
	/// Row and column indexes start at -1 and are set from outside through RowIndex and
	/// ColumnIndex; Draw uses them to find the row and column for the background and for collapsed
	/// borders.
	/// </summary>
	internal class TableCellBox : ContainingBlock
	{
		#region public member functions

		/// <summary>
		/// A missing span attribute keeps the field default of 1.
		/// </summary>
		public TableCellBox(CssXmlElement element, IContainer container) : base(element, container, BoxType.Block)
		{
			// assign rowspan and colspan values
			if (element.HasAttribute("rowspan"))
			{
				// A value that does not parse, or parses to zero or less, also becomes 1, so "0",
				// "-2" and "abc" all give a span of 1.
				if (!TextHelper.TryParseInt32(element.GetAttribute("rowspan"), out _rowSpan))
					_rowSpan = 1;
				if (_rowSpan <= 0)
					_rowSpan = 1;
			}
			if (element.HasAttribute("colspan"))
			{
				if (!TextHelper.TryParseInt32(element.GetAttribute("colspan"), out _colSpan))
					_colSpan = 1;
				if (_colSpan <= 0)
					_colSpan = 1;
			}

			// when the border-collapse property has value of "collapse",
			// the border of the cell should be half of the specified size - 
			// this border has direct impact on the layout of the cells
			if (TableParent != null)
			{
				// Captions are excluded. For other cells under collapsed borders, the flow offsets
				// are rebuilt from margin plus padding alone, leaving the border width out; for
				// example, margin 0, padding 60 and border 40 give a left offset of 60.
				if (!TableParent.Borders.Separate && !(this is TableCaptionBox))
				{
					SizeF topLeftOffset = SizeF.Empty;
					topLeftOffset.Width += this.BoxInfo.MarginWidths[(int) BoxSide.Left];
					topLeftOffset.Width += this.BoxInfo.PaddingWidths[(int) BoxSide.Left];
					topLeftOffset.Height += this.BoxInfo.MarginWidths[(int) BoxSide.Top];
					topLeftOffset.Height += this.BoxInfo.PaddingWidths[(int) BoxSide.Top];

					SizeF rightBottomOffset = SizeF.Empty;
					rightBottomOffset.Width += this.BoxInfo.MarginWidths[(int) BoxSide.Right];
					rightBottomOffset.Width += this.BoxInfo.PaddingWidths[(int) BoxSide.Right];
					rightBottomOffset.Height += this.BoxInfo.MarginWidths[(int) BoxSide.Bottom];
					rightBottomOffset.Height += this.BoxInfo.PaddingWidths[(int) BoxSide.Bottom];

					Flow.ResetOffsets(topLeftOffset, rightBottomOffset);
				}
			}

			// Only top, bottom and middle are recognised; any other value falls back to Baseline,
			// which AlignCell handles in its default branch.
			string value = ComputedStyle().GetPropertyValue("vertical-align");
			switch (value)
			{
				case "top":
					_verticalAlignment = VerticalAlignment.Top;
					break;
				case "bottom":
					_verticalAlignment = VerticalAlignment.Bottom;
					break;
				case "middle":
					_verticalAlignment = VerticalAlignment.Middle;
					break;
				default:
					_verticalAlignment = VerticalAlignment.Baseline;
					break;
			}
		}

		/// <summary>
		/// Builds a cell from a style declaration alone. No rowspan or colspan is read, so both
		/// stay 1, and vertical alignment is fixed to Baseline whatever the style says.
		/// </summary>
		public TableCellBox(ICssStyleDeclaration style, IContainer container) : base(style, container, BoxType.Block)
		{
			// when the border-collapse property has value of "collapse",
			// the border of the cell should be half of the specified size - 
			// this border has direct impact on the layout of the cells
			if (TableParent != null)
			{
				if (!TableParent.Borders.Separate && !(this is TableCaptionBox))
				{
					SizeF topLeftOffset = SizeF.Empty;
					topLeftOffset.Width += this.BoxInfo.MarginWidths[(int) BoxSide.Left];
					topLeftOffset.Width += this.BoxInfo.PaddingWidths[(int) BoxSide.Left];
					topLeftOffset.Height += this.BoxInfo.MarginWidths[(int) BoxSide.Top];
					topLeftOffset.Height += this.BoxInfo.PaddingWidths[(int) BoxSide.Top];

					SizeF rightBottomOffset = SizeF.Empty;
					rightBottomOffset.Width += this.BoxInfo.MarginWidths[(int) BoxSide.Right];
					rightBottomOffset.Width += this.BoxInfo.PaddingWidths[(int) BoxSide.Right];
					rightBottomOffset.Height += this.BoxInfo.MarginWidths[(int) BoxSide.Bottom];
					rightBottomOffset.Height += this.BoxInfo.PaddingWidths[(int) BoxSide.Bottom];

					Flow.ResetOffsets(topLeftOffset, rightBottomOffset);
				}
			}
			_verticalAlignment = VerticalAlignment.Baseline;
		}

		#endregion

		#region public overriden member functions

		/// <summary>
		/// Returns the max size passed to the last OnMeasure; before any measurement _maxSize is
		/// empty, so the base value is used.
		/// </summary>
		public override SizeF MaxSize
		{
			get { return _maxSize.IsEmpty ? base.MaxSize : _maxSize; }
		}

		#endregion

		#region protected overriden member functions

		protected override SizeF OnMeasure(FormattedTextContext context, SizeF maxSize)
		{
			// Lines, floats or positioned boxes left from an earlier pass are cleared, so
			// measuring again, as CalculateMinimumWidth and CalculateMaximumWidth do, starts from
			// an empty flow.
			if (Lines.Count > 0 || Floats.Count > 0 || PositionedBoxes.Count > 0)
				Flow.Reset();

			// Stored so that MaxSize, and through it ChildSize, reflect the size of this pass.
			_maxSize = maxSize;
			var width = maxSize.Width;

			Flow.MaxSize = maxSize;
			EnsureChildren();
			bool performInlineLayout = true;
			// Only the first child decides the mode: if it is a block box, the whole content goes
			// through block layout, otherwise through inline layout, whatever the later children
			// are.
			if (Children.Count > 0)
			{
				if (Children[0].Type == BoxType.Block)
					performInlineLayout = false;
			}

			// Layout inner elements
			if (performInlineLayout)
				LayoutManager.LayoutInline(this, context);
			else
				LayoutManager.LayoutBlock(this, context);

			// calculate size of the cell
			if (!this.BoxInfo.IsEmpty)
			{
				// The width given to CalcSize loses the left and right padding and, unless borders
				// collapse in a parent table, the left and right borders; margins are not
				// subtracted. For example, max width 3000, padding 60+60 and separate borders
				// 20+20 give 2840.
				width -= (this.BoxInfo.PaddingWidths[(int) BoxSide.Left] + this.BoxInfo.PaddingWidths[(int) BoxSide.Right]);
				if (TableParent == null || TableParent.Borders.Separate)
					width -= (this.BoxInfo.BorderWidths[(int) BoxSide.Left] + this.BoxInfo.BorderWidths[(int) BoxSide.Right]);
			}

			// process height and width attributes
			_size = Flow.CalcSize(width, -1);

			if (Content != null && Content.Element != null)
			{
				ICssValue value = ComputedStyle().GetPropertyCssValue("height");
				// A height that is neither a percentage nor auto replaces the flow height even
				// when the content is taller; percentage and auto heights keep the measured
				// height.
				if (value != null &&
					((CssPrimitiveValue) value).PrimitiveType != CssPrimitiveType.Percentage &&
					String.Compare(value.CssText, "auto", true, System.Globalization.CultureInfo.InvariantCulture) != 0)
				{
					_size.Height = ((CssPrimitiveValue)value).ToTwips();
				}
			}

			return _size;
		}

		#endregion

		#region internal member functions

		/// <summary>
		/// Overrides only the height of the measured size and keeps the width from OnMeasure;
		/// AlignCell takes its free space from this height, and the next OnMeasure overwrites it.
		/// </summary>
		internal void SetCellHeight(float height)
		{
			_size.Height = height;
		}

		#endregion

		#region public properties

		public override SizeF Size
		{
			get { return _size; }
		}

		#endregion

		#region internal properties

		// returns explicitly set width
		internal float ContentWidth
		{
			// Yields -1 when there is no element, no width value or an auto width. A percentage is
			// taken of the container's ChildSize width, so 25% of 8000 gives 2000; any other value
			// is converted with ToTwips.
			get
			{
				if (_contentWidthInitialized)
					return _contentWidth;


				_contentWidthInitialized = false;
				_contentWidth = -1f;

				if (Content != null && Content.Element != null)
				{
					ICssValue value = ComputedStyle().GetPropertyCssValue("width");
					if (value != null)
					{
						if (((CssPrimitiveValue) value).PrimitiveType == CssPrimitiveType.Percentage)
						{
							_contentWidth = (float)(this.Container.ChildSize.Width *
								((CssPrimitiveValue)value).GetFloatValue(CssPrimitiveType.Percentage));
							_contentWidth /= 100.0f;
						}
						else if (String.Compare(value.CssText, "auto", true, System.Globalization.CultureInfo.InvariantCulture) != 0)
							_contentWidth = ((CssPrimitiveValue)value).ToTwips();
					}
				}
				return _contentWidth;
			}
		}

		/// <summary>
		/// Measures first only when a context with a text metrics provider is given;
		/// MinimumContentWidth passes null, so it works from whatever layout already exists. The
		/// widest MinimumContentWidth among non-empty children is taken, with the text indent added
		/// to the first counted child only. That width is raised to ContentWidth when ContentWidth
		/// is larger, then widened by padding and any separate borders.
		/// </summary>
		internal float CalculateMinimumWidth(FormattedTextContext context)
		{
			// Start computing the minimal width.
			float minimumWidth = 0.0f;

			// find the minimum width required for this table cell
			// think of letter-spacing if it is extremely large then it
			// should be taken into account -> word-wrap should break the text into
			// individual letters
			bool needFirst = true; // text indent should be considered only for
			//the first box
			if (context != null && context.TextMetricsProvider != null)
			{
				OnMeasure(context, MaxSize);
			}

			foreach (Box box in this.Children)
			{
				// The flag is passed so a child's emptiness test can depend on whether it would be
				// the first; skipped children do not use up the indent.
				if (box.IsEmpty(needFirst))
				{
					continue;
				}

				// If the cell has no element, no indent is ever added and each child counts with
				// its bare minimum width.
				if (needFirst && Content != null && Content.Element != null)
				{
					float indent = TextHelper.CalculateTextIndent(this.ComputedStyle(), this);
					minimumWidth = Math.Max(box.MinimumContentWidth + indent, minimumWidth);
					needFirst = false;
				}
				else
				{
					minimumWidth = Math.Max(box.MinimumContentWidth, minimumWidth);
				}
			}

			// Add the table border to minimum width.
			float tableBorderWidth = 0.0f;
			// Borders count only when the cell has no parent table or the table keeps separate
			// borders, matching how OnMeasure narrows the width.
			if (TableParent == null || TableParent.Borders.Separate)
				if (!BoxInfo.IsEmpty)
					tableBorderWidth = BoxInfo.BorderWidths[(int) BoxSide.Left] + BoxInfo.BorderWidths[(int) BoxSide.Right];

			// This sum is the left plus right padding.
			float tableShadowWidth = 0.0f;
			if (!BoxInfo.IsEmpty)
				tableShadowWidth = BoxInfo.PaddingWidths[(int) BoxSide.Left] + BoxInfo.PaddingWidths[(int) BoxSide.Right];

			// Children needing 1200 and 900 with an indent of 300 give 1500; a ContentWidth of
			// 2000 is larger and wins, and padding 60+60 plus borders 20+20 make 2160. A
			// ContentWidth of -1 can never win, because minimumWidth starts at 0 and only grows.
			return Math.Max(minimumWidth, ContentWidth) + tableBorderWidth + tableShadowWidth;
		}

		/// <summary>
		/// Always re-measures with the stored MaxSize, then starts from the flow width that
		/// CalcSize(-1, -1) reports. It adds the text indent once when there is at least one child
		/// and an element, and widens the result to the widest child. A non-negative ContentWidth
		/// replaces this result entirely, so an explicit width can set the cell narrower than its
		/// content; padding and separate borders are added either way.
		/// </summary>
		internal float CalculateMaximumWidth(FormattedTextContext context)
		{
			OnMeasure(context, this.MaxSize);
			float maximumWidth = this.Flow.CalcSize(-1, -1).Width;
			bool needIndent = true;
			foreach (Box box in this.Children)
			{
				// The indent is added once, with the first child, since it affects just the
				// first line.
				if (needIndent && Content != null && Content.Element != null)
				{
					maximumWidth += TextHelper.CalculateTextIndent(this.ComputedStyle(), this);
					needIndent = false;
				}
				maximumWidth = Math.Max(maximumWidth, box.Size.Width);
			}

			// Add the table border to maximum width.
			float tableBorderWidth = 0.0f;
			if (TableParent == null || TableParent.Borders.Separate)
				if (!BoxInfo.IsEmpty)
					tableBorderWidth = BoxInfo.BorderWidths[(int) BoxSide.Left] + BoxInfo.BorderWidths[(int) BoxSide.Right];

			// take table shadow into account
			float tableShadowWidth = 0.0f;
			if (!BoxInfo.IsEmpty)
				tableShadowWidth = BoxInfo.PaddingWidths[(int) BoxSide.Left] + BoxInfo.PaddingWidths[(int) BoxSide.Right];

			float width = ContentWidth;
			// For example, flow width 4000 plus indent 200 gives 4200, and a child 3000 wide
			// changes nothing. With ContentWidth -1, padding 120 in total and borders 40, the
			// result is 4360, while a ContentWidth of 2500 gives 2660.
			if (width < 0)
				return maximumWidth + tableBorderWidth + tableShadowWidth;
			else
				return width + tableBorderWidth + tableShadowWidth;
		}
		#endregion

		#region public overriden properties

		/// <summary>
		/// Gets the minimum width of the box which can fit all layout boxes contained by this box.
		/// </summary>
		/// <value>The minimum width.</value>
		/// <remarks>
		/// This property can return an incorrect results if the layout process was not finished.
		/// </remarks>
		public override float MinimumContentWidth
		{
			// Passes no context, so no OnMeasure runs and the result depends on the last layout
			// done.
			get { return CalculateMinimumWidth(null); }
		}

		#endregion

		#region public overriden member functions

		/// <summary>
		/// Nothing is drawn when this box's status is Complete or None. All coordinates below are
		/// local to the cell because the canvas is translated to Location, and this outer PushState
		/// is balanced by the PopState at the very end.
		/// </summary>
		public override void Draw(IGraphicsRenderContext context, FormattedTextContentRange content)
		{
			if(content.CurrentBoxStatus.LayoutStatus == BoxLayoutStatus.Complete)
				return;

			if(content.CurrentBoxStatus.LayoutStatus == BoxLayoutStatus.None)
				return;

			BoxStatus contentPosition = content.CurrentBoxStatus;

			RectangleF rect = new RectangleF(this.Location, this.Size);

            context.Canvas.PushState();
            context.Canvas.TranslateTransform(rect.Location.X, rect.Location.Y);

			// draw the background
			Color backColor = Color.Transparent;
			if (Content != null && Content.Element != null)
			{
				ICssValue value = ComputedStyle().GetPropertyCssValue("background-color");
				if (value != null)
					backColor = ColorFromCss(value);
			}
			// Transparency is tested by alpha alone: any colour whose alpha equals that of
			// Color.Transparent falls through to the row and then to the column.
			if (backColor.A == Color.Transparent.A)
			{
				// try to get the background from a row
				TableBox table = TableParent;
				if (table != null)
				{
					// The row is looked up by the cell's starting row index, so a cell spanning
					// rows takes the background of its top row.
					TableRowBox row = TableBox.RowByIndex(table, this._rowIndex);
					if (row != null)
					{
						if (row.Content != null && row.Content.Element != null)
						{
							ICssValue value = row.ComputedStyle().GetPropertyCssValue("background-color");
							if (value != null)
								backColor = ColorFromCss(value);
						}
					}
					// try to get the background from a column
					if (backColor.A == Color.Transparent.A)
					{
						// The column is taken by starting column index, checked against the column
						// count, so an index still at -1 is skipped.
						if (this._colIndex >= 0 && this._colIndex < table.Columns.Count)
						{
							TableColumnBox column = table.Columns[this._colIndex] as TableColumnBox;
							if (column != null)
							{
								if (column.Content != null && column.Content.Element != null)
								{
									ICssValue value = column.ComputedStyle().GetPropertyCssValue("background-color");
									if (value != null)
										backColor = ColorFromCss(value);
								}
							}
						}
					}
				}
			}

			bool firstBox = true;
			bool lastBox = true;

			// With children present, DrawingHelper decides whether this range begins at the cell's
			// first box and ends at its last; a cell without sorted children counts as both.
			if (SortedChildren.Count > 0)
			{
				if (!DrawingHelper.IsFirstBoxInRange(
					this, contentPosition))
				{
					firstBox = false;
				}
				if (!DrawingHelper.IsLastBoxInRange(
					contentPosition))
				{
					lastBox = false;
				}
			}

			RectangleF fillRect =
				new RectangleF(0, 0, Size.Width, Size.Height);
			// When the range starts inside the cell, the fill begins at the first box handled, at
			// that box's Y plus the Y of each ancestor up to this cell. For example, a box at 100
			// inside a child at 400 moves the top down by 500 and shortens the height by the same
			// amount.
			if (!firstBox)
			{

				Box topBox =
					DrawingHelper.FirstBoxHandled(
						this, contentPosition);

				float extraY = topBox.Location.Y;

				Box parent = topBox.Container as Box;
				while (parent != null)
				{
					if (parent == this)
					{
						break;
					}
					extraY += parent.Location.Y;
					parent = parent.Container as Box;
				}

				fillRect.Y += extraY;
				fillRect.Height -= extraY;
			}

			// When the range ends inside the cell, the fill stops at the bottom of the last box
			// handled, measured the same way; with Size.Height 3000 and that bottom at 1800, the
			// height shrinks by 1200.
			if (!lastBox)
			{
				Box topBox =
					DrawingHelper.LastBoxHandled(
						this, contentPosition);

				float extraY = topBox.Location.Y;
				extraY += topBox.Size.Height;

				Box parent = topBox.Container as Box;
				while (parent != null)
				{
					if (parent == this)
					{
						break;
					}
					extraY += parent.Location.Y;
					parent = parent.Container as Box;
				}

				fillRect.Height = fillRect.Height - (Size.Height - extraY);
			}

			// Adjust the fillRect by taking borders into account.
			if (!this.BoxInfo.IsEmpty)
			{
				// Left and right margins are always inset, but the top and bottom margins are
				// inset only on the side where this range reaches the cell's own edge.
				fillRect.X += this.BoxInfo.MarginWidths[(int)BoxSide.Left];
				fillRect.Y += (firstBox ? this.BoxInfo.MarginWidths[(int)BoxSide.Top] : 0);
				fillRect.Width = fillRect.Width - (this.BoxInfo.MarginWidths[(int)BoxSide.Right] +
					this.BoxInfo.MarginWidths[(int)BoxSide.Left]);
				fillRect.Height = fillRect.Height - ((lastBox ? this.BoxInfo.MarginWidths[(int)BoxSide.Bottom] : 0) +
					(firstBox ? this.BoxInfo.MarginWidths[(int)BoxSide.Top] : 0));
			}

			if (backColor.A != System.Drawing.Color.Transparent.A)
			{
                using (BrushEx brush = context.Canvas.CreateSolidBrush(ToColorEx(backColor)))
                {
                    context.Canvas.FillRectangle(brush, ToRectangleFEx(fillRect));
                }
			}

			// With overflow hidden, the clip is narrowed to fillRect intersected with the current
			// clip, inside its own canvas state. That state is popped after the children and
			// before the borders, so the borders are drawn without this clip.
			string overflow = ComputedStyle().GetPropertyValue("overflow");
			bool overflowHidden = false;
			if (String.Compare(overflow, "hidden") == 0)
			{
				overflowHidden = true;
                context.Canvas.PushState();
				GrapeCity.QuaveRen.Extensibility.Drawing.RectangleFEx oldClip = context.Canvas.ClipBounds;
                System.Drawing.RectangleF innerclip = new System.Drawing.RectangleF(oldClip.X, oldClip.Y, oldClip.Width, oldClip.Height);
                context.Canvas.IntersectClip(ToRectangleFEx(RectangleF.Intersect(fillRect, innerclip)));
			}

			// draw the content (this part is different from the base function)
			// the contents of the page buuld a hierarchical structure
			// where the boxes contained in other boxes
			// SortedChildren of a container ordered by their Z-index

			// Tell children to drawing within their layed out words respectively, BUG#46335-71.
			int childStatusIndex = 0;
			// Paged children that have their own children take ChildStates entries in order, one
			// each, whatever their position in SortedChildren; a paged child that comes after
			// ChildStates runs out falls back to the position range test.
			for (int extIndex = 0; extIndex < SortedChildren.Count; extIndex++)
			{
				IPaged paged = SortedChildren[extIndex] as IPaged;
				if (paged != null && paged.SortedChildren.Count > 0 && contentPosition.HasChildren && contentPosition.ChildStates.Count > childStatusIndex)
				{
					// Preserve original content drawing status for following boxes.
					content.CurrentBoxStatus = content.CurrentBoxStatus.ChildStates[childStatusIndex];
					((Box)paged).Draw(context, content);
					childStatusIndex++; // Increase the status index only if a child drawn with its own map.
					content.CurrentBoxStatus = contentPosition;
				}
				else
				{	// Here we are out of inner-childs' bounds. We draw boxes until extIndex <= content.EndPosition only.
					if (extIndex < contentPosition.StartPosition)
						continue;

					if(extIndex <= contentPosition.EndPosition || contentPosition.LayoutStatus == BoxLayoutStatus.All)
					{
						SortedChildren[extIndex].Draw(context, content);
					}
				}
			}

			if (overflowHidden) context.Canvas.PopState();

			// draw border
			if (Content != null && Content.Element != null)
			{
				bool collapseBorder = TableParent != null && !TableParent.Borders.Separate;
				// Only when border-collapse is ON.
				float halfLeftTableBorder =  0;
				float halfRightTableBorder = 0;
				float horAdjustTop = 0;
				float horAdjustBot = 0;
				bool rightTopMax = false;
				bool leftTopMax = false;
				bool rightBottomMax = false;
				bool leftBottomMax = false;
				if (collapseBorder)
				{
					// Collapsed handling needs a valid starting column; otherwise collapseBorder
					// is cleared and all four sides are drawn as for separate borders.
					if(_colIndex >= 0 && _colIndex < TableParent.Columns.Count)
					{
						halfLeftTableBorder = ((TableColumnBox)TableParent.Columns[_colIndex]).LeftHalfBorder;
						// The last spanned column and row are used for the right and bottom edges;
						// this assumes the span does not run past the table's columns; a missing
						// row adds no adjustment.
						halfRightTableBorder = ((TableColumnBox) TableParent.Columns[_colIndex + _colSpan - 1]).RightHalfBorder;
						TableRowBox topRow = TableBox.RowByIndex(TableParent,_rowIndex);
						TableRowBox bottomRow = TableBox.RowByIndex(TableParent,_rowIndex + _rowSpan - 1);
						horAdjustTop = topRow != null ? topRow.TopHalfBorder : 0;
						horAdjustBot = bottomRow != null ? bottomRow.BottomHalfBorder : 0;

						TableElementBorder topBorder = new TableElementBorder(this.BoxInfo, BoxSide.Top);
						TableElementBorder leftBorder = new TableElementBorder(this.BoxInfo, BoxSide.Left);
						TableElementBorder bottomBorder = new TableElementBorder(this.BoxInfo, BoxSide.Bottom);
						TableElementBorder rightBorder = new TableElementBorder(this.BoxInfo, BoxSide.Right);
						// Each flag compares the top or bottom border with the left or right one
						// through TableElementBorder's > operator. The flags decide at which
						// corners a horizontal line is stretched into the neighbouring half border
						// and how far the vertical lines reach.
						rightTopMax = topBorder > leftBorder;
						leftTopMax = topBorder > rightBorder;
						rightBottomMax = bottomBorder > leftBorder;
						leftBottomMax = bottomBorder > rightBorder;
					}
					else
						collapseBorder = false;
				}
				PointF lineStart = PointF.Empty;
				PointF lineEnd = PointF.Empty;

				float borderWidth = this.BoxInfo.BorderWidths[(int)BoxSide.Top];
				// Under collapsed borders only row 0 draws a top border and later rows draw none;
				// the top is also skipped when this range does not start at the cell's first box.
				if (firstBox && borderWidth > 0)
				{
					if (!collapseBorder || _rowIndex == 0)
					{
						lineStart.X = fillRect.X;
						lineStart.Y = fillRect.Y;
						lineEnd.X = fillRect.Right;
						lineEnd.Y = fillRect.Y;

						BorderStyle borderStyle = this.BoxInfo.BorderStyles[(int)BoxSide.Top];
						if (collapseBorder)
						{
							// With horAdjustTop 20 and width 20, Y becomes fillRect.Y - 20 + 10 -
							// 10, that is 20 above the fill.
							lineStart.Y -= horAdjustTop;
							lineStart.Y += horAdjustTop / 2 - borderWidth / 2;
							lineEnd.Y = lineStart.Y;
							if (rightTopMax)
								lineStart.X -= halfLeftTableBorder;
							if(leftTopMax)
								lineEnd.X += 2 * halfRightTableBorder;
							// Collapsed borders swap inset for ridge and outset for groove; the
							// same swap is made on every side.
							if (borderStyle == BorderStyle.Inset) borderStyle = BorderStyle.Ridge;
							else if (borderStyle == BorderStyle.Outset) borderStyle = BorderStyle.Groove;
						}
						DrawingHelper.DrawTopBorder(lineStart, lineEnd, borderWidth,
							this.BoxInfo.BorderColors[(int)BoxSide.Top], borderStyle, context.Canvas, false);
					}
				}

				borderWidth = this.BoxInfo.BorderWidths[(int)BoxSide.Bottom];
				// The bottom border is drawn in every row, collapsed or not, but only when the
				// range ends at the cell's last box.
				if (lastBox && borderWidth > 0)
				{
					{
						lineStart.X = fillRect.X;
						lineStart.Y = fillRect.Bottom;
						lineEnd.X = fillRect.Right;
						lineEnd.Y = fillRect.Bottom;
						BorderStyle borderStyle = this.BoxInfo.BorderStyles[(int)BoxSide.Bottom];

						if (collapseBorder)
						{
							// The line moves down by horAdjustBot - horAdjustBot/2 + borderWidth/2
							// + 15; horAdjustBot 20 and width 20 give 20 - 10 + 10 + 15 = 35 below
							// the fill.
							lineStart.Y += horAdjustBot - (horAdjustBot / 2 - borderWidth / 2) + 15;
							lineEnd.Y = lineStart.Y;
							if (rightBottomMax)
								lineStart.X -= halfLeftTableBorder;
							if (leftBottomMax)
								lineEnd.X += 2 * halfRightTableBorder;
							if (borderStyle == BorderStyle.Inset) borderStyle = BorderStyle.Ridge;
							else if (borderStyle == BorderStyle.Outset) borderStyle = BorderStyle.Groove;
						}

						DrawingHelper.DrawBottomBorder(lineStart, lineEnd, borderWidth,
							this.BoxInfo.BorderColors[(int) BoxSide.Bottom], borderStyle, context.Canvas, false);
					}
				}

				borderWidth = this.BoxInfo.BorderWidths[(int)BoxSide.Right];
				// The right border is drawn for every cell in every range drawn, with no firstBox
				// or lastBox test.
				if (borderWidth > 0)
				{
					lineStart.X = fillRect.Right;
					lineStart.Y = fillRect.Y;
					lineEnd.X = fillRect.Right;
					lineEnd.Y = fillRect.Bottom;
					BorderStyle borderStyle = this.BoxInfo.BorderStyles[(int) BoxSide.Right];
					if(collapseBorder)
					{
						// The line sits at Right + halfRight + borderWidth/2, so halfRight 10 and
						// width 20 give Right + 20. Its top reaches up by horAdjustTop in row 0 or
						// twice that elsewhere, less part of the top border when leftTopMax is
						// set.
						lineStart.X += 2 * halfRightTableBorder - (halfRightTableBorder - borderWidth / 2);
						lineEnd.X = lineStart.X;
						if(!leftTopMax)
							if (_rowIndex == 0)
								lineStart.Y -= horAdjustTop;
							else
								lineStart.Y -= 2 * horAdjustTop;
						else
							if(_rowIndex == 0)
								lineStart.Y -= horAdjustTop / 2 - this.BoxInfo.BorderWidths[(int)BoxSide.Top] / 2;
							else
								lineStart.Y -= 2 * horAdjustTop - this.BoxInfo.BorderWidths[(int) BoxSide.Top];
						// The bottom end extends by twice horAdjustBot, minus 15, or minus the
						// bottom border width when leftBottomMax is set.
						if(!leftBottomMax)
							lineEnd.Y += 2 * horAdjustBot - 15;
						else
							lineEnd.Y += 2 * horAdjustBot - this.BoxInfo.BorderWidths[(int) BoxSide.Bottom];
						if (borderStyle == BorderStyle.Inset) borderStyle = BorderStyle.Ridge;
						else if (borderStyle == BorderStyle.Outset) borderStyle = BorderStyle.Groove;
					}
					DrawingHelper.DrawRightBorder(lineStart, lineEnd, borderWidth,
						this.BoxInfo.BorderColors[(int)BoxSide.Right], borderStyle, context.Canvas, false);
				}

				borderWidth = this.BoxInfo.BorderWidths[(int)BoxSide.Left];
				if (borderWidth > 0)
				{
					// Under collapsed borders only column 0 draws a left border; cells in other
					// columns draw none.
					if (!collapseBorder || _colIndex == 0)
					{
						lineStart.X = fillRect.X;
						lineStart.Y = fillRect.Y;
						lineEnd.X = fillRect.X;
						lineEnd.Y = fillRect.Bottom;
						BorderStyle borderStyle = this.BoxInfo.BorderStyles[(int) BoxSide.Left];
						if (collapseBorder)
						{
							// With halfLeft 10 and width 20, X becomes fillRect.X - 10 + 5 - 10,
							// that is 15 left of the fill.
							lineStart.X -= halfLeftTableBorder;
							lineStart.X += halfLeftTableBorder / 2 - borderWidth / 2;
							lineEnd.X = lineStart.X;
							if (!rightTopMax)
								lineStart.Y -= horAdjustTop;
							// The bottom end gains horAdjustBot, or twice that minus half the
							// bottom border when rightBottomMax is set.
							if (!rightBottomMax)
								lineEnd.Y += horAdjustBot;
							else
								lineEnd.Y += horAdjustBot * 2 - this.BoxInfo.BorderWidths[(int)BoxSide.Bottom]/2;
							if (borderStyle == BorderStyle.Inset) borderStyle = BorderStyle.Ridge;
							else if (borderStyle == BorderStyle.Outset) borderStyle = BorderStyle.Groove;
						}
						DrawingHelper.DrawLeftBorder(lineStart, lineEnd, borderWidth,
							this.BoxInfo.BorderColors[(int)BoxSide.Left], borderStyle, context.Canvas, false);
					}
				}
			}

            context.Canvas.PopState();
		}

		/// <summary>
		/// Calls are kept only when a symbol spelled exactly "Debug" is defined; the body is empty
		/// either way.
		/// </summary>
		[Conditional("Debug")]
		private void DebugBorder()
		{
		}

		#endregion

		#region internal member functions

		/// <summary>
		/// Applies unconditionally the same margin-plus-padding offsets that the constructors set
		/// only for non-caption cells under collapsed borders.
		/// </summary>
		internal void RecalculateOffsets()
		{
			SizeF topLeftOffset = SizeF.Empty;
			topLeftOffset.Width += this.BoxInfo.MarginWidths[(int)BoxSide.Left];
			topLeftOffset.Width += this.BoxInfo.PaddingWidths[(int)BoxSide.Left];
			topLeftOffset.Height += this.BoxInfo.MarginWidths[(int)BoxSide.Top];
			topLeftOffset.Height += this.BoxInfo.PaddingWidths[(int)BoxSide.Top];

			SizeF rightBottomOffset = SizeF.Empty;
			rightBottomOffset.Width += this.BoxInfo.MarginWidths[(int)BoxSide.Right];
			rightBottomOffset.Width += this.BoxInfo.PaddingWidths[(int)BoxSide.Right];
			rightBottomOffset.Height += this.BoxInfo.MarginWidths[(int)BoxSide.Bottom];
			rightBottomOffset.Height += this.BoxInfo.PaddingWidths[(int)BoxSide.Bottom];

			Flow.ResetOffsets(topLeftOffset, rightBottomOffset);
		}

		#endregion

		#region internal properties

		/// <summary>
		/// Starts from MaxSize and removes the top-left and bottom-right offsets. Under collapsed
		/// borders, the border widths at indices 0 and 2 are first taken out of the vertical
		/// offsets and those at 3 and 1 out of the horizontal ones, so borders do not shrink the
		/// child area.
		/// </summary>
		public override SizeF ChildSize
		{
			get
			{
				SizeF maxChildSize = this.MaxSize;
				SizeF topLeftOffset = ContainingBlock.CalculateTopLeftOffset(this.BoxInfo);
				SizeF rightBottomOffset = ContainingBlock.CalculateRightBottomOffset(this.BoxInfo);

				if (TableParent != null)
					if (!TableParent.Borders.Separate)
					{
						topLeftOffset.Height -= this.BoxInfo.BorderWidths[0];
						topLeftOffset.Width  -= this.BoxInfo.BorderWidths[3];
						rightBottomOffset.Height -= this.BoxInfo.BorderWidths[2];
						rightBottomOffset.Width  -= this.BoxInfo.BorderWidths[1];
					}

				maxChildSize.Height -= (topLeftOffset.Height + rightBottomOffset.Height);
				maxChildSize.Width -= (topLeftOffset.Width + rightBottomOffset.Width);

				return maxChildSize;
			}
		}
		#endregion

		#region internal properties

		/// <summary>
		/// Walks up the Parent chain to the nearest TableBox, or returns null if there is none; the
		/// walk repeats on every access, including several times within Draw.
		/// </summary>
		internal TableBox TableParent
		{
			get
			{
				IContainer parent = Parent;
				while (parent != null && !(parent is TableBox))
					parent = parent.Parent;

				if (parent == null)
					return null;

				return parent as TableBox;
			}
		}

		internal int ColSpan
		{
			get { return _colSpan; }
		}

		/// <summary>
		/// Stays -1 until set here, and Draw skips column-based work for -1.
		/// </summary>
		internal int ColumnIndex
		{
			get { return _colIndex; }
			set { _colIndex = value; }
		}

		internal int RowIndex
		{
			get { return _rowIndex; }
			set { _rowIndex = value; }
		}

		internal int RowSpan
		{
			get { return _rowSpan; }
		}
		#endregion

		#region internal member functions

		/// <summary>
		/// Moves line boxes into the free space, which is Size.Height minus the content height from
		/// CalcSize(-1, -1); when there is no free space nothing moves. Each shift is truncated to
		/// a whole number by the int cast.
		/// </summary>
		internal void AlignCell(float baseline)
		{
			SizeF contentSize = Flow.CalcSize(-1, -1);
			float newVerticalOffset = Size.Height - contentSize.Height;
			if (newVerticalOffset > 0)
			{
				switch (this.VerticalAlignment)
				{
					case VerticalAlignment.Top:
						// default, no updates needed
						break;
					// Bottom shifts by all of the free space, so height 1000 with content 600
					// moves every box down 400.
					case VerticalAlignment.Bottom:
						foreach (LineBox line in Lines)
						{
							foreach (Box box in line.Boxes)
							{
								box.Location = new PointF(
									box.Location.X,
									box.Location.Y + (int)newVerticalOffset);
							}
						}
						break;
					case VerticalAlignment.Middle:
						// Middle shifts by half: 400 free gives 200, and 401 free gives 200.5,
						// truncated to 200.
						newVerticalOffset /= 2;
						foreach (LineBox line in Lines)
						{
							foreach (Box box in line.Boxes)
							{
								box.Location = new PointF(
									box.Location.X,
									box.Location.Y + (int)newVerticalOffset);
							}
						}
						break;
					default:
						// Baseline, and any other value, aligns the first line's baseline with the
						// given one: baseline 300 and a first-line baseline of 240 shift every box
						// by 60. With no lines the shift is the full given baseline, and the shift
						// can be negative, though this branch runs only when free space exists.
						float newBaseline = 0.0f;
						if (Lines.Count > 0)
							newBaseline = Lines[0].Baseline;

						newVerticalOffset = baseline - newBaseline;
						foreach (LineBox line in Lines)
						{
							foreach (Box box in line.Boxes)
							{
								box.Location = new PointF(
									box.Location.X,
									box.Location.Y + (int) newVerticalOffset);
							}
						}
						break;
				}
			}
		}
		#endregion

		#region internal properties

		internal VerticalAlignment VerticalAlignment
		{
			get { return _verticalAlignment; }
		}
		#endregion

		#region private data members
		/// <summary>
		/// Written only by OnMeasure and SetCellHeight, and returned as Size.
		/// </summary>
		private SizeF _size;
		private bool _contentWidthInitialized;
		private VerticalAlignment _verticalAlignment;
		#endregion
		/// <summary>
		/// Spans stay 1 unless the element constructor reads valid attributes; the indexes below
		/// stay -1 until set through RowIndex or ColumnIndex.
		/// </summary>
		private int _rowSpan = 1;
		private int _colSpan = 1;
		private int _colIndex = -1;
		private SizeF _maxSize = SizeF.Empty;
		/// <summary>
		/// -1 means no explicit width, the same value ContentWidth returns in that case.
		/// </summary>
		private float _contentWidth = -1;
		private int _rowIndex = -1;
	}
}
