/*
 * Turns a table element into a laid-out, paginated box. On first access to Children it sorts the
 * element's child boxes into headers, bodies and rows, and footers, keeps one caption aside,
 * collects columns, and wraps loose cells in anonymous rows. OnMeasure has LayoutManager size the
 * columns, then stacks the caption and the sections top to bottom with border spacing and places
 * each column. The collapsed-border resolvers pick the winning border for each cell edge and store
 * half-widths in rows, columns and _borderSpace, which the offset methods read. Draw paints only
 * the page fragment named by the current box status.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.FormattedText.Layout.Utils;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText.Layout;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables
{
	/// <summary>
	/// Serves as the container its sections measure against (ChildSize) and as an IPaged unit, so
	/// pagination reads its orphan, widow and page-break settings from the properties below.
	/// </summary>
	internal class TableBox : ContainerWithSortedChildren, IContainer, IPaged
	{
		/// <summary>
		/// Margins, borders and padding from the computed style; the collapsed-border resolvers
		/// also read the table's own border sides from it.
		/// </summary>
		private BoxInfo _boxInfo;
		/// <summary>
		/// Border model and spacing; Separate selects the separate model, where Horizontal and
		/// Vertical are the gaps between columns and between rows.
		/// </summary>
		private TableBorder _borders;
		/// <summary>
		/// At most one caption is kept; it is not part of _children but is added to SortedChildren.
		/// </summary>
		private TableCaptionBox _captionBox = null;
		/// <summary>
		/// Four entries indexed by side, each half of a collapsed border width, zero until
		/// UpdateBorderSpace runs; used as the table's edge offset only when borders collapse.
		/// </summary>
		private float[] _borderSpace;
		/// <summary>
		/// Header groups first, then rows and row groups in source order, then footer groups; null
		/// until EnsureChildren runs.
		/// </summary>
		private IList<Box> _children = null;
		/// <summary>
		/// Column boxes from the markup, padded with anonymous columns up to the computed column
		/// count.
		/// </summary>
		private IList<Box> _columns = null;
		/// <summary>
		/// Set only by OnMeasure; Size returns it, so it is empty before the first measure.
		/// </summary>
		private SizeF _size;

		/// <summary>
		/// Pagination defaults used when the style gives no orphans or widows value.
		/// </summary>
		private int _orphans = 2;
		private int _widows = 2;
		private PageBreak _pageBreakBefore;
		private PageBreak _pageBreakAfter;
		/// <summary>
		/// Tables avoid breaking inside unless the style says auto.
		/// </summary>
		private PageBreak _pageBreakInside = PageBreak.Avoid;

		/// <summary>
		/// The caption plus the children in the Box sort order, built once on first access.
		/// </summary>
		private List<Box> _sortedChildren = null;
		/// <summary>
		/// Cached absolute offset; PointF.Empty means not yet computed.
		/// </summary>
		private PointF currentOffset = Point.Empty;

		/// <summary>
		/// The style is read once here; border space starts at zero on every side, so offsets taken
		/// before border resolution hold no collapsed border.
		/// </summary>
		public TableBox(CssXmlElement element, IContainer container, BoxType type, CreateBoxContext context)
			: base(ContentRange.Create(element), container, type, context)
		{
			ICssStyleDeclaration style = ComputedStyle();
			FindBackgroungImage(style);

			_boxInfo = new BoxInfo(style, this);
			_borders = new TableBorder(style);
			_borderSpace = new float[4];
			LoadPaginationValues(style);
		}

		/// <summary>
		/// Height each section may use: the container-derived MaxSize minus the top and bottom
		/// margin plus border and padding, or the collapsed border space. Width is left alone
		/// because DetermineMaxSize already removed the horizontal offsets.
		/// </summary>
		public SizeF ChildSize
		{
			get
			{
				SizeF size = MaxSize;
				SizeF topOffset = CalculateTopLeftOffset();
				SizeF bottomOffset = CalculateRightBottomOffset();
				size.Height -= topOffset.Height + bottomOffset.Height;

				return size;
			}
		}

		public SizeF MaxSize
		{
			get
			{
				return DetermineMaxSize();
			}
		}

		/// <summary>
		/// Starts from the container's ChildSize, lets a positive width property replace the width,
		/// then removes the left and right offsets. Example: a container width of 10000 and a width
		/// of 50% give 10000 * 50 / 100 = 5000, minus the offsets. A width that computes to zero or
		/// less keeps the container width.
		/// </summary>
		private SizeF DetermineMaxSize()
		{
			SizeF maxSize = SizeF.Empty;
			var container = Container;
			if (container != null)
			{
				maxSize = container.ChildSize;
			}

			// Without an element the container size is returned as is, with no offsets removed.
			if (Content?.Element == null)
			{
				return maxSize;
			}

			// Only primitive length values, percentages included, are used; any other width value
			// keeps the container width.
			var widthValue = ComputedStyle().GetPropertyCssValue(StylePropertyNames.WIDTH);
			if (widthValue != null)
			{
				var widthPrimitiveValue = widthValue as CssPrimitiveLengthValue;
				if (widthPrimitiveValue != null)
				{
					float width;
					if (widthPrimitiveValue.PrimitiveType == CssPrimitiveType.Percentage)
					{
						width = (float)Container.ChildSize.Width * widthPrimitiveValue.GetFloatValue(CssPrimitiveType.Percentage);
						width /= 100F;
					}
					else
					{
						// Absolute lengths are read in points and converted to twips.
						width = ((float)widthPrimitiveValue.GetFloatValue(CssPrimitiveType.Pt)).FromPointsToTwips();
					}

					if (width > 0)
					{
						maxSize.Width = width;
					}
				}
			}
			maxSize.Width -= CalculateTopLeftOffset().Width;
			maxSize.Width -= CalculateRightBottomOffset().Width;

			return maxSize;
		}

		#region Children

		public IContainer Parent
		{
			get
			{
				return Container;
			}
		}

		/// <summary>
		/// Builds the section list on first access; later calls return the same list.
		/// </summary>
		public override IList<Box> Children
		{
			get
			{
				EnsureChildren();
				return _children;
			}
		}

		/// <summary>
		/// Reading Children triggers child creation, so the answer never comes from an unbuilt
		/// list.
		/// </summary>
		public override bool HasChildren
		{
			get
			{
				return Children.Count > 0;
			}
		}

		/// <summary>
		/// Sorts the boxes created from the element's children into the table structure.
		/// startSectionCount is the index just past the last header or body entry. Headers go to
		/// index 0 and push it on, rows and row groups go at it and push it on, and footers go at
		/// it without moving it, so later bodies land before them. Example: THEAD, TBODY, TFOOT,
		/// TBODY gives header, body, body, footer. At the end it counts the columns and pads
		/// Columns.
		/// </summary>
		protected virtual void EnsureChildren()
		{
			if (_children != null) return;
			// The field is set before the loop so that the Children calls inside it return this
			// list instead of rebuilding it.
			_children = new List<Box>();
			// An element with no children yields an empty table with no columns.
			if (Content.Element.FirstChild == null) return;

			BoxFromContentCreator creator = BoxFromContentCreator.Create(Content.Element.FirstChild, this, false, Context);

			int startSectionCount = 0;
			// The section child nodes of TABLE elements are TableCaption, THEAD, TFOOT and TBODY elements
			while (creator.MoveNext())
			{
				Box currentBox = creator.Current;
				if (currentBox == null) continue;
				if (currentBox is TableCaptionBox)
				{
					// Only the first caption met at this level is kept; later ones are dropped.
					if (_captionBox == null) _captionBox = (TableCaptionBox)currentBox;
				}
				else if (currentBox is TableHeaderGroupBox)
				{
					Children.Insert(0, currentBox);
					startSectionCount++;
				}
				else if (currentBox is TableFooterGroupBox)
				{
					Children.Insert(startSectionCount, currentBox);
				}
				else if (currentBox is TableColumnBox)
				{
					Columns.Add(currentBox);
				}
				else if (currentBox is TableColumnGroupBox)
				{
					// A column group contributes its child columns, not itself.
					Columns.AddRange(((TableColumnGroupBox)currentBox).Children);
				}
				else if (currentBox is TableRowGroupBox || currentBox is TableRowBox)
				{
					Children.Insert(startSectionCount, currentBox);
					startSectionCount++;
				}
				else
				{
					// Any other box counts as a cell outside a row. It starts an anonymous row,
					// styled from the table, that takes each following box until a section,
					// caption or column box ends it.
					bool canAddRowBox = true;
					TableRowBox currentRow = new TableRowBox(ComputedStyle(), this, Context);
					currentRow.Children.Add(currentBox);
					// Collecting cells in a single row
					while (creator.MoveNext())
					{
						currentBox = creator.Current;
						if (currentBox == null) continue;
						if (currentBox is TableCaptionBox)
						{
							// The caption ends the anonymous row here, and the row is inserted at
							// startSectionCount, like the other rows.
							currentRow.ReEnsureChildren();
							_captionBox = (TableCaptionBox)currentBox;
							Children.Insert(startSectionCount, currentRow);
							startSectionCount++;
							canAddRowBox = false;
							break;
						}
						if (currentBox is TableHeaderGroupBox)
						{
							currentRow.ReEnsureChildren();
							Children.Insert(startSectionCount, currentRow);
							startSectionCount++;
							canAddRowBox = false;
							Children.Insert(0, currentBox);
							startSectionCount++;
							break;
						}
						if (currentBox is TableFooterGroupBox)
						{
							currentRow.ReEnsureChildren();
							Children.Insert(startSectionCount, currentRow);
							startSectionCount++;
							canAddRowBox = false;
							Children.Insert(startSectionCount, currentBox);
							break;
						}
						// A column box ends the anonymous row but leaves canAddRowBox true, so the
						// row is still inserted after the loop.
						if (currentBox is TableColumnBox)
						{
							Columns.Add(currentBox);
							break;
						}
						if (currentBox is TableRowGroupBox || currentBox is TableRowBox)
						{
							currentRow.ReEnsureChildren();
							Children.Insert(startSectionCount, currentRow);
							startSectionCount++;
							canAddRowBox = false;
							Children.Insert(startSectionCount, currentBox);
							startSectionCount++;
							break;
						}
						currentRow.Children.Add(currentBox);
					}
					// Reached when the boxes ran out or a column box ended the row.
					if (canAddRowBox)
					{
						currentRow.ReEnsureChildren();
						Children.Insert(startSectionCount, currentRow);
						startSectionCount++;
					}
				}
			}

			// Determine column number
			int columnsNum = 0;
			// The first row's colspans give the starting count; with table-layout fixed this is
			// the final count.
			TableRowBox firstRow = FirstRow(this);
			if (firstRow != null)
			{
				foreach (TableCellBox cell in firstRow.Children)
					columnsNum += cell.ColSpan;
			}
			string layout = ComputedStyle().GetPropertyValue(StylePropertyNames.TABLE_LAYOUT);
			if (!"fixed".Equals(layout, StringComparison.InvariantCultureIgnoreCase))
			{
				// Calculate the actual number of column according to the scenario when containing
				// a cell that row span more than 1 row
				int rowsNum = RowIndex(this, LastRow(this)) + 1;
				// Each queue entry is (rows still covered, colspan) for a cell with a rowspan
				// above 1, and a covered row adds that colspan before its own cells. Example: row
				// 0 has a cell with colspan 1 and rowspan 2 plus a cell with colspan 2, giving 3
				// and queue entry (1,1). Row 1 has one cell with colspan 2, plus 1 from the queue,
				// giving 3 again. Entries that reach zero stay in the list but add nothing.
				List<KeyValuePair<int, int>> queue = new List<KeyValuePair<int, int>>();
				for (int i = 0; i < rowsNum; i++)
				{
					TableRowBox row = RowByIndex(this, i);
					if (row != null)
					{
						int curColumnsNum = 0;
						// Use queue to recore the colspan in the row which have rowspan property
						for (int j = 0; j < queue.Count; j++)
						{
							if (queue[j].Key > 0)
							{
								curColumnsNum += queue[j].Value;
								queue[j] = new KeyValuePair<int, int>(queue[j].Key - 1, queue[j].Value);
							}
						}
						// For the new cells, the row colmun count is determined to be the sum of the cell colspan
						foreach (TableCellBox cell in row.Children)
						{
							curColumnsNum += cell.ColSpan;
							if (cell.RowSpan > 1)
							{
								int colSpan = cell.ColSpan;
								int rowSpan = cell.RowSpan - 1;
								queue.Add(new KeyValuePair<int, int>(rowSpan, colSpan));
							}
						}
						// The widest row, counting the columns covered from rows above, sets the
						// column count.
						columnsNum = Math.Max(curColumnsNum, columnsNum);
					}
				}
			}

			// Only missing columns are added as anonymous column boxes; extra columns from the
			// markup are kept.
			while (Columns.Count < columnsNum)
			{
				Columns.Add(new TableColumnBox(this, Context));
			}
		}
		#endregion

		#region Measure
		/// <summary>
		/// Width the column layout may use: the MaxSize width when no width is set, a percentage of
		/// the container's child width, -1 for auto, or the length in twips, never above the
		/// MaxSize width. Example: a container width of 8000 and 50% give 4000, cut to 3000 if the
		/// MaxSize width is 3000.
		/// </summary>
		internal float ContentWidth
		{
			get
			{
				float contentWidth = MaxSize.Width;
				float columnsWidth = contentWidth;
				ICssValue width = ComputedStyle().GetPropertyCssValue(StylePropertyNames.WIDTH);
				if (width == null)
				{
					return columnsWidth;
				}
				if (((CssPrimitiveValue)width).PrimitiveType == CssPrimitiveType.Percentage)
				{
					columnsWidth = (float)Container.ChildSize.Width * ((CssPrimitiveValue)width).GetFloatValue(CssPrimitiveType.Percentage);
					columnsWidth /= 100F;
				}
				else if ("auto".Equals(width.CssText, StringComparison.InvariantCultureIgnoreCase))
				{
					// -1 marks an auto width for the caller; the clamp below leaves it as is for
					// any nonnegative MaxSize width.
					columnsWidth = -1;
				}
				else
				{
					columnsWidth = ((CssPrimitiveValue)width).ToTwips();
				}
				if (contentWidth < columnsWidth)
					columnsWidth = contentWidth;
				return columnsWidth;
			}
		}

		/// <summary>
		/// Unlike CalculateTopLeftOffset, this always subtracts border and padding as well as
		/// margins, whatever the border model.
		/// </summary>
		internal float ContainingBlockWidth
		{
			get
			{
				return Container.ChildSize.Width
				   - (_boxInfo.MarginWidths[LayoutConsts.Left]
				   + _boxInfo.MarginWidths[LayoutConsts.Right]
				   + _boxInfo.BorderWidths[LayoutConsts.Left]
				   + _boxInfo.BorderWidths[LayoutConsts.Right]
				   + _boxInfo.PaddingWidths[LayoutConsts.Left]
				   + _boxInfo.PaddingWidths[LayoutConsts.Right]);
			}
		}

		/// <summary>
		/// True only when a width property exists and is not auto.
		/// </summary>
		internal bool HasDefinedContentWidth
		{
			get
			{
				ICssValue width = ComputedStyle().GetPropertyCssValue(StylePropertyNames.WIDTH);
				return width != null && !"auto".Equals(width.CssText, StringComparison.InvariantCultureIgnoreCase);
			}
		}

		internal TableBorder Borders
		{
			get
			{
				return _borders;
			}
		}

		/// <summary>
		/// Created on first use so that EnsureChildren and the border resolvers can add to it.
		/// </summary>
		internal IList<Box> Columns
		{
			get
			{
				if (_columns == null) _columns = new List<Box>();
				return _columns;
			}
		}

		public override bool ForceToSplit(float maxHeight)
		{
			foreach (var box in Children)
				return box.ForceToSplit(maxHeight);

			return false;
		}

		/// <summary>
		/// With children, reserves the top offset plus one vertical spacing before handing off to
		/// the three-argument overload. If that does not fit in the remaining height, pos comes
		/// back unchanged and nothing is placed. Example: available 1000, pos 950 and an offset of
		/// 60 give 60 &gt;= 50, so 950 is returned. An empty table uses the base measure.
		/// </summary>
		internal override float Measure(float availableHeight, float pos)
		{
			if (HasChildren)
			{
				float verticalSpacing = 0.0f;
				if (Borders.Separate)
				{
					verticalSpacing = Borders.Vertical;
				}

				SizeF topLeftOffset = CalculateTopLeftOffset();
				topLeftOffset.Height += verticalSpacing;
				if (topLeftOffset.Height >= availableHeight - pos) return pos;
				pos += topLeftOffset.Height;
				return Measure(availableHeight, pos, verticalSpacing);
			}
			else
			{
				return base.Measure(availableHeight, pos);
			}
		}

		/// <summary>
		/// Left and top space before the sections. With separate borders it is margin plus padding
		/// plus border; with collapsed borders it is margin plus _borderSpace, which holds half of
		/// the winning edge border. Example: a top margin of 100 and a collapsed top border of 40
		/// give 100 + 20 = 120. An empty box info gives zero.
		/// </summary>
		internal SizeF CalculateTopLeftOffset()
		{
			if (_boxInfo.IsEmpty)
			{
				return SizeF.Empty;
			}

			SizeF offset = SizeF.Empty;

			offset.Width += _boxInfo.MarginWidths[LayoutConsts.Left];
			offset.Height += _boxInfo.MarginWidths[LayoutConsts.Top];
			if (Borders.Separate)
			{
				offset.Width += _boxInfo.PaddingWidths[LayoutConsts.Left];
				offset.Height += _boxInfo.PaddingWidths[LayoutConsts.Top];
				offset.Width += _boxInfo.BorderWidths[LayoutConsts.Left];
				offset.Height += _boxInfo.BorderWidths[LayoutConsts.Top];
			}
			else
			{
				offset.Width += _borderSpace[LayoutConsts.Left];
				offset.Height += _borderSpace[LayoutConsts.Top];
			}

			return offset;
		}

		/// <summary>
		/// Same rule as CalculateTopLeftOffset, applied to the right and bottom sides.
		/// </summary>
		internal SizeF CalculateRightBottomOffset()
		{
			if (_boxInfo.IsEmpty)
			{
				return SizeF.Empty;
			}

			SizeF offset = SizeF.Empty;

			offset.Width += _boxInfo.MarginWidths[LayoutConsts.Right];
			offset.Height += _boxInfo.MarginWidths[LayoutConsts.Bottom];
			if (Borders.Separate)
			{
				offset.Width += _boxInfo.PaddingWidths[LayoutConsts.Right];
				offset.Height += _boxInfo.PaddingWidths[LayoutConsts.Bottom];
				offset.Width += _boxInfo.BorderWidths[LayoutConsts.Right];
				offset.Height += _boxInfo.BorderWidths[LayoutConsts.Bottom];
			}
			else
			{
				offset.Width += _borderSpace[LayoutConsts.Right];
				offset.Height += _borderSpace[LayoutConsts.Bottom];
			}

			return offset;
		}

		/// <summary>
		/// Column widths come from LayoutManager before any section is measured. The method then
		/// stacks a top caption, each section with vSpace before, between and after, and a bottom
		/// caption, and gives every column the height of the section area. Example: top offset 100,
		/// vSpace 30, sections 200 and 300 tall: they sit at 130 and 360, tableBottom becomes 660 +
		/// 30 = 690, and columns get 690 - 100 = 590.
		/// </summary>
		protected override SizeF OnMeasure(SizeF maxSize)
		{
			EnsureChildren();
			float tableBottom = 0.0f;
			float tableWidth = 0.0f;

			string layout = ComputedStyle().GetPropertyValue(StylePropertyNames.TABLE_LAYOUT);
			if ("fixed".Equals(layout, StringComparison.InvariantCultureIgnoreCase))
			{
				tableWidth = LayoutManager.LayoutFixedTable(this);
			}
			else
			{
				tableWidth = LayoutManager.LayoutAutomaticTable(this);
			}

			SizeF topLeftOffset = CalculateTopLeftOffset();
			SizeF rightBottomOffset = CalculateRightBottomOffset();
			// tableheight is the running y position; tableWidth2 is the x at which every section
			// and the column run start.
			float tableheight = topLeftOffset.Height;
			float tableWidth2 = topLeftOffset.Width;

			bool moveCaptionOnTheBottom = false;
			if (_captionBox != null)
			{
				string side = _captionBox.ComputedStyle().GetPropertyValue(StylePropertyNames.CAPTION_SIDE);
				if ("bottom".Equals(side, StringComparison.InvariantCultureIgnoreCase))
				{
					moveCaptionOnTheBottom = true;
				}

				if (!moveCaptionOnTheBottom)
				{
					SizeF maxCaptionSize = new SizeF(tableWidth, maxSize.Height);
					SizeF asze = _captionBox.Measure(maxCaptionSize);
					_captionBox.Location = new PointF(tableWidth2, tableheight);
					tableheight = tableheight + asze.Height;
					tableBottom = tableheight;
					// A top caption replaces the width from LayoutManager with its own right edge;
					// sections below can still widen it.
					tableWidth = _captionBox.Location.X + _captionBox.Size.Width;
				}
			}

			// Top of the section area, below any top caption and before the first spacing; columns
			// start here.
			float absoluteTableHeight = tableheight;

			float vSpace = 0.0f;
			float hSpace = 0.0f;
			if (_borders.Separate)
			{
				vSpace = _borders.Vertical;
				hSpace = _borders.Horizontal;
			}

			tableheight += vSpace;
			foreach (var child in Children)
			{
				// Each section is measured against ChildSize at the origin, then placed at the
				// running y.
				child.Location = PointF.Empty;
				child.Measure(ChildSize);
				child.Location = new PointF(tableWidth2, tableheight);
				tableBottom = Math.Max(tableheight + child.Size.Height, tableBottom);
				tableWidth = Math.Max(tableWidth2 + child.Size.Width, tableWidth);
				tableheight += child.Size.Height + vSpace;
			}
			tableBottom += vSpace;
			// Bottom of the section area including the trailing spacing. Together with
			// absoluteTableHeight it sets the column height; the two names differ only in letter
			// case.
			float absoluteTableheight = tableBottom;

			// A bottom caption goes at the running y, which already includes the trailing vSpace,
			// and its height is added to the table bottom.
			if (moveCaptionOnTheBottom)
			{
				SizeF maxCaptionSize = new SizeF(tableWidth, maxSize.Height);
				SizeF asze = _captionBox.Measure(maxCaptionSize);
				_captionBox.Location = new PointF(tableWidth2, tableheight);
				tableBottom += asze.Height;
				tableWidth = Math.Max(_captionBox.Location.X + _captionBox.Size.Width, tableWidth);
			}

			// Columns sit side by side from the left offset, with hSpace before the first one and
			// after each column width.
			float columnX = tableWidth2 + hSpace;
			foreach (TableColumnBox column in Columns)
			{
				column.Location = new PointF(columnX, absoluteTableHeight);
				column.SetHeight(absoluteTableheight - absoluteTableHeight);
				columnX += column.Width + hSpace;
			}

			// The final size adds the right and bottom offsets; the left and top ones are already
			// inside the positions.
			_size = new SizeF(tableWidth + rightBottomOffset.Width, tableBottom + rightBottomOffset.Height);
			return _size;

		}

		public override SizeF Size
		{
			get
			{
				return _size;
			}
		}
		#endregion

		/// <summary>
		/// Draws only the part of the table that the current box status covers, in the table's own
		/// coordinates. The background rectangle is cut to this page's fragment and the margins are
		/// taken off it, then children, separate borders and the caption are drawn. The status on
		/// content is swapped for each paged child and restored before returning.
		/// </summary>
		public override void Draw(Drawing.GraphicsRenderContext context, IBoxStatusContext content)
		{
			if (content.CurrentBoxStatus.LayoutStatus == BoxLayoutStatus.Complete ||
				content.CurrentBoxStatus.LayoutStatus == BoxLayoutStatus.None)
			{//skip block with no layout (e.g. split visible on the previous page because of orphans)
				return;
			}

			RectangleF absoluteRect = new RectangleF(Location, Size);
			context.Canvas.PushState();
			// After this translation all drawing below is relative to the table's top-left corner.
			context.Canvas.Transform = context.Canvas.Transform.Translate(absoluteRect.Location.X, absoluteRect.Location.Y, Drawing.MatrixOrderEx.Prepend);

			ICssStyleDeclaration style = ComputedStyle();
			ICssValue backgroundColor = style.GetPropertyCssValue(StylePropertyNames.BACKGROUND_COLOR);
			Color color = Color.Transparent;
			if (backgroundColor != null)
			{
				color = ContainingBlock.ColorFromCss(backgroundColor);
			}

			bool startsOnSamePage = true;
			bool endsOnSamePage = true;
			BoxStatus boxStatus = content.CurrentBoxStatus;

			// Split state is checked only when there is something sorted to draw; otherwise the
			// table counts as starting and ending on this page.
			if (SortedChildren.Count > 0)
			{
				if (!DrawingHelper.IsFirstBoxInRange(this, boxStatus)) startsOnSamePage = false;
				if (!DrawingHelper.IsLastBoxInRange(boxStatus)) endsOnSamePage = false;
			}

			RectangleF backgroundRect = new RectangleF(0, 0, Size.Width, Size.Height);
			// When the fragment starts mid-table, the first drawn box's y is summed through its
			// containers up to this table. Example: a row at y 50 inside a group at y 200 gives
			// 250, so the background starts 250 lower and is 250 shorter.
			if (!startsOnSamePage)
			{
				Box firstBoxHandled = DrawingHelper.FirstBoxHandled(this, boxStatus);
				float firstBoxHandledY = firstBoxHandled.Location.Y;
				var parent = firstBoxHandled.Container as Box;
				while (parent != null)
				{
					if (parent == this) break;
					firstBoxHandledY += parent.Location.Y;
					parent = parent.Container as Box;
				}

				backgroundRect.Y += firstBoxHandledY;
				backgroundRect.Height -= firstBoxHandledY;
			}
			// Likewise the last drawn box's bottom, in table coordinates, shortens the rectangle
			// so it ends there.
			if (!endsOnSamePage)
			{
				Box lastBoxHandled = DrawingHelper.LastBoxHandled(this, boxStatus);
				float lastBoxHandledBottom = lastBoxHandled.Location.Y;

				lastBoxHandledBottom += lastBoxHandled.Size.Height;

				var parent = lastBoxHandled.Container as Box;
				while (parent != null)
				{
					if (parent == this) break;
					lastBoxHandledBottom += parent.Location.Y;
					parent = parent.Container as Box;
				}
				backgroundRect.Height -= (Size.Height - lastBoxHandledBottom);
			}

			// Margins come off the background, with the top and bottom margins taken only on the
			// page where the table starts or ends.
			if (!_boxInfo.IsEmpty)
			{
				backgroundRect.X += _boxInfo.MarginWidths[LayoutConsts.Left];
				backgroundRect.Y += startsOnSamePage ? _boxInfo.MarginWidths[LayoutConsts.Top] : 0;
				backgroundRect.Width -= (_boxInfo.MarginWidths[LayoutConsts.Right] + _boxInfo.MarginWidths[LayoutConsts.Left]);
				backgroundRect.Height -= ((endsOnSamePage ? _boxInfo.MarginWidths[LayoutConsts.Bottom] : 0)
					+ (startsOnSamePage ? _boxInfo.MarginWidths[LayoutConsts.Top] : 0));
			}

			// A background image takes precedence over the background color.
			if (!String.IsNullOrEmpty(BackgroundImage))
			{
				var imageLocator = Context.ImageService;

				BackgroundRepeatOption repeatMode = TextHelper.ParseBackgroundRepeat(style.GetPropertyCssValue(StylePropertyNames.BACKGROUND_REPEAT).CssText);
				GraphicalUtils.FillBackground(DrawingHelper.GetImage(imageLocator, BackgroundImage), context.Canvas, backgroundRect, repeatMode, null, null);
			}
			else if (color.A != Color.Transparent.A)
			{
				using (var brush = context.Canvas.CreateSolidBrush(color))
					context.Canvas.FillRectangle(brush, backgroundRect);
			}


			// Paged children take the child states in order, with childCounter pointing at the
			// next unused one. Other children are drawn in full when their index lies between the
			// status start and end positions, or from the start position on when the status is
			// All.
			int childCounter = 0;
			for (int i = 0; i < SortedChildren.Count; ++i)
			{
				IPaged iPaged = SortedChildren[i] as IPaged;
				if (iPaged != null && boxStatus.HasChildren && boxStatus.ChildStates.Count > childCounter)
				{
					content.CurrentBoxStatus = content.CurrentBoxStatus.ChildStates[childCounter];
					((Box)iPaged).Draw(context, content);
					childCounter++;
					content.CurrentBoxStatus = boxStatus;
				}
				else if (i >= boxStatus.StartPosition)
				{
					if (i <= boxStatus.EndPosition || boxStatus.LayoutStatus == BoxLayoutStatus.All)
					{
						// Non-paged children get a fresh context whose status covers everything,
						// so they draw completely.
						var simpleContext = new SimpleBoxStatusContext
						{
							CurrentBoxStatus = new BoxStatus(0, -1, int.MaxValue, BoxLayoutStatus.All),
							CurrentPageNumber = content.CurrentPageNumber
						};
						SortedChildren[i].Draw(context, simpleContext);
					}
				}
			}

			// Table borders are drawn here only in the separate model, on the clipped background
			// rectangle, passing whether the fragment starts and ends on this page.
			if (_borders.Separate)
			{
				DrawBordersManager borderManager = new DrawBordersManager(_boxInfo, backgroundRect, context.Canvas, startsOnSamePage, endsOnSamePage);
				borderManager.ProcessDrawBorders();
			}

			if (_captionBox != null)
			{
				_captionBox.Draw(context, content);
			}

			// Restores the status the caller passed in, then the canvas state pushed above.
			content.CurrentBoxStatus = boxStatus;
			context.Canvas.PopState();
		}

		/// <summary>
		/// Follows the first child down through row groups to a row. Returns null for an empty
		/// container or when the first child is neither a row nor a group.
		/// </summary>
		internal static TableRowBox FirstRow(IContainer box)
		{
			if (box.Children.Count > 0)
			{
				Box unknown = box.Children[0];
				if (unknown is TableRowBox)
				{
					return unknown as TableRowBox;
				}
				else if (unknown is TableRowGroupBox)
				{
					return FirstRow((TableRowGroupBox)unknown);
				}
			}

			return null;
		}

		/// <summary>
		/// Mirror of FirstRow, using the last child.
		/// </summary>
		internal static TableRowBox LastRow(IContainer box)
		{
			if (box.Children.Count > 0)
			{
				Box unknown = box.Children[box.Children.Count - 1];
				if (unknown is TableRowBox)
				{
					return unknown as TableRowBox;
				}
				else if (unknown is TableRowGroupBox)
				{
					return LastRow((TableRowGroupBox)unknown);
				}
			}

			return null;
		}

		/// <summary>
		/// Height of count consecutive rows starting at row. Each row adds its cell height; every
		/// row after the first also adds the spacing and its top half border, and every row before
		/// the last adds its bottom half border. Example: rows of 100 and 120, spacing 10, a first
		/// bottom half of 4 and a second top half of 3 give 100 + 4 + 120 + 10 + 3 = 237. Missing
		/// rows add nothing.
		/// </summary>
		internal static float RowHeightByIndex(IContainer box, TableRowBox row, int count, float verticalSpacing)
		{
			if (box == null || row == null || count <= 0)
			{
				return 0f;
			}

			float height = 0f;
			int start = RowIndex(box, row);
			for (int i = start; i < start + count; i++)
			{
				TableRowBox r = RowByIndex(box, i);
				if (r != null)
				{
					height += r.CellHeight;
					if (i > start)
					{
						height += verticalSpacing + r.TopHalfBorder;
					}
					if (i < start + count - 1)
					{
						height += r.BottomHalfBorder;
					}
				}
			}

			return height;
		}

		/// <summary>
		/// In RowByIndex and RowIndex, rows are numbered consecutively across top-level rows and
		/// the rows of groups. A group child that is not a row is never skipped, and the
		/// inner loop does not advance past it.
		/// </summary>
		internal static TableRowBox RowByIndex(IContainer box, int index)
		{
			// Returns null when index is past the last row.
			int i = 0;
			int rowNumber = 0;
			while (box.Children.Count > i)
			{
				Box unknown = box.Children[i];
				if ((object)unknown is TableRowBox)
				{
					TableRowBox row = unknown as TableRowBox;
					if (rowNumber == index)
					{
						return row;
					}
					else
					{
						i++;
						rowNumber++;
					}
				}
				else if ((object)unknown is TableRowGroupBox)
				{
					TableRowGroupBox group = unknown as TableRowGroupBox;
					int j = 0;
					while (group.Children.Count > j)
					{
						Box unknown2 = group.Children[j] as Box;
						if ((object)unknown2 is TableRowBox)
						{
							TableRowBox row = (TableRowBox)unknown2;
							if (rowNumber == index)
							{
								return row;
							}
							else
							{
								j++;
								rowNumber++;
							}
						}
					}
					i++;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns 0 when the row is not found, the same value as for the first row.
		/// </summary>
		internal static int RowIndex(IContainer box, TableRowBox row)
		{
			int i = 0;
			int rowNumber = 0;
			while (box.Children.Count > i)
			{
				Box unknown = box.Children[i];
				if ((object)unknown is TableRowBox)
				{
					if ((object)unknown == row)
					{
						return rowNumber;
					}
					else
					{
						i++;
						rowNumber++;
					}

				}
				else if ((object)unknown is TableRowGroupBox)
				{
					TableRowGroupBox group = unknown as TableRowGroupBox;
					int j = 0;
					while (group.Children.Count > j)
					{
						Box unknown2 = group.Children[j] as Box;
						if ((object)unknown2 is TableRowBox)
						{
							if ((object)unknown2 == row)
							{
								return rowNumber;
							}
							else
							{
								j++;
								rowNumber++;
							}
						}
					}
					i++;
				}
			}

			return 0;
		}

		/// <summary>
		/// Resolves the left and right collapsed borders of every non-empty cell, then runs the
		/// horizontal pass. Rows are flattened from top-level rows and group children. At the
		/// table's outer edge the table, column, row and cell compete; inside, only the column and
		/// cell. The strict &gt; comparisons mean ties keep the inner element: cell over row over
		/// column over table. A winning border overwrites the cell's style, color and width, and
		/// the cell's offsets are recalculated.
		/// </summary>
		internal void ResolveVerticalCollapseBorders()
		{
			ArrayList rows = new ArrayList();
			foreach (Box element in Children)
			{
				if (element is TableRowBox)
				{
					rows.Add(element);
				}
				else if (element is TableRowGroupBox)
				{
					foreach (Box groupElement in ((TableRowGroupBox)element).Children)
					{
						rows.Add(groupElement);
					}
				}
			}

			for (int i = 0; i < rows.Count; i++)
			{
				TableRowBox row = rows[i] as TableRowBox;
				for (int j = 0; j < row.Children.Count; j++)
				{
					TableCellBox cell = row.Children[j] as TableCellBox;
					if (cell.BoxInfo.IsEmpty)
					{
						continue;
					}

					// Columns must already hold an entry for every column index a cell uses.
					TableColumnBox column = Columns[cell.ColumnIndex] as TableColumnBox;
					TableElementBorder leftCellBorder = new TableElementBorder(cell.BoxInfo, BoxSide.Left);
					TableElementBorder leftColumnBorder = new TableElementBorder(column.BoxInfo, BoxSide.Left);

					// Left handling
					if (cell.ColumnIndex == 0)
					{
						TableElementBorder leftTableBorder = new TableElementBorder(this._boxInfo, BoxSide.Left);
						if (leftTableBorder > leftColumnBorder)
						{
							leftColumnBorder = leftTableBorder;
						}
						TableElementBorder leftRowBorder = new TableElementBorder(row.BoxInfo, BoxSide.Left);
						if (leftColumnBorder > leftRowBorder)
						{
							leftRowBorder = leftColumnBorder;
						}
						if (leftRowBorder > leftCellBorder)
						{
							leftCellBorder = leftRowBorder;
							cell.BoxInfo.BorderStyles[LayoutConsts.Left] = leftRowBorder.Style;
							cell.BoxInfo.BorderColors[LayoutConsts.Left] = leftRowBorder.Color;
							cell.BoxInfo.BorderWidths[LayoutConsts.Left] = leftRowBorder.Width;
							cell.RecalculateOffsets();
						}
						// The resolved left edge also sets the table's left border space in the
						// collapsed model, and half its width becomes the column's left half
						// border.
						UpdateBorderSpace(leftCellBorder.Width, BoxSide.Left);
						column.LeftHalfBorder = Math.Max(column.LeftHalfBorder, cell.BoxInfo.BorderWidths[LayoutConsts.Left] / 2);
					}
					else
					{
						// Table column and row border should not be drawn, when separate borders is not set
						// But we can update border spaces according to them
						if (leftColumnBorder > leftCellBorder)
						{
							cell.BoxInfo.BorderStyles[LayoutConsts.Left] = leftColumnBorder.Style;
							cell.BoxInfo.BorderColors[LayoutConsts.Left] = leftColumnBorder.Color;
							cell.BoxInfo.BorderWidths[LayoutConsts.Left] = leftColumnBorder.Width;
							cell.RecalculateOffsets();
						}
						// Interior edges are shared: half the cell's left border goes to the
						// previous column's right side and to this column's left side.
						TableColumnBox nextColumn = Columns[cell.ColumnIndex - 1] as TableColumnBox;
						if (nextColumn != null)
						{
							nextColumn.RightHalfBorder = Math.Max(nextColumn.RightHalfBorder, cell.BoxInfo.BorderWidths[LayoutConsts.Left] / 2);
						}
						column.LeftHalfBorder = Math.Max(column.LeftHalfBorder, cell.BoxInfo.BorderWidths[LayoutConsts.Left] / 2);
					}

					// Right handling
					if (cell.ColSpan > 1)
					{
						// For a spanning cell the right edge belongs to the last spanned column.
						// Example: column index 1 and colspan 3 use column 3.
						column = Columns[cell.ColumnIndex + cell.ColSpan - 1] as TableColumnBox;
					}
					TableElementBorder rightCellBorder = new TableElementBorder(cell.BoxInfo, BoxSide.Right);
					TableElementBorder rightColumnBorder = new TableElementBorder(column.BoxInfo, BoxSide.Right);
					// True when the last spanned column is the table's last column.
					if (cell.ColumnIndex + cell.ColSpan - 1 >= Columns.Count - 1)
					{
						TableElementBorder rightTableBorder = new TableElementBorder(this._boxInfo, BoxSide.Right);

						if (rightTableBorder > rightColumnBorder)
						{
							rightColumnBorder = rightTableBorder;
						}
						TableElementBorder rightRowBorder = new TableElementBorder(row.BoxInfo, BoxSide.Right);
						if (rightColumnBorder > rightRowBorder)
						{
							rightRowBorder = rightColumnBorder;
						}
						if (rightRowBorder > rightCellBorder)
						{
							rightCellBorder = rightRowBorder;
							cell.BoxInfo.BorderStyles[LayoutConsts.Right] = rightRowBorder.Style;
							cell.BoxInfo.BorderColors[LayoutConsts.Right] = rightRowBorder.Color;
							cell.BoxInfo.BorderWidths[LayoutConsts.Right] = rightRowBorder.Width;
							cell.RecalculateOffsets();
						}
						UpdateBorderSpace(rightCellBorder.Width, BoxSide.Right);
						column.RightHalfBorder = Math.Max(column.RightHalfBorder, cell.BoxInfo.BorderWidths[LayoutConsts.Right] / 2);
					}
					else
					{
						if (rightColumnBorder > rightCellBorder)
						{
							cell.BoxInfo.BorderStyles[LayoutConsts.Right] = rightColumnBorder.Style;
							cell.BoxInfo.BorderColors[LayoutConsts.Right] = rightColumnBorder.Color;
							cell.BoxInfo.BorderWidths[LayoutConsts.Right] = rightColumnBorder.Width;
							cell.RecalculateOffsets();
						}
						// Set right border width of the corresponding right columns
						TableColumnBox nextColumn = Columns[cell.ColumnIndex + cell.ColSpan] as TableColumnBox;
						// The column just after the span gets half this border on its left side.
						if (nextColumn != null)
						{
							nextColumn.LeftHalfBorder = Math.Max(nextColumn.LeftHalfBorder, cell.BoxInfo.BorderWidths[LayoutConsts.Right] / 2);
						}

						column.RightHalfBorder = Math.Max(column.RightHalfBorder, cell.BoxInfo.BorderWidths[LayoutConsts.Right] / 2);
					}
				}
			}

			ResolveHorizontalCollapseBorders();
		}

		/// <summary>
		/// Applies the same precedence to top and bottom edges, with rows in place of columns. At
		/// the first row, and at the bottom of the last row, the table, the cell's starting column,
		/// the row and the cell compete. Interior edges only store half of the cell border in the
		/// adjoining rows' TopHalfBorder and BottomHalfBorder, leaving the cell unchanged.
		/// </summary>
		internal void ResolveHorizontalCollapseBorders()
		{
			ArrayList rows = new ArrayList();
			foreach (Box element in Children)
			{
				if (element is TableRowBox)
				{
					rows.Add(element);
				}
				else if (element is TableRowGroupBox)
				{
					foreach (Box groupElement in ((TableRowGroupBox)element).Children)
					{
						rows.Add(groupElement);
					}
				}
			}

			for (int i = 0; i < rows.Count; i++)
			{
				TableRowBox row = rows[i] as TableRowBox;
				for (int j = 0; j < row.Children.Count; j++)
				{
					TableCellBox cell = row.Children[j] as TableCellBox;
					if (cell.BoxInfo.IsEmpty)
					{
						continue;
					}

					TableColumnBox column = Columns[cell.ColumnIndex] as TableColumnBox;
					TableElementBorder topCellBorder = new TableElementBorder(cell.BoxInfo, BoxSide.Top);

					// Top handling
					if (i == 0)
					{
						TableElementBorder topTableBorder = new TableElementBorder(this._boxInfo, BoxSide.Top);
						TableElementBorder topColumnBorder = new TableElementBorder(column.BoxInfo, BoxSide.Top);
						if (topTableBorder > topColumnBorder)
						{
							topColumnBorder = topTableBorder;
						}
						TableElementBorder topRowBorder = new TableElementBorder(row.BoxInfo, BoxSide.Top);
						if (topColumnBorder > topRowBorder)
						{
							topRowBorder = topColumnBorder;
						}
						if (topRowBorder > topCellBorder)
						{
							topCellBorder = topRowBorder;
							cell.BoxInfo.BorderStyles[LayoutConsts.Top] = topRowBorder.Style;
							cell.BoxInfo.BorderColors[LayoutConsts.Top] = topRowBorder.Color;
							cell.BoxInfo.BorderWidths[LayoutConsts.Top] = topRowBorder.Width;
							cell.RecalculateOffsets();
						}
						UpdateBorderSpace(topCellBorder.Width, BoxSide.Top);
						row.TopHalfBorder = Math.Max(row.TopHalfBorder, cell.BoxInfo.BorderWidths[LayoutConsts.Top] / 2);
					}
					else
					{
						// For a row after the first, half the cell's top border is shared with the
						// previous row's bottom.
						TableRowBox prevRow = rows[i - 1] as TableRowBox;
						if (prevRow != null)
						{
							prevRow.BottomHalfBorder = Math.Max(prevRow.BottomHalfBorder, cell.BoxInfo.BorderWidths[LayoutConsts.Top] / 2);
						}
						row.TopHalfBorder = Math.Max(row.TopHalfBorder, cell.BoxInfo.BorderWidths[LayoutConsts.Top] / 2);
					}

					// Bottom handling
					TableRowBox tempRow = row;
					if (cell.RowSpan > 1)
					{
						// A spanning cell's bottom edge belongs to the last spanned row, clamped
						// to the last row. Example: i 2, rowspan 3 and six rows give rows[4].
						row = rows[Math.Min(i + cell.RowSpan, rows.Count) - 1] as TableRowBox;
					}
					TableElementBorder bottomCellBorder = new TableElementBorder(cell.BoxInfo, BoxSide.Bottom);
					// True when the span reaches the last row.
					if (i + cell.RowSpan - 1 >= rows.Count - 1)
					{
						TableElementBorder bottomTableBorder = new TableElementBorder(this._boxInfo, BoxSide.Bottom);
						TableElementBorder bottomColumnBorder = new TableElementBorder(column.BoxInfo, BoxSide.Bottom);
						if (bottomTableBorder > bottomColumnBorder)
						{
							bottomColumnBorder = bottomTableBorder;
						}
						TableElementBorder bottomRowBorder = new TableElementBorder(row.BoxInfo, BoxSide.Bottom);
						if (bottomColumnBorder > bottomRowBorder)
						{
							bottomRowBorder = bottomColumnBorder;
						}
						if (bottomRowBorder > bottomCellBorder)
						{
							bottomCellBorder = bottomRowBorder;
							cell.BoxInfo.BorderStyles[LayoutConsts.Bottom] = bottomRowBorder.Style;
							cell.BoxInfo.BorderColors[LayoutConsts.Bottom] = bottomRowBorder.Color;
							cell.BoxInfo.BorderWidths[LayoutConsts.Bottom] = bottomRowBorder.Width;
							cell.RecalculateOffsets();
						}
						UpdateBorderSpace(bottomCellBorder.Width, BoxSide.Bottom);
						row.BottomHalfBorder = Math.Max(row.BottomHalfBorder, cell.BoxInfo.BorderWidths[LayoutConsts.Bottom] / 2);
					}
					else
					{
						// The row just below the span gets half this border at its top.
						TableRowBox nextRow = rows[i + cell.RowSpan] as TableRowBox;
						if (nextRow != null)
						{
							nextRow.TopHalfBorder = Math.Max(nextRow.TopHalfBorder, cell.BoxInfo.BorderWidths[LayoutConsts.Bottom] / 2);
						}
						row.BottomHalfBorder = Math.Max(row.BottomHalfBorder, cell.BoxInfo.BorderWidths[LayoutConsts.Bottom] / 2);
					}
					// Restores the row for the next cell of the same row.
					row = tempRow;
				}
			}
		}

		/// <summary>
		/// Sum of the columns' minimum widths; it reads _columns directly, so Children must have
		/// been built first.
		/// </summary>
		public override float MinimumContentWidth
		{
			get
			{
				float minimumWidth = 0;
				foreach (TableColumnBox columnBox in _columns)
				{
					minimumWidth += columnBox.MinimumContentWidth;
				}
				return minimumWidth;
			}
		}

		/// <summary>
		/// Sum of the columns' maximum widths, with the same precondition as MinimumContentWidth.
		/// </summary>
		public override float MaximumContentWidth
		{
			get
			{
				return _columns.Sum(c => c.MaximumContentWidth);
			}
		}

		public int OrphanMinimum
		{
			get
			{
				return _orphans;
			}
		}

		public int WidowMinimum
		{
			get
			{
				return _widows;
			}
		}

		public bool ContentCanOverflow
		{
			get
			{
				return false;
			}
		}

		public PageBreak PageBreakBefore
		{
			get
			{
				return _pageBreakBefore;
			}
		}

		public PageBreak PageBreakAfter
		{
			get
			{
				return _pageBreakAfter;
			}
		}

		public PageBreak PageBreakInside
		{
			get
			{
				return _pageBreakInside;
			}
		}

		/// <summary>
		/// Built once from the caption and Children, then sorted with the Box default comparison;
		/// changes to Children after the first call are not reflected.
		/// </summary>
		public override List<Box> SortedChildren
		{
			get
			{
				if (_sortedChildren == null)
				{
					_sortedChildren = new List<Box>();
					if (_captionBox != null)
					{
						_sortedChildren.Add(_captionBox);
					}
					_sortedChildren.AddRange(Children);
					_sortedChildren.Sort();
				}
				return _sortedChildren;
			}
		}

		/// <summary>
		/// The parent's offset plus Location, cached after the first nonzero result. A result of
		/// exactly (0,0) is recomputed on every call because PointF.Empty marks the cache as empty.
		/// </summary>
		public PointF CurrentOffset
		{
			get
			{
				if (currentOffset.Equals(PointF.Empty))
				{
					currentOffset = new PointF(Parent.CurrentOffset.X + Location.X,
						Parent.CurrentOffset.Y + Location.Y);
				}
				return currentOffset;
			}
		}

		/// <summary>
		/// Orphans and widows are read as numbers and truncated to int. page-break-before and
		/// page-break-after accept auto, avoid, always, left and right, and any other value leaves
		/// the field unchanged. page-break-inside accepts only auto and avoid, so otherwise Avoid
		/// stays.
		/// </summary>
		private void LoadPaginationValues(ICssStyleDeclaration style)
		{
			var value = style.GetPropertyCssValue(StylePropertyNames.ORPHANS);
			if (value != null && value is CssPrimitiveLengthValue)
			{
				_orphans = (int)((CssPrimitiveLengthValue)value).GetFloatValue(CssPrimitiveType.Number);
			}
			value = style.GetPropertyCssValue(StylePropertyNames.WIDOWS);
			if (value != null && value is CssPrimitiveLengthValue)
			{
				_widows = (int)((CssPrimitiveLengthValue)value).GetFloatValue(CssPrimitiveType.Number);
			}

			string str = style.GetPropertyValue(StylePropertyNames.PAGE_BREAK_BEFORE);
			if (str != null)
			{
				switch (str)
				{
					case StylePropertyValues.Auto:
						_pageBreakBefore = PageBreak.Auto;
						break;
					case StylePropertyValues.Avoid:
						_pageBreakBefore = PageBreak.Avoid;
						break;
					case StylePropertyValues.Always:
						_pageBreakBefore = PageBreak.Always;
						break;
					case StylePropertyValues.Left:
						_pageBreakBefore = PageBreak.Left;
						break;
					case StylePropertyValues.Right:
						_pageBreakBefore = PageBreak.Right;
						break;
				}
			}
			str = style.GetPropertyValue(StylePropertyNames.PAGE_BREAK_AFTER);
			if (str != null)
			{
				switch (str)
				{
					case StylePropertyValues.Auto:
						_pageBreakAfter = PageBreak.Auto;
						break;
					case StylePropertyValues.Avoid:
						_pageBreakAfter = PageBreak.Avoid;
						break;
					case StylePropertyValues.Always:
						_pageBreakAfter = PageBreak.Always;
						break;
					case StylePropertyValues.Left:
						_pageBreakAfter = PageBreak.Left;
						break;
					case StylePropertyValues.Right:
						_pageBreakAfter = PageBreak.Right;
						break;
				}
			}
			str = style.GetPropertyValue(StylePropertyNames.PAGE_BREAK_INSIDE);
			if (str != null)
			{
				switch (str)
				{
					case StylePropertyValues.Auto:
						_pageBreakInside = PageBreak.Auto;
						break;
					case StylePropertyValues.Avoid:
						_pageBreakInside = PageBreak.Avoid;
						break;
				}
			}
		}

		/// <summary>
		/// Only in the collapsed model, stores half of the larger of the table's own border on that
		/// side and the given width. Example: a table border of 20 and a cell border of 40 give 20.
		/// Each call replaces the earlier value for that side.
		/// </summary>
		private void UpdateBorderSpace(float width, BoxSide side)
		{
			if (!Borders.Separate)
			{
				_borderSpace[(int)side] = Math.Max(_boxInfo.BorderWidths[(int)side], width) / 2;
			}
		}

		/// <summary>
		/// Minimal status holder so that Draw can pass a full-layout status to non-paged children.
		/// </summary>
		private sealed class SimpleBoxStatusContext : IBoxStatusContext
		{
			public BoxStatus CurrentBoxStatus { get; set; }

			public int CurrentPageNumber { get; set; }
		}
	}
}
