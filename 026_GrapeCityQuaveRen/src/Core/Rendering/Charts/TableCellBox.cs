/*
 * Lays out and paints one table cell. MeasureContent runs inline or block flow over the children
 * and takes horizontal padding from the available width, plus borders when borders are collapsed
 * or no table encloses the cell. A CSS height that is neither a percentage nor auto can then
 * replace or raise the measured height. GetMinimumWidth and GetMaximumWidth each measure again and
 * combine child widths, text indent, CSS width and edge widths into column bounds. Draw fills a
 * background taken from the cell, its row or its column, clips when overflow is hidden, draws the
 * children its layout status node selects, and strokes each border side. In separate-border mode
 * the sides drawn and their placement depend on the RowIndex and ColumnIndex values assigned to
 * the cell.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using FT = GrapeCity.QuaveRen.FormattedText;
using FL = GrapeCity.QuaveRen.FormattedText.Layout;
using FT2 = GrapeCity.QuaveRen.FormattedText.Layout.Boxes;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class TableCellBox: LayoutBox2
	{
		/// <summary>
		/// Both spans start at 1 and are not reassigned in this class; Draw uses them to find the
		/// last row and column the cell covers.
		/// </summary>
		int rowSpan = 1;
		int colSpan = 1;
		/// <summary>
		/// -1 means no column assigned; Draw uses column data only when this index is within the
		/// table's Columns range.
		/// </summary>
		int columnIndex = -1;
		/// <summary>
		/// Size passed to the last MeasureContent; while it is Empty, MaxSize falls back to the
		/// base value.
		/// </summary>
		SizeF lastMaxSize = SizeF.Empty;
		/// <summary>
		/// Value returned by Size, written by MeasureContent and overwritten by SetHeight.
		/// </summary>
		private SizeF cellSize;
		private bool cssWidthResolved;
		/// <summary>
		/// -1 stands for no explicit width (absent or auto); GetMaximumWidth only uses values of
		/// zero or more.
		/// </summary>
		float cssWidth = -1;
		int rowIndex = -1;
		/// <summary>
		/// Both constructors set this to Baseline, so AlignVertically takes the baseline branch.
		/// </summary>
		private FT2.Tables.VerticalAlignment verticalAlign;
		/// <summary>A cell for a table-cell element, set up as the anonymous cell below.</summary>
		public TableCellBox(StyledElement element, ContainerBox container, RenderContext2 context) : base(element, container, FL.BoxType.Block, context)
		{
			// False == null is false, so padding offsets are set only when an enclosing TableBox
			// separates borders, and never for a TableBox2.
			if (false == TableRow?.Spacing.CollapseBorders && !(this is TableBox2))
			{
				// With false only paddings go into the layout offsets; in separate mode the border
				// widths are placed by Draw instead.
				ApplyPaddingAndBorders(false);
			}
			verticalAlign = FT2.Tables.VerticalAlignment.Baseline;
		}

		/// <summary>
		/// Same setup as the element constructor, built from a style instead.
		/// </summary>
		public TableCellBox(CssStyle style, ContainerBox container, RenderContext2 context) : base(style, container, FL.BoxType.Block, context)
		{
			if (false == TableRow?.Spacing.CollapseBorders && !(this is TableBox2))
			{
				ApplyPaddingAndBorders(false);
			}
			verticalAlign = FT2.Tables.VerticalAlignment.Baseline;
		}
		public override SizeF MaxSize => lastMaxSize.IsEmpty ? base.MaxSize : lastMaxSize;
		/// <summary>
		/// Indices follow top 0, right 1, bottom 2, left 3. The leading offset takes the left and
		/// top paddings and the trailing offset the right and bottom paddings; with isSeparate the
		/// matching border widths are added too. Example: paddings {2,3,4,5} give leading (5,2) and
		/// trailing (3,4).
		/// </summary>
		private void ApplyPaddingAndBorders(bool isSeparate = false)
		{
			var padding = SizeF.Empty;
			padding.Width += Edges.Paddings[3];
			if (isSeparate)
			{
				padding.Width += Edges.BorderWidths[3];
			}
			padding.Height += Edges.Paddings[0];
			if (isSeparate)
			{
				padding.Height += Edges.BorderWidths[0];
			} 
			var content = SizeF.Empty;
			content.Width += Edges.Paddings[1];
			if (isSeparate)
			{
				content.Width += Edges.BorderWidths[1];
			}
			content.Height += Edges.Paddings[2];
			if (isSeparate)
			{
				content.Height += Edges.BorderWidths[2];
			}
			LayoutManager.SetOffsets(padding, content);
		}

		/// <summary>
		/// Called again by both width queries and by MinimumContentWidth, so each call must start
		/// from a fresh layout.
		/// </summary>
		protected override SizeF MeasureContent(SizeF maxSize)
		{
			// Lines, floats or positioned boxes left from an earlier pass would otherwise be laid
			// out on top of the new ones.
			if (Floats.Count > 0 || Lines.Count > 0 || PositionedBoxes.Count > 0)
			{
				LayoutManager.Reset();
			}
			lastMaxSize = maxSize;
			float width = maxSize.Width;
			LayoutManager.MaxSize = maxSize;
			EnsureChildren();
			// The first child alone picks the mode; with no children, inline layout is used.
			bool inlineMode = true;
			//check for first child is inline or block.
			if (Children.Count > 0 && Children[0].BoxKind == FL.BoxType.Block)
			{
				inlineMode = false;
			}
			if (inlineMode)
			{
				FlowLayout.LayoutInline(this);
			}
			else
			{
				FlowLayout.LayoutBlock(this);
			}
			if (!Edges.IsEmpty)
			{
				// Example: width 100 with paddings 5 and 3 gives 92; when borders are collapsed or
				// no table encloses the cell, borders 1 and 1 then give 90.
				width -= Edges.Paddings[3] + Edges.Paddings[1];
				if (this.TableRow == null || TableRow.Spacing.CollapseBorders)
				{
					width -= Edges.BorderWidths[3] + Edges.BorderWidths[1];
				}
			}
			cellSize = LayoutManager.CalcSize(width, -1);

			if (Content != null && Content.Element != null)
			{
				var heightPropCssValue = ComputedStyle().GetPropertyCssValue("height");
				// Percentages and auto are skipped, so only absolute heights can change the
				// measured height.
				if (heightPropCssValue != null && (((CssPrimitiveValue) heightPropCssValue).PrimitiveType != CssPrimitiveType.Percentage
				                                   && !"auto".Equals(heightPropCssValue.CssText,
					                                   StringComparison.InvariantCultureIgnoreCase)))
				{
					float heightPropValue = ((CssPrimitiveValue) heightPropCssValue).vfo();
				
					var tableLayoutCss = ComputedStyle().GetPropertyCssValue("table-layout");
					// With table-layout fixed the CSS height replaces the content height even when
					// smaller; otherwise it only raises it. Example: content 40 and CSS 30 give 30
					// when fixed and stay 40 otherwise.
					if (tableLayoutCss != null && "fixed".Equals(tableLayoutCss.CssText))
					{
						cellSize.Height = heightPropValue;
					} 
					else if (heightPropValue >= cellSize.Height)
					{
						cellSize.Height = heightPropValue;
					}
				}
			}
			return cellSize;
		}

		/// <summary>
		/// Overrides the measured height; a later MeasureContent recomputes and replaces it.
		/// </summary>
		internal void SetHeight(float height) 
		{
			cellSize.Height = height;
		} 

		public override SizeF Size
		{
			get { return cellSize; }
		}

		/// <summary>
		/// cssWidthResolved is never set to true here, so the width is recomputed on each read. A
		/// percentage resolves against the container's ChildSize width: 50% of 400 gives 200.
		/// </summary>
		internal float CssWidth
		{
			get
			{
				if (!cssWidthResolved)
				{
					cssWidthResolved = false;
					cssWidth = -1;
					if (Content != null && Content.Element != null)
					{
						var widthPropCssValue = ComputedStyle().GetPropertyCssValue("width");
						if (widthPropCssValue != null)
						{
							if (((CssPrimitiveValue)widthPropCssValue).PrimitiveType == CssPrimitiveType.Percentage)
							{
								cssWidth = (float)(Container.ChildSize.Width * ((CssPrimitiveValue)widthPropCssValue).GetFloatValue(CssPrimitiveType.Percentage));
								cssWidth /= 100;
							}
							else if ("auto".Equals(widthPropCssValue.CssText, StringComparison.InvariantCultureIgnoreCase))
							{
								// let the box work out from it's contents
							}
							else
							{
								cssWidth = ((CssPrimitiveValue)widthPropCssValue).vfo();
							}
						}
					}
				}
				return cssWidth;
			}
		}

		/// <summary>
		/// Measures first so that the children exist and are laid out. Each child for which
		/// SplitIntoLines returns false adds its MinimumContentWidth, and the first such child also
		/// adds the resolved text indent.
		/// </summary>
		internal float GetMinimumWidth()
		{
			float minWidthValue = 0;
			bool isFirst = true;
			//For blocks we need to run a layout and then check the line boxes to find the minimum line width.
			MeasureContent(MaxSize);
			foreach (var child in Children)
			{ 
				if (!child.SplitIntoLines(isFirst))
				{
					if (isFirst && Content != null && Content.Element != null)
					{
						float propVal = TextLayoutHelper.ResolveTextIndent(ComputedStyle(), this);
						minWidthValue = Math.Max(child.MinimumContentWidth + propVal, minWidthValue);
						isFirst = false;
					}
					else
					{
						minWidthValue = Math.Max(child.MinimumContentWidth, minWidthValue);
					}
				}
			}

			// rightPadding holds the left and right border widths and rightBorderWidth the left
			// and right paddings; borders count only when collapsed or when no table encloses the
			// cell.
			float rightPadding = 0f;
			if (this.TableRow == null || this.TableRow.Spacing.CollapseBorders)
			{
				if (!Edges.IsEmpty)
				{
					rightPadding = Edges.BorderWidths[3] + Edges.BorderWidths[1];
				}
			}
			float rightBorderWidth = 0f;
			if (!Edges.IsEmpty)
			{
				rightBorderWidth = Edges.Paddings[3] + Edges.Paddings[1];
			}

			// Example: content minimum 50, CssWidth 80, paddings 3+3, borders 1+1 gives 88. A
			// CssWidth of -1 never wins over a non-negative minimum.
			return Math.Max(minWidthValue, CssWidth) + rightPadding + rightBorderWidth;
		}

		/// <summary>
		/// Starts from the layout manager's unconstrained size, then widens it to the widest child
		/// after adding the text indent once.
		/// </summary>
		internal float GetMaximumWidth()
		{
			//For blocks we need to run a layout and then check the line boxes to find the maximum line width.
			MeasureContent(MaxSize);
			var size = LayoutManager.CalcSize(-1, -1);
			bool needIndent = true;
			
			foreach (var child in Children)
			{
				if (needIndent && Content != null && Content.Element != null)
				{
					// The text indent is added once, with the first child, since it affects just
					// the first line.
					size.Width += TextLayoutHelper.ResolveTextIndent(ComputedStyle(), this);
					needIndent = false;
				}
				size.Width = Math.Max(size.Width, child.Size.Width);
			}

			float rightPadding = 0f;
			if (this.TableRow == null || this.TableRow.Spacing.CollapseBorders)
			{
				if (!Edges.IsEmpty)
				{
					rightPadding = Edges.BorderWidths[3] + Edges.BorderWidths[1];
				}
			} 

			float rightBorderWidth = 0f;
			if (!Edges.IsEmpty)
			{
				rightBorderWidth = Edges.Paddings[3] + Edges.Paddings[1];
			}

			// An explicit CSS width replaces the content width entirely. Example: 120 plus borders
			// 1+1 plus paddings 3+3 gives 128.
			float widthForThisBlock = CssWidth;
			if (widthForThisBlock >= 0f)
			{
				return widthForThisBlock + rightPadding + rightBorderWidth;
			}
			
			return size.Width + rightPadding + rightBorderWidth;
		}

		/// <summary>
		/// Each read runs a full measure through GetMinimumWidth.
		/// </summary>
		public override float MinimumContentWidth => GetMinimumWidth();

		public override void Draw(GraphicsRenderContext context, RenderContent content)
		{
			// Complete and None statuses mean this cell has nothing to paint in the current pass.
			if (content.CurrentBoxStatus.Status == FT.BoxLayoutStatus.Complete || content.CurrentBoxStatus.Status == FT.BoxLayoutStatus.None)
				return;

			// Kept so the status can be restored after each descent into a nested child's status
			// node.
			var orgContentStatus = content.CurrentBoxStatus;

			var location = Location;
			var size = Size;

			{
				var bounds = new RectangleF(location, size);
				var gr2d = context.Canvas;
				// Pushed state translates the origin to the cell's location, so everything drawn
				// below is cell-local; the PopState at the end of the method balances it.
				gr2d.PushState();
				gr2d.Transform = MatrixEx.Translate(context.Canvas.Transform, bounds.Location.X, bounds.Location.Y, MatrixOrderEx.Prepend);
			}

			var inlineBackgroundColor = Color.Transparent;
			if (Content != null && Content.Element != null)
			{
				var backgroundColorPropCssValue = ComputedStyle().GetPropertyCssValue("background-color");
				if (backgroundColorPropCssValue != null)
					inlineBackgroundColor = LayoutBox2.ParseBackgroundColor(backgroundColorPropCssValue);
			}
			// A transparent cell falls back to its row's background, then to its column's.
			if (inlineBackgroundColor.A == Color.Transparent.A)
			{
				var parentCompositeBox = TableRow;
				if (parentCompositeBox != null)
				{
					var parentBoxCelRow = TableBox.GetRowAt(parentCompositeBox, rowIndex);
					if (parentBoxCelRow != null && (parentBoxCelRow.Content != null && parentBoxCelRow.Content.Element != null))
					{
						var backgroundColorPropCssValue = parentBoxCelRow.ComputedStyle().GetPropertyCssValue("background-color");
						if (backgroundColorPropCssValue != null)
							inlineBackgroundColor = LayoutBox2.ParseBackgroundColor(backgroundColorPropCssValue);
					}

					if (inlineBackgroundColor.A == Color.Transparent.A && columnIndex >= 0 && columnIndex < parentCompositeBox.Columns.Count)
					{
						if (parentCompositeBox.Columns[columnIndex] is TableRowBox parentCell && (parentCell.Content != null && parentCell.Content.Element != null))
						{
							var backgroundColorPropCssValue = parentCell.ComputedStyle().GetPropertyCssValue("background-color");
							if (backgroundColorPropCssValue != null)
								inlineBackgroundColor = LayoutBox2.ParseBackgroundColor(backgroundColorPropCssValue);
						}
					}
				}
			}

			var showTop = true;
			var showBottom = true;
			// When the cell is split over several layout passes, the top or bottom edge is hidden
			// for a part that does not start or end the cell.
			if (SortedChildren.Count > 0)
			{
				if (!BorderRenderer2.IsLayoutExhausted(this, orgContentStatus))
				{
					showTop = false;
				}
				if (!BorderRenderer2.HasFullLayoutStatus(orgContentStatus))
				{
					showBottom = false;
				}
			}
			var backgroundRect = new RectangleF(0, 0, Size.Width, Size.Height);
			if (!showTop)
			{
				// The first visible child's Y is summed with the Y of each container up to this
				// cell, and the background starts there.
				var firstChild = BorderRenderer2.FindFirstVisibleChild(this, orgContentStatus);
				float offsetY = firstChild.Location.Y;
				var temp = firstChild.Container as LayoutBox;
				while (temp != null)
				{
					if (temp == this)
					{
						break;
					}
					offsetY += temp.Location.Y;
					temp = temp.Container as LayoutBox;
				}
				backgroundRect.Y += offsetY;
				backgroundRect.Height -= offsetY;
			}
			if (!showBottom)
			{
				// Example: cell height 100 and last visible child ending at 60 reduce the
				// background height by 40.
				var lastChild = BorderRenderer2.FindLastVisibleChild(this, orgContentStatus);
				float offsetY = lastChild.Location.Y;
				offsetY += lastChild.Size.Height;
				var temp = lastChild.Container as LayoutBox;
				while (temp != null)
				{
					if (temp == this)
					{
						break;
					}
					offsetY += temp.Location.Y;
					temp = temp.Container as LayoutBox;
				}
				backgroundRect.Height -= (this.Size.Height - offsetY);
			}

			if (inlineBackgroundColor.A != Color.Transparent.A)
			{
				using (var brush = context.Canvas.CreateSolidBrush(inlineBackgroundColor))
				{
					context.Canvas.FillRectangle(brush, backgroundRect);
				}
			}
			//FInd out the overflow style property value.

			var overFlowStyle = ComputedStyle().GetPropertyValue("overflow");
			var hasOverFlow = false;
			// The clip is pushed before the children and popped right after them, so the borders
			// below are never clipped.
			if ("hidden".Equals(overFlowStyle, StringComparison.InvariantCultureIgnoreCase))
			{
				hasOverFlow = true;
				context.Canvas.PushState();
				context.Canvas.IntersectClip(backgroundRect);
			}

			var nestedChildrenIndex = 0;
			for (var i = 0; i < SortedChildren.Count; i++)
			{
				// Nested containers with children take the next child status node in order. Other
				// children are drawn only within StartPosition and EndPosition, or when the status
				// is All, each with a fresh node covering every position.
				if (SortedChildren[i] is BoxContainer childComp && childComp.SortedChildren.Count > 0 && orgContentStatus.HasChildren && orgContentStatus.Children.Count > nestedChildrenIndex)
				{
					content.CurrentBoxStatus = content.CurrentBoxStatus.Children[nestedChildrenIndex];
					SortedChildren[i].Draw(context, content);
					nestedChildrenIndex++;
					content.CurrentBoxStatus = orgContentStatus;
				} 
				else if (i >= orgContentStatus.StartPosition && (i <= orgContentStatus.EndPosition || orgContentStatus.Status == FT.BoxLayoutStatus.All))
				{
					var cont = new CellDrawContext()
					{
						CurrentBoxStatus = new BoxLayoutNode( 0, -1, int.MaxValue, FT.BoxLayoutStatus.All)
					};
					SortedChildren[i].Draw(context, cont);
				}
			}

			if (hasOverFlow)
			{
				context.Canvas.PopState();
			}

			if (Content != null && Content.Element != null)
			{
				// True in separate-border mode, where shared edges are drawn once by the first row
				// or column and offset by spacing values.
				var isTableCell = TableRow != null && false == this.TableRow.Spacing.CollapseBorders;
				float delDiffer = 0;
				float insDiffer = 0;
				float delWidth = 0;
				float insWidth = 0;
				bool del = false;
				bool delTopRight = false, delBottomLeft = false, delBottomRight = false;

				if (isTableCell)
				{
					if (this.columnIndex >= 0 && this.columnIndex < this.TableRow.Columns.Count)
					{
						// Column border values and the row's ChildTop and ExtraSpacing supply the
						// offsets used by every side below; without a valid column index these
						// stay zero and the cell is drawn as non-table.
						delDiffer = ((TableRowBox)(this.TableRow.Columns[this.columnIndex])).TopBorderValue;
						insDiffer = ((TableRowBox)(this.TableRow.Columns[this.columnIndex + this.colSpan - 1])).BottomBorderValue;

						delWidth = TableBox.GetRowAt(this.TableRow, this.RowIndex)?.ChildTop ?? 0;
						insWidth = TableBox.GetRowAt(this.TableRow, this.RowIndex + this.rowSpan - 1)?.ExtraSpacing ?? 0;

						var borderTopWidth = new BorderEdge(Edges, FL.Boxes.BoxSide.Top);
						var borderLeftWidth = new BorderEdge(Edges, FL.Boxes.BoxSide.Left);
						var borderBottomWidth = new BorderEdge(Edges, FL.Boxes.BoxSide.Bottom);
						var borderRightWidth = new BorderEdge(Edges, FL.Boxes.BoxSide.Right);


						// Comparing side widths decides which horizontal lines extend past the
						// corners and how far the vertical lines reach.
						del = borderTopWidth > borderLeftWidth;
						delTopRight = borderTopWidth > borderRightWidth;
						delBottomLeft = borderBottomWidth > borderLeftWidth;
						delBottomRight = borderBottomWidth > borderRightWidth;
					} 
					else
					{
						isTableCell = false;
					}
				}

				var topLeft = PointF.Empty;
				var bottomRight = PointF.Empty;
				float borderThickness = Edges.BorderWidths[0];
				if (showTop && borderThickness > 0)
				{
					// In separate mode only the first row draws a top border.
					if (!isTableCell || this.rowIndex == 0)
					{
						topLeft.X = backgroundRect.X ;
						topLeft.Y = backgroundRect.Y;
						bottomRight.X = backgroundRect.Right;
						bottomRight.Y = backgroundRect.Y;
						FT2.BorderStyle borderStyle = Edges.BorderStyles[0];
						if (isTableCell)
						{
							topLeft.Y -= delWidth;
							// Example: delWidth 4 and thickness 2 move Y by -4 + 2 - 1 = -3.
							topLeft.Y += delWidth / 2 - borderThickness / 2;
							bottomRight.Y = topLeft.Y;
							if (del)
							{
								topLeft.X -= delDiffer;
							}
							if (delTopRight)
							{
								bottomRight.X += insDiffer * 2;
							}
							// In separate mode inset and outset become ridge and groove on every
							// side.
							if (FT2.BorderStyle.Inset == borderStyle)
							{
								borderStyle = FT2.BorderStyle.Ridge;
							}
							else if (FT2.BorderStyle.Outset == borderStyle)
							{
								borderStyle = FT2.BorderStyle.Groove;
							}
						}
						BorderRenderer2.DrawTopBorder(topLeft, bottomRight, borderThickness, Edges.BorderColors[0], borderStyle, context.Canvas, false);
					}
				}
				borderThickness = Edges.BorderWidths[2];
				// The bottom border is drawn for every row.
				if (showBottom && borderThickness > 0)
				{
					topLeft.X = backgroundRect.X;
					topLeft.Y = backgroundRect.Bottom;
					bottomRight.X = backgroundRect.Right;
					bottomRight.Y = backgroundRect.Bottom;
					FT2.BorderStyle borderStyle = Edges.BorderStyles[2];
					if (isTableCell)
					{
						topLeft.Y += insWidth - (insWidth / 2 - borderThickness / 2) + 15;
						bottomRight.Y = topLeft.Y;
						if (delBottomLeft)
						{
							topLeft.X -= delDiffer;
						}
						if (delBottomRight)
						{
							bottomRight.X += insDiffer * 2;
						}
						if (FT2.BorderStyle.Inset == borderStyle)
						{
							borderStyle = FT2.BorderStyle.Ridge;
						}
						else if (FT2.BorderStyle.Outset == borderStyle)
						{
							borderStyle = FT2.BorderStyle.Groove;
						}
					}
					BorderRenderer2.DrawBottomBorder(topLeft, bottomRight, borderThickness, Edges.BorderColors[2], borderStyle, context.Canvas, false);
				}

				borderThickness = Edges.BorderWidths[1];
				// The right border is drawn for every cell.
				if (borderThickness > 0)
				{
					var r = backgroundRect;
					topLeft.X = r.Right;
					topLeft.Y = r.Y;
					bottomRight.X = r.Right;
					bottomRight.Y = r.Bottom;
					FT2.BorderStyle borderStyle = Edges.BorderStyles[1];
					if (isTableCell)
					{
						// Example: insDiffer 2 and thickness 2 move X by 4 - (2 - 1) = 3.
						topLeft.X += insDiffer * 2 - (insDiffer - borderThickness / 2);
						bottomRight.X = topLeft.X;
						// How far the right line reaches upward depends on whether it is on the
						// first row and whether the top border is wider than the right one.
						if (!delTopRight)
						{
							if (0 == rowIndex)
							{
								topLeft.Y -= delWidth;
							}
							else
							{
								topLeft.Y -= (delWidth * 2);
							}
						}
						else if (0 == rowIndex)
						{
							topLeft.Y -= delWidth / 2 - Edges.BorderWidths[0] / 2;
						}
						else
						{
							topLeft.Y -= (delWidth * 2 - Edges.BorderWidths[0]);
						}

						if (!delBottomRight)
						{
							bottomRight.Y += insWidth * 2 - 15;
						}
						else
						{
							bottomRight.Y += insWidth * 2 - Edges.BorderWidths[2];
						}

						if (FT2.BorderStyle.Inset == borderStyle)
						{
							borderStyle = FT2.BorderStyle.Ridge;
						}
						else if (FT2.BorderStyle.Outset == borderStyle)
						{
							borderStyle = FT2.BorderStyle.Groove;
						}
					}
					BorderRenderer2.DrawRightBorder(topLeft, bottomRight, borderThickness, Edges.BorderColors[1], borderStyle, context.Canvas, false);
				}
				
				var leftBorderThickness = Edges.BorderWidths[3];
				// In separate mode only the first column draws a left border.
				if (leftBorderThickness > 0 && (!isTableCell || this.columnIndex == 0))
				{
					topLeft.X = backgroundRect.X;
					topLeft.Y = backgroundRect.Y;
					bottomRight.X = backgroundRect.X  ;
					bottomRight.Y = backgroundRect.Bottom;
					FT2.BorderStyle borderStyle = Edges.BorderStyles[3];
					if (isTableCell)
					{
						topLeft.X -= delDiffer;
						// Example: delDiffer 4 and thickness 2 move X by -4 + 2 - 1 = -3.
						topLeft.X += delDiffer / 2 - leftBorderThickness / 2;
						bottomRight.X = topLeft.X;
						if (!del)
						{
							topLeft.Y -= delWidth;
						}
						if (!delBottomLeft)
						{
							bottomRight.Y += insWidth;
						}
						else
						{
							bottomRight.Y += insWidth * 2 - base.Edges.BorderWidths[2] / 2;
						}

						if (borderStyle == FT2.BorderStyle.Inset)
						{
							borderStyle = FT2.BorderStyle.Ridge;
						}
						else if (borderStyle == FT2.BorderStyle.Outset)
						{
							borderStyle = FT2.BorderStyle.Groove;
						}
					}
					BorderRenderer2.DrawLeftBorder(topLeft, bottomRight, leftBorderThickness, Edges.BorderColors[3], borderStyle, context.Canvas, false);
				}
			}

			// Balances the PushState that set up the cell-local translation.
			context.Canvas.PopState();
		}

		/// <summary>
		/// Calls are kept only when a symbol spelled Debug is defined.
		/// </summary>
		[Conditional("Debug")]
		void DebugTrace()
		{
		}

		/// <summary>
		/// Sets the same offsets as ApplyPaddingAndBorders(false).
		/// </summary>
		internal void ApplyPadding()
		{
			var width = SizeF.Empty;
			width.Width += Edges.Paddings[3];
			width.Height += Edges.Paddings[0];
			var size = SizeF.Empty;
			size.Width += Edges.Paddings[1];
			size.Height += Edges.Paddings[2];
			LayoutManager.SetOffsets(width, size);
		}

		/// <summary>
		/// MaxSize less the leading and trailing offsets. In separate-border mode the border widths
		/// are first removed from those offsets, so children receive that space back.
		/// </summary>
		public override SizeF ChildSize
		{
			get
			{
				var result = MaxSize;
				var topLeftOffset = LayoutBox2.GetTopLeftOffset(Edges);
				var bottomRightOffset = LayoutBox2.GetBottomRightOffset(Edges);
				if (this.TableRow != null && false == this.TableRow.Spacing.CollapseBorders)
				{
					topLeftOffset.Height -= Edges.BorderWidths[0];
					topLeftOffset.Width -= Edges.BorderWidths[3];
					bottomRightOffset.Height -= Edges.BorderWidths[2];
					bottomRightOffset.Width -= Edges.BorderWidths[1];
				}
				result.Height -= topLeftOffset.Height + bottomRightOffset.Height;
				result.Width -= topLeftOffset.Width + bottomRightOffset.Width;
				return result;
			}
		}


		/// <summary>
		/// Walks up the Parent chain to the nearest TableBox and returns null when none is found.
		/// </summary>
		internal TableBox TableRow
		{
			get
			{
				var i = Parent;
				for (; null != i; i = i.Parent)
				{
					if (i is TableBox)
						break;
				}
				return i as TableBox;
			}
		}

		internal int ColSpan => colSpan;

		internal int ColumnIndex
		{
			get { return columnIndex; }
			set { columnIndex = value; }
		}

		internal int RowIndex
		{
			get { return rowIndex; }
			set { rowIndex = value; }
		}

		internal int RowSpan => rowSpan;

		/// <summary>
		/// Only a positive gap between Size.Height and the content height triggers a shift, and
		/// each shift is truncated to an int. Example: Size 60 and content 40 give a gap of 20, so
		/// Bottom moves boxes by 20 and Middle by 10.
		/// </summary>
		internal void AlignVertically(float baseline)
		{
			var size = LayoutManager.CalcSize(-1, -1);
			var temp = Size.Height - size.Height;
			if (temp > 0)
			{
				float top;
				switch (VerticalAlign)
				{
					case FT2.Tables.VerticalAlignment.Bottom:
						foreach (var line in Lines)
						{
							foreach (var box in line.Boxes)
							{
								box.Location = new PointF(box.Location.X, box.Location.Y + (int)temp);
							}
						}
						break;
					case FT2.Tables.VerticalAlignment.Baseline:
					default:
						top = 0;
						if (this.Lines.Count > 0)
						{
							top = this.Lines[0].Baseline;
						}
						temp = baseline - top;
						foreach (var line in this.Lines)
						{
							foreach (var box in line.Boxes)
							{
								box.Location = new PointF(box.Location.X, box.Location.Y + (int)temp);
							}
						}
						break;
					case FT2.Tables.VerticalAlignment.Middle:
						temp = temp / 2;
						foreach (var line in this.Lines)
						{
							foreach (var box in line.Boxes)
							{
								box.Location = new PointF(box.Location.X, box.Location.Y + (int)temp);
							}
						}
						break;
					case FT2.Tables.VerticalAlignment.Top:
						break;
				}
			}
		}

		internal FT2.Tables.VerticalAlignment VerticalAlign => verticalAlign;

		/// <summary>
		/// Minimal render content that only carries the layout status node for a child drawn in
		/// full.
		/// </summary>
		private sealed class CellDrawContext : RenderContent
		{
			private BoxLayoutNode currentBoxStatus;

			public BoxLayoutNode CurrentBoxStatus
			{
				get { return currentBoxStatus; }
				set { currentBoxStatus = value; }
			}
		}
	}
}
