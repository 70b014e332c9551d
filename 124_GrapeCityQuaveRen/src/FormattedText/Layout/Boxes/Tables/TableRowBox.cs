/*
 * Lays out one table row. Children are built lazily from the row element, and each run of
 * consecutive non-cell boxes is wrapped in an anonymous TableCellBox. OnMeasure places every cell
 * at the top half-border and sets its height: a spanning cell gets the height of its spanned rows
 * from TableBox.RowHeightByIndex, and any other cell gets the shared row height. Each cell is then
 * aligned to one common baseline. Cell height and the half-borders are set from outside before
 * measuring. Draw translates to the row and hands each paged child its saved box status in turn.
 */
namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables
{
	using GrapeCity.QuaveRen.Drawing;
	using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;
	using Math = System.Math;

	internal class TableRowBox : ContainerWithSortedChildren, IContainer, IPaged
	{
		#region Fields (4)

		/// <summary>
		/// Supplies the margin, border and padding offsets that ChildSize subtracts.
		/// </summary>
		private BoxInfo _boxInfo;
		/// <summary>
		/// Set only by the style constructor; once set, ComputedStyle returns it.
		/// </summary>
		private ICssStyleDeclaration _style;

		#endregion Fields

		#region Constructors (2)

		public TableRowBox(CssXmlElement element, IContainer container, CreateBoxContext context)
			: base(ContentRange.Create(element), container, BoxType.Inline, context)
		{
			ICssStyleDeclaration style = ComputedStyle();
			_boxInfo = new BoxInfo(style, this);
			_boxInfo.MarginWidths = new float[4];
			LoadPaginationValues(style);
		}

		/// <summary>
		/// An anonymous row built from a style. Content is null, so EnsureChildren finds nothing,
		/// and cells have to be added to Children directly.
		/// </summary>
		public TableRowBox(ICssStyleDeclaration style, IContainer container, CreateBoxContext context)
			: base(null, container, BoxType.Inline, context)
		{
			_boxInfo = new BoxInfo(style, this);
			_style = style;
			LoadPaginationValues(style);
		}

		#endregion Constructors

		#region Properties (1)

		internal int RowSpan
		{
			get
			{
				// Gives the largest RowSpan among the cells, or 0 for an empty row. For example,
				// spans 1, 3 and 2 give 3.
				int result = 0;
				foreach (TableCellBox cell in Children)
				{
					result = Math.Max(result, cell.RowSpan);
				}
				return result;
			}
		}

		#endregion Properties

		#region Methods (4)

		// Private Methods (4)

		public override bool ForceToSplit(float maxHeight)
		{
			// Only the first child is asked whether it must split. A row with no children returns
			// false.
			foreach (Box child in Children)
			{
				return child.ForceToSplit(maxHeight);
			}
			return false;
		}

		private SizeF DetermineMaxSize()
		{
			SizeF maxSize = SizeF.Empty;
			IContainer parent = Container;
			if (parent != null)
			{
				// With no container, the maximum size stays SizeF.Empty.
				maxSize = parent.ChildSize;
			}
			return maxSize;
		}

		private float DetermineBaseline()
		{
			// Gives the greatest first-line baseline among baseline-aligned cells that have at
			// least one line, or -1 when there is none.
			float result = -1f;
			foreach (TableCellBox cell in Children)
			{
				if (cell.VerticalAlignment == VerticalAlignmentValue.Baseline && cell.Lines.Count > 0)
				{
					result = Math.Max(result, cell.Lines[0].Baseline);
				}
			}
			return result;
		}
		#endregion Methods

		internal TableCellBox GetCellByColumnIndex(int index)
		{
			// Matches ColumnIndex exactly, so a cell that starts in a lower column and spans into
			// index is not returned; the result is null then.
			return Children.FirstOrDefault(c => c is TableCellBox cell && cell.ColumnIndex == index) as TableCellBox;
		}

		internal BoxInfo BoxInfo
		{
			get
			{
				return _boxInfo;
			}
		}

		protected override SizeF OnMeasure(SizeF maxSize)
		{
			IContainer findTable = Parent;
			// Climbs past any row group to find the nearest TableBox.
			while (findTable != null && (!(findTable is TableBox)))
			{
				findTable = findTable.Parent;
			}
		
			TableBox tableBox = findTable as TableBox;
			bool isCollapse = false;
			float horizontalSpacing = 0f;
			float verticalSpacing = 0f;
			if (tableBox != null)
			{
				TableBorder border = tableBox.Borders;
				// Spacing applies only in the separate-border model. In the collapsed model the
				// column half-borders are used instead.
				if (border.Separate)
				{
					border = tableBox.Borders;
					horizontalSpacing = border.Horizontal;
					border = tableBox.Borders;
					verticalSpacing = border.Vertical;
				}
				else
				{
					isCollapse = true;
				}
			}
			if (Content != null && Content.Element != null)
			{
				ICssValue height = ComputedStyle().GetPropertyCssValue("height");
				if (height != null && height is CssAbsPrimitiveLengthValue)
				{
					float twipsHeight = ((CssPrimitiveValue)height).ToTwips();
					// An absolute CSS height can only raise the shared cell height, never lower
					// it. For example, with 300 already stored, a height of 200 twips leaves 300.
					if (twipsHeight > _cellHeight)
					{
						_cellHeight = twipsHeight;
					}
				}
			}
			// Computed before the loop because every cell aligns to the same value.
			float baseLine = DetermineBaseline();
			foreach (TableCellBox aCell in Children)
			{
				aCell.Location = new PointF(aCell.Location.X, _topHalfBorder);
				if (aCell.RowSpan > 1)
				{
					// A spanning cell needs the combined height of the rows it covers, including
					// the vertical spacing between them.
					if(findTable != null)
						aCell.SetCellHeight(TableBox.RowHeightByIndex(findTable, this, aCell.RowSpan, verticalSpacing));
				}
				else
				{					
					aCell.SetCellHeight(_cellHeight);
				}
				aCell.AlignCell(baseLine);
			}
			float maxHeight = 0f, maxWidth = 0f;
			float rightHalfBorder = 0f;
			foreach (TableCellBox cell in Children)
			{
				if (isCollapse)
				{
					// Finds the cell's last spanned column: ColumnIndex 2 with ColSpan 3 reads
					// Columns[4]. If that entry is not a TableColumnBox, the previous value is
					// kept.
					TableColumnBox column = (tableBox.Columns[cell.ColumnIndex + cell.ColSpan - 1] as TableColumnBox);
					if (column != null)
					{
						rightHalfBorder = column.RightHalfBorder;
					}
				}
				// Cells spanning more rows are left out of the row height so they do not stretch
				// this row, but the width still counts them.
				if (cell.RowSpan == 1)
				{
					// For example, top 10, cell height 300 and bottom half-border 15 give 325.
					maxHeight = Math.Max(cell.Location.Y + cell.Size.Height + _bottomHalfBorder, maxHeight);
				}
				maxWidth = Math.Max(cell.Location.X + cell.Size.Width + rightHalfBorder, maxWidth);
			}
			// The horizontal spacing is added once, after the widest cell.
			maxWidth += horizontalSpacing;
			return new SizeF(maxWidth, maxHeight);
		}

		#region Field Properties (6)
		/// <summary>
		/// OnMeasure may raise CellHeight above the value set from outside.
		/// </summary>
		internal float CellHeight { get { return _cellHeight; } set { _cellHeight = value; } }
		internal float TopHalfBorder { get { return _topHalfBorder; } set { _topHalfBorder = value; } }
		internal float BottomHalfBorder { get { return _bottomHalfBorder; } set { _bottomHalfBorder = value; } }

		#endregion Field Properties

		#region Fields (6)

		private float _cellHeight;
		private float _topHalfBorder;
		private float _bottomHalfBorder;
		private IList<Box> _children;
		private PageBreak _pageBreakBefore;
		private PageBreak _pageBreakAfter;

		#endregion Fields

		#region IPaged Members

		/// <summary>
		/// Both stay 2 unless CSS orphans or widows give a length value.
		/// </summary>
		private int _orphans = 2;
		private int _widows = 2;
		private List<Box> _sortedChildren;
		private PointF currentOffset = Point.Empty;
		/// <summary>
		/// page-break-inside defaults to Avoid; the before and after rules start at the enum
		/// default.
		/// </summary>
		private PageBreak _pageBreakInside = PageBreak.Avoid;

		internal override float Measure(float availableHeight, float pos)
		{
			// Consumes no height and returns pos unchanged.
			return pos;
		}

		/// <summary>
		/// Draws the formatted of the paged box text.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="content"></param>
		public override void Draw(GraphicsRenderContext context, IBoxStatusContext content)
		{
			// Nothing is drawn once the status is complete or never.
			if (content.CurrentBoxStatus.LayoutStatus == BoxLayoutStatus.Complete) return;
			if (content.CurrentBoxStatus.LayoutStatus == BoxLayoutStatus.Never) return;

			BoxStatus saveStatus = content.CurrentBoxStatus;
			RectangleF rect = new RectangleF(Location, Size);

			context.Canvas.PushState();

			// Children then draw in row coordinates, and PopState undoes the translation.
			context.Canvas.Transform = MatrixEx.Translate(context.Canvas.Transform, rect.Location.X, rect.Location.Y,
				MatrixOrderEx.Prepend);

			int idx = 0;
			for (int i = 0; i < SortedChildren.Count; i++)
			{
				IPaged p = SortedChildren[i] as IPaged;
				if (p != null)
				{
					// Only a child that has sorted children of its own takes the next saved child
					// status, and idx advances only then. Other children draw under the row's
					// status, which is restored after each handoff.
					if (p.SortedChildren.Count > 0 && saveStatus.HasChildren
						&& saveStatus.ChildStates.Count > idx)
					{
						content.CurrentBoxStatus = content.CurrentBoxStatus.ChildStates[idx];
						((Box)p).Draw(context, content);
						idx++;
						content.CurrentBoxStatus = saveStatus;
					}
					else
					{
						((Box)p).Draw(context, content);
					}
				}
			}

			context.Canvas.PopState();
		}

		#endregion IPaged Members

		#region IContainer Members

		/// <summary>
		/// The size available for child <see cref="Box"/>es.  This is the the face part of the <see cref="MaxSize"/>
		/// not consumed by margins, borders, or padding.  <para/>
		/// Used by <see cref="Box.RelativeContainer"/> when the <see cref="Box.BoxType"/> is . 
		/// </summary>
		public SizeF ChildSize
		{
			get
			{
				// MaxSize minus the top-left and right-bottom offsets from _boxInfo. For example,
				// 1000 wide with 20 and 30 removed gives 950.
				SizeF result = MaxSize;
				SizeF firstReduction = ContainingBlock.CalculateTopLeftOffset(_boxInfo);
				SizeF secondReduction = ContainingBlock.CalculateRightBottomOffset(_boxInfo);

				result.Height -= firstReduction.Height + secondReduction.Height;
				result.Width -= firstReduction.Width + secondReduction.Width;

				return result;
			}
		}

		/// <summary>
		/// The size available for this container.  This is the the face part of the <see cref="Box.MaxSize"/>
		/// not consumed by this <see cref="Box"/>'s margins, but including this <see cref="Box"/>'s border,
		/// or padding.  <para/>
		/// Used by <see cref="Box.RelativeContainer"/> when the <see cref="Box"/> the calling <see cref="Box.Container"/> 
		/// and its <see cref="Box.BoxType"/> is not <see cref="BoxType.Root"/>.
		/// </summary>
		public SizeF MaxSize
		{
			get
			{
				return DetermineMaxSize();
			}
		}

		public IContainer Parent
		{
			get
			{
				return Container;
			}
		}

		public override IList<Box> Children
		{
			get
			{
				EnsureChildren();
				return _children;
			}
		}


		public override bool HasChildren
		{
			get
			{
				return Children.Count > 0;
			}
		}

		protected virtual void EnsureChildren()
		{
			if (_children == null)
			{
				_children = new List<Box>();

				// A row built from a style has no Content and keeps an empty list.
				if (Content != null && Content.Element.FirstChild != null)
				{
					BoxFromContentCreator boxes = BoxFromContentCreator.Create(Content.Element.FirstChild, this, false, Context);
					while (boxes.MoveNext())
					{
						Box box = boxes.Current;
						// Null boxes from the enumerator are skipped.
						if (box == null)
						{
							continue;
						}
						if (box is TableCellBox)
						{
							// Reading Children here enters EnsureChildren again, which returns at
							// once because _children is already set.
							Children.Add(box);
						}
						else
						{
							bool lastIsCell = true;
							// The anonymous cell uses the row's style, and each box is rebuilt
							// from its Content inside that cell. For example, the sequence cell A,
							// text, span, cell B becomes A, then an anonymous cell holding the
							// text and the span, then B.
							TableCellBox cellBox = new TableCellBox(ComputedStyle(), this, Context);
							Box contentBox = Box.Create(box.Content, cellBox, Context);
							cellBox.Children.Add(contentBox);
							while (boxes.MoveNext())
							{
								box = boxes.Current;
								if (box == null)
								{
									continue;
								}
								if (box is TableCellBox)
								{
									Children.Add(cellBox);
									lastIsCell = false;
									Children.Add(box);
									break;
								}
								contentBox = Box.Create(box.Content, cellBox, Context);
								cellBox.Children.Add(contentBox);
							}
							// Avoids adding the wrapper a second time when the run ended at a cell
							// that already added it.
							if (lastIsCell)
							{
								Children.Add(cellBox);
							}
						}
					}
				}//end if content != null
			}
		}

		internal void ReEnsureChildren()
		{
			// Acts only when there is no element content with children. It regroups boxes already
			// placed in _children, and it moves them into wrapper cells rather than recreating
			// them.
			if (Content != null && Content.Element.FirstChild != null)
				return;
			if (_children == null)
			{
				EnsureChildren();
			}

			Box box;
			List<Box> innerChildren = new List<Box>();
			IEnumerator boxes = _children.GetEnumerator();
			while (boxes.MoveNext())
			{
				box = boxes.Current as Box;
				if (box is TableCellBox)
				{
					innerChildren.Add(box);
				} else
				{
					bool lastIsCell = true;
					TableCellBox cellBox = new TableCellBox(ComputedStyle(), this, Context);
					cellBox.Children.Add(box);
					while (boxes.MoveNext())
					{
						box = boxes.Current as Box;
						if (box is TableCellBox)
						{
							innerChildren.Add(cellBox);
							lastIsCell = false;
							innerChildren.Add(box);
							break;
						} else
						{
							cellBox.Children.Add(box);
						}
					}
					if (lastIsCell)
					{
						innerChildren.Add(cellBox);
					}
				}
			}
			// The same list instance is cleared and refilled in place.
			_children.Clear();
			foreach (TableCellBox cell in innerChildren)
			{
				_children.Add(cell as Box);
			}
		}

		public override ICssStyleDeclaration ComputedStyle()
		{
			// The style passed to the second constructor takes priority over the one computed from
			// the element.
			if (_style != null)
				return _style;
			return base.ComputedStyle();
		}

		#endregion IContainer Members

		#region IPaged Members
		/// <summary>
		/// Gets the minimum number of lines that should be left at the bottom of a column or <see langword="2"/> by default.
		/// </summary>
		public int OrphanMinimum
		{
			get { return _orphans; }
		}

		/// <summary>
		/// Gets the minimum number of lines that should be left at the top of a column or <see langword="2"/> by default.
		/// </summary>
		public int WidowMinimum
		{
			get { return _widows; }
		}

		/// <summary>
		/// Gets the break rule for before this block.
		/// </summary>
		public PageBreak PageBreakBefore
		{
			get { return _pageBreakBefore; }
		}

		/// <summary>
		/// Gets the break rule for after this block.
		/// </summary>
		public PageBreak PageBreakAfter
		{
			get { return _pageBreakAfter; }
		}

		/// <summary>
		/// Gets the break rule for inside this block.
		/// </summary>
		public PageBreak PageBreakInside
		{
			get { return _pageBreakInside; }
		}

		/// <summary>
		/// Gets whether the contents of this block can overflow to the next page.
		/// </summary>
		public bool ContentCanOverflow
		{
			get { return true; }
		}

		public override List<Box> SortedChildren
		{
			get
			{
				// Built and sorted once, using Box's own ordering. Children added afterwards are
				// not reflected here.
				if (_sortedChildren == null)
				{
					_sortedChildren = new List<Box>();
					_sortedChildren.AddRange(_children);
					_sortedChildren.Sort();
				}
				return _sortedChildren;
			}
		}

		public PointF CurrentOffset
		{
			get
			{
				// PointF.Empty marks the value as not yet computed, so a real offset of (0,0) is
				// recomputed on every read.
				if (currentOffset.Equals(PointF.Empty))
				{
					currentOffset = new PointF(
						Parent.CurrentOffset.X + Location.X,
						Parent.CurrentOffset.Y + Location.Y);
				}
				return currentOffset;
			}
		}

		private void LoadPaginationValues(ICssStyleDeclaration style)
		{
			ICssValue privValue = style.GetPropertyCssValue("orphans");
			if (privValue != null && privValue is CssPrimitiveLengthValue)
			{
				// The number is truncated to an int.
				_orphans = (int)((CssPrimitiveLengthValue)privValue).GetFloatValue(CssPrimitiveType.Number);
			}

			privValue = style.GetPropertyCssValue("widows");
			if (privValue != null && privValue is CssPrimitiveLengthValue)
			{
				_widows = (int)((CssPrimitiveLengthValue)privValue).GetFloatValue(CssPrimitiveType.Number);
			}

			string privS = style.GetPropertyValue("page-break-before");
			if (privS != null)
			{
				// Values that are not recognised leave the earlier default in place.
				switch (privS)
				{
					case "auto": _pageBreakBefore = PageBreak.Auto; break;
					case "avoid": _pageBreakBefore = PageBreak.Avoid; break;
					case "always": _pageBreakBefore = PageBreak.Always; break;
					case "left": _pageBreakBefore = PageBreak.Left; break;
					case "right": _pageBreakBefore = PageBreak.Right; break;
				}
			}

			privS = style.GetPropertyValue("page-break-after");
			if (privS != null)
			{
				switch (privS)
				{
					case "auto": _pageBreakAfter = PageBreak.Auto; break;
					case "avoid": _pageBreakAfter = PageBreak.Avoid; break;
					case "always": _pageBreakAfter = PageBreak.Always; break;
					case "left": _pageBreakAfter = PageBreak.Left; break;
					case "right": _pageBreakAfter = PageBreak.Right; break;
				}
			}

			privS = style.GetPropertyValue("page-break-inside");
			if (privS != null)
			{
				// Only auto and avoid are accepted for page-break-inside.
				switch (privS)
				{
					case "auto": _pageBreakInside = PageBreak.Auto; break;
					case "avoid": _pageBreakInside = PageBreak.Avoid; break;
				}
			}
		}
		#endregion IPaged Members
	}
}
