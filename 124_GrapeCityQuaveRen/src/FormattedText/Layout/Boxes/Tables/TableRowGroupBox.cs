namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables
{
	using GrapeCity.QuaveRen.Drawing;
	using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using Math = System.Math;

	/// <summary>
	/// Row group: stacks rows and nested table parts vertically, paints its background and
	/// paginates its children.
	/// </summary>
	internal class TableRowGroupBox : ContainerWithSortedChildren, IContainer, IPaged
	{
		#region Fields (3)

		private BoxInfo _boxInfo;
		private IList<Box> _children;

		#endregion Fields

		#region Constructors (1)

		public TableRowGroupBox(CssXmlElement element, IContainer container, CreateBoxContext context)
			: base(ContentRange.Create(element), container, BoxType.Inline, context)
		{
			ICssStyleDeclaration style = ComputedStyle();
			_boxInfo = new BoxInfo(style, this);
			// Margins are zeroed so the group never shifts rows by margins.
			_boxInfo.MarginWidths = new float[4];
			LoadPaginationValues(style);
		}

		#endregion Constructors

		#region Methods (3)

		// Public Methods (1) 

		public override bool ForceToSplit(float maxHeight)
		{
			// Only the first child decides whether the group must split.
			foreach (Box child in Children)
			{
				return child.ForceToSplit(maxHeight);
			}
			return false;
		}

		// Private Methods (2) 

		private SizeF DetermineMaxSize()
		{
			SizeF maxSize = SizeF.Empty;
			IContainer parent = Container;
			if (parent != null)
			{
				maxSize = parent.ChildSize;
			}
			return maxSize;
		}

		#endregion Methods

		#region Properties (1)

		internal BoxInfo BoxInfo
		{
			get
			{
				return _boxInfo;
			}
		}

		#endregion Properties

		/// <summary>
		/// Recursively measures the size of this <see cref="Box"/> and its children with.
		/// </summary>
		/// <param name="availableHeight">The maximum size this <see cref="Box"/> can consume.</param>
		/// <returns>The size not consumed by this <see cref="Box"/>.</returns>
		/// <seealso cref="Measure()"/>
		/// <seealso cref="MaxSize"/>
		internal override float Measure(float availableHeight, float pos)
		{
			if (HasChildren)
			{

				SizeF boxOffset = ContainingBlock.CalculateTopLeftOffset(_boxInfo);
				// If the top offset alone does not fit the remaining height, nothing is placed and
				// pos comes back unchanged.
				if (boxOffset.Height >= availableHeight - pos)
				{
					return pos;
				}
				float vertSpacing = 0f;
				// Vertical spacing applies only when the direct parent is a table with separate
				// borders.
				if (Parent is TableBox)
				{ 
					if (((TableBox)Parent).Borders.Separate)
						vertSpacing = ((TableBox)Parent).Borders.Vertical;
				}
				pos += boxOffset.Height;
				return Measure(availableHeight, pos, vertSpacing);
			}
			return base.Measure(availableHeight, pos);
		}

		protected override SizeF OnMeasure(SizeF maxSize)
		{
			float verticalCellSpacing = 0f;
			if (Parent is TableBox && ((TableBox)Parent).Borders.Separate)
			{
				verticalCellSpacing = ((TableBox)Parent).Borders.Vertical;
			}
			float maxY = 0f;
			foreach (Box child in Children)
			{
				// Children are measured before placement so each next child starts at the previous
				// bottom plus spacing: heights 300 and 200 with spacing 20 place them at 0 and
				// 320, in this box's coordinates.
				SizeF size = child.Measure(MaxSize);
				child.Location = new PointF(0f, maxY);
				maxY = maxY + size.Height + verticalCellSpacing;
			}
			float maxHeight = 0f, maxWidth = 0f;
			foreach (Box aChild in Children)
			{
				maxHeight = Math.Max(aChild.Location.Y + aChild.Size.Height, maxHeight);
				maxWidth = Math.Max(aChild.Location.X + aChild.Size.Width, maxWidth);
			}
			return new SizeF(maxWidth, maxHeight);
		}
		
		// Public Methods (1) 

		public override void Draw(GraphicsRenderContext context, IBoxStatusContext content)
		{
			if (content.CurrentBoxStatus.LayoutStatus == BoxLayoutStatus.Complete) return;
			if (content.CurrentBoxStatus.LayoutStatus == BoxLayoutStatus.Never) return;

			BoxStatus saveStatus = content.CurrentBoxStatus;
			RectangleF rect = new RectangleF(Location, Size);

			context.Canvas.PushState();

			context.Canvas.Transform = MatrixEx.Translate(context.Canvas.Transform, rect.Location.X, rect.Location.Y,
				MatrixOrderEx.Prepend);

			// Only groups with an element paint a background; fully transparent colours are
			// skipped.
			if (Content != null && Content.Element != null)
			{
				Color color = Color.Transparent;
				ICssValue backColorValue = ComputedStyle().GetPropertyCssValue("background-color");
				if(backColorValue != null)
				{
					color = ContainingBlock.ColorFromCss(backColorValue);
				}
				if (color.A != Color.Transparent.A)
				{
					// The fill uses origin (0,0) because the canvas is already translated to the
					// group's location.
					rect.Location = PointF.Empty;
					using (BrushEx lBrush = context.Canvas.CreateSolidBrush(color))
					{
						context.Canvas.FillRectangle(lBrush, rect);
					}
				}
			}

            int idx = 0;
			for (int i = 0; i < SortedChildren.Count; i++)
			{
				IPaged p = SortedChildren[i] as IPaged;
				if (p != null)
				{
					// Children whose status has no matching child state are not drawn here.
					if (p.SortedChildren.Count > 0 && saveStatus.HasChildren
							&& saveStatus.ChildStates.Count > idx)
					{
						content.CurrentBoxStatus = content.CurrentBoxStatus.ChildStates[idx];
						((Box)p).Draw(context, content);
						idx++;
						content.CurrentBoxStatus = saveStatus;
					}
				}
			}

			context.Canvas.PopState();
		}
		#region Properties (8)

		/// <summary>
		/// The size available for child <see cref="Box"/>es.  This is the the face part of the <see cref="MaxSize"/>
		/// not consumed by margins, borders, or padding.  <para/>
		/// Used by <see cref="Box.RelativeContainer"/> when the <see cref="Box.BoxType"/> is . 
		/// </summary>
		public SizeF ChildSize
		{
			get
			{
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

				// Keeps only table-part boxes; any other content inside a row group is dropped.
				// Assumes Content and its Element are non-null.
				if (Content.Element.FirstChild != null)
				{
					BoxFromContentCreator boxes = BoxFromContentCreator.Create(Content.Element.FirstChild, this, false, Context);
					while (boxes.MoveNext())
					{
						Box box = boxes.Current;
						if (box is TableRowBox || box is TableRowGroupBox || box is TableHeaderGroupBox
							|| box is TableFooterGroupBox || box is TableColumnGroupBox || box is TableColumnBox
							|| box is TableCellBox || box is TableCaptionBox || box is TableBox)
							Children.Add(box);
					}
				}//end if content != null
			}
		}
		#endregion Properties

		private int _orphans = 2;
		private int _widows = 2;
		private PageBreak _pageBreakBefore;
		private PageBreak _pageBreakAfter;
		private List<Box> _sortedChildren;
		private PointF currentOffset = Point.Empty;
		private PageBreak _pageBreakInside = PageBreak.Avoid;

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
		/// Gets whether the contents of this block can overflow to the next page.
		/// </summary>
		public bool ContentCanOverflow
		{
			// A row group's content never overflows to the next page.
			get { return false; }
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

		public override List<Box> SortedChildren
		{
			get
			{
                if (_sortedChildren == null)
				{
					_sortedChildren = new List<Box>();
					_sortedChildren.AddRange(Children);
					_sortedChildren.Sort();
				}
				return _sortedChildren;
			}
		}

		public PointF CurrentOffset
		{
			get
			{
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
