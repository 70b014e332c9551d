/*
 * Builds, measures and draws a CSS table box. Children are created lazily from the element's
 * content into an ordered list: header groups go first, body rows and row groups follow, and
 * footer groups sit after them. Loose content is wrapped in generated rows, and columns are
 * counted from cell spans. Measuring first hands column widths to LayoutManager, then stacks the
 * caption and rows vertically and places the columns. Drawing follows the paged status held in the
 * content range, so only the rows of the current fragment are painted. The collapse-border methods
 * and the pagination values are also read by other layout code.
 */
using System;
using System.Collections;
using System.Drawing;

using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Utils;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.Tools;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables
{
	/// <summary>
	/// Table box that is also the container of its rows and groups, and a paged box whose breaking
	/// rules come from its CSS.
	/// </summary>
	internal class TableBox : Box, IContainer, IPaged
	{
		/// <summary>
		/// The computed style is read once here to fill the box metrics, the table border settings
		/// and the pagination fields used by IPaged.
		/// </summary>
		public TableBox(CssXmlElement element, IContainer container, BoxType type) : base(ContentRange.Create(element), container, type)
		{
			var css = ComputedStyle();
			_boxInfo = new BoxInfo(css, this);
			_borders = new TableBorder(css);
			LoadPaginationValues(css);
		}

		/// <summary>
		/// Space left for rows once the containing-block offsets on both sides are taken from
		/// MaxSize, whose width already excludes them.
		/// </summary>
		public SizeF ChildSize
		{
			// Width is taken as is, because DetermineMaxSize has already removed the horizontal
			// offsets. Only the height loses the top and bottom offsets.
			get
			{
				var size = MaxSize;
				var offsetTopLeft = ContainingBlock.CalculateTopLeftOffset(_boxInfo);
				var offsetRightBottom = ContainingBlock.CalculateRightBottomOffset(_boxInfo);
				size.Height -= offsetTopLeft.Height;
				size.Height -= offsetRightBottom.Height;
				return size;
			}
		}

		public SizeF MaxSize => DetermineMaxSize();

		/// <summary>
		/// Starts from the container's child size and lets a CSS width only narrow it. For example,
		/// a container MaxSize width of 10000 with width 50% gives 5000. Against a ChildSize width
		/// of 8000 that leaves 5000. Left and right offsets are then subtracted.
		/// </summary>
		private SizeF DetermineMaxSize()
		{
			var maxSize = SizeF.Empty;
			var container = Container;
			if (container != null)
				maxSize = container.ChildSize;
			if (Content != null && Content.Element != null)
			{
				var css = ComputedStyle();
				var width = css.GetPropertyCssValue("width");
				if (width != null && width is CssPrimitiveLengthValue)
				{
					var w = -1f;
					// A percentage is taken of the container's MaxSize width. Any other length is
					// read in points and converted.
					if (((CssPrimitiveValue)width).PrimitiveType == CssPrimitiveType.Percentage)
					{
						w = (float)(Container.MaxSize.Width * ((CssPrimitiveValue)width).GetFloatValue(CssPrimitiveType.Percentage));
						w /= 100;
					}
					else
					{
						var value = ((CssPrimitiveLengthValue)width).GetFloatValue(CssPrimitiveType.Pt);
						w = global::GrapeCity.QuaveRen.Tools.Utils.ConvertFromPointsToTwips((float)value);
					}
					// The -1 sentinel means no width was derived. A CSS width larger than the
					// available width is ignored.
					if (w != -1 && w < maxSize.Width)
						maxSize.Width = w;
				}

				maxSize.Width -= ContainingBlock.CalculateTopLeftOffset(_boxInfo).Width;
				maxSize.Width -= ContainingBlock.CalculateRightBottomOffset(_boxInfo).Width;
			}
			return maxSize;
		}

		public IContainer Parent => Container;

		public BoxCollection Children
		{
			get
			{
				EnsureChildren();
				return _children;
			}
		}

		public override bool HasChildren => Children.Count > 0;

		/// <summary>
		/// Builds _children only once; a non-null list means the work is already done. Reading
		/// Children inside this method is safe because _children is set before the first such call.
		/// </summary>
		protected virtual void EnsureChildren()
		{
			if (_children != null)
				return;
			_children = new BoxCollection();

			if (Content.Element.FirstChild == null)
				return;
			var boxes = BoxFromContentCreator.Create(Content.Element.FirstChild, this, false);
			Box box;
			var index = 0;

			// группируем формирующие компоненты
			while (boxes.MoveNext())
			{
				box = boxes.Current;
				if (box == null)
					continue;
				if (box is TableCaptionBox)
				{
					if (_captionBox == null)
						_captionBox = (TableCaptionBox)box;
				}
				else if (box is TableHeaderGroupBox)
				{
					// Headers are inserted at the front and index is moved past them. Footers are
					// inserted at index without advancing it, so later rows go before them. For
					// example, R1, F, R2, H ends as H, R1, R2, F.
					Children.Insert(0, box);
					index++;
				}
				else if (box is TableFooterGroupBox)
					Children.Insert(index, box);
				else if (box is TableColumnBox)
					Columns.Add(box);
				else if (box is TableColumnGroupBox)
					Columns.AddRange(((TableColumnGroupBox)box).Children);
				else if (box is TableRowGroupBox || box is TableRowBox)
				{
					Children.Insert(index, box);
					index++;
				}
				else
				{
					// A non-table box starts a generated row that collects the following non-table
					// boxes. Any other table part ends the row, and flag records whether the row
					// was already inserted.
					var flag = true;
					var tableRow = new TableRowBox(ComputedStyle(), this);
					tableRow.Children.Add(box);
					// элементы row находим сами
					while (boxes.MoveNext())
					{
						box = boxes.Current;
						if (box == null)
							continue;
						if (box is TableCaptionBox)
						{
							// A caption here replaces any caption kept earlier, and the finished
							// row is inserted at index, like the other rows.
							tableRow.ReEnsureChildren();
							_captionBox = (TableCaptionBox)box;
							Children.Insert(index, tableRow);
							index++;
							flag = false;
							break;
						}
						else if (box is TableHeaderGroupBox)
						{
							tableRow.ReEnsureChildren();
							Children.Insert(index, tableRow);
							index++;
							flag = false;
							Children.Insert(0, box);
							index++;
							break;
						}
						else if (box is TableFooterGroupBox)
						{
							tableRow.ReEnsureChildren();
							Children.Insert(index, tableRow);
							index++;
							flag = false;
							Children.Insert(index, box);
							break;
						}
						else if (box is TableColumnBox)
						{
							// A column box ends the generated row without inserting it. flag stays
							// true, so the row is inserted after the loop.
							Columns.Add(box);
							break;
						}
						else if (box is TableRowGroupBox || box is TableRowBox)
						{
							tableRow.ReEnsureChildren();
							Children.Insert(index, tableRow);
							index++;
							flag = false;
							Children.Insert(index, box);
							index++;
							break;
						}
						else
						{
							tableRow.Children.Add(box);
						}
					}
					// Reached when the row ended on a column box, or when the boxes ran out.
					if (flag)
					{
						tableRow.ReEnsureChildren();
						Children.Insert(index, tableRow);
						index++;
					}
				}
			}
			// определяем сколько колонок в таблице должно быть
			var count = 0;
			// The first row fixes the column count as the sum of its cell ColSpans; with no rows
			// the count is 0.
			var row = FirstRow(this);
			if (row != null)
			{
				foreach (TableCellBox cell in row.Children)
					count += cell.ColSpan;
			}
			var layout = ComputedStyle().GetPropertyValue("table-layout");
			// Without fixed layout, every other row is scanned and the widest one wins. A first
			// row with spans 1+2 and a second row with four single cells give 4 columns.
			if (string.Compare(layout, "fixed", true, System.Globalization.CultureInfo.InvariantCulture) != 0)
			{
				// но если таблица не "фиксированная", то считаем ячейки в строках
				var lastRow = RowIndex(this, LastRow(this)) + 1;
				for (var i = 1; i < lastRow; i++)
				{
					row = RowByIndex(this, i);
					var c = 0;
					foreach (TableCellBox cell in row.Children)
						c += cell.ColSpan;
					count = Math.Max(c, count);
				}
			}
			// добавляем недостающие колонки
			while (Columns.Count < count)
				Columns.Add(new TableColumnBox(this));
		}

		internal float ContentWidth
		{
			// Resolves the CSS width against the container's ChildSize, not its MaxSize, then caps
			// the result at MaxSize.Width. With no width property the result is MaxSize.Width.
			get
			{
				var width = MaxSize.Width;
				var result = width;
				var value = ComputedStyle().GetPropertyCssValue("width");
				if (value != null)
				{
					if (((CssPrimitiveValue)value).PrimitiveType == CssPrimitiveType.Percentage)
					{
						result = (float)(Container.ChildSize.Width * ((CssPrimitiveValue)value).GetFloatValue(CssPrimitiveType.Percentage));
						result /= 100;
					}
					else if (string.Compare(value.CssText, "auto", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
						result = Container.ChildSize.Width - (_boxInfo.MarginWidths[3] + _boxInfo.MarginWidths[1] + _boxInfo.BorderWidths[3] + _boxInfo.BorderWidths[1] + _boxInfo.PaddingWidths[3] + _boxInfo.PaddingWidths[1]);
					else
						// получаем ширину таблички
						result = ((CssPrimitiveValue)value).ToTwips();
				}
				if (width < result)
					result = width;
				return result;
			}
		}

		internal TableBorder Borders => _borders;

		internal BoxCollection Columns
		{
			get
			{
				// Created on first use so that EnsureChildren and the collapse methods can add
				// columns before any layout.
				if (_columns == null)
					_columns = new BoxCollection();
				return _columns;
			}
		}

		/// <summary>
		/// Ensures children, lays out column widths by table-layout, then places the caption, rows
		/// and columns top to bottom. The resulting size includes the right and bottom offsets and
		/// is cached in _size.
		/// </summary>
		protected override SizeF OnMeasure(FormattedTextContext context, SizeF maxSize)
		{
			EnsureChildren();
			var offsetTopLeft = ContainingBlock.CalculateTopLeftOffset(_boxInfo);
			var offsetRightBottom = ContainingBlock.CalculateRightBottomOffset(_boxInfo);
			var y = offsetTopLeft.Height;
			var maxTableWidth = offsetTopLeft.Width;
			var maxCaptionHeight = 0f;

			var maxTableRight = 0f;
			var layout = ComputedStyle().GetPropertyValue("table-layout");
			// Both layout calls return the rightmost extent, which seeds maxTableRight.
			if (string.Compare(layout, "fixed", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
				maxTableRight = LayoutManager.LayoutFixedTable(this, context);
			else
				maxTableRight = LayoutManager.LayoutAutomaticTable(this, context);

			var captionUp = false;

			if (_captionBox != null)
			{
				var captionSide = _captionBox.ComputedStyle().GetPropertyValue("caption-side");
				// captionUp is set when caption-side is bottom. In that case the caption is placed
				// after the rows, and in every other case before them.
				if (string.Compare(captionSide, "bottom", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
					captionUp = true;

				if (!captionUp)
				{
					// The caption is measured against the table's width, and the rows then start
					// below it.
					var size = new SizeF(maxTableRight, maxSize.Height);
					var captionSize = _captionBox.Measure(context, size);
					_captionBox.Location = new PointF(maxTableWidth, y);
					y += captionSize.Height;
					maxCaptionHeight = y;
					maxTableRight = _captionBox.Location.X + _captionBox.Size.Width;
				}
			}
			var y1 = y;
			var x1 = 0f;
			var y2 = 0f;

			// With separate borders, x1 holds the vertical gap between rows and y2 the horizontal
			// gap between columns. With collapsed borders both stay 0.
			if (_borders.Separate)
			{
				x1 = _borders.Vertical;
				y2 = _borders.Horizontal;
			}
			y += x1;
			// Location is cleared before measuring, then each row is put below the previous one
			// plus the gap. For example, starting at y 400 with a gap of 20 and two rows 200 high,
			// the rows land at 420 and 640.
			foreach (Box child in Children)
			{
				child.Location = PointF.Empty;
				child.Measure(context, ChildSize);
				child.Location = new PointF(maxTableWidth, y);
				y += child.Size.Height + x1;
			}

			foreach (Box child in Children)
			{
				maxCaptionHeight = Math.Max(child.Location.Y + child.Size.Height, maxCaptionHeight);
				maxTableRight = Math.Max(child.Location.X + child.Size.Width, maxTableRight);
			}

			// The final gap is added after the last row. In the example above the bottom goes from
			// 840 to 860.
			maxCaptionHeight += x1;
			// Captured before a bottom caption is added, so the columns span only the rows area,
			// from y1 down.
			var maxTableHeight = maxCaptionHeight;

			if (captionUp)
			{
				var size = new SizeF(maxTableRight, maxSize.Height);
				var captionSize = _captionBox.Measure(context, size);
				// A bottom caption is placed at y, which already includes the final gap.
				_captionBox.Location = new PointF(maxTableWidth, y);
				maxCaptionHeight += captionSize.Height;
				maxTableRight = Math.Max(_captionBox.Location.X + _captionBox.Size.Width, maxTableRight);
			}

			var x = maxTableWidth + y2;
			// Columns are placed left to right with the horizontal gap before each one. Their
			// height covers the rows area, 460 in the example above.
			foreach (TableColumnBox tableColumn in Columns)
			{
				tableColumn.Location = new PointF(x, y1);
				tableColumn.SetHeight(maxTableHeight - y1);
				x += tableColumn.Width + y2;
			}
			_size = new SizeF(
				maxTableRight + offsetRightBottom.Width,
				maxCaptionHeight + offsetRightBottom.Height);
			return _size;
		}

		/// <summary>
		/// Holds the value cached by OnMeasure and stays empty until the first measure.
		/// </summary>
		public override SizeF Size => _size;

		public override void Draw(IGraphicsRenderContext context, FormattedTextContentRange content)
		{
			// Nothing is drawn when the status is Complete or None.
			if (content.CurrentBoxStatus.LayoutStatus == BoxLayoutStatus.Complete
				|| content.CurrentBoxStatus.LayoutStatus == BoxLayoutStatus.None)
				return;

			var bounds = new RectangleF(Location, Size);
			// The canvas is moved to the table's location, so children and borders below are drawn
			// in table coordinates. PopState at the end undoes this.
			context.Canvas.PushState();
			context.Canvas.TranslateTransform(bounds.Location.X, bounds.Location.Y);

			var value = ComputedStyle().GetPropertyCssValue("background-color");
			var backColor = Color.Transparent;
			if (value != null)
				backColor = ContainingBlock.ColorFromCss(value);

			var topDrowing = true;
			var bottomDrowing = true;
			var status = content.CurrentBoxStatus;
			// When this fragment does not start at the first box, or does not end at the last one,
			// the background and the top or bottom border are cut to the rows it contains.
			if (SortedChildren.Count > 0)
			{
				if (!DrawingHelper.IsFirstBoxInRange(this, status))
					topDrowing = false;
				if (!DrawingHelper.IsLastBoxInRange(status))
					bottomDrowing = false;
			}
			var back = new RectangleF(0, 0, Size.Width, Size.Height);

			if (!topDrowing)
			{
				// The top of the first handled box is summed through its containers up to this
				// table, which gives its y in table coordinates. The background then starts there.
				var box = DrawingHelper.FirstBoxHandled(this, status);
				var y = box.Location.Y;
				box = box.Container as Box;
				while (box != null)
				{
					if (box == this)
						break;
					y += box.Location.Y;
					box = box.Container as Box;
				}
				back.Y += y;
				back.Height -= y;
			}
			if (!bottomDrowing)
			{
				// The bottom of the last handled box in table coordinates. The background is cut
				// by the remaining height below it.
				var box = DrawingHelper.LastBoxHandled(this, status);
				var y = box.Location.Y;
				y += box.Size.Height;
				box = box.Container as Box;
				while (box != null)
				{
					if (box == this)
						break;
					y += box.Location.Y;
					box = box.Container as Box;
				}
				back.Height = back.Height - (Size.Height - y);
			}

			if (!_boxInfo.IsEmpty)
			{
				// Margins are removed from the background. The top and bottom margins are removed
				// only on fragments that include that edge.
				back.X += _boxInfo.MarginWidths[3];
				back.Y += topDrowing ? _boxInfo.MarginWidths[0] : 0;
				back.Width -= _boxInfo.MarginWidths[1] + _boxInfo.MarginWidths[3];
				back.Height -= (bottomDrowing ? _boxInfo.MarginWidths[2] : 0f) + (topDrowing ? _boxInfo.MarginWidths[0] : 0f);
			}

			// The background is filled only when the alpha differs from Transparent's, so any
			// non-zero alpha fills.
			if (backColor.A != Color.Transparent.A)
			{
				using (var brush = context.Canvas.CreateSolidBrush(ToColorEx(backColor)))
				{
					context.Canvas.FillRectangle(brush, ToRectangleFEx(back));
				}
			}

			IPaged paged;
			var ind = 0;
			// Paged children take the next child status in order and draw with it. The table's
			// status is restored afterwards. Other children draw only when their index is within
			// StartPosition..EndPosition, or when the status is All.
			for (var i = 0; i < SortedChildren.Count; i++)
			{
				paged = SortedChildren[i] as IPaged;
				if (paged != null && status.HasChildren && status.ChildStates.Count > ind)
				{
					content.CurrentBoxStatus = content.CurrentBoxStatus.ChildStates[ind];
					((Box)paged).Draw(context, content);
					ind++;
					content.CurrentBoxStatus = status;
				}
				else
				{
					if (i >= status.StartPosition)
						if (i <= status.EndPosition || status.LayoutStatus == BoxLayoutStatus.All)
							SortedChildren[i].Draw(context, content);
				}
			}

			PointF begin, end;
			float width;
			// Outer borders are drawn here only for separate borders. Left and right are drawn on
			// every fragment; top and bottom only on the fragments that hold those edges.
			if (_borders.Separate)
			{
				begin = PointF.Empty;
				end = PointF.Empty;
				// top
				width = _boxInfo.BorderWidths[0];
				if (topDrowing && width > 0)
				{
					begin.X = back.X;
					begin.Y = back.Y;
					end.X = back.Right;
					end.Y = back.Y;
					DrawingHelper.DrawTopBorder(begin, end, width, _boxInfo.BorderColors[0], _boxInfo.BorderStyles[0], context.Canvas, true);
				}
				// bottom
				width = _boxInfo.BorderWidths[2];
				if (bottomDrowing && width > 0)
				{
					begin.X = back.X;
					begin.Y = back.Bottom;
					end.X = back.Right;
					end.Y = back.Bottom;
					DrawingHelper.DrawBottomBorder(begin, end, width, _boxInfo.BorderColors[2], _boxInfo.BorderStyles[2], context.Canvas, true);
				}
				// right
				width = _boxInfo.BorderWidths[1];
				if (width > 0)
				{
					begin.X = back.Right;
					begin.Y = back.Y;
					end.X = back.Right;
					end.Y = back.Bottom;
					DrawingHelper.DrawRightBorder(begin, end, width, _boxInfo.BorderColors[1], _boxInfo.BorderStyles[1], context.Canvas, true);
				}
				// left
				width = _boxInfo.BorderWidths[3];
				if (width > 0)
				{
					begin.X = back.X;
					begin.Y = back.Y;
					end.X = back.X;
					end.Y = back.Bottom;
					DrawingHelper.DrawLeftBorder(begin, end, width, _boxInfo.BorderColors[3], _boxInfo.BorderStyles[3], context.Canvas, true);
				}
			}

			if (_captionBox != null)
				_captionBox.Draw(context, content);

			content.CurrentBoxStatus = status;
			context.Canvas.PopState();
		}

		/// <summary>
		/// Walks down through row groups along first children only. Returns null when the first
		/// child is neither a row nor a row group, or when there are no children.
		/// </summary>
		internal static TableRowBox FirstRow(IContainer box)
		{
			if (box.Children.Count > 0)
			{
				var child = box.Children[0];
				if (child is TableRowBox)
					return child as TableRowBox;
				if (child is TableRowGroupBox)
					return FirstRow((TableRowGroupBox)child);
			}
			return null;
		}

		/// <summary>
		/// Mirror of FirstRow, following last children.
		/// </summary>
		internal static TableRowBox LastRow(IContainer box)
		{
			if (box.Children.Count > 0)
			{
				var child = box.Children[box.Children.Count - 1];
				if (child is TableRowBox)
					return child as TableRowBox;
				if (child is TableRowGroupBox)
					return LastRow((TableRowGroupBox)child);
			}
			return null;
		}

		/// <summary>
		/// Sums CellHeight plus the spacing for count rows, starting at row's flat index, and skips
		/// indexes with no row. For example, rows 300 and 400 high with a spacing of 20 give 740.
		/// It returns 0 for null input or a count of 0 or less.
		/// </summary>
		internal static float RowHeightByIndex(IContainer box, TableRowBox row, int count, float verticalSpacing)
		{
			if (box == null || row == null || count <= 0)
				return 0;
			var height = 0f;
			var index = RowIndex(box, row);
			for (var i = index; i < index + count; i++)
			{
				TableRowBox childRow = RowByIndex(box, i);
				if (childRow != null)
					height += childRow.CellHeight + verticalSpacing;
			}
			return height;
		}

		/// <summary>
		/// The index counts rows in order, those inside row groups included.
		/// </summary>
		internal static TableRowBox RowByIndex(IContainer box, int index)
		{
			var count = 0;
			var rowNumber = 0;
			while (box.Children.Count > count)
			{
				var child = box.Children[count];
				if (child is TableRowBox)
					if (rowNumber++ == index)
						return child as TableRowBox;
					else
						count++;
				else if (child is TableRowGroupBox)
				{
					var group = child as TableRowGroupBox;
					var gcount = 0;
					while (group.Children.Count > gcount)
					{
						var childgo = group.Children[gcount];
						if (childgo is TableRowBox)
							if (rowNumber++ == index)
								return childgo as TableRowBox;
							else
								gcount++;
					}
					count++;
				}
			}
			return null;
		}

		/// <summary>
		/// Uses the same flat numbering as RowByIndex. It returns 0 both for the first row and when
		/// row is not found.
		/// </summary>
		internal static int RowIndex(IContainer box, TableRowBox row)
		{
			var count = 0;
			var rowNumber = 0;
			while (box.Children.Count > count)
			{
				var child = box.Children[count];
				if (child is TableRowBox)
					if (child == row)
						return rowNumber;
					else
					{
						count++;
						rowNumber++;
					}
				else if (child is TableRowGroupBox)
				{
					var group = child as TableRowGroupBox;
					var gcount = 0;
					while (group.Children.Count > gcount)
					{
						var childgo = group.Children[gcount];
						if (childgo is TableRowBox)
							if (childgo == row)
								return rowNumber;
							else
							{
								gcount++;
								rowNumber++;
							}
					}
					count++;
				}
			}
			return 0;
		}

		/// <summary>
		/// Handles collapsed borders for the left and right sides of each cell. Each shared edge
		/// ends with the stronger border by the TableElementBorder comparison. Columns record
		/// half-border widths that layout can use, and the horizontal pass runs at the end, so
		/// calling this method resolves both directions.
		/// </summary>
		internal void ResolveVerticalCollapseBorders()
		{
			// Rows are flattened from direct rows and from the children of row groups. The index i
			// then matches the row numbering used by GetCellByRowIndex.
			var rows = new ArrayList();
			TableRowBox row;
			foreach (Box child in Children)
			{
				if (child is TableRowBox)
					rows.Add(child);
				else if (child is TableRowGroupBox)
					foreach (Box ch in ((TableRowGroupBox)child).Children)
						rows.Add(ch);
			}
			for (var i = 0; i < rows.Count; i++)
			{
				row = rows[i] as TableRowBox;
				for (var j = 0; j < row.Children.Count; j++)
				{
					TableCellBox cell = row.Children[j] as TableCellBox;
					TableColumnBox column = Columns[cell.ColumnIndex] as TableColumnBox;
					// левый борд клетки
					var border = new TableElementBorder(cell.BoxInfo, BoxSide.Left);
					// левая клетка
					if (cell.ColumnIndex == 0)
					{
						// On the table's left edge, table, column, row and cell borders are
						// compared in turn, and the strongest goes to the cell. The column records
						// the full width here, not half.
						var table = new TableElementBorder(_boxInfo, BoxSide.Left);
						var col = new TableElementBorder(column.BoxInfo, BoxSide.Left);
						if (table > col)
							col = table;
						var r = new TableElementBorder(row.BoxInfo, BoxSide.Left);
						if (col > r)
							r = col;
						if (r > border)
						{
							cell.BoxInfo.BorderStyles[3] = r.Style;
							cell.BoxInfo.BorderColors[3] = r.Color;
							cell.BoxInfo.BorderWidths[3] = r.Width;
							cell.RecalculateOffsets();
						}
						column.LeftHalfBorder = Math.Max(column.LeftHalfBorder, cell.BoxInfo.BorderWidths[3]);
					}
					// внутренняя клетка
					else
					{
						var col = new TableElementBorder(column.BoxInfo, BoxSide.Left);
						// An inner edge first takes the column's border if it is stronger. It then
						// settles with the left neighbour's right border, so both cells agree on
						// the edge.
						if (col > border)
						{
							border = col;
							cell.BoxInfo.BorderStyles[3] = col.Style;
							cell.BoxInfo.BorderColors[3] = col.Color;
							cell.BoxInfo.BorderWidths[3] = col.Width;
							cell.RecalculateOffsets();
						}
						TableColumnBox left = Columns[cell.ColumnIndex - 1] as TableColumnBox;
						if (left != null)
						{
							TableCellBox leftCell = left.GetCellByRowIndex(i);
							if (leftCell != null)
							{
								var den = new TableElementBorder(leftCell.BoxInfo, BoxSide.Right);
								if (den < border)
								{
									leftCell.BoxInfo.BorderStyles[1] = border.Style;
									leftCell.BoxInfo.BorderColors[1] = border.Color;
									leftCell.BoxInfo.BorderWidths[1] = border.Width;
									leftCell.RecalculateOffsets();
								}
								else
								{
									cell.BoxInfo.BorderStyles[3] = den.Style;
									cell.BoxInfo.BorderColors[3] = den.Color;
									cell.BoxInfo.BorderWidths[3] = den.Width;
									cell.RecalculateOffsets();
								}
							}
							left.RightHalfBorder = Math.Max(left.RightHalfBorder, cell.BoxInfo.BorderWidths[3] / 2);
						}
						column.LeftHalfBorder = Math.Max(column.LeftHalfBorder, cell.BoxInfo.BorderWidths[3] / 2);
					}
					// если правая ячейка объединяет несколько клеток
					if (cell.ColSpan > 1)
						column = Columns[cell.ColumnIndex + cell.ColSpan - 1] as TableColumnBox;
					// правый борд клетки
					border = new TableElementBorder(cell.BoxInfo, BoxSide.Right);
					// правая клетка
					if (cell.ColumnIndex + cell.ColSpan - 1 >= Columns.Count - 1)
					{
						var table = new TableElementBorder(_boxInfo, BoxSide.Right);
						var col = new TableElementBorder(column.BoxInfo, BoxSide.Right);
						if (table > col)
							col = table;
						var r = new TableElementBorder(row.BoxInfo, BoxSide.Right);
						if (col > r)
							r = col;
						if (r > border)
						{
							cell.BoxInfo.BorderStyles[1] = r.Style;
							cell.BoxInfo.BorderColors[1] = r.Color;
							cell.BoxInfo.BorderWidths[1] = r.Width;
							cell.RecalculateOffsets();
						}
						column.RightHalfBorder = Math.Max(column.RightHalfBorder, cell.BoxInfo.BorderWidths[1] / 2);
					}
					// внутренняя клетка
					else
					{
						var col = new TableElementBorder(column.BoxInfo, BoxSide.Right);
						if (col > border)
						{
							border = col;
							cell.BoxInfo.BorderStyles[1] = col.Style;
							cell.BoxInfo.BorderColors[1] = col.Color;
							cell.BoxInfo.BorderWidths[1] = col.Width;
							cell.RecalculateOffsets();
						}
						// The neighbour is the column just after the span. Whichever of the two
						// borders is stronger is written to both cells.
						TableColumnBox right = Columns[cell.ColumnIndex + cell.ColSpan] as TableColumnBox;
						if (right != null)
						{
							TableCellBox rightCell = right.GetCellByRowIndex(i);
							if (rightCell != null)
							{
								var den = new TableElementBorder(rightCell.BoxInfo, BoxSide.Left);
								if (den > border)
								{
									cell.BoxInfo.BorderStyles[1] = den.Style;
									cell.BoxInfo.BorderColors[1] = den.Color;
									cell.BoxInfo.BorderWidths[1] = den.Width;
									cell.RecalculateOffsets();
								}
								else
								{
									rightCell.BoxInfo.BorderStyles[3] = border.Style;
									rightCell.BoxInfo.BorderColors[3] = border.Color;
									rightCell.BoxInfo.BorderWidths[3] = border.Width;
									rightCell.RecalculateOffsets();
								}
							}
							right.LeftHalfBorder = Math.Max(right.LeftHalfBorder, cell.BoxInfo.BorderWidths[1] / 2);
						}
						column.RightHalfBorder = Math.Max(column.RightHalfBorder, cell.BoxInfo.BorderWidths[1] / 2);
					}
				}
			}

			ResolveHorizontalCollapseBorders();
		}

		/// <summary>
		/// Handles collapsed borders for the top and bottom sides of each cell, following the same
		/// rules as the vertical pass. Rows record half-border widths on the top and bottom.
		/// </summary>
		internal void ResolveHorizontalCollapseBorders()
		{
			var rows = new ArrayList();
			TableRowBox row;
			foreach (Box child in Children)
			{
				if (child is TableRowBox)
					rows.Add(child);
				else if (child is TableRowGroupBox)
					foreach (Box ch in ((TableRowGroupBox)child).Children)
						rows.Add(ch);
			}
			for (var h = 0; h < rows.Count; h++)
			{
				// index is the running column position within the row, found by summing ColSpans.
				// It is used to find the cells above and below.
				var index = 0;
				row = rows[h] as TableRowBox;
				for (var i = 0; i < row.Children.Count; i++)
				{
					TableCellBox cell = row.Children[i] as TableCellBox;
					TableColumnBox column = Columns[cell.ColumnIndex] as TableColumnBox;
					// верхний борд клетки
					var border = new TableElementBorder(cell.BoxInfo, BoxSide.Top);
					// верхняя клетка
					if (h == 0)
					{
						var table = new TableElementBorder(_boxInfo, BoxSide.Top);
						var col = new TableElementBorder(column.BoxInfo, BoxSide.Top);
						if (table > col)
							col = table;
						var r = new TableElementBorder(row.BoxInfo, BoxSide.Top);
						if (col > r)
							r = col;
						if (r > border)
						{
							cell.BoxInfo.BorderStyles[0] = r.Style;
							cell.BoxInfo.BorderColors[0] = r.Color;
							cell.BoxInfo.BorderWidths[0] = r.Width;
							cell.RecalculateOffsets();
						}
						row.TopHalfBorder = Math.Max(row.TopHalfBorder, cell.BoxInfo.BorderWidths[0]);
					}
					// внутренняя клетка
					else
					{
						TableRowBox top = rows[h - 1] as TableRowBox;
						if (top != null)
						{
							TableCellBox topCell = top.GetCellByColumnIndex(index);
							if (topCell != null)
							{
								var upp = new TableElementBorder(topCell.BoxInfo, BoxSide.Bottom);
								if (border > upp)
								{
									topCell.BoxInfo.BorderStyles[2] = border.Style;
									topCell.BoxInfo.BorderColors[2] = border.Color;
									topCell.BoxInfo.BorderWidths[2] = border.Width;
									topCell.RecalculateOffsets();
								}
								else
								{
									cell.BoxInfo.BorderStyles[0] = upp.Style;
									cell.BoxInfo.BorderColors[0] = upp.Color;
									cell.BoxInfo.BorderWidths[0] = upp.Width;
									cell.RecalculateOffsets();
								}
							}
							top.BottomHalfBorder = Math.Max(top.BottomHalfBorder, cell.BoxInfo.BorderWidths[0] / 2);
						}
						row.TopHalfBorder = Math.Max(row.TopHalfBorder, cell.BoxInfo.BorderWidths[0] / 2);
					}
					// если нижняя ячейка объединяет несколько клеток
					var bottomRow = row;
					// A row-spanning cell's bottom edge belongs to the last row it covers, capped
					// at the last row. For example, h 3 with RowSpan 4 and 5 rows gives row 4.
					if (cell.RowSpan > 1)
						bottomRow = rows[Math.Min(h + cell.RowSpan, rows.Count) - 1] as TableRowBox;
					// нижний борд клетки
					border = new TableElementBorder(cell.BoxInfo, BoxSide.Bottom);
					// нижня клетка
					if (h + cell.RowSpan - 1 >= rows.Count - 1)
					{
						var table = new TableElementBorder(_boxInfo, BoxSide.Bottom);
						var col = new TableElementBorder(column.BoxInfo, BoxSide.Bottom);
						if (table > col)
							col = table;
						var r = new TableElementBorder(bottomRow.BoxInfo, BoxSide.Bottom);
						if (col > r)
							r = col;
						if (r > border)
						{
							cell.BoxInfo.BorderStyles[2] = r.Style;
							cell.BoxInfo.BorderColors[2] = r.Color;
							cell.BoxInfo.BorderWidths[2] = r.Width;
							cell.RecalculateOffsets();
						}
						bottomRow.BottomHalfBorder = Math.Max(bottomRow.BottomHalfBorder, cell.BoxInfo.BorderWidths[2] / 2);
					}
					// внутренняя клетка
					else
					{
						// The row just below the span holds the neighbouring cell. The stronger
						// border goes to both cells, and both rows update their half-border
						// widths.
						TableRowBox bottom = rows[h + cell.RowSpan] as TableRowBox;
						if (bottom != null)
						{
							TableCellBox bottomCell = bottom.GetCellByColumnIndex(index);
							if (bottomCell != null)
							{
								var down = new TableElementBorder(bottomCell.BoxInfo, BoxSide.Top);
								if (down > border)
								{
									cell.BoxInfo.BorderStyles[2] = down.Style;
									cell.BoxInfo.BorderColors[2] = down.Color;
									cell.BoxInfo.BorderWidths[2] = down.Width;
									cell.RecalculateOffsets();
								}
								else
								{
									bottomCell.BoxInfo.BorderStyles[0] = border.Style;
									bottomCell.BoxInfo.BorderColors[0] = border.Color;
									bottomCell.BoxInfo.BorderWidths[0] = border.Width;
									bottomCell.RecalculateOffsets();
								}
							}
							bottom.TopHalfBorder = Math.Max(bottom.TopHalfBorder, cell.BoxInfo.BorderWidths[2] / 2);
						}
						bottomRow.BottomHalfBorder = Math.Max(bottomRow.BottomHalfBorder, cell.BoxInfo.BorderWidths[2] / 2);
					}
					index += cell.ColSpan;
				}
			}
		}

		public override float MinimumContentWidth
		{
			// Sum of the columns' minimum widths. _columns is read directly, so it must exist
			// before this is called, either through EnsureChildren or Columns.
			get
			{
				float result = 0;
				foreach (TableColumnBox column in _columns)
					result += column.MinimumContentWidth;
				return result;
			}
		}

		public int OrphanMinimum => _orphans;

		public int WidowMinimum => _widows;

		public bool ContentCanOverflow => false;

		public PageBreak PageBreakBefore => _pageBreakBefore;

		public PageBreak PageBreakAfter => _pageBreakAfter;

		public PageBreak PageBreakInside => _pageBreakInside;

		public BoxCollection SortedChildren
		{
			// Built once from the caption and the children, then ordered by BoxCollection.Sort.
			// Changes made to children later are not reflected.
			get
			{
				if (_sortedChildren == null)
				{
					_sortedChildren = new BoxCollection();
					if (_captionBox != null)
						_sortedChildren.Add(_captionBox);
					_sortedChildren.AddRange(Children);
					_sortedChildren.Sort();
				}
				return _sortedChildren;
			}
		}

		/// <summary>
		/// Orphans and widows keep their default of 2 unless the value is a primitive length value,
		/// in which case its number is cast to int. Page-break strings must match exactly. Any
		/// other value keeps the field's default.
		/// </summary>
		private void LoadPaginationValues(ICssStyleDeclaration style)
		{
			var value = style.GetPropertyCssValue("orphans");
			if (value != null && value is CssPrimitiveLengthValue)
				_orphans = (int)((CssPrimitiveLengthValue)value).GetFloatValue(CssPrimitiveType.Number);
			value = style.GetPropertyCssValue("widows");
			if (value != null && value is CssPrimitiveLengthValue)
				_widows = (int)((CssPrimitiveLengthValue)value).GetFloatValue(CssPrimitiveType.Number);
			var str = style.GetPropertyValue("page-break-before");
			if (str != null)
			{
				switch (str)
				{
					case "auto":
						_pageBreakBefore = PageBreak.Auto;
						break;
					case "avoid":
						_pageBreakBefore = PageBreak.Avoid;
						break;
					case "always":
						_pageBreakBefore = PageBreak.Always;
						break;
					case "left":
						_pageBreakBefore = PageBreak.Left;
						break;
					case "right":
						_pageBreakBefore = PageBreak.Right;
						break;
				}
			}
			str = style.GetPropertyValue("page-break-after");
			if (str != null)
			{
				switch (str)
				{
					case "auto":
						_pageBreakAfter = PageBreak.Auto;
						break;
					case "avoid":
						_pageBreakAfter = PageBreak.Avoid;
						break;
					case "always":
						_pageBreakAfter = PageBreak.Always;
						break;
					case "left":
						_pageBreakAfter = PageBreak.Left;
						break;
					case "right":
						_pageBreakAfter = PageBreak.Right;
						break;
				}
			}
			// Only auto and avoid are accepted for inside breaks.
			str = style.GetPropertyValue("page-break-inside");
			if (str != null)
			{
				switch (str)
				{
					case "auto":
						_pageBreakInside = PageBreak.Auto;
						break;
					case "avoid":
						_pageBreakInside = PageBreak.Avoid;
						break;
				}
			}
		}

		private BoxInfo _boxInfo;
		private TableBorder _borders;
		private TableCaptionBox _captionBox;
		private BoxCollection _children;
		private BoxCollection _columns;
		private SizeF _size;
		private int _orphans = 2;
		private int _widows = 2;
		private PageBreak _pageBreakBefore;
		private PageBreak _pageBreakAfter;
		/// <summary>
		/// Inside breaks default to Avoid, unlike before and after, which keep the enum default.
		/// </summary>
		private PageBreak _pageBreakInside = PageBreak.Avoid;
		private BoxCollection _sortedChildren;
	}
}
